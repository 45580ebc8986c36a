using System;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Telsavia.PluginAPI;
using Clarity.TaskServerWinService;
using BelleTor.Merger.Forms;
using Core.BelleTor.Merger;
using Telsavia.RevitTaskPlugins.Print_Helpers;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>The PDF task's combine step (PDFCombineRevitProjectOutput) and the split by outlines (PDFUtilities),
	/// over the PDF library's reader, merger and linearized writer.</summary>
	public class PdfCombineSplitTests
	{
		private const string Model = @"{
  ""title"": ""Tower"",
  ""elements"": [
    { ""id"": 10, ""class"": ""Level"", ""name"": ""Level 1"", ""elevation"": 0, ""category"": ""OST_Levels"" },
    { ""id"": 11, ""class"": ""Level"", ""name"": ""Level 2"", ""elevation"": 12, ""category"": ""OST_Levels"" },
    { ""id"": 21, ""class"": ""ViewFamilyType"", ""name"": ""Floor Plan"", ""viewFamily"": ""FloorPlan"" },
    { ""id"": 30, ""class"": ""ViewPlan"", ""name"": ""Level 1"", ""level"": 10, ""type"": 21 },
    { ""id"": 31, ""class"": ""ViewPlan"", ""name"": ""Level 2"", ""level"": 11, ""type"": 21 },
    { ""id"": 34, ""class"": ""ViewSheet"", ""name"": ""Plans"", ""sheetNumber"": ""A101"", ""views"": [ 30 ], ""category"": ""OST_Sheets"" }
  ]
}";

		private static (View[] views, string dir) Prepare()
		{
			var dir = Path.Combine(Path.GetTempPath(), "pdfcombine-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "Tower.json"), Model);
			var doc = new Application().OpenDocumentFile(Path.Combine(dir, "Tower.json"));
			var views = new[] { 30, 31, 34 }.Select(id => (View)doc.GetElement(new ElementId(id))).ToArray();
			return (views, dir);
		}

		// The printed views arrive as 0.pdf, 1.pdf … (two of two pages, one PDF 1.5 file with an object stream and a
		// cross-reference stream); the combined file keeps their pages in order under a "Contents" outline whose
		// entries point at each view's first page, and splitting it writes one file per page.
		[Fact]
		public void Combine_KeepsPagesInOrderUnderContents_AndSplitWritesAFilePerPage()
		{
			var (views, dir) = Prepare();
			PdfSamples.Classic(Path.Combine(dir, "0.pdf"), "First", "Second");
			PdfSamples.WithObjectStream(Path.Combine(dir, "1.pdf"), "Third");
			PdfSamples.Classic(Path.Combine(dir, "2.pdf"), "Fourth", "Fifth");

			var combined = PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger());

			var head = Encoding.ASCII.GetString(File.ReadAllBytes(combined).Take(1024).ToArray());
			Assert.Contains("/Linearized", head);
			var doc = new MergeDocument(combined);
			Assert.Equal(5, doc.Pages.Count);
			Assert.Equal("Contents", doc.Outlines[0].Text);
			var entries = doc.Outlines[0].ChildOutlines;
			Assert.Equal(new[] { "Level 1", "Level 2", "A101 _ Plans" }, Enumerable.Range(0, entries.Count).Select(i => entries[i].Text));
			Assert.Equal(new[] { 1, 3, 4 }, Enumerable.Range(0, entries.Count).Select(i => entries[i].TargetPageNumber));

			var split = PDFUtilities.SplitPDF(combined, Directory.CreateDirectory(Path.Combine(dir, "split")).FullName);

			Assert.Equal(new[] { "A101 _ Plans.pdf", "Level 1.pdf", "Level 2.pdf", "UnknownPage2.pdf", "UnknownPage5.pdf" }, split.Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
			Assert.All(split, f => Assert.Equal(1, new MergeDocument(f).Pages.Count));
			Assert.Contains("(Third)", File.ReadAllText(split.Single(f => f.EndsWith("Level 2.pdf")), Encoding.ASCII));
			Assert.Contains("(Second)", File.ReadAllText(split.Single(f => f.EndsWith("UnknownPage2.pdf")), Encoding.ASCII));
			// A page after the last outlined one is written too.
			Assert.Contains("(Fifth)", File.ReadAllText(split.Single(f => f.EndsWith("UnknownPage5.pdf")), Encoding.ASCII));
		}

		// Form fields survive the combine: a print with two signature fields on one page keeps both, the first
		// widget of the page included, each written as a widget of that page.
		[Fact]
		public void Combine_KeepsEveryFormFieldOfAPage()
		{
			var (views, dir) = Prepare();
			PdfSamples.Classic(Path.Combine(dir, "0.pdf"), "First");
			PdfSamples.WithSignatureFields(Path.Combine(dir, "1.pdf"), "Signed", "Approver", "Checker");
			PdfSamples.Classic(Path.Combine(dir, "2.pdf"), "Fourth");

			var combined = PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger());

			Assert.Equal(2, new MergeDocument(combined).GetPage(2).Annotations.Annotations.Length);
			var text = File.ReadAllText(combined, Encoding.ASCII);
			Assert.Matches(@"/Subtype/Widget/Rect\[72 600 272 650\][^>]*/FT/Sig/T\(Approver\)", text);
			Assert.Matches(@"/Subtype/Widget/Rect\[72 520 272 570\][^>]*/FT/Sig/T\(Checker\)", text);
		}

		// Text and choice fields survive the combine with their values, and the combined catalog's AcroForm lists them.
		[Fact]
		public void Combine_KeepsTextAndChoiceFieldsInTheAcroForm()
		{
			var (views, dir) = Prepare();
			PdfSamples.Classic(Path.Combine(dir, "0.pdf"), "First");
			PdfSamples.WithFields(Path.Combine(dir, "1.pdf"), "Filled", "/FT/Tx/T(Drawn)/V(J. Smith)/DA(/Helv 10 Tf 0 g)",
				"/FT/Ch/Ff 131072/T(Status)/Opt[(Draft)(Issued)]/V(Issued)");
			PdfSamples.Classic(Path.Combine(dir, "2.pdf"), "Fourth");

			var combined = PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger());

			var fields = new MergeDocument(combined).Form.Fields;
			Assert.Equal(new[] { "Drawn", "Status" }, Enumerable.Range(0, fields.Count).Select(i => fields[i].Name));
			Assert.Equal("J. Smith", ((TextField)fields["Drawn"]).GetValue());
			Assert.Equal("Issued", ((TextField)fields["Status"]).GetValue());
			Assert.Equal(131072, fields["Status"].Flags);
			Assert.Equal(10f, ((TextField)fields["Drawn"]).FontSize);
		}

		// A damaged print is reported, not skipped: a cut-off file and a file whose startxref points nowhere.
		[Fact]
		public void DamagedPrint_IsReported()
		{
			var (views, dir) = Prepare();
			PdfSamples.Classic(Path.Combine(dir, "0.pdf"), "First");
			PdfSamples.Classic(Path.Combine(dir, "2.pdf"), "Fourth");
			var good = File.ReadAllBytes(Path.Combine(dir, "0.pdf"));

			File.WriteAllBytes(Path.Combine(dir, "1.pdf"), good.Take(good.Length / 2).ToArray());
			var cut = Assert.ThrowsAny<Exception>(() => PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger()));
			Assert.Contains("%%EOF", cut.Message);

			var text = Encoding.ASCII.GetString(good);
			int at = text.LastIndexOf("startxref\n", StringComparison.Ordinal) + "startxref\n".Length;
			File.WriteAllText(Path.Combine(dir, "1.pdf"), text.Substring(0, at) + "17\n%%EOF\n", Encoding.ASCII);
			var moved = Assert.ThrowsAny<Exception>(() => PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger()));
			Assert.Contains("xref", moved.Message);
			Assert.Empty(Directory.GetFiles(dir, "ClarityPDF*.pdf"));
		}

		// A missing or empty print stops the combine before anything is written, naming the empty sheets.
		[Fact]
		public void MissingOrEmptyPrint_StopsBeforeWriting()
		{
			var (views, dir) = Prepare();
			PdfSamples.Classic(Path.Combine(dir, "0.pdf"), "First");
			File.WriteAllBytes(Path.Combine(dir, "2.pdf"), new byte[0]);

			var ex = Assert.Throws<ClarityException>(() => PDFCombineRevitProjectOutput.CombineViewPDFs(views, dir, new PluginLogger()));

			Assert.Equal("Sheets found with 0 size when consolidating into one : 2 : Plans", ex.Message);
			Assert.Empty(Directory.GetFiles(dir, "ClarityPDF*.pdf"));
		}
	}
}
