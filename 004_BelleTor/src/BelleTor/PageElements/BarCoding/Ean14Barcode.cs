/*
 * Draws an EAN-14 value as a Code 128 symbol: the value is normalized with
 * Code128Encoder.FormatValue and handed to Code128Encoder with fixed options. It follows the same
 * path as the other linear barcodes. It encodes, optionally reserves room for the text, draws a
 * one-row image stretched to the bar height, draws the text, and closes any marked content.
 */
using Barcodes;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using System;
using System.Collections;

namespace BelleTor.PageElements.BarCoding
{
	internal class Ean14Barcode : LinearBarcodeBase
	{
		public Ean14Barcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public Ean14Barcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public Ean14Barcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public Ean14Barcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public Ean14Barcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public Ean14Barcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		public override float GetSymbolWidth()
		{
			// Built with the same arguments as in DrawBarCode, so the measured width equals the
			// drawn width.
			Code128Encoder encoder = new Code128Encoder(Code128Encoder.FormatValue(Value), XDimension, 32, false, true, false);
			return encoder.GetWidth();
		}

		protected override void DrawBarCode(ContentWriter writer)
		{
			string input = Code128Encoder.FormatValue(Value);
			// Encoding runs before any graphics state or marked content is touched, so an invalid
			// value throws before a marked-content section is opened.
			Code128Encoder encoder = new Code128Encoder(input, XDimension, 32, false, true, false);
			BitArray code = null;
			try {
				code = encoder.Encode();
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			writer.SetGraphicsMode();
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			float height = Height;
			TextLayout2 textBlock = null;
			float width = encoder.GetWidth();

			if (ShowText)
			{
				// Both the printed text and its measured width come from the formatted input, not
				// the raw Value.
				float textWidth = Font.GetTextWidth(input, FontSize);
				float symbolWidth = (width < textWidth ? textWidth : width);
				if (ShowText)
				{
					height -= PrepareBarcodeText(input, symbolWidth, out textBlock);
				}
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
