using System;
using System.IO;
using System.Text;
using Aggregates;
using App.Imaging.Fax;
using App.Pagination;
using BelleTor.LayoutEngine;
using Core.BelleTor.Merger;
using Core.BelleTor.PageElements.Html;
using DataBinding;
using Graphics.BelleTor;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>HTML styles, report page totals, report fonts and Group 3 fax strips.</summary>
	public class StylingAndReportTests
	{
		private static Expression Number(string text)
		{
			return new ExpressionParser((text + "\0").ToCharArray(), 0, text.Length).ParseExpression();
		}

		private static PdfPage NewPage()
		{
			return new PdfPage(new PageDimensions(612, 792));
		}

		[Fact]
		public void PageLastSurvivesASecondFinishOfThePage()
		{
			LastAccumulator last = new LastAccumulator(Number("7"));
			PdfPage page = NewPage();
			last.OnStartLayout(null);
			last.CommitRow();
			last.OnFinishPage(page);
			last.OnFinishPage(page);
			Assert.Equal((object)7m, last.PageLevelComputedValues[0]);
		}

		[Fact]
		public void PageMaxKeepsEachPagesOwnMaximum()
		{
			MaxAccumulator max = new MaxAccumulator(Number("5"));
			max.OnStartLayout(null);
			max.CommitRow();
			max.OnFinishPage(NewPage());
			Assert.Equal((object)0m, max.ReadPageValue(true));

			max.OnStartLayout(null);
			max.CommitRow();
			max.OnFinishPage(NewPage());
			Assert.Equal((object)5m, max.ReadPageValue(true));

			// A page without rows has no maximum.
			max.OnFinishPage(NewPage());
			Assert.IsType<DBNull>(max.PageLevelComputedValues[0]);
			Assert.Equal((object)5m, max.ReadPageValue(true));
		}

		// Mean(*) counts every row and adds nothing to the sum.
		[Fact]
		public void PageMeanOfStarCountsEachRow()
		{
			MeanAccumulator mean = new MeanAccumulator(null);
			mean.OnStartLayout(null);
			mean.CommitRow();
			mean.OnFinishPage(NewPage());
			Assert.Equal((object)1, mean.PageLevelComputedValues[1]);
		}

		// A break at the top of the detail leaves the part's first region empty; with no rows every region is empty,
		// and the part still gets its one page.
		[Fact]
		public void MultiColumnReportWithEmptyRegionsIsLaidOut()
		{
			string dlex = "<document version=\"2.0\"><report id=\"r\" dataName=\"rows\" columns=\"2\"><detail height=\"20\">"
				+ "<pageBreak y=\"0\"/><rectangle x=\"0\" y=\"5\" width=\"50\" height=\"10\"/></detail></report></document>";
			ObjectDataSource data = new ObjectDataSource();
			data.Add("rows", new object[] { 1, 2 });
			PdfResources document = new DocumentLayout(new DlexDocument(Encoding.ASCII.GetBytes(dlex))).Layout(data);
			Assert.Equal(2, document.Pages.Count);
			data = new ObjectDataSource();
			data.Add("rows", new object[0]);
			Assert.Equal(1, new DocumentLayout(new DlexDocument(Encoding.ASCII.GetBytes(dlex))).Layout(data).Pages.Count);
		}

		// A formula holding a report total is written again once the total is known, from the values stored when it
		// was laid out; each argument it reads then, the data fields as well as the total, is stored for it.
		[Theory]
		[InlineData("PMT(0,12,Sum(Amount),Extra)", "2")]
		[InlineData("Replace(\"Total X\",Mark,Sum(Amount))", "Total -2")]
		[InlineData("FV(0,12,Sum(Amount),Extra)", "46")]
		[InlineData("PV(0,12,Sum(Amount),Extra)", "46")]
		[InlineData("Round(Rate(12,0,1,Sum(Amount)),4)", "0.0595")]
		[InlineData("Format(Sum(Amount),\"0.00\")", "-2.00")]
		public void FormulaWithAReportTotalIsWrittenAgainFromEachArgument(string formula, string expected)
		{
			string dlex = "<document version=\"2.0\"><report id=\"r\" dataName=\"rows\"><detail height=\"20\">"
				+ "<recordArea id=\"t\" x=\"0\" y=\"0\" width=\"400\" height=\"20\"><text>#" + formula + "#</text></recordArea>"
				+ "</detail></report></document>";
			ObjectDataSource data = new ObjectDataSource();
			data.Add("rows", new object[] { new System.Collections.Hashtable { { "Amount", -2 } } });
			data.Add("Extra", -22);
			data.Add("Mark", "X");
			MemoryStream stream = new MemoryStream();
			new DocumentLayout(new DlexDocument(Encoding.ASCII.GetBytes(dlex))).Layout(data).Draw(stream);
			Assert.Contains("[(" + expected + ")] TJ", Encoding.ASCII.GetString(stream.ToArray()));
		}

		// A tag in the document body that is neither a report nor a page is refused, not read for ever.
		[Fact(Timeout = 10000)]
		public async System.Threading.Tasks.Task DocumentBodyWithAnotherTagIsRefused()
		{
			byte[] dlex = Encoding.ASCII.GetBytes("<document version=\"2.0\"><page id=\"p\"/><note/></document>");
			await Assert.ThrowsAsync<FormulaException>(() => System.Threading.Tasks.Task.Run(() => new DlexDocument(dlex)));
		}

		[Fact]
		public void MarginWithALeadingPointIsALength()
		{
			Assert.Equal(TextMatrix("<div style=\"margin:0.5in\">M</div>"), TextMatrix("<div style=\"margin:.5in\">M</div>"));
		}

		private static string TextMatrix(string html)
		{
			PdfResources document = new PdfResources();
			PdfPage page = new PdfPage(new PageDimensions(612, 792, 36));
			page.Elements.Add(new HtmlArea(html, 0, 0, 500, 700));
			document.Pages.Add(page);
			MemoryStream stream = new MemoryStream();
			document.Draw(stream);
			string pdf = Encoding.ASCII.GetString(stream.ToArray());
			int end = pdf.IndexOf(" Tm", StringComparison.Ordinal);
			Assert.True(end > 0);
			int start = pdf.LastIndexOf('\n', end) + 1;
			return pdf.Substring(start, end - start);
		}

		// A relative font size scales against an enclosing relative size once that is resolved: 12 x 2 x 1.5.
		[Theory]
		[InlineData("<div style=\"font-size:2em\"><span style=\"font-size:1.5em\">M</span></div>")]
		[InlineData("<div style=\"font-size:200%\"><p><span style=\"font-size:150%\">M</span></p></div>")]
		public void NestedRelativeFontSizesMultiply(string html)
		{
			PdfResources document = new PdfResources();
			PdfPage page = new PdfPage(new PageDimensions(612, 792, 36));
			page.Elements.Add(new HtmlArea(html, 0, 0, 500, 700));
			document.Pages.Add(page);
			MemoryStream stream = new MemoryStream();
			document.Draw(stream);
			Assert.Contains(" 36 Tf", Encoding.ASCII.GetString(stream.ToArray()));
		}

		// A rich-text style written as CSS usually is: a space after each colon, fractional point sizes.
		[Fact]
		public void RichTextStyleTakesSpacedEntriesAndFractionalSizes()
		{
			RichText.TextStyle style = new RichText.TextStyle("text-align: right; font-weight: bold; font-size: 10.5pt");
			Assert.Equal(TextAlignment.Right, style.Align);
			Assert.Equal(700, style.FontWeight);
			Assert.Equal(10.5f, style.FontSize);
		}

		[Fact]
		public void Group3RowEndingInBlackLeavesTheNextRowWhole()
		{
			// Two rows of 4 pixels: white 0 (00110101), black 4 (011), then white 4 (1011).
			byte[] data = { 0x35, 0x76 };
			byte[] output = new byte[4];
			Group3FaxDecoder decoder = new Group3FaxDecoder(data, 4, 2, output, 0, 0);
			Assert.Equal(1, decoder.GetOutputByteIndex());
			Assert.Equal(new byte[] { 0x35, 0x76 }, new[] { output[0], output[1] });
		}

		[Fact]
		public void FontSuffixBoldItalicGivesTheBoldItalicFace()
		{
			string spec = "Liberation Sans:bolditalic";
			PdfFont font = new ExpressionParser((spec + "\0").ToCharArray(), 0, spec.Length).ParseFont(null);
			Assert.Equal("LiberationSans-BoldItalic", font.Name);
		}

		[Fact]
		public void UpdateOfAFileWithAnIndexedXRefStreamNumbersNewObjectsAfterItsOwn()
		{
			string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
			PdfSamples.WithObjectStream(path, "One", true);
			int length = (int)new FileInfo(path).Length;
			byte[] updated = new SignableDocument(new MergeDocument(path)).Draw();
			File.Delete(path);
			string update = Encoding.ASCII.GetString(updated, length, updated.Length - length);
			Assert.DoesNotMatch(@"(?m)^7 0 obj", update);
			Assert.Matches(@"(?m)^8 0 obj", update);
		}
	}
}
