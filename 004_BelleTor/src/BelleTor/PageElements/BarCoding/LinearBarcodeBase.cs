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
			textBlock.Draw(writer, X, y, TextAlignment.Center, Color, false, false);
			writer.SetGraphicsMode();
		}
	}
}
