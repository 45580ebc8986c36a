/*
 * Draws an ISSN as its EAN-13 symbol followed by a two-digit add-on. IssnBarcode turns the value
 * into 977-prefixed EAN-13 digits and the "ISSN …" top line. After the main symbol, this class
 * draws the supplement bars 113 modules and its digits 120 modules right of X, both lowered by
 * TopTextHeight.
 */
using Graphics.BelleTor;
using System;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// ISSN symbol followed by a 2-digit supplement, offset down by TopTextHeight.
	/// </summary>
	internal class IssnSup2Barcode :IssnBarcode
	{
		private string _SupplementalValue;

		public IssnSup2Barcode(string value, string supplementalValue, float x, float y) : this(
			value, supplementalValue, x, y, 1.0f){}

		public IssnSup2Barcode(string value, string supplementalValue, float x, float y,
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
			return (XDimension * Barcodes.Ean13Encoder.Sup2SymbolColumnCount);
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			// In a tagged document, IsEndTag is set before the base draw, and this method closes
			// the marked content itself once the supplement is drawn.
			if (writer.Document.Tag != null)
			{
				IsEndTag = true;
			}

			char[] supplementalValue = _SupplementalValue.ToCharArray();

			base.DrawBarCode(writer);
			try
			{
				DrawSupplementGuardBars(writer, supplementalValue, X + 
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

			DrawTwoDigitText(writer, supplementalValue, X + 
				XDimension*120, TopTextHeight);

			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
