using Graphics.BelleTor;
using System;
using System.Collections;
using Barcodes;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Represents a Deutsche Post Identcode barcode element.
	/// </summary>
	internal class DeutschePostIdentcodeBarcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public DeutschePostIdentcodeBarcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		/// <summary>
		/// Calculates the width in points of the barcode <see cref="Value"/>.
		/// </summary>
		/// <returns>Returns the width of the barcode in points.</returns>
		public override float GetSymbolWidth()
		{
			// DrawBarCode also uses the bit count times XDimension as the stripe width, so this
			// result and the drawn width always match.
			Identcode identcode = new Identcode(Value);
			return identcode.GetBits().Length * XDimension;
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
			Identcode identcode;
			BitArray code;
			float width;
			try {
				// A value the Identcode class rejects surfaces as InvalidBarcodeValueException,
				// and any other failure surfaces as BarcodeException.
				identcode = new Identcode(Value);
				code = identcode.GetBits();
				width = code.Length * XDimension;
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			float height = Height;
			TextLayout2 textBlock = null;
			// The formatted text is both measured and printed, so any change to one must be
			// mirrored in the other.
			float textWidth = Font.GetTextWidth(identcode.GetFormattedText(), FontSize);
			float symbolWidth = (width < textWidth ? textWidth : width);
			if (ShowText)
			{
				height -= PrepareBarcodeText(identcode.GetFormattedText(), symbolWidth, out textBlock);
			}
			// One bit per module, each PixelsPerXDimension pixels wide, in an image one pixel
			// tall.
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

	/// <summary>
	/// Represents a Deutsche Post Leitcode barcode element.
	/// </summary>
	internal class DeutschePostLeitcodeBarcode : LinearBarcodeBase
	{
		/// <summary>
		/// Overloads without xDimension use a module width of 1 point, and font overloads always
		/// show the text.
		/// </summary>
		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height) : base(value, x, y, height, 1)
		{
		}

		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height, bool showText) : base(value, x, y, height, 1, showText)
		{
		}

		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height, PdfFont font, float fontSize) :
			base(value, x, y, height, 1f, true, font, fontSize)
		{
		}

		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height, float xDimension) :
			base(value, x, y, height, xDimension)
		{
		}

		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height, float xDimension, bool showText) :
			base(value, x, y, height, xDimension, showText)
		{
		}

		public DeutschePostLeitcodeBarcode(string value, float x, float y, float height, float xDimension, PdfFont font, float fontSize) :
			base(value, x, y, height, xDimension, true, font, fontSize)
		{
		}

		/// <summary>
		/// Calculates the width in points of the barcode <see cref="Value"/>.
		/// </summary>
		/// <returns>Returns the width of the barcode in points.</returns>
		public override float GetSymbolWidth()
		{
			// DrawBarCode uses the same bit count times XDimension as the stripe width, so both
			// stay consistent.
			Leitcode leitcode = new Leitcode(Value);
			return leitcode.GetBits().Length * XDimension;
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
			Leitcode leitcode;
			BitArray code;
			float width;
			try {
				// A value the Leitcode class rejects surfaces as InvalidBarcodeValueException, and
				// any other failure surfaces as BarcodeException.
				leitcode = new Leitcode(Value);
				code = leitcode.GetBits();
				width = code.Length * XDimension;
			}
			catch(BarcodeDataException e) {
				throw new InvalidBarcodeValueException(e.Message);
			}
			catch(Exception e) {
				throw new BarcodeException(e.Message);
			}
			float height = Height;
			TextLayout2 textBlock = null;
			// The formatted text, not Value, is both measured and printed.
			float textWidth = Font.GetTextWidth(leitcode.GetFormattedText(), FontSize);
			float symbolWidth = (width < textWidth ? textWidth : width);
			if (ShowText)
			{
				height -= PrepareBarcodeText(leitcode.GetFormattedText(), symbolWidth, out textBlock);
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
