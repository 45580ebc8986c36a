using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>HTML to PDF (HtmlArea through the PageLayout facade) on plain pages: tags the parser and the layout must
	/// take without stopping, and table cells and styles that must reach the page.</summary>
	public class HtmlElementTests
	{
		private static string Render(string html)
		{
			var layout = new PageLayout();
			layout.AddHtml(html);
			var pdf = new MemoryStream();
			layout.GetDocument().Draw(pdf);
			return Encoding.GetEncoding("ISO-8859-1").GetString(pdf.ToArray());
		}

		/// <summary>Text runs the page draws (one TJ per laid out run of text).</summary>
		private static int TextRuns(string html) => Regex.Matches(Render(html), @"\] TJ").Count;

		/// <summary>The words the page draws. The embedded Liberation fonts keep the standard glyph order (glyph 3 is
		/// the space), so a two-byte glyph id plus 29 is the character for ASCII letters, digits and the space.</summary>
		private static string Words(string html)
		{
			var text = new StringBuilder();
			foreach (Match run in Regex.Matches(Render(html), @"\[\((.*?)\)\] TJ", RegexOptions.Singleline))
			{
				for (int i = 1; i < run.Groups[1].Value.Length; i += 2) text.Append((char)(run.Groups[1].Value[i] + 29));
				text.Append(' ');
			}
			return string.Join(" ", text.ToString().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		}

		// An attribute written without a value (align, type, rules, frame) reads as null.
		[Fact]
		public void AttributesWithoutValue_AreLaidOut()
		{
			var pdf = Render("<html><body><h1 align>Title</h1><hr align><div align>Text</div>"
				+ "<p>Name <input type></p><table border=1 rules><caption align>Cap</caption><tr><td>a</td></tr></table>"
				+ "<table border=1 frame><tr><td>b</td></tr></table></body></html>");
			Assert.Contains("%%EOF", pdf);
		}

		// A first child, option or row that is not displayed builds no layout element.
		[Fact]
		public void HiddenFirstChildren_AreLaidOut()
		{
			var pdf = Render("<html><body><pre><span style=\"display:none\">x</span>line one\nline two</pre>"
				+ "<select size=3><option style=\"display:none\">a</option><option>b</option><option>c</option></select>"
				+ "<select multiple size=3><option style=\"display:none\">a</option><option>b</option><option>c</option></select>"
				+ "<table border=1><thead><tr style=\"display:none\"><td>h</td></tr></thead>"
				+ "<tfoot><tr style=\"display:none\"><td>f</td></tr></tfoot><tr><td>a</td></tr></table></body></html>");
			Assert.Contains("%%EOF", pdf);
		}

		// Cells written outside a tr are gathered into a row of their own, which the next section or the table end closes.
		[Fact]
		public void CellsOutsideARow_AreKept()
		{
			Assert.Equal(4, TextRuns("<html><body><table border=1><thead><th>H1</th><th>H2</th>"
				+ "<tbody><tr><td>a</td><td>b</td></tr></tbody></table></body></html>"));
			Assert.Equal(4, TextRuns("<html><body><table border=1><tbody><td>a</td><td>b</td>"
				+ "<tfoot><tr><td>f</td><td>g</td></tr></tfoot></table></body></html>"));
			Assert.Equal(2, TextRuns("<html><body><table border=1><tfoot><td>f</td><td>g</td></table></body></html>"));
		}

		// Cell text that starts with a space, whose space is dropped, goes on after each wrapped line from where that
		// line stopped, repeating no character.
		[Fact]
		public void WrappedCellTextAfterALeadingSpace_IsDrawnOnce()
		{
			var words = string.Join(" ", Enumerable.Range(0, 40).Select(i => "word" + i));
			Assert.Equal(words + " b", Words("<html><body><table border=1><tr><td> " + words + "</td><td>b</td></tr></table></body></html>"));
		}

		// A one-character text run inside pre is a space only when that character is one.
		[Fact]
		public void SingleCharacterInPre_IsDrawn()
		{
			Assert.Equal(3, TextRuns(" <html><body><pre><b>a</b>x<b>b</b></pre></body></html>"));
		}

		// An element that is italic by default keeps a font style of its own.
		[Fact]
		public void OwnFontStyleOfAnItalicElement_IsKept()
		{
			foreach (var tag in new[] { "i", "em", "var", "dfn", "cite" })
				Assert.DoesNotContain("LiberationSans-Italic", Render("<html><body><" + tag + " style=\"font-style:normal\">c</" + tag + "></body></html>"));
		}

		// An entity without its ';' at the very end of the content stays as its text.
		[Fact]
		public void UnterminatedEntityAtTheEnd_StaysText()
		{
			Assert.Equal("a &#65", Words("<html><body><p>a &#65"));
			Assert.Equal("a &lt", Words("<html><body><p>a &lt"));
			Assert.Equal("a < b &#66", Words("<html><body><p>a &lt; b &#66"));
		}

		// A relative font size on a blockquote is taken once against its parent's size.
		[Fact]
		public void RelativeFontSizeOfABlockquote_IsAppliedOnce()
		{
			Assert.Contains("/F1 24 Tf", Render("<html><body><blockquote style=\"font-size:2em\">q</blockquote></body></html>"));
			Assert.Contains("/F1 18 Tf", Render("<html><body><blockquote style=\"font-size:150%\">q</blockquote></body></html>"));
		}

		// A sibling rule matches the element after a block that ends in a rule (hr).
		[Fact]
		public void SiblingRuleAfterABlockEndingInAnHr_Applies()
		{
			Assert.Contains("1 0 0 rg", Render("<html><head><style>div + p {color:#ff0000}</style></head><body><div>a<hr></div><p>x</p></body></html>"));
		}

		// A line feed in a class attribute separates the class names.
		[Fact]
		public void ClassNamesOnSeparateLines_AreMatched()
		{
			Assert.Contains("1 0 0 rg", Render("<html><head><style>.b{color:#ff0000}</style></head><body><p class=\"a\nb\">x</p></body></html>"));
		}

		// An entity in a textarea is drawn in its place, and the text after it is read on to its end.
		[Theory]
		[InlineData("a&lt;bc def", "a<bc def")]
		[InlineData("a&lt; bc", "a< bc")]
		[InlineData("a&lt;&gt;b", "a<>b")]
		public void EntityInATextarea_IsDrawnInPlace(string text, string drawn)
		{
			var runs = Regex.Matches(Render("<html><body><textarea>" + text + "</textarea></body></html>"), @"\n\((.*?)\) Tj\n", RegexOptions.Singleline);
			Assert.Equal(drawn, string.Concat(runs.Cast<Match>().SelectMany(run => run.Groups[1].Value.Where((c, i) => i % 2 == 1).Select(c => (char)(c + 29)))));
		}

		// A column with a percentage width takes that share of the table, as a column group does.
		[Fact]
		public void PercentageWidthOfAColumn_IsAShareOfTheTable()
		{
			Func<string, string> positions = cols => string.Join(" ", Regex.Matches(Render("<html><body><table border=1 width=400>" + cols
				+ "<tr><td>a</td><td>b</td></tr></table></body></html>"), @"[\d.]+ [\d.]+ Tm").Cast<Match>().Select(m => m.Value));
			Assert.Equal(positions("<colgroup width=\"25%\"></colgroup>"), positions("<col width=\"25%\">"));
		}
	}
}
