using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Code 128 barcode element; the code sets and the check character are chosen by
	/// Code128Encoder, and the text under the bars is the value.
	/// </summary>
	internal class Code128Barcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public Code128Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Code128Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Code128Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Code128Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Code128Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Code128Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			return new Code128Encoder(Value, XDimension, -1, false, false, false).GetWidth();
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			BitArray code;
			float width;
			string text;
			// Data errors from the encoder become InvalidBarcodeValueException and anything else
			// BarcodeException, before anything reaches the page.
			try
			{
				Code128Encoder encoder = new Code128Encoder(Value, XDimension, -1, false, false, false);
				code = encoder.Encode();
				width = encoder.GetWidth();
				text = Value;
			}
			catch (BarcodeDataException e)
			{
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch (Exception e)
			{
				throw new BarcodeException(e.Message);
			}
			DrawBarsAndText(writer, code, width, text);
		}
	}
}
