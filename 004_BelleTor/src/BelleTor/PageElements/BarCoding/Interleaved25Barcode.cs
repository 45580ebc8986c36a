/*
 * Draws an Interleaved 2 of 5 symbol as one image stripe with optional text. The encoder built
 * from Value, X and XDimension supplies both the bars and the width, so GetSymbolWidth and
 * DrawBarCode measure the same way. Encoding errors are rethrown as barcode exceptions, and when
 * the document has a Tag the drawing is wrapped in marked content.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.BarCoding
{
	internal class Interleaved25Barcode : LinearBarcodeBase
	{
		/// <summary>
		/// Constructors without an xDimension use 1.0; the remaining defaults come from the base
		/// class.
		/// </summary>
		public Interleaved25Barcode(string value, float x, float y, float height) : base(
			value, x, y, height, 1.0f){}

		public Interleaved25Barcode(string value, float x, float y, float height, bool showText) : base(
			value, x, y, height, 1.0f, showText){}

		public Interleaved25Barcode(string value, float x, float y, float height,
			PdfFont font, float fontSize) : base(
			value, x, y, height, 1.0f, true, font, fontSize){}

		public Interleaved25Barcode(string value, float x, float y, float height, float xDimension) : base(
			value, x, y, height, xDimension){}

		public Interleaved25Barcode(string value, float x, float y, float height, float xDimension,
			bool showText) : base(
			value, x, y, height, xDimension, showText){}

		public Interleaved25Barcode(string value, float x, float y, float height, float xDimension,
			PdfFont font, float fontSize) : base(
			value, x, y, height, xDimension, true, font, fontSize){}

		public override float GetSymbolWidth()
		{
			Barcodes.Interleaved25Encoder encoder =
				new Barcodes.Interleaved25Encoder(Value, X, XDimension);
			return encoder.GetWidth();
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			writer.SetGraphicsMode();

			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}

			writer.SetFillColor(Color);

			Barcodes.Interleaved25Encoder encoder;
			BitArray bars;
			float symbolWidth;
			try
			{
				encoder = new Barcodes.Interleaved25Encoder(Value, X, XDimension);
				bars = encoder.GetBars();
				symbolWidth = encoder.GetWidth();
			}
			catch (Barcodes.BarcodeDataException ex)
			{
				throw new InvalidBarcodeValueException(ex.Message);
			}
			catch (Exception de)
			{
				throw new BarcodeException(de.Message);
			}

			float barHeight = Height;
			TextLayout2 textLayout = null;
			float textWidth = Font.GetTextWidth(encoder.BytValue, FontSize);
			// The text is laid out over the wider of symbol and text; e.g. a symbol 80 wide with
			// text 95 wide gives 95, so the text is not squeezed into the bar width.
			float layoutWidth = symbolWidth < textWidth ? textWidth : symbolWidth;
			if (ShowText)
			{
				// The text height is subtracted, so the bars and the text share Height.
				barHeight -= PrepareBarcodeText(new string(encoder.BytValue), layoutWidth, out textLayout);
			}

			int pixelWidth = bars.Length * PixelsPerXDimension;
			int pixelHeight = 1;
			byte[] bitmapByteArray =
				BarCodeElement.GetPixelData(
				bars, PixelsPerXDimension, 1,
				bars.Length, pixelHeight);
			// The height argument is cast to int, so a bar height of 30.7 is drawn as 30 while the
			// position still uses 30.7.
			writer.DrawImageStripe(X, Y + barHeight, symbolWidth, (int)barHeight,
				pixelWidth, pixelHeight, bitmapByteArray);

			if (ShowText)
			{
				// The text starts at the same y value passed for the stripe.
				DrawBarcodeTextAndMarkText(writer, textLayout, Y + barHeight);
			}

			if (writer.Document.Tag != null)
			{	
				writer.SetGraphicsMode();
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
