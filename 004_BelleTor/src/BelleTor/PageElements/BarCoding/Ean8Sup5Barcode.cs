/*
 * Draws an EAN-8 symbol followed by a five-digit supplement. After the base draw,
 * DrawCenterGuardBars places the supplement bars 77 modules right of X and DrawFiveDigitText
 * places its digits at 89 modules.
 */
using System;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Ean8Sup5Barcode draws an EAN-8 symbol with a supplemental value of 5 digits
	/// </summary>
	internal class Ean8Sup5Barcode: Ean8Barcode
	{
		private string _SupplementalValue;

		public Ean8Sup5Barcode(string value, float x, float y) : this(value, x, y, 1.0f){}

		/// <summary>
		/// The last five characters become the supplement, e.g. "1234567012345" gives "12345670"
		/// and "12345"; a value shorter than five characters makes Substring throw.
		/// </summary>
		public Ean8Sup5Barcode(string value, float x, float y, float scale) : this(
			value.Substring(0,value.Length-5), value.Substring(value.Length-5), x, y, scale){}

		public Ean8Sup5Barcode(string value, string supplementalValue, float x, float y) : this(
			value, supplementalValue, x, y, 1.0f){}

		public Ean8Sup5Barcode(string value, string supplementalValue, float x, float y,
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
			// Width is taken from Sup5SymbolColumnCount rather than the plain EAN-8 column count.
			return (Barcodes.Ean8Encoder.Sup5SymbolColumnCount * XDimension);
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			// Leaves the base class's marked content open so it can be closed after the
			// supplement.
			if (writer.Document.Tag != null)
			{
				IsEndTag = true;
			}

			// Converted before the base draw, so a null supplement fails before any output is
			// written.
			char[] supplementalValue = _SupplementalValue.ToCharArray();
		
			base.DrawBarCode(writer);

			try
			{
				DrawCenterGuardBars(writer, supplementalValue, X + 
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

			DrawFiveDigitText(writer, supplementalValue, X + 
				XDimension*89, 0);
			

			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

	}
}
