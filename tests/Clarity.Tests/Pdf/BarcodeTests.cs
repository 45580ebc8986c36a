using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Barcodes;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements.BarCoding;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>The PDF library's 1-D barcode encoders and elements.</summary>
	public class BarcodeTests
	{
		// "123403" has the MSI Mod 11 check digit 10, which is written as the digits 1 and 0 (a Mod 10 digit
		// follows for Mod1110); encoding it must not fail.
		[Fact]
		public void Msi_Mod11CheckDigitTen_IsWrittenAsOneZero()
		{
			var mod11 = new MsiEncoder("123403", 0, 1, (int)CheckDigitAlgorithm.Mod11);
			Assert.Equal("12340310", System.Text.Encoding.ASCII.GetString(mod11.InputData));
			Assert.Equal(8 * 12 + 7, mod11.GetCode().Length);

			var mod1110 = new MsiEncoder("123403", 0, 1, (int)CheckDigitAlgorithm.Mod1110);
			Assert.Equal("123403107", System.Text.Encoding.ASCII.GetString(mod1110.InputData));
			Assert.Equal(9 * 12 + 7, mod1110.GetCode().Length);
		}

		// The symbol width is the module count times the module width (XDimension).
		[Fact]
		public void LinearBarcodes_SymbolWidthScalesWithXDimension()
		{
			Assert.Equal(new Code93Encoder("CODE93").GetEncodedLength() * 2f,
				new Code93Barcode("CODE93", 0, 0, 40, 2f).GetSymbolWidth());
			Assert.Equal(new Identcode("12345678901").GetBits().Length * 2f,
				new DeutschePostIdentcodeBarcode("12345678901", 0, 0, 40, 2f).GetSymbolWidth());
			Assert.Equal(new Leitcode("1234567890123").GetBits().Length * 2f,
				new DeutschePostLeitcodeBarcode("1234567890123", 0, 0, 40, 2f).GetSymbolWidth());
		}

		// A character above 0xFF ('\u0141', whose low byte is 'A') is not Code 39 or Code 93 data and is
		// rejected, not drawn as 'A'.
		[Fact]
		public void Code39AndCode93_RejectCharactersAboveFF()
		{
			Assert.Throws<BarcodeDataException>(() => new Code39Encoder("A\u0141B", 0, 1).Encode());
			Assert.Throws<BarcodeDataException>(() => new Code93Encoder("A\u0141B"));
		}

		// An FNC1 ("~1") that no longer fits the current symbol starts the next one; the full symbol is
		// stored once and the separator begins the next symbol.
		[Fact]
		public void UpperCaseEncoder_SeparatorThatDoesNotFit_StartsTheNextSymbol()
		{
			var encoder = new UpperCaseEncoder(8, true, true, Enumerations.ISO15434EncodationSchemes.Ascii, false);
			encoder.EncodeUpperCase(Encoding.ASCII.GetBytes("ABC~1DEF"), true, new CodeWordBuffer());
			Assert.Equal(3, encoder.OverFlowDataCodeWords.Count);
			Assert.Equal(new byte[] { 232 }, (byte[])encoder.OverFlowDataCodeWords[1]);
		}

		// A Data Matrix C40 or Text run whose values leave one over after the triples ends in ASCII, not with two
		// zero pads that read as Shift 1 and NUL: "ABCD" in C40 and "AB" in Text (shifted capitals) end with the
		// unlatch 254 and 'D' or 'B' plus one.
		[Fact]
		public void DataMatrixC40AndText_OneValueLeftOver_EndsInAscii()
		{
			CodeWordBuffer c40 = new UpperCaseEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true)
				.EncodeUpperCase(Encoding.ASCII.GetBytes("ABCD"), false, new CodeWordBuffer());
			Assert.Equal(new byte[] { 230, 89, 233, 254, 69 }, c40.Items.Take(c40.Count));
			CodeWordBuffer text = new LowerCaseEncoder(0, false, true, Enumerations.ISO15434EncodationSchemes.Ascii, true)
				.EncodeLowerCase(Encoding.ASCII.GetBytes("AB"), false, new CodeWordBuffer());
			Assert.Equal(new byte[] { 239, 12, 171, 254, 67 }, text.Items.Take(text.Count));
		}

		// A PDF417 layout element moved before it is laid out draws its barcode at the new place.
		[Fact]
		public void Pdf417Layout_DrawsAtPositionSetBeforeLayout()
		{
			string dlex = "<document version=\"2.0\"><page id=\"p\" margins=\"0\"><elements><pdf417Barcode id=\"b\" "
				+ "x=\"10\" y=\"20\" width=\"300\" height=\"100\" value=\"PDF417\" align=\"Left\" vAlign=\"Top\"/>"
				+ "</elements></page></document>";
			var layout = new DocumentLayout(new DlexDocument(Encoding.ASCII.GetBytes(dlex)));
			var element = (Pdf417Element)layout.GetLayoutElementById("b");
			element.X = 200f;
			element.Y = 100f;
			var pdf = new MemoryStream();
			layout.Layout().Draw(pdf);
			Assert.Contains(" 200 665 cm", Encoding.ASCII.GetString(pdf.ToArray()));
		}

		// Lays out one template barcode, given its tag and attributes, after setting the named layout element
		// properties; returns the PDF's cm operators and whether a barcode image was drawn.
		private static string LayOutBarcode(string element, params object[] properties)
		{
			string dlex = "<document version=\"2.0\"><page id=\"p\" margins=\"0\"><elements><" + element
				+ " id=\"b\"/></elements></page></document>";
			var layout = new DocumentLayout(new DlexDocument(Encoding.ASCII.GetBytes(dlex)));
			var target = layout.GetLayoutElementById("b");
			for (int i = 0; i < properties.Length; i += 2)
				target.GetType().GetProperty((string)properties[i]).SetValue(target, properties[i + 1]);
			var pdf = new MemoryStream();
			layout.Layout().Draw(pdf);
			string text = Encoding.ASCII.GetString(pdf.ToArray());
			return string.Join("|", Regex.Matches(text, @"[-\d. ]+ cm").Cast<Match>().Select(m => m.Value)) + (text.Contains("BI /W") ? "|image" : "");
		}

		// A barcode moved, resized or turned before layout is drawn as one placed so in the template, and one
		// without a value draws nothing.
		[Theory]
		[InlineData("linearBarcode type=\"Code128\"")]
		[InlineData("pdf417Barcode")]
		[InlineData("dataMatrixBarcode")]
		[InlineData("aztecBarcode")]
		[InlineData("qrCode")]
		public void BarcodeLayout_FollowsElementPlacementAndMissingValue(string tag)
		{
			string placed = LayOutBarcode(tag + " value=\"ABC123\" x=\"200\" y=\"100\" width=\"120\" height=\"80\" angle=\"90\"");
			Assert.Contains("0 -1 1 0 ", placed);
			Assert.Equal(placed, LayOutBarcode(tag + " value=\"ABC123\" x=\"10\" y=\"20\" width=\"300\" height=\"100\"",
				"X", 200f, "Y", 100f, "Width", 120f, "Height", 80f, "Angle", 90f));
			Assert.DoesNotContain("image", LayOutBarcode(tag + " x=\"10\" y=\"20\" width=\"300\" height=\"100\""));
		}
	}
}
