/*
 * Declares InvalidBarcodeValueException, which the barcode classes throw when the encoder rejects
 * the data, and an ISBN symbol with a two-digit supplement. The ISBN base class draws the main
 * symbol; the supplement bars then go 113 modules right of X and their digits at 120 modules, both
 * shifted by TopTextHeight. IsEndTag keeps the base class's marked content open until the
 * supplement is done.
 */
using System;
using Graphics.BelleTor;
using BelleTor.PageElements;
using Core.BelleTor.IO;
using BarcodeExceptions;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// InvalidBarcodeValueException is thrown if something went wrong with the data
	/// being encoded, such as illegal characters.
	/// </summary>
	internal class InvalidBarcodeValueException: BarcodeException 
	{

		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeValueException(string message) : base(message)
		{
		}

		/// <summary>
		/// Represents the 
		/// <see cref="BelleTor.PageElements.BarCoding.BarcodeException">BarcodeException</see>
		/// exception.
		/// </summary>
		public InvalidBarcodeValueException() : base("Invalid barcode value.")
		{

		}
	}

	internal class IsbnSup2Barcode:IsbnBarcode
	{
		private string _SupplementalValue;

		public IsbnSup2Barcode(string value, string supplementalValue, float x, float y) : this(
			value, supplementalValue, x, y, 1.0f){}

		public IsbnSup2Barcode(string value, string supplementalValue, float x, float y,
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
		/// <summary>
		/// Width uses the two-digit supplement column count from Ean13Encoder.
		/// </summary>
		public override float GetSymbolWidth()
		{
			return (XDimension * Barcodes.Ean13Encoder.Sup2SymbolColumnCount);
		}
		protected override void DrawBarCode(ContentWriter writer)
		{
			if (writer.Document.Tag != null)
			{
				IsEndTag = true;
			}

			// Read before the base draw, so a null supplement fails before any output is written.
			char[] supplementalValue = _SupplementalValue.ToCharArray();
			
			base.DrawBarCode(writer);

			try
			{
				// TopTextHeight is passed as the vertical offset, where the EAN-8 variants pass 0.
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
				PdfDocumentHelper.EndMarkedContent(writer);
			}
		}

	}
}
