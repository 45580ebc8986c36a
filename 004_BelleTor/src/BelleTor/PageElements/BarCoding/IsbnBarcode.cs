using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An ISBN (book number) drawn as its EAN-13 symbol, with the "ISBN …" line above the bars;
	/// the symbol sits TopTextHeight below Y.
	/// </summary>
	internal class IsbnBarcode : Ean13Barcode
	{
		private readonly string text;

		public IsbnBarcode(string value, float x, float y) : this(value, x, y, 1f)
		{
		}

		public IsbnBarcode(string value, float x, float y, float scale) : base(ToEan13(value), x, y, scale)
		{
			text = "ISBN " + value;
		}

		internal float TopTextHeight
		{
			get { return TopLineHeight(); }
		}

		/// <summary>
		/// The EAN-13 digits: a 13-digit number stays as it is (with its check digit);
		/// a 10-digit ISBN gets the 978 prefix and loses its check digit (X included).
		/// </summary>
		internal static string ToEan13(string value)
		{
			string number = DigitsOf(value);
			if (number.Length == 9 || number.Length == 10)
			{
				// An ISBN-10 check digit may be X, which DigitsOf leaves out.
				number = "978" + number.Substring(0, 9);
			}
			return number;
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			DrawBelowTopLine(writer, text, () => base.DrawBarCode(writer));
		}
	}
}
