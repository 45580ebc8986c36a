using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A box of text (page-element kind 67) whose lines are laid out once and then drawn a range at
	/// a time: StartLineIndex is the first line drawn and LineCount how many of the following lines
	/// fit the height, so that a box split at a page break continues its text in a second box that
	/// starts after the lines the first one shows. The text is laid out again only when TextParsed
	/// is cleared; changing the height clears it, since the lines that fit depend on it.
	/// </summary>
	internal partial class ShapeElement : PageElementBase
	{
		private readonly float width;
		private TextStyleInfo style;
		private string internalText;
		private TextLines lines;
		private TextStyleInfo parsedStyle;
		private bool textParsed;
		private int startLineIndex;
		private int lineCount;
		private float yOffset;
		private float requiredHeight;

		internal ShapeElement(float x, float y, float width, float height, float angle, TextStyleInfo style, char[] text) : base(x, y, height, angle)
		{
			this.width = width;
			this.style = style;
			this.internalText = new string(text);
		}

		/// <summary>
		/// A copy that shares the source's laid-out lines and shows the same range of them.
		/// </summary>
		internal ShapeElement(ShapeElement source) : this(source, source.X, source.Y, source.Height)
		{
			this.startLineIndex = source.startLineIndex;
			this.lineCount = source.lineCount;
			this.yOffset = source.yOffset;
		}

		/// <summary>
		/// The continuation of source at x, y with the given height: it starts with the first line
		/// after those source shows.
		/// </summary>
		internal ShapeElement(ShapeElement source, float x, float y, float height) : base(x, y, height, source.Angle)
		{
			this.width = source.width;
			this.style = new TextStyleInfo(source.style);
			this.internalText = source.internalText;
			this.lines = source.lines;
			this.parsedStyle = source.parsedStyle;
			this.textParsed = source.textParsed;
			this.startLineIndex = source.startLineIndex + source.lineCount;
			this.requiredHeight = source.requiredHeight;
		}

		internal float Width
		{
			get { return this.width; }
		}

		public override float Height
		{
			get { return base.Height; }
			set
			{
				base.Height = value;
				this.textParsed = false;
			}
		}

		internal TextStyleInfo Style
		{
			get { return this.style; }
		}

		internal string InternalText
		{
			get { return this.internalText; }
			set { this.internalText = value; }
		}

		internal TextLines Lines
		{
			get { return this.lines; }
			set { this.lines = value; }
		}

		/// <summary>The style the lines were laid out with.</summary>
		internal TextStyleInfo ParsedStyle
		{
			get { return this.parsedStyle; }
			set { this.parsedStyle = value; }
		}

		internal bool TextParsed
		{
			get { return this.textParsed; }
			set { this.textParsed = value; }
		}

		internal int StartLineIndex
		{
			get { return this.startLineIndex; }
			set { this.startLineIndex = value; }
		}

		internal int LineCount
		{
			get { return this.lineCount; }
			set { this.lineCount = value; }
		}

		/// <summary>Distance from the top of the box down to the first line drawn.</summary>
		internal float YOffset
		{
			get { return this.yOffset; }
			set { this.yOffset = value; }
		}

		/// <summary>Height the whole text needed when it was laid out.</summary>
		internal float RequiredHeight
		{
			get { return this.requiredHeight; }
			set { this.requiredHeight = value; }
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.Shape; }
		}

		/// <summary>
		/// True when lines of the text are left after those that fit the box from StartLineIndex.
		/// </summary>
		internal bool HasOverflowText()
		{
			this.EnsureLines();
			return this.startLineIndex + this.lineCount < this.lines.Count;
		}

		/// <summary>
		/// Lays the text out from its start when it is not parsed, and counts the lines that fit
		/// the box.
		/// </summary>
		private void EnsureLines()
		{
			if (!this.textParsed || this.lines == null)
			{
				this.parsedStyle = new TextStyleInfo(this.style);
				this.lines = new TextLines(this, this.internalText.ToCharArray(), 0);
				this.startLineIndex = 0;
				this.yOffset = 0f;
				this.requiredHeight = this.lines.GetRequiredHeight(0);
				this.textParsed = true;
			}
			this.lineCount = this.lines.CountLines(this.Height - this.yOffset, this.startLineIndex);
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			this.EnsureLines();
			float top = this.Y + this.yOffset;
			float textHeight = this.lines.GetHeight(this.startLineIndex, this.lineCount);
			switch (this.style.VAlign)
			{
				case VerticalAlign.Center:
					top += (this.Height - this.yOffset - textHeight) / 2f;
					break;
				case VerticalAlign.Bottom:
					top += this.Height - this.yOffset - textHeight;
					break;
			}
			if (writer.Document.Tag != null)
			{
				if (this.Tag == null)
				{
					StructureElement paragraphTag = new StructureElement(StructureTagType.Paragraph, true);
					paragraphTag.Order = this.TagOrder;
					paragraphTag.BeginMarkedContent(writer, this);
				}
				else
				{
					this.Tag.BeginMarkedContent(writer, this);
				}
				this.lines.Draw(writer, this.X, top, this.startLineIndex, this.lineCount);
				PdfDocumentHelper.EndMarkedContent(writer);
				return;
			}
			this.lines.Draw(writer, this.X, top, this.startLineIndex, this.lineCount);
		}

		/// <summary>
		/// How the text of a box is set. Two styles are equal when every setting is, so that a box
		/// can tell whether its style changed since its lines were laid out.
		/// </summary>
		internal class TextStyleInfo
		{
			internal TextStyleInfo(PdfFont font, float fontSize, Color2 textColor, TextAlignment align, VerticalAlign vAlign)
			{
				Font = font;
				FontSize = fontSize;
				TextColor = textColor;
				Align = align;
				VAlign = vAlign;
			}

			internal TextStyleInfo(TextStyleInfo source)
			{
				Font = source.Font;
				FontSize = source.FontSize;
				TextColor = source.TextColor;
				Align = source.Align;
				VAlign = source.VAlign;
				Leading = source.Leading;
				ParagraphIndent = source.ParagraphIndent;
				ParagraphSpacing = source.ParagraphSpacing;
				Underline = source.Underline;
			}

			internal PdfFont Font { get; set; }

			internal float FontSize { get; set; }

			internal Color2 TextColor { get; set; }

			internal TextAlignment Align { get; set; }

			internal VerticalAlign VAlign { get; set; }

			/// <summary>Distance between baselines; 0 takes the font's leading for the size.</summary>
			internal float Leading { get; set; }

			internal float ParagraphIndent { get; set; }

			internal float ParagraphSpacing { get; set; }

			internal bool Underline { get; set; }

			public override bool Equals(object obj)
			{
				TextStyleInfo other = obj as TextStyleInfo;
				return other != null && Font == other.Font && FontSize == other.FontSize && Equals(TextColor, other.TextColor)
					&& Align == other.Align && VAlign == other.VAlign && Leading == other.Leading
					&& ParagraphIndent == other.ParagraphIndent && ParagraphSpacing == other.ParagraphSpacing && Underline == other.Underline;
			}

			public override int GetHashCode()
			{
				return (Font == null ? 0 : Font.GetHashCode()) ^ FontSize.GetHashCode() ^ (int)Align ^ ((int)VAlign << 4);
			}
		}

		/// <summary>
		/// The lines of a box's text from a character index on, laid out at the box's width in its
		/// style, with no height limit.
		/// </summary>
		internal class TextLines
		{
			private readonly TextLayout2 layout;
			private readonly TextStyleInfo style;

			internal TextLines(ShapeElement element, char[] text, int start)
			{
				this.style = element.Style;
				PdfFont font = this.style.Font;
				this.layout = font.LineBreaker.GetLines(text, start, text.Length - start, element.Width, float.MaxValue, font, this.style.FontSize);
				if (this.style.Leading > 0f)
				{
					this.layout.Leading = this.style.Leading;
				}
				this.layout.ParagraphIndent = this.style.ParagraphIndent;
				this.layout.ParagraphSpacing = this.style.ParagraphSpacing;
			}

			internal int Count
			{
				get
				{
					this.layout.CreateLines();
					return this.layout.LineCount;
				}
			}

			/// <summary>Number of lines from startLine on that fit into height.</summary>
			internal int CountLines(float height, int startLine)
			{
				return this.layout.GetLineCount(startLine, height);
			}

			/// <summary>Height the lines from startLine to the end need.</summary>
			internal float GetRequiredHeight(int startLine)
			{
				return this.layout.GetRequiredHeight(startLine);
			}

			/// <summary>Height count lines from startLine need: 0 for none.</summary>
			internal float GetHeight(int startLine, int count)
			{
				this.layout.CreateLines();
				int last = System.Math.Min(startLine + count, this.layout.LineCount) - 1;
				if (count <= 0 || last < startLine)
				{
					return 0f;
				}
				return this.layout[last].YOffset - this.layout[startLine].YOffset + this.layout.LastLineLeading;
			}

			internal void Draw(ContentWriter writer, float x, float y, int startLine, int count)
			{
				this.layout.Draw(writer, x, y, this.style.Align, this.style.TextColor, null, 0f, this.style.Underline, startLine, count, false, false);
			}
		}
	}
}
