using System.Collections.Generic;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A KIX (Dutch postal customer index) element: the RM4SCC character bars, without start,
	/// stop or check character.
	/// </summary>
	internal class KixBarcode : PostalBarcodeBase
	{
		public KixBarcode(string value, float x, float y) : base(value, x, y, 14.4f, 1.44f)
		{
		}

		internal override int[] GetBars()
		{
			List<int> bars = new List<int>();
			foreach (int index in Rm4sccBarcode.GetIndexes(Value))
			{
				Rm4sccBarcode.AddCharacter(bars, index);
			}
			return bars.ToArray();
		}
	}
}
