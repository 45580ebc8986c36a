using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An ISMN (music number) drawn as its EAN-13 symbol, with the "ISMN …" line above the bars;
	/// the symbol sits TopTextHeight below Y.
	/// </summary>
	internal class IsmnBarcode : Ean13Barcode
	{
		private readonly string text;

		public IsmnBarcode(string value, float x, float y) : this(value, x, y, 1f)
		{
		}

		public IsmnBarcode(string value, float x, float y, float scale) : base(ToEan13(value), x, y, scale)
		{
			text = "ISMN " + value;
		}

		internal float TopTextHeight
		{
			get { return TopLineHeight(); }
		}

		/// <summary>
		/// The EAN-13 digits: a 13-digit number stays as it is (with its check digit);
		/// an old M-form ISMN (M and 9 digits) becomes 9790 and its first 8 digits.
		/// </summary>
		internal static string ToEan13(string value)
		{
			string number = DigitsOf(value);
			if (number.Length == 9 && value.TrimStart().StartsWith("M"))
			{
				number = "9790" + number.Substring(0, 8);
			}
			return number;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			DrawBelowTopLine(writer, text, () => base.DrawBarCode(writer));
		}
	}
}
