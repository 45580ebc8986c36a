/*
 * Draws an ISBN as its EAN-13 symbol with a five-digit add-on to its right. IsbnBarcode turns the
 * main value into EAN-13 digits and the "ISBN …" top line, while the supplement is kept apart.
 * DrawBarCode draws the main symbol first, then the supplement bars and digits, lowered by
 * TopTextHeight so they line up with the main bars.
 */
using Graphics.BelleTor;
using System;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// ISBN symbol followed by a 5-digit supplement, offset down by TopTextHeight.
	/// </summary>
	internal class IsbnSup5Barcode :IsbnBarcode
	{
		private string _SupplementalValue;

		public IsbnSup5Barcode(string value, string supplementalValue, float x, float y) : this(
			value, supplementalValue, x, y, 1.0f){}

		public IsbnSup5Barcode(string value, string supplementalValue, float x, float y,
			float scale) : base(
			value, x, y, scale)
		{
			_SupplementalValue = supplementalValue;
		}

		public string SupplementalValue
		{
			get
			{
				return _SupplementalValue;
			}
			set
			{
				_SupplementalValue = value;
			}

		}


		public override float GetSymbolWidth()
		{
			return (XDimension * Barcodes.Ean13Encoder.Sup5SymbolColumnCount);
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			if (writer.Document.Tag != null)
			{
				IsEndTag = true;
			}

			// Converted before the base draw, so a null supplement throws before anything reaches
			// the page.
			char[] supplementalValue = _SupplementalValue.ToCharArray();
				
			base.DrawBarCode(writer);
			try
			{
				DrawCenterGuardBars(writer, supplementalValue , X + 
					XDimension*113, TopTextHeight);
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}

			// Only the bar drawing sits in the try block. With an XDimension of 1 point, the
			// digits start 125 points right of X, 12 past the supplement bars.
			DrawFiveDigitText(writer, supplementalValue, X + 
				XDimension*125, TopTextHeight);
		
			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
