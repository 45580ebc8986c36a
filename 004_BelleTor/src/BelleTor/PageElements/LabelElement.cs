using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// One line of text (page-element kind 48) in a box of the given width, aligned in it and
	/// turned about (X, Y) by the angle; text past the width is cut off at the last word that
	/// fits. Its visible size is that of the line it shows.
	/// </summary>
	internal class LabelElement : PageElementBase
	{
		private string text;
		private float width;
		private PdfFont font;
		private float fontSize;
		private TextAlignment align;
		private Color2 textColor;

		public LabelElement(string text, float x, float y, float width, float height, PdfFont font, float fontSize, TextAlignment align, Color2 textColor) : base(x, y, height)
		{
			this.text = text;
			this.width = width;
			this.font = font;
			this.fontSize = fontSize;
			this.align = align;
			this.textColor = textColor;
			SetFullLicenseLevel();
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal override byte PageElementType
		{
			get { return 48; }
		}

		private TextLayout2 GetLine()
		{
			return font.GetTextLines(text.ToCharArray(), width, fontSize);
		}

		/// <summary>Width of the line shown, at most the label's width.</summary>
		internal float GetVisibleWidth()
		{
			TextLayout2 lines = GetLine();
			return lines.Count == 0 ? 0f : System.Math.Min(width, lines.GetMaxWidth(1));
		}

		/// <summary>Height of the line shown: its leading down to the descender.</summary>
		internal float GetVisibleHeight()
		{
			TextLayout2 lines = GetLine();
			return lines.Count == 0 ? 0f : lines.GetTextHeight(1);
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			TextLayout2 lines = GetLine();
			if (lines.Count > 0)
			{
				lines.Draw(writer, X, Y, align, textColor, null, 0f, false, 0, 1, false, false);
			}
		}
	}
}
