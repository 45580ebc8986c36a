using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using Graphics.BelleTor;
using TextShaping;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>Text of the PDF library laid out in lines (kerned, wrapped and right-to-left) and shaped into glyphs,
	/// as a text area on a page uses them.</summary>
	public class TextShapingTests
	{
		private static readonly PdfFont Liberation = TextLayout.FontRegistry.ResolveFont("Liberation Sans", 400, "Normal", false);

		private static string Draw(TextArea area)
		{
			var document = new PdfResources();
			var page = new PdfPage(new PageDimensions(PageSize.Letter, PageOrientation.Portrait, 50f));
			page.Elements.Add(area);
			document.Pages.Add(page);
			var stream = new MemoryStream();
			document.Draw(stream);
			return Encoding.GetEncoding(28591).GetString(stream.ToArray());
		}

		// A justified line of one character has no gap between characters to spread the free width over.
		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(true, true)]
		public void OneCharacterJustifiedLine_GetsNoCharacterSpacing(bool embeddedFont, bool rightToLeft)
		{
			var area = embeddedFont
				? new TextArea("a", 0f, 0f, 200f, 100f, Liberation, 12f, TextAlignment.FullJustify) { RightToLeft = rightToLeft }
				: new TextArea("a", 0f, 0f, 200f, 100f, PdfFont.Helvetica, 12f, TextAlignment.FullJustify) { KerningEnabled = true };

			Assert.DoesNotContain("Infinity", Draw(area));
		}

		[Fact]
		public void EmptyKernedTextArea_IsDrawn()
		{
			Assert.Contains("BT", Draw(new TextArea("", 0f, 0f, 200f, 100f) { KerningEnabled = true }));
		}

		// Right-to-left text in a box narrower than one glyph: each glyph still takes a line of its own.
		[Fact]
		public void RightToLeftAreaNarrowerThanAGlyph_PutsEachGlyphOnALine()
		{
			var pdf = Draw(new TextArea("WWW", 0f, 0f, 3f, 100f, Liberation, 12f) { RightToLeft = true });

			Assert.Equal(3, Regex.Matches(pdf, @"\) Tj").Count);
		}

		// Only a paragraph's first line is shortened by the indent.
		[Fact]
		public void RightToLeftIndentedParagraph_WrapsLaterLinesAtTheFullWidth()
		{
			var text = string.Join(" ", Enumerable.Repeat("aa", 36));
			var area = new TextArea(text, 0f, 0f, 200f, 300f, Liberation, 12f) { RightToLeft = true, ParagraphIndent = 100f };

			Assert.True(area.GetLineTextWidth(0) < 100f);
			Assert.True(area.GetLineTextWidth(1) > 100f);
		}

		// A chained rule of DejaVu Sans that looks ahead past the last glyph of the text must not match: the dotted i
		// with an acute keeps its advance.
		[Fact]
		public void LetterWithTwoMarksAtTheEndOfTheText_KeepsItsAdvance()
		{
			var font = new global::Core.BelleTor.Text.TrueTypeFont("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf");
			var text = "i\u0307\u0301".ToCharArray();

			var glyphs = ((TextLayout.WebFontEncoder)font.Encoder).ShapeLines(text, 0, text.Length, true)[0];

			Assert.True(glyphs[0].x_advance > 0);
		}

		// Marks of classes 230, 220 and 202 after a letter are put in ascending class order.
		[Fact]
		public void MarksAfterALetter_AreSortedByCombiningClass()
		{
			var buffer = new GlyphBuffer(new[] { 0x78, 0x301, 0x323, 0x327 }, 0, 4, ScriptTag.Latin);
			BufferSetup.SetUnicodeProps(buffer);

			buffer.SortGlyphs(1, 4);

			Assert.Equal(new[] { 0x78, 0x327, 0x323, 0x301 }, System.Array.ConvertAll(buffer.Info, g => g.CodePoint));
		}

		// Three glyphs written to the output before any input is read, then the position moved back to the start:
		// the full input array makes room for them.
		[Fact]
		public void MovingBackPastTheReadPosition_GrowsAFullBuffer()
		{
			var buffer = new GlyphBuffer(new[] { 65, 66, 67 }, 0, 3, ScriptTag.Latin);
			buffer.BeginInput();
			buffer.EmitGlyph(88);
			buffer.EmitGlyph(89);
			buffer.EmitGlyph(90);

			Assert.True(buffer.MoveTo(0));
			Assert.Equal(new[] { 88, 89, 90, 65, 66, 67 }, System.Array.ConvertAll(buffer.Info, g => g.CodePoint));
		}

		// Once the output has its own array, a glyph copied at an equal read and write position is a copy of its own.
		[Fact]
		public void CopyAfterTheOutputIsSplitOff_CopiesTheGlyph()
		{
			var buffer = new GlyphBuffer(new[] { 65, 66, 67 }, 0, 3, ScriptTag.Latin);
			buffer.BeginInput();
			buffer.EmitGlyph(88);
			buffer.AdvanceIndex();

			buffer.CopyAndAdvance();

			Assert.NotSame(buffer.Info[1], buffer.Out_info[1]);
			Assert.Equal(66, buffer.Out_info[1].CodePoint);
		}
	}
}
