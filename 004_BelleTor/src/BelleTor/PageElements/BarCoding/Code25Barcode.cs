/*
 * Draws linear barcodes of two symbologies, Interleaved 2 of 5 and Code 39, as PDF page elements.
 * Each class only chooses its encoder, while LinearBarcodeBase keeps the value, position, height,
 * module width and text settings, and supplies the text helpers. DrawBarCode encodes the value
 * into one bit per module and turns those bits into a one-pixel-high image row. It stretches that
 * row to the bar height and can lay out the value as text in height taken from the bars. When the
 * document has a tag, the drawing is wrapped in marked content that is opened first and closed
 * last.
 */
using Graphics.BelleTor;
using Barcodes;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using System;
using System.Collections;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Represents an Interleaved 2 of 5 barcode element.
	/// </summary>
	internal class Code25Barcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without an xDimension pass a module width of 1 point to the base.
		/// </summary>
		public Code25Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Code25Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		/// <summary>
		/// Overloads that take a font always pass true for showing the text.
		/// </summary>
		public Code25Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Code25Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Code25Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Code25Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		/// <summary>
		/// Calculates the width in points of the barcode <see cref="Value"/>.
		/// </summary>
		/// <returns>Returns the width of the barcode in points.</returns>
		public override float GetSymbolWidth()
		{
			// The encoder gets the same value, X and XDimension as in DrawBarCode, so the width
			// returned here matches the drawn bar width.
			Interleaved2Of5Encoder encoder = new Interleaved2Of5Encoder(Value, X, XDimension);
			return encoder.GetWidth();
		}

		/// <summary>
		/// Draws the barcode on the content area of the page.
		/// </summary>
		/// <param name="writer"><see cref="ContentWriter"/> for the current document.</param>
		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();
			// Marked content is opened only when the document has a tag, and the same check at the
			// end of the method closes it.
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			float height = Height;
			TextLayout2 textBlock = null;
			BitArray code;
			float width;
			// Encoder errors are rethrown with their message: a BarcodeDataException becomes
			// InvalidBarcodeValueException, and any other exception becomes a BarcodeException.
			try {
				Interleaved2Of5Encoder encoder = new Interleaved2Of5Encoder(Value, X, XDimension);
				code = encoder.Encode();
				width = encoder.GetWidth();
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			float textWidth = Font.GetTextWidth(Value, FontSize);
			// The text is laid out over the wider of bars and text. For bars of 100 points and
			// text of 120, it gets 120, while the stripe itself stays 100 wide.
			float symbolWidth = (width < textWidth ? textWidth : width);
			if (ShowText)
			{
				// PrepareBarcodeText returns the height the text needs, and that height is taken
				// from the bars, so bars and text together fit in Height.
				height -= PrepareBarcodeText(Value, symbolWidth, out textBlock);
			}
			// The row holds PixelsPerXDimension pixels per module; with 80 modules and 2 pixels
			// each, the image is 160 pixels wide and 1 pixel high.
			int imageWidthInPixels = code.Length * PixelsPerXDimension;
			int imageHeightInPixels = 1;
			byte[] pixels = BarCodeElement.GetPixelData(code, PixelsPerXDimension, 1, code.Length,
				imageHeightInPixels);
			// The row is stretched to width points and to the remaining height, cast to a whole
			// number (50.7 becomes 50); the text is then drawn from the same Y + height
			// coordinate.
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

	/// <summary>
	/// Represents a Code 39 barcode element.
	/// </summary>
	internal class Code39Barcode : LinearBarcodeBase
	{
		public Code39Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Code39Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Code39Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Code39Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Code39Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Code39Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		/// <summary>
		/// Calculates the width in points of the barcode <see cref="Value"/>.
		/// </summary>
		/// <returns>Returns the width of the barcode in points.</returns>
		public override float GetSymbolWidth()
		{
			Code39Encoder encoder = new Code39Encoder(Value, X, XDimension);
			return encoder.GetEncodedWidth();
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
			try {
				// Same steps as the Interleaved 2 of 5 drawing, with only the encoder and its
				// GetEncodedWidth differing; GetSymbolWidth passes the same arguments, so measured
				// and drawn widths agree.
				Code39Encoder encoder = new Code39Encoder(Value, X, XDimension);
				code = encoder.Encode();
				width = encoder.GetEncodedWidth();
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			float textWidth = Font.GetTextWidth(Value, FontSize);
			float symbolWidth = (width < textWidth ? textWidth : width);
			if (ShowText)
			{
				height -= PrepareBarcodeText(Value, symbolWidth, out textBlock);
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
