using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using Core.BelleTor.Merger;
using DataBinding;
using Graphics.BelleTor;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>The PDF library's report expressions, embedded TrueType subsets and form field actions, run the way
	/// a page layout or a report template uses them.</summary>
	public class FontAndFormTests
	{
		private static string Evaluate(string template) => new string(new SegmentParser(template).Render(null));

		private static string Write(PageLayout layout) => Write(layout.GetDocument());

		private static string Write(PdfResources document)
		{
			var stream = new MemoryStream();
			document.Draw(stream);
			return Encoding.GetEncoding(28591).GetString(stream.ToArray());
		}

		/// <summary>A combiner holding one page with the given fields (see PdfSamples.WithFields).</summary>
		private static PDFCombiner Combine(params string[] fieldEntries)
		{
			var path = Path.GetTempFileName();
			PdfSamples.WithFields(path, "Form", fieldEntries);
			var combiner = new PDFCombiner();
			combiner.Append(path);
			return combiner;
		}

		// Spaces after the last operator (a closing parenthesis) end the expression; a double minus is a
		// subtraction of a negated operand, as report formulas have no decrement.
		[Fact]
		public void Expression_TrailingSpaceAfterParenthesis_AndDoubleMinus_Evaluate()
		{
			Assert.Equal("7", Evaluate("#(5+2) #"));
			Assert.Equal("7", Evaluate("#5--2#"));
			Assert.Equal("12", Evaluate("#2*5--2#"));
		}

		// The subset font program of an embedded TrueType font starts with a table directory whose search range is
		// the largest power of two not above the table count, times 16, and whose range shift makes up the rest.
		[Fact]
		public void EmbeddedTrueTypeSubset_HasValidTableDirectoryHeader()
		{
			var layout = new PageLayout();
			layout.AddText("Hello world").Font = TextLayout.FontRegistry.ResolveFont("Liberation Sans", 400, "Normal", false);
			var pdf = Write(layout);

			var number = Regex.Match(pdf, @"/FontFile2 (\d+) 0 R").Groups[1].Value;
			var obj = pdf.IndexOf("\n" + number + " 0 obj", StringComparison.Ordinal);
			var start = pdf.IndexOf("stream", obj, StringComparison.Ordinal) + 6;
			while (pdf[start] == '\r' || pdf[start] == '\n') start++;
			var raw = Encoding.GetEncoding(28591).GetBytes(pdf.Substring(start + 2, pdf.IndexOf("endstream", start, StringComparison.Ordinal) - start - 2));
			var font = new byte[12];
			using (var inflate = new DeflateStream(new MemoryStream(raw), CompressionMode.Decompress))
				Assert.Equal(12, inflate.Read(font, 0, 12));

			int tables = font[4] << 8 | font[5];
			int searchRange = font[6] << 8 | font[7], selector = font[8] << 8 | font[9], rangeShift = font[10] << 8 | font[11];
			Assert.Equal(16 << selector, searchRange);
			Assert.True(1 << selector <= tables && tables < 2 << selector);
			Assert.Equal(tables * 16 - searchRange, rangeShift);
		}

		// An icon fit's /A array holds the left (horizontal) fraction, then the bottom (vertical) one.
		[Fact]
		public void ButtonIconFit_WritesHorizontalThenVerticalAdjustment()
		{
			var layout = new PageLayout();
			var appearance = layout.AddButton("send", 100, 20).ImageAppearance;
			appearance.HorizontalAdjustment = 0f;
			appearance.VerticalAdjustment = 1f;

			Assert.Contains("/A[0 1]", Write(layout));
		}

		// A JavaScript action long enough to be written as a stream keeps the action chained after it.
		[Fact]
		public void LongJavaScriptAction_KeepsItsNextAction()
		{
			var layout = new PageLayout();
			var script = new JavaScriptAction("app.alert('" + new string('x', 250) + "');");
			script.NextAction = new JavaScriptAction("app.alert('second');");
			layout.AddButton("send", 100, 20).ReaderEvents = new FieldActions { MouseUp = script };

			var pdf = Write(layout);

			Assert.Contains("/Next", pdf);
			Assert.Contains("second", pdf);
		}

		// A combined check box set to a value that names none of its states is written Off, and stays Off: its value
		// reads empty after the write, and a second write does not bring back the source's state. (Its states'
		// appearance is the page's content stream, enough for their names.)
		[Fact]
		public void CombinedCheckBox_SetToNoState_StaysOff()
		{
			var combiner = Combine("/FT/Btn/T(Agree)/V/Yes/AS/Yes/AP<</N<</Yes 5 0 R/Off 5 0 R>>>>");
			var box = combiner.GetFormSettings().Fields["Agree"];
			box.Value = "Maybe";

			Assert.Contains("/T(Agree)/AS/Off/", Write(combiner));
			Assert.Equal("", box.Value);
			Assert.Contains("/T(Agree)/AS/Off/", Write(combiner));
		}

		// A combined signature field keeps its appearance state name, with an appearance or without one.
		[Fact]
		public void CombinedSignatureField_KeepsItsAppearanceState()
		{
			var pdf = Write(Combine("/FT/Sig/T(Approver)/AS/Off", "/FT/Sig/T(Checker)/AS/Off/AP<</N 5 0 R>>"));

			Assert.Contains("/T(Approver)/AS/Off", pdf);
			Assert.Contains("/T(Checker)/AS/Off", pdf);
		}

		// A page's links are taken over (as a report does from its template page) when its annotations also name an
		// object that the file lacks, which counts as null: the second entry is made a link and the third points nowhere.
		[Fact]
		public void TemplateLinks_SkipAnAnnotationThatIsMissing()
		{
			var path = Path.GetTempFileName();
			PdfSamples.WithFields(path, "Links", "/FT/Tx/T(Name)", "/A<</S/URI/URI(http://example.com/)>>", "/FT/Tx/T(Gone)");
			var text = File.ReadAllText(path, Encoding.ASCII);
			File.WriteAllText(path, text.Replace("/Subtype/Widget/A<<", "/Subtype/Link  /A<<").Replace("7 0 R 8 0 R]", "7 0 R 9 0 R]"), Encoding.ASCII);

			var links = new MergeDocument(path).GetPage(1).Annotations.CollectAnnotations(true, 0);

			Assert.Single(links, link => link != null);
		}

		// A rich-text field whose markup holds only an empty paragraph, or nothing, is drawn; its appearance lays out
		// no line and ends each marked part and saved state that it begins.
		[Theory]
		[InlineData("<body><p/></body>")]
		[InlineData("<body/>")]
		public void RichTextField_WithoutText_IsDrawn(string markup)
		{
			var document = new PdfResources();
			var page = new PdfPage(new PageDimensions(612, 792, 36));
			page.Elements.Add(new BelleTor.PageElements.Forms.RichTextField("notes", 0f, 0f, 200f, 30f, markup));
			document.Pages.Add(page);

			var pdf = Write(document);
			Assert.Equal(Regex.Matches(pdf, " BMC\n").Count, Regex.Matches(pdf, "\nEMC\n").Count);
			Assert.Equal(Regex.Matches(pdf, "\nq\n").Count, Regex.Matches(pdf, "\nQ\n").Count);
		}
	}
}
