using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An ISSN (serial number) drawn as its EAN-13 symbol, with the "ISSN …" line above the bars;
	/// the symbol sits TopTextHeight below Y.
	/// </summary>
	internal class IssnBarcode : Ean13Barcode
	{
		private readonly string text;

		public IssnBarcode(string value, float x, float y) : this(value, x, y, 1f)
		{
		}

		public IssnBarcode(string value, float x, float y, float scale) : base(ToEan13(value), x, y, scale)
		{
			text = "ISSN " + value;
		}

		internal float TopTextHeight
		{
			get { return TopLineHeight(); }
		}

		/// <summary>
		/// The EAN-13 digits: a 13-digit number stays as it is (with its check digit); an 8-digit
		/// ISSN (check digit X included) becomes 977, its first 7 digits and the issue code 00.
		/// </summary>
		internal static string ToEan13(string value)
		{
			string number = DigitsOf(value);
			if (number.Length == 7 || number.Length == 8)
			{
				number = "977" + number.Substring(0, 7) + "00";
			}
			return number;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			DrawBelowTopLine(writer, text, () => base.DrawBarCode(writer));
		}
	}
}
