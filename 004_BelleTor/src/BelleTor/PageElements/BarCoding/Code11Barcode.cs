/*
 * Draws a Code 11 symbol as a linear page element. The constructors pass the position, bar height,
 * module width (1 point when none is given) and caption options to LinearBarcodeBase. Both the
 * width and the drawing use a new Code11Encoder built from Value. Width is always the module count
 * times XDimension: CalculateLength gives the count in GetSymbolWidth, and the encoded BitArray's
 * length gives it in DrawBarCode.
 */
using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Code 11 barcode element; the text under the bars shows the value with the check digits
	/// the encoder adds.
	/// </summary>
	internal class Code11Barcode : LinearBarcodeBase
	{
		public Code11Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Code11Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Code11Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Code11Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Code11Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		/// <summary>
		/// Passing true means a font always shows the caption.
		/// </summary>
		public Code11Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			return new Code11Encoder(Value).CalculateLength() * XDimension;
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
				Code11Encoder encoder = new Code11Encoder(Value);
				code = encoder.Encode();
				// One bit is one module, so 100 modules at an XDimension of 1.5 give 150 points.
				width = code.Length * XDimension;
				// The caption is read back from the encoder's InputData as ASCII rather than taken
				// from Value, so it shows what the encoder actually encoded.
				text = System.Text.Encoding.ASCII.GetString(encoder.InputData);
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
