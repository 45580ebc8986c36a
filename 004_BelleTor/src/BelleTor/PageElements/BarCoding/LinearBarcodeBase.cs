using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements.BarCoding
{
	/// <summary>
	/// Base of the one-dimensional barcodes whose human-readable text is laid out below the bars
	/// and takes its height out of the element's Height.
	/// </summary>
	internal abstract class LinearBarcodeBase : BarCodeElement
	{
		private bool showText;

		private PdfFont font;

		private float fontSize;

		private Color2 textColor;

		private HorizontalAlignment textAlign = HorizontalAlignment.Center;

		protected LinearBarcodeBase(string value, float x, float y, float height, float xDimension)
			: this(value, x, y, height, xDimension, true)
		{
		}

		protected LinearBarcodeBase(string value, float x, float y, float height, float xDimension, bool showText)
			: this(value, x, y, height, xDimension, showText, PdfFont.Helvetica, 8f)
		{
		}

		protected LinearBarcodeBase(string value, float x, float y, float height, float xDimension, bool showText, PdfFont font, float fontSize)
			: base(value, x, y, height, xDimension)
		{
			this.showText = showText;
			this.font = font;
			this.fontSize = fontSize;
		}

		public bool ShowText
		{
			get { return showText; }
			set { showText = value; }
		}

		public PdfFont Font
		{
			get { return font; }
			set { font = value; }
		}

		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		/// <summary>
		/// Colour of the human-readable text; while unset the text takes the bar colour.
		/// </summary>
		public Color2 TextColor
		{
			get { return textColor ?? Color; }
			set { textColor = value; }
		}

		/// <summary>
		/// Alignment of the text lines under the bars (GS1 DataBar).
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get { return textAlign; }
			set { textAlign = value; }
		}

		/// <summary>
		/// Wraps the text to the width between its pieces (BarCodeElement.CreateLines), a piece
		/// wider than the width standing alone, and returns the height of the lines.
		/// </summary>
		internal float GetTextLinesHeight(string text, float width, out System.Collections.Generic.List<string> lines, out float lineHeight)
		{
			lines = new System.Collections.Generic.List<string>();
			lineHeight = BarCodeElement.GetLineHeight(fontSize, font);
			string line = string.Empty;
			foreach (string piece in BarCodeElement.CreateLines(text))
			{
				if (line.Length > 0 && font.GetTextWidth(line + piece, fontSize) > width)
				{
					lines.Add(line);
					line = string.Empty;
				}
				line += piece;
			}
			if (line.Length > 0)
			{
				lines.Add(line);
			}
			return lines.Count * lineHeight;
		}

		/// <summary>
		/// Lays the text out in a box of the given width and returns the height it needs.
		/// </summary>
		internal float PrepareBarcodeText(string text, float width, out TextLayout2 textBlock)
		{
			textBlock = font.GetTextLines(text.ToCharArray(), width, fontSize);
			return textBlock.GetRequiredHeight();
		}

		/// <summary>
		/// Draws the laid-out text centred under the bars, its top at y, in the bar colour.
		/// </summary>
		internal void DrawBarcodeTextAndMarkText(ContentWriter writer, TextLayout2 textBlock, float y)
		{
			textBlock.Draw(writer, X, y, TextAlignment.Center, TextColor, false, false);
			writer.SetGraphicsMode();
		}

		/// <summary>
		/// Draws encoded bars width points wide with the text under them when ShowText is set,
		/// inside the barcode's marked content, as the linear barcodes of this folder do.
		/// </summary>
		internal void DrawBarsAndText(ContentWriter writer, System.Collections.BitArray code, float width, string text)
		{
			writer.SetGraphicsMode();
			if (writer.Document.Tag != null)
			{
				MarkAsBarcode(writer);
			}
			writer.SetFillColor(Color);
			float height = Height;
			TextLayout2 textBlock = null;
			if (ShowText)
			{
				float textWidth = Font.GetTextWidth(text, FontSize);
				height -= PrepareBarcodeText(text, width < textWidth ? textWidth : width, out textBlock);
			}
			byte[] pixels = BarCodeElement.GetPixelData(code, PixelsPerXDimension, 1, code.Length, 1);
			writer.DrawImageStripe(X, Y + height, width, (int)height, code.Length * PixelsPerXDimension, 1, pixels);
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
