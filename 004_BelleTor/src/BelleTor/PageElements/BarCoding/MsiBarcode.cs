using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// An MSI (modified Plessey) barcode element with the check digits of CheckDigitAlgorithm
	/// (none by default); the text shows them after the value.
	/// </summary>
	internal class MsiBarcode : LinearBarcodeBase
	{
		private CheckDigitAlgorithm checkDigitAlgorithm;

		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public MsiBarcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public MsiBarcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public MsiBarcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public MsiBarcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public MsiBarcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public MsiBarcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			return new MsiEncoder(Value, X, XDimension, (int)checkDigitAlgorithm).GetLen();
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
				MsiEncoder encoder = new MsiEncoder(Value, X, XDimension, (int)checkDigitAlgorithm);
				code = encoder.GetCode();
				width = encoder.GetLen();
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

		/// <summary>
		/// The check digits appended to the value; the values are the MSI encoder's variants
		/// (Mod1010: two Mod10 digits, Mod1110: a Mod11 then a Mod10 digit).
		/// </summary>
		public CheckDigitAlgorithm CheckDigitAlgorithm
		{
			get { return checkDigitAlgorithm; }
			set { checkDigitAlgorithm = value; }
		}
	}
}
