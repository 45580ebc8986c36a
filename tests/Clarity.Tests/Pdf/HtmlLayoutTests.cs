using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>HTML to PDF (HtmlArea over the Layout elements): pages that used to abort while being drawn.</summary>
	public class HtmlLayoutTests
	{
		private static byte[] Draw(string html)
		{
			var document = new PdfResources();
			var page = new PdfPage(new PageDimensions(PageSize.Letter, PageOrientation.Portrait, 50f));
			page.Elements.Add(new HtmlArea(html, 0f, 0f, 500f, 680f));
			document.Pages.Add(page);
			using (var stream = new MemoryStream())
			{
				document.Draw(stream);
				return stream.ToArray();
			}
		}

		/// <summary>The page's content stream (the one that draws text).</summary>
		private static string Content(string html)
		{
			var pdf = Encoding.GetEncoding("ISO-8859-1").GetString(Draw(html));
			foreach (Match stream in Regex.Matches(pdf, @"stream\r?\n(.*?)endstream", RegexOptions.Singleline))
				if (stream.Groups[1].Value.Contains("] TJ")) return stream.Groups[1].Value;
			return "";
		}

		/// <summary>Text runs the page draws (one TJ per laid out run of text).</summary>
		private static int TextRuns(string html) => Regex.Matches(Content(html), @"\] TJ").Count;

		// A collapsed table with a hidden outer border whose rows have fewer cells than the widest one.
		[Fact]
		public void HiddenBorderTableWithAShortRow_IsDrawn()
		{
			var pdf = Draw("<table style=\"border-collapse:collapse; border:1px hidden\"><tr><td>a</td></tr><tr><td>b</td><td>c</td></tr></table>");

			Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
		}

		// A fixed-layout table with no width of its own is fitted to its row's width; no column has a percentage
		// width, and one column (then two) has no width at all.
		[Theory]
		[InlineData("<td style=\"width:100px\">a</td><td>b</td>")]
		[InlineData("<td style=\"width:100px\">a</td><td>b</td><td>c</td>")]
		public void FixedLayoutTableWithoutPercentages_IsDrawn(string cells)
		{
			var pdf = Draw("<table style=\"table-layout:fixed\" border=1><tr style=\"width:400px\">" + cells + "</tr></table>");

			Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
		}

		// A fixed-layout table whose column definition has a width keyword that gives no length.
		[Fact]
		public void FixedLayoutTableWithAColumnOfNoWidth_IsDrawn()
		{
			Assert.Equal(1, TextRuns("<table style=\"table-layout:fixed\" border=1><col style=\"width:max-content\"><tr><td>a</td></tr></table>"));
		}

		// Form controls positioned with a z-index but no left offset.
		[Theory]
		[InlineData("<input type=\"checkbox\" style=\"position:relative; z-index:2\">")]
		[InlineData("<input type=\"radio\" style=\"position:relative; z-index:2\">")]
		[InlineData("<select><option style=\"position:absolute; z-index:1\">a</option><option>b</option></select>")]
		[InlineData("<select size=\"3\"><optgroup label=\"g\" style=\"position:absolute; z-index:1\"><option>a</option></optgroup></select>")]
		public void FormControlWithZIndexAndNoLeft_IsDrawn(string html)
		{
			var pdf = Draw(html);

			Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
		}

		// An option whose first content builds no element, starts with an entity, or is empty but labelled.
		[Theory]
		[InlineData("<select><option><span style=\"display:none\">x</span>b</option></select>")]
		[InlineData("<select><option>&lt;none&gt;</option></select>")]
		[InlineData("<select size=\"2\"><option label=\"a\"></option><option>b</option></select>")]
		public void OptionContent_IsDrawn(string html)
		{
			Assert.NotEqual(0, TextRuns(html));
		}

		// Loose cells of a table, or of its head, body or foot, where the input ends before the table does.
		[Theory]
		[InlineData("<table border=1><tfoot><td>f</td><td>g</td>")]
		[InlineData("<table border=1><tbody><td>f</td><td>g</td>")]
		[InlineData("<table border=1><thead><td>f</td><td>g</td>")]
		[InlineData("<table border=1><td>f</td><td>g</td>")]
		public void CellsOutsideARowAtTheEndOfTheInput_AreKept(string html)
		{
			Assert.Equal(2, TextRuns(html));
		}

		// A textarea's line and a rule narrower than the page are placed by their alignment: centred halfway between
		// the left and the right place.
		[Theory]
		[InlineData("<textarea style=\"width:200px; text-align:{0}\">ab</textarea>", @"1 0 0 1 (\S+) \S+ Tm\n\(")]
		[InlineData("<hr style=\"width:100px\" align=\"{0}\">", @"(\S+) \S+ 75 0 re")]
		public void NarrowLineOrRule_IsPlacedByItsAlignment(string html, string position)
		{
			float X(string align) => float.Parse(Regex.Match(Encoding.GetEncoding("ISO-8859-1").GetString(Draw(string.Format(html, align))), position)
				.Groups[1].Value, CultureInfo.InvariantCulture);

			Assert.True(X("right") > X("center"));
			Assert.Equal(X("right") - X("center"), X("center") - X("left"), 2);
		}

		// Deleted text is struck through as s is, also where its line-through is written out.
		[Fact]
		public void DeletedText_IsStruckThrough()
		{
			Assert.Equal(Content("<s>x</s>"), Content("<del>x</del>"));
			Assert.Equal(Content("<s>x</s>"), Content("<del style=\"text-decoration:line-through\">x</del>"));
		}
	}
}
