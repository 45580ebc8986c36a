using Barcodes;
using BelleTor.PageElements.BarCoding;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>The PDF library's 1-D barcode encoders and elements.</summary>
	public class BarcodeTests
	{
		// A character above 0xFF ('\u0141', whose low byte is 'A') is not Code 39 or Code 93 data and is
		// rejected, not drawn as 'A'.
		[Fact]
		public void Code39AndCode93_RejectCharactersAboveFF()
		{
			Assert.Throws<BarcodeDataException>(() => new Code39Encoder("A\u0141B", 0, 1).Encode());
			Assert.Throws<BarcodeDataException>(() => new Code93Encoder("A\u0141B"));
		}
	}
}
