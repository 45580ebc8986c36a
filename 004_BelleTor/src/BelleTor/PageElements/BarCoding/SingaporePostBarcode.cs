using System.Collections.Generic;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Singapore Post 4-state customer barcode: the postal code in the RM4SCC character set,
	/// rows and columns, with its check character, ascender start bar and full stop bar.
	/// </summary>
	internal class SingaporePostBarcode : PostalBarcodeBase
	{
		public SingaporePostBarcode(string value, float x, float y) : base(value, x, y, 14.4f, 1.44f)
		{
		}

		internal override int[] GetBars()
		{
			Rm4sccBarcode symbol = new Rm4sccBarcode(Value, X, Y);
			return symbol.GetBars();
		}
	}
}
