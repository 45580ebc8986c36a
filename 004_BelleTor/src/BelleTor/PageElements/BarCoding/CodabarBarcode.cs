/*
 * Draws a Codabar symbol as a linear page element. The constructors pass the position, bar height,
 * module width (1 point when none is given) and caption options to LinearBarcodeBase.
 * GetSymbolWidth and DrawBarCode each build a new CodabarEncoder from Value, X and XDimension, so
 * the two always measure the current value. DrawBarCode then gives the encoded modules, the width
 * and the caption to DrawBarsAndText.
 */
using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// A Codabar barcode element; the value carries its own start and stop characters (A to D).
	/// </summary>
	internal class CodabarBarcode : LinearBarcodeBase
	{
		public CodabarBarcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public CodabarBarcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		/// <summary>
		/// The font overloads always pass true, so giving a font turns the caption on.
		/// </summary>
		public CodabarBarcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public CodabarBarcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public CodabarBarcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public CodabarBarcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			// The width is the encoder's own result, not a module count times XDimension.
			return new CodabarEncoder(Value, X, XDimension).GetWidth();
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
				CodabarEncoder encoder = new CodabarEncoder(Value, X, XDimension);
				code = encoder.Encode();
				// Taking the width from the same encoder that produced the bars keeps it in step
				// with GetSymbolWidth.
				width = encoder.GetWidth();
				// The caption is Value exactly as given, so any start and stop letters in it are
				// printed too.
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
