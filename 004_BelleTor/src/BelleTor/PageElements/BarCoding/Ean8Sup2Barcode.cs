/*
 * Draws an EAN-8 symbol followed by a two-digit supplement. The base class draws the main symbol,
 * then the supplement bars go 77 modules right of X and their digits at 84 modules.
 */
using System;
using Core.BelleTor.IO;
using BelleTor.PageElements.BarCoding;

namespace BelleTor.PageElements.BarCoding
{
	internal class Ean8Sup2Barcode: Ean8Barcode
	{
		private string _SupplementalValue;

		public Ean8Sup2Barcode(string value, float x, float y) : this(value, x, y, 1.0f){}

		/// <summary>
		/// The last two characters become the supplement, e.g. "123456712" gives "1234567" and
		/// "12"; a value shorter than two characters makes Substring throw.
		/// </summary>
		public Ean8Sup2Barcode(string value, float x, float y, float scale) :this(
			value.Substring(0,value.Length-2), value.Substring(value.Length-2), x, y, scale){}

		public Ean8Sup2Barcode(string value, string supplementalValue, float x, float y) : this(
			value, supplementalValue, x, y, 1.0f){}

		public Ean8Sup2Barcode(string value, string supplementalValue, float x, float y,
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
			return (XDimension * Barcodes.Ean8Encoder.Sup2SymbolColumnCount);
		}
		protected override void DrawBarCode(ContentWriter writer)
		{
			// Set before the base draw so that it leaves the marked content open; it is closed at
			// the end of this method.
			if (writer.Document.Tag != null)
			{
				IsEndTag = true;
			}

			// Converted before drawing, so a null supplement fails before any bars are written.
			char[] supplementalValue = _SupplementalValue.ToCharArray();
			
			base.DrawBarCode(writer);

			try
			{
				DrawSupplementGuardBars(writer, supplementalValue, X + 
					XDimension*77, 0);
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}

			DrawTwoDigitText(writer, supplementalValue, X + 
				XDimension*84, 0);
		
			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

	}
}
