using System.Text;
using Barcodes;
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
	}
}
