using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Layout;
using Units;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>HTML to PDF (HtmlArea over the Layout elements): boxes that flow on to a next page, their backgrounds,
	/// and the float manager that follows positioned elements; and a list item that flows on to a next page.</summary>
	public class HtmlFlowTests
	{
		private static string Draw(params PageElementBase[] areas)
		{
			var document = new PdfResources();
			foreach (var area in areas)
			{
				var page = new PdfPage(new PageDimensions(PageSize.Letter, PageOrientation.Portrait, 50f));
				page.Elements.Add(area);
				document.Pages.Add(page);
			}
			using (var stream = new MemoryStream())
			{
				document.Draw(stream);
				return Encoding.GetEncoding("ISO-8859-1").GetString(stream.ToArray());
			}
		}

		/// <summary>A black 8-bit gray PNG of the given size, as a data address.</summary>
		private static string Png(int width, int height)
		{
			return "data:image/png;base64," + Convert.ToBase64String(ImageTests.Png(width, height, 8, 0, false, new byte[(width + 1) * height]));
		}

		// A background image tile is clipped to the place where it is drawn (the clip rectangle's corner is the
		// tile's corner), not to a rectangle at the page's foot.
		[Fact]
		public void BackgroundTile_IsClippedWhereItIsDrawn()
		{
			var pdf = Draw(new HtmlArea("<div style=\"width:100px;height:40px;background-image:url(" + Png(8, 7)
				+ ");background-repeat:no-repeat\">x</div>", 0f, 0f, 500f, 680f));

			var tile = Regex.Match(pdf, @"(\S+) (\S+) \S+ \S+ re\nW\nn\n\S+ 0 0 \S+ (\S+) (\S+) cm\n/X\d+ Do");
			Assert.True(tile.Success);
			Assert.Equal(tile.Groups[3].Value + " " + tile.Groups[4].Value, tile.Groups[1].Value + " " + tile.Groups[2].Value);
		}

		// A body with a repeat-y background 12px from the left runs on to a second page, where the same painter paints
		// it again; each page paints the body's whole width as one piece (the progress step). Both columns are 9pt in.
		[Fact]
		public void RepeatYBackground_PaintedAgain_KeepsItsPosition()
		{
			var area = new HtmlArea("<body style=\"background-image:url(" + Png(8, 9) + ");background-repeat:repeat-y;background-position:12px 0\">"
				+ string.Concat(Enumerable.Repeat("<p>line</p>", 12)) + "</body>", 0f, 0f, 500f, 100f);
			Assert.True(area.HasOverflowText());
			area.BodyLayoutElement.BackgroundImageResource.SetProgressStep(Length2.FromSingle(500f));

			var pdf = Draw(area, area.GetOverflowHtmlArea(0f, 0f));

			var columns = Regex.Matches(pdf, @"6 0 0 6\.75 (\S+) \S+ cm").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(30, columns.Count);
			Assert.All(columns, x => Assert.Equal("59", x));
		}

		// A body 900px (675pt) high in a 300pt area runs on to a continuation, which takes the rest of the height;
		// the body itself keeps the height it was styled with.
		[Fact]
		public void OverflowingBodyWithHeight_KeepsItsStyledHeight()
		{
			var area = new HtmlArea("<body style=\"height:900px\">" + string.Concat(Enumerable.Repeat("<p>line</p>", 40)) + "</body>", 0f, 0f, 500f, 300f);
			Assert.True(area.HasOverflowText());

			Assert.Equal(675f, area.BodyLayoutElement.MeasureRequiredHeight(Length2.FromSingle(500f)));
		}

		// A manager with a waiting holder (after an ordinary element) is cloned for the next page; an in-flow element
		// then added to the original takes the holder's place, not the ordinary element's.
		[Fact]
		public void ClonedFloatManager_KeepsItsHolderPositions()
		{
			var manager = new FloatLayoutManager();
			var first = new DivisionElement();
			var moved = new DivisionElement { IsInFlowElement = true };
			manager.AddElement(first);
			manager.AddElement(new DivisionElement { IsInFlowElementHolder = true });
			manager.Clone();

			manager.AddElement(moved);

			Assert.Same(first, manager.BoundingElementList[0].Element);
			Assert.Same(moved, manager.BoundingElementList[1].Element);
		}

		/// <summary>A one-item list 100 wide and 40 high, two paragraphs of 60 letters each, with the part that runs
		/// on to a second page.</summary>
		private static string DrawContinuedListItem(TextAlignment align, bool strikeThrough)
		{
			var list = new UnorderedListElement(0f, 0f, 100f, 40f);
			var item = list.Items.Add(new string('a', 60) + "\n" + new string('b', 60));
			item.Font = new global::Core.BelleTor.Text.TrueTypeFont("/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf") { UseCharacterShaping = true };
			item.TextAlign = align;
			item.StrikeThrough = strikeThrough;
			return Draw(list, (PageElementBase)((FlowableElement)list).GetOverflow(400f).GetElement());
		}

		// A justified list item of long words runs on to a second page; there too each full line is spread over the
		// width by character spacing, as on the first page.
		[Fact]
		public void ContinuedJustifiedListItem_SpreadsEachFullLine()
		{
			var pdf = DrawContinuedListItem(TextAlignment.Justify, false);

			var spacings = Regex.Matches(pdf, @"(\S+) Tc\n1 0 0 1 \S+ \S+ Tm\n\((\x00.){11}\) Tj").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
			Assert.Equal(10, spacings.Count);
			Assert.DoesNotContain("0", spacings);
		}

		// A struck-through list item runs on to a second page: each line drawn on either page is struck through.
		[Fact]
		public void ContinuedStruckListItem_StrikesEachLine()
		{
			var pdf = DrawContinuedListItem(TextAlignment.Left, true);

			Assert.Equal(Regex.Matches(pdf, @" Tm\n\(\x00").Count, Regex.Matches(pdf, @" m\n\S+ \S+ l\n").Count);
		}
	}
}
