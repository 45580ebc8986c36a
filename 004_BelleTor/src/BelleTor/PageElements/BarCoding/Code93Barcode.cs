using Graphics.BelleTor;
using Barcodes;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using System;
using System.Collections;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Represents a Code 93 barcode element.
	/// </summary>
	internal class Code93Barcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public Code93Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Code93Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Code93Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Code93Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Code93Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Code93Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		/// <summary>
		/// Calculates the width in points of the barcode <see cref="Value"/>.
		/// </summary>
		/// <returns>Returns the width of the barcode in points.</returns>
		public override float GetSymbolWidth()
		{
			// This encoder receives only the value, and its encoded length scaled by XDimension is
			// used as the width, both here and in DrawBarCode.
			Code93Encoder encoder = new Code93Encoder(Value);
			return encoder.GetEncodedLength() * XDimension;
		}

		/// <summary>
		/// Draws the barcode on the content area of the page.
		/// </summary>
		/// <param name="writer"><see cref="ContentWriter"/> for the current document.</param>
		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			float height = Height;
			TextLayout2 textBlock = null;
			float width;
			BitArray code;
			// Declared outside the try block because InputData and Check are read after it.
			Code93Encoder encoder = null;
			try {
				encoder = new Code93Encoder(Value);
				code = encoder.Encode();
				width = encoder.GetEncodedLength() * XDimension;
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			// The printed text is the input data followed by the check characters rather than the
			// raw Value, so the width is measured on the same string that is printed.
			float textWidth = Font.GetTextWidth(encoder.InputData + encoder.Check, FontSize);
			float symbolWidth = (width < textWidth ? textWidth : width);
			if (ShowText)
			{
				height -= PrepareBarcodeText(encoder.InputData + encoder.Check, symbolWidth, out textBlock);
			}
			int imageWidthInPixels = code.Length * PixelsPerXDimension;
			int imageHeightInPixels = 1;
			byte[] pixels = BarCodeElement.GetPixelData(code, PixelsPerXDimension, 1, code.Length,
				imageHeightInPixels);
			writer.DrawImageStripe(X, Y + height, width, (int)height,
				imageWidthInPixels, imageHeightInPixels, pixels);
			if (ShowText)
			{
				DrawBarcodeTextAndMarkText(writer, textBlock, Y + height);
			}
			if (writer.Document.Tag != null)
			{
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
