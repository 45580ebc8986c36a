namespace BelleTor.PageElements
{
	using Graphics.BelleTor;
	using Core.BelleTor.IO;
	using Core.BelleTor.Text;
	using App.Tables;

	/// <summary>
	/// Text box element that wraps text into lines, can flow its leftover text into a new area, and
	/// can write accessibility tags.
	/// </summary>
	internal class TextArea : PageElementBase, IRotatableElement, ITaggedElement, FlowableElement
	{
		private static PdfFont defaultFont = PdfFont.Helvetica;
		private static Color2 defaultTextColor = GrayColor.Black;
		private const float DefaultFontSize = 12f;
		private const TextAlignment DefaultAlign = TextAlignment.Left;

		private TextAlignment align;
		private VerticalAlign vAlign = VerticalAlign.Top;
		private bool underline;
		private Color2 textColor;
		private Color2 textOutlineColor;
		private float textOutlineWidth = 1f;
		private bool rightToLeft;
		private TextLayout2 lines;
		private bool kerningEnabled;
		private bool strikethrough;
		private short[] kernSpacing;

		public TextArea(string text, float x, float y, float width, float height) : this(text, x, y, width, height, defaultFont, DefaultFontSize, DefaultAlign, defaultTextColor)
		{
		}

		public TextArea(string text, float x, float y, float width, float height, PdfFont font) : this(text, x, y, width, height, font, DefaultFontSize, DefaultAlign, defaultTextColor)
		{
		}

		public TextArea(string text, float x, float y, float width, float height, PdfFont font, float fontSize) : this(text, x, y, width, height, font, fontSize, DefaultAlign, defaultTextColor)
		{
		}

		public TextArea(string text, float x, float y, float width, float height, PdfFont font, float fontSize, TextAlignment align) : this(text, x, y, width, height, font, fontSize, align, defaultTextColor)
		{
		}

		public TextArea(string text, float x, float y, float width, float height, PdfFont font, float fontSize, Color2 textColor) : this(text, x, y, width, height, font, fontSize, DefaultAlign, textColor)
		{
		}

		public TextArea(string text, float x, float y, float width, float height, PdfFont font, float fontSize, TextAlignment align, Color2 textColor) : base(x, y, height)
		{
			// Text is laid out once here against width, height and size; later property changes go
			// through the line layout.
			this.lines = font.GetTextLines(text.ToCharArray(), width, height, fontSize);
			this.align = align;
			this.TextColor = textColor;
		}

		/// <summary>
		/// Builds the continuation area for leftover text, copying every style of the source so the
		/// overflow looks the same.
		/// </summary>
		internal TextArea(TextArea textArea, float x, float y, float height, TextLayout2 overflowLineList) : base(x, y, height)
		{
			this.lines = overflowLineList;
			this.align = textArea.align;
			this.textColor = textArea.textColor;
			this.textOutlineColor = textArea.textOutlineColor;
			this.textOutlineWidth = textArea.textOutlineWidth;
			this.vAlign = textArea.vAlign;
			this.Angle = textArea.Angle;
			this.rightToLeft = textArea.rightToLeft;
			this.underline = textArea.underline;
			this.strikethrough = textArea.strikethrough;
			this.kerningEnabled = textArea.kerningEnabled;
			this.lines.KerningEnabled = textArea.lines.KerningEnabled;
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the text in the text area.
		/// </summary>
		public TextAlignment Align
		{
			get
			{
				return this.align;
			}
			set
			{
				this.align = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment of the text in the text area.
		/// </summary>
		public VerticalAlign VAlign
		{
			get
			{
				return this.vAlign;
			}
			set
			{
				this.vAlign = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text in the text area is underlined.
		/// </summary>
		public bool Underline
		{
			get
			{
				return this.underline;
			}
			set
			{
				this.underline = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text in the text area has strikethrough. 
		/// </summary>
		public bool Strikethrough
		{
			get
			{
				return this.strikethrough;
			}
			set
			{
				this.strikethrough = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the text in the text area is rendered using right-to-left text.
		/// </summary>
		public bool RightToLeft
		{
			get
			{
				return this.rightToLeft;
			}
			set
			{
				if (this.rightToLeft != value)
				{
					// Right-to-left lines are only built for OpenType-based fonts; any other font
					// falls back to standard lines even when value is true.
					if (value && this.lines.Font.OpentypeBasedFont)
					{
						this.lines = this.lines.Font.ToRightToLeftLines(this.lines);
					}
					else
					{
						this.lines = this.lines.Font.ToStandardLines(this.lines);
					}
					this.rightToLeft = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the text in the text area.
		/// </summary>
		public string Text
		{
			get
			{
				try
				{
					return this.lines.GetText();
				}
				catch (ColorException)
				{
					// Overflow layouts can't rebuild the full text, so the layout's error is
					// rethrown with a clearer message.
					throw new ColorException("Get property is not supported in overflow text area.");
				}
			}
			set
			{
				this.lines.SetText(value);
				if (this.kernSpacing != null)
				{
					this.kernSpacing = null;
					this.ApplyKerning(this.rightToLeft);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Color2">Color2</see> used to fill the text formed by the text area.
		/// </summary>
		public Color2 TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				this.textColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the outline color of the fill text used for the text.
		/// </summary>
		/// <seealso cref="TextOutlineWidth">TextArea.TextOutlineWidth</seealso>
		public Color2 TextOutlineColor
		{
			get
			{
				return this.textOutlineColor;
			}
			set
			{
				this.textOutlineColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the text outline.
		/// </summary>
		/// <seealso cref="TextOutlineColor">TextArea.TextOutlineColor</seealso>
		public float TextOutlineWidth
		{
			get
			{
				return this.textOutlineWidth;
			}
			set
			{
				this.textOutlineWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="PdfFont">PdfFont</see> of the text in the text area.
		/// </summary>
		public PdfFont Font
		{
			get
			{
				return this.lines.Font;
			}
			set
			{
				// The line layout is rebuilt for the new font so right-to-left handling follows
				// the font type.
				this.lines.Font = value;
				if (value.OpentypeBasedFont && this.RightToLeft)
				{
					this.lines = value.ToRightToLeftLines(this.lines);
				}
				else
				{
					this.lines = value.ToStandardLines(this.lines);
				}
			}
		}

		/// <summary>
		/// Gets or sets the size (in points) of the text.
		/// </summary>
		public float FontSize
		{
			get
			{
				return this.lines.FontSize;
			}
			set
			{
				this.lines.FontSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the amount of space (in points) between interline text. 
		/// </summary>
		public float Leading
		{
			get
			{
				return this.lines.Leading;
			}
			set
			{
				this.lines.Leading = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the leading is auto calculated.
		/// </summary>
		public bool AutoLeading
		{
			get
			{
				return this.lines.AutoLeading;
			}
			set
			{
				this.lines.AutoLeading = value;
			}
		}

		/// <summary>
		/// Gets or sets extra space between paragraphs.
		/// </summary>
		public float ParagraphSpacing
		{
			get
			{
				return this.lines.ParagraphSpacing;
			}
			set
			{
				this.lines.ParagraphSpacing = value;
			}
		}

		/// <summary>
		/// Gets or sets the first line indent of the paragraphs.
		/// </summary>
		public float ParagraphIndent
		{
			get
			{
				return this.lines.ParagraphIndent;
			}
			set
			{
				this.lines.ParagraphIndent = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the paragraph breaks are cleaned during the process.
		/// </summary>
		public bool CleanParagraphBreaks
		{
			get
			{
				return this.lines.CleanParagraphBreaks;
			}
			set
			{
				this.lines.CleanParagraphBreaks = value;
			}
		}

		/// <summary>
		/// Gets or sets the width of the text area.
		/// </summary>
		public float Width
		{
			get
			{
				return this.lines.Width;
			}
			set
			{
				this.lines.Width = value;
			}
		}

		/// <summary>
		/// Gets or sets the height of the text area.
		/// </summary>
		public override float Height
		{
			get
			{
				return base.Height;
			}
			set
			{
				base.Height = value;
				// The layout keeps its own height, which decides overflow, so both must change
				// together.
				this.lines.Height = value;
			}
		}

		/// <summary>
		/// Gets or sets whether kerning is enabled in text areas.
		/// </summary>
		public bool KerningEnabled
		{
			get
			{
				return this.kerningEnabled;
			}
			set
			{
				if (this.kerningEnabled != value)
				{
					if (value)
					{
						// Wrapped text blocks keep their layout and get kerning values applied;
						// other layouts are converted to kerning lines.
						if (!((object)this.lines is TextLayout.WrappedTextBlock))
						{
							this.lines = this.Font.ToKerningLines(this.lines);
						}
						else
						{
							// Set before GetKerningValues, which throws when kerning is off.
							this.kerningEnabled = value;
							this.GetKerningValues();
						}
					}
					else
					{
						this.lines = this.Font.ToStandardLines(this.lines);
					}
					this.kerningEnabled = value;
				}
				// Written even when the value is unchanged.
				this.lines.KerningEnabledByUser = value;
			}
		}

		/// <summary>
		/// Renders this <b>TextArea</b> to the <paramref name="writer">writer</paramref> object.
		/// </summary>
		/// <param name="writer">The writer object that contains the information of the document.</param>
		protected override void DrawRotated(ContentWriter writer)
		{
			// Tagged documents take the structured drawing path; layout must be complete before
			// tagging reads it.
			if (writer.Document.Tag != null)
			{
				writer.SetTextMode();
				this.lines.EnsureLayout();
				this.DrawTagged(writer);
			}
			else
			{
				switch (this.vAlign)
				{
					case VerticalAlign.Top:
						this.lines.Draw(writer, this.X, this.Y, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough);
						break;
					case VerticalAlign.Center:
						// Centers the text block: e.g. height 100 and text height 40 start the
						// text 30 points below Y.
						float centerY = this.Y + this.Height / 2.0f - this.lines.GetTextHeight() / 2.0f;
						this.lines.Draw(writer, this.X, centerY, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough);
						break;
					case VerticalAlign.Bottom:
						// Bottom alignment puts the end of the text at Y plus Height.
						float bottomY = this.Y + this.Height - this.lines.GetTextHeight();
						this.lines.Draw(writer, this.X, bottomY, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough);
						break;
				}
			}
		}

		/// <summary>
		/// Opens or builds the structure tag for this text, then draws it. With nested tags and no
		/// user tag, a new Paragraph tag carrying layout attributes is created.
		/// </summary>
		private void DrawTagged(ContentWriter Writer)
		{
			Graphics.BelleTor.AttributeList attributeList = null;
			ClassList classes = null;
			StructureElement nestedTag = null;
			if (this.lines.NeedNestedTag)
			{
				if (this.Tag == null)
				{
					nestedTag = new StructureElement(StructureTagType.Paragraph, true);
					Graphics.BelleTor.Attribute layoutAttribute = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
					layoutAttribute.AddLayoutRectangleAttribute(Writer, this);
					nestedTag.AttributeLists.Add(layoutAttribute);
					if (this.underline)
					{
						// The underline case needs the attribute list passed on for drawing.
						attributeList = nestedTag.GetAttributeListCopy();
					}
					nestedTag.Order = this.TagOrder;
					if (Writer.ContainerTag != null)
					{
						nestedTag.Parent = Writer.ContainerTag;
					}
				}
				else if (this.Tag.IsStructureElement())
				{
					nestedTag = (StructureElement)(object)this.Tag;
					nestedTag.ApplyAttributes(Writer, this, Writer.Document.StructureTreeRoot);
					attributeList = nestedTag.GetAttributeListCopy();
					classes = nestedTag.GetClassesCopy();
					if (Writer.ContainerTag != null)
					{
						nestedTag.Parent = Writer.ContainerTag;
					}
				}
				else
				{
					// A tag that is not a structure element can't nest, so the nested-tag need is
					// turned off.
					this.Tag.BeginMarkedContent(Writer, this);
					this.lines.NeedNestedTag = false;
				}
			}
			else
			{
				if (this.Tag == null)
				{
					StructureElement paragraphTag = new StructureElement(StructureTagType.Paragraph, true);
					paragraphTag.Order = this.TagOrder;
					paragraphTag.BeginMarkedContent(Writer, this);
				}
				else
				{
					this.Tag.BeginMarkedContent(Writer, this);
				}
			}
			switch (this.vAlign)
			{
				case VerticalAlign.Top:
					this.lines.DrawStyled(Writer, this.X, this.Y, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough, nestedTag, attributeList, classes);
					break;
				case VerticalAlign.Center:
					float centerY = this.Y + this.Height / 2.0f - this.lines.GetTextHeight() / 2.0f;
					this.lines.DrawStyled(Writer, this.X, centerY, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough, nestedTag, attributeList, classes);
					break;
				case VerticalAlign.Bottom:
					float bottomY = this.Y + this.Height - this.lines.GetTextHeight();
					this.lines.DrawStyled(Writer, this.X, bottomY, this.align, this.textColor, this.textOutlineColor, this.textOutlineWidth, this.underline, this.rightToLeft, this.strikethrough, nestedTag, attributeList, classes);
					break;
			}
			// Closes the tag opened above unless the nested tags or the underline path handle
			// closing.
			if (!this.lines.NeedNestedTag && !this.underline)
			{
				PdfDocumentHelper.EndMarkedContent(Writer);
			}
		}

		internal TextLayout2 Lines
		{
			get
			{
				return this.lines;
			}
		}

		internal override ModeKind GetElementType()
		{
			return ModeKind.None;
		}

		internal override byte PageElementType
		{
			get
			{
				// Element type code for this kind of page element.
				return 65;
			}
		}

		void FlowableElement.Resize(float height, float width)
		{
			this.Height = height;
			this.Width = width;
		}

		void FlowableElement.SetY(float y)
		{
			this.Y = y;
		}

		DocumentElement FlowableElement.GetElement()
		{
			return this;
		}

		FlowableElement FlowableElement.GetOverflow()
		{
			return this.GetOverflowTextArea();
		}

		FlowableElement FlowableElement.GetOverflow(float height)
		{
			// A flow overflow starts at 0,0; the caller places it with SetY.
			return this.GetOverflowTextArea(0f, 0f, this.Width, height);
		}

		/// <summary>
		/// True when even one line's leading is taller than the space given, so nothing fits.
		/// </summary>
		bool FlowableElement.LeadingExceeds(float height)
		{
			this.Lines.EnsureLayout();
			return this.Lines.Leading > height;
		}

		public float GetRequiredHeight()
		{
			return this.lines.GetRequiredHeight(0);
		}

		public float GetTextHeight()
		{
			return this.lines.GetTextHeight();
		}

		public string GetOverflowText()
		{
			return this.lines.GetOverflowText();
		}

		public TextArea GetOverflowTextArea()
		{
			return this.GetOverflowTextArea(this.X, this.Y, this.Width, this.Height);
		}

		public TextArea GetOverflowTextArea(float x, float y)
		{
			return this.GetOverflowTextArea(x, y, this.Width, this.Height);
		}

		public TextArea GetOverflowTextArea(float x, float y, float width, float height)
		{
			TextLayout2 overflow = this.lines.GetOverflow(width, height);
			// Null means all text fitted.
			if (overflow == null)
			{
				return null;
			}
			TextArea textArea = new TextArea(this, x, y, height, overflow);
			// Tag and placement settings are copied so the continuation stays in the same
			// structure and frame.
			textArea.Tag = this.Tag;
			textArea.TagOrder = this.TagOrder;
			textArea.RelativeTo = this.RelativeTo;
			textArea.IgnoreMargins = this.IgnoreMargins;
			return textArea;
		}

		public bool HasOverflowText()
		{
			return this.lines.HasOverflow();
		}

		public KerningValues GetKerningValues()
		{
			if (!this.kerningEnabled)
			{
				throw new ColorException("Kerning is not enabled");
			}
			// Uses spacing already held by the layout instead of computing it again.
			if (this.lines.KernSpacing != null)
			{
				return new KerningValues(this.Text.ToCharArray(), this.lines.KernSpacing);
			}
			this.lines.KerningEnabled = true;
			return this.ApplyKerning(this.rightToLeft);
		}

		public int GetVisibleLineCount()
		{
			this.lines.EnsureLayout();
			return this.lines.VisibleLineCount;
		}

		public float GetLineTextWidth(int lineIndex)
		{
			this.lines.EnsureLayout();
			return this.lines.MeasureLine(lineIndex);
		}

		/// <summary>
		/// Computes one kern value per adjacent character pair, so Text.Length - 1 entries. Values
		/// are cached and reused even if the direction changes later. Empty text gives an empty
		/// array.
		/// </summary>
		internal KerningValues ApplyKerning(bool rightToLeft)
		{
			this.rightToLeft = rightToLeft;
			if (this.kernSpacing == null)
			{
				this.kernSpacing = new short[System.Math.Max(this.Text.Length - 1, 0)];
				if (rightToLeft)
				{
					// Right-to-left reverses each pair's order when looking up the kern value.
					for (int i = this.Text.Length - 2; i >= 0; i--)
					{
						this.kernSpacing[i] = (short)this.Font.GetKernValue(this.Text[i + 1], this.Text[i]);
					}
				}
				else
				{
					for (int i = 1; i < this.Text.Length; i++)
					{
						this.kernSpacing[i - 1] = (short)this.Font.GetKernValue(this.Text[i - 1], this.Text[i]);
					}
				}
			}
			// Forces the layout to remeasure with the new spacing.
			this.lines.MetricsPropertyChanged = true;
			if ((object)this.lines is TextLayout.KerningTextLineList)
			{
				((TextLayout.KerningTextLineList)(object)this.lines).Spacing = this.kernSpacing;
			}
			else
			{
				this.lines.KernSpacing = this.kernSpacing;
			}
			return new KerningValues(this.Text.ToCharArray(), this.kernSpacing);
		}
	}
}
