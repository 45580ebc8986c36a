using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>Page elements of the PDF library drawn or measured as a program uses them.</summary>
	public class PageElementTests
	{
		private static string Render(PageLayout layout)
		{
			var stream = new MemoryStream();
			layout.GetDocument().Draw(stream);
			return Encoding.ASCII.GetString(stream.ToArray());
		}

		[Fact]
		public void TextAreaKerningFollowsItsText()
		{
			var empty = new TextArea("", 0f, 0f, 200f, 100f) { KerningEnabled = true };
			Assert.Empty(empty.GetKerningValues().Values);

			var area = new TextArea("AV", 0f, 0f, 200f, 100f) { KerningEnabled = true };
			Assert.Single(area.GetKerningValues().Values);
			area.Text = "AVAVA";
			Assert.Equal(4, area.GetKerningValues().Values.Length);
		}

		// A rich-text field whose markup holds an empty paragraph, and a push button given no behaviour, are drawn.
		[Fact]
		public void FormFieldsWithoutOptionalParts_AreDrawn()
		{
			var layout = new PageLayout();
			layout.AddButton("send", 100f, 20f).Behavior = null;
			Assert.Contains("/Subtype/Widget", Render(layout));

			var document = new Graphics.BelleTor.PdfResources();
			var page = new Graphics.BelleTor.PdfPage(new Graphics.BelleTor.PageDimensions(612, 792, 36));
			page.Elements.Add(new BelleTor.PageElements.Forms.RichTextField("notes", 0f, 0f, 200f, 30f, "<body><p/><p>Hello</p></body>"));
			document.Pages.Add(page);
			var pdf = new MemoryStream();
			document.Draw(pdf);
			Assert.Contains("/Tx BMC", Encoding.ASCII.GetString(pdf.ToArray()));
		}

		private static string Render(PageElement element, int rotate = 0)
		{
			var document = new Graphics.BelleTor.PdfResources();
			var page = new Graphics.BelleTor.PdfPage(new Graphics.BelleTor.PageDimensions(612, 792, 36)) { Rotate = rotate };
			page.Elements.Add(element);
			document.Pages.Add(page);
			var pdf = new MemoryStream();
			document.Draw(pdf);
			return Encoding.ASCII.GetString(pdf.ToArray());
		}

		// A circle laid out by a page layout sits flush left, however often the layout runs.
		[Fact]
		public void LaidOutCircleStaysFlushLeft()
		{
			var layout = new PageLayout();
			var circle = layout.AddCircle(20f);
			Render(layout);
			Render(layout);
			Assert.Equal(20f, circle.X);
		}

		// A border of style None is not drawn, so a shape with no fill draws no path at all.
		[Fact]
		public void UnfilledShapesWithBorderStyleNone_DrawNothing()
		{
			Assert.DoesNotContain(" re", Render(new ImageElement(50f, 50f, 100f, 40f, 2f, Graphics.BelleTor.DashPattern.None)));
			Assert.DoesNotContain(" c", Render(new CircleElement(100f, 100f, 20f, 2f, Graphics.BelleTor.DashPattern.None)));
		}

		// A label on a quarter-turned page is moved for the turn once; writing the document again gives the same page.
		[Fact]
		public void LabelOnQuarterTurnedPage_IsPlacedAlikeEachTime()
		{
			var label = new TextBlockElement("Hello", 36f, 100f, 200f, 20f);
			label.SetCreateLabel(true);
			var first = Regex.Match(Render(label, 90), @"\S+ \S+ Tm").Value;
			Assert.Equal(first, Regex.Match(Render(label, 90), @"\S+ \S+ Tm").Value);
		}

		[Fact]
		public void PercentStackedColumnWithAnEmptyPositionDrawsNoNaN()
		{
			var layout = new PageLayout();
			var chart = layout.AddChart(400f, 300f);
			var plotArea = chart.PlotAreas.Add(50f, 50f, 300f, 200f);
			var collection = new IndexedStackedColumnSeriesCollection();
			var first = new IndexedStackedColumnSeries("First");
			first.Values.Add(new float[] { 1f, 0f, 2f });
			var second = new IndexedStackedColumnSeries("Second");
			second.Values.Add(new float[] { 3f, 0f, 2f });
			collection.Add(first);
			collection.Add(second);
			plotArea.Series.Add(collection);

			var pdf = Render(layout);
			Assert.Contains(" re", pdf);
			Assert.DoesNotContain("NaN", pdf);
		}
	}
}
