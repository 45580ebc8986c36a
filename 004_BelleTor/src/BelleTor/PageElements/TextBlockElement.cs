using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace BelleTor.PageElements {

    /// <summary>
    /// This element is used to add a multi-line label to a document.
    /// </summary>
    /// <remarks>This element is made up of character data that is determined by the specified <see cref="Font"/>, <see cref="FontSize"/>, 
    /// <see cref="Width"/>, <see cref="Height"/>, and the contents of the text string.  The <see cref="Width"/> specifies the maximum width
    /// of the label.  The label will attempt to use new lines and spaces to fit the maximum width of the element.</remarks>
    internal class TextBlockElement : PageElementBase, ISizedElement, IPositionedElement
    {
        /// <summary>
        /// Defaults for the shorter constructors. Every overload ends in the full constructor, so
        /// changing these changes every label built without explicit values.
        /// </summary>
        private const float DefaultFontSize = 12f;
        private static PdfFont DefaultFont = PdfFont.Helvetica;
        private const TextAlignment DefaultHAlign = TextAlignment.Left;
        private static Color2 defaultTextColor = GrayColor.Black;
        private TextAlignment horizontalAlignment;
        /// <summary>
        /// No constructor sets this, so it keeps its default until TextOutlineColor is assigned.
        /// </summary>
        private Color2 textOutlineColor;
        private Color2 textColor;
        private bool underline;
        private bool rightToLeft;
        /// <summary>
        /// The layout holds the width, font, font size and text. Width, Font, FontSize and Text all
        /// read and write through it, and no separate copy is kept here.
        /// </summary>
        private TextLayout2 textLines;
        private bool strikethrough;
        /// <summary>
        /// Only SetCreateLabel changes this; IsCreateLabel reads it.
        /// </summary>
        private bool isCreateLabel;

        # region constructors
        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        public TextBlockElement(string text,
            float x,
            float y,
            float width,
            float height) : this(text,
                                x,
                                y,
                                width,
                                height,
                                DefaultFont,
                                DefaultFontSize,
                                DefaultHAlign,
                                defaultTextColor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        /// <param name="font">Font to use to render this label.</param>
        public TextBlockElement(string text,
            float x,
            float y,
            float width,
            float height,
            PdfFont font) : this(text,
                x,
                y,
                width,
                height,
                font,
                DefaultFontSize,
                DefaultHAlign,
                defaultTextColor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        /// <param name="font">Font to use to render this label.</param>
        /// <param name="fontSize">Font size to use to render this label in points.</param>
        public TextBlockElement(string text,
            float x,
            float y,
            float width,
            float height,
            PdfFont font,
            float fontSize) : this(text,
                x,
                y,
                width,
                height,
                font,
                fontSize,
                DefaultHAlign,
                defaultTextColor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        /// <param name="font">Font to use to render this label.</param>
        /// <param name="fontSize">Font size to use to render this label in points.</param>
        /// <param name="align">Horizontal alignment of the text within this label</param>
        public TextBlockElement(string text,
            float x,
            float y,
            float width,
            float height,
            PdfFont font,
            float fontSize,
            TextAlignment align) : this(text,
                x,
                y,
                width,
                height,
                font,
                fontSize,
                align,
                defaultTextColor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        /// <param name="font">Font to use to render this label.</param>
        /// <param name="fontSize">Font size to use to render this label in points.</param>
        /// <param name="textColor">Color of the text.</param>
        public TextBlockElement(string text,
            float x,
            float y,
            float width,
            float height,
            PdfFont font,
            float fontSize,
            Color2 textColor) : this(text,
                x,
                y,
                width,
                height,
                font,
                fontSize,
                DefaultHAlign,
                textColor)
        {
        }

        /// <summary>
        /// Top by default, so a label whose VAlign is never set draws from Y.
        /// </summary>
        private VerticalAlign verticalAlignment = VerticalAlign.Top;
        private float textOutlineWidth = 1f;

        private bool updateCreateLabelY = true;

        /// <summary>
        /// Initializes a new instance of the TextBlockElement class.
        /// </summary>
        /// <param name="text">Text to use in this label.</param>
        /// <param name="x">X coordinate of the label in points.</param>
        /// <param name="y">Y coordinate of the label in points.</param>
        /// <param name="width">Width of the label in points.</param>
        /// <param name="height">Height of the label in points.</param>
        /// <param name="font">Font to use to render this label.</param>
        /// <param name="fontSize">Font size to use to render this label in points.</param>
        /// <param name="align">Horizontal alignment of the text within this label</param>
        /// <param name="textColor">Color of the text.</param>
        public TextBlockElement(string text,
             float x,
             float y,
             float width,
             float height,
             PdfFont font,
             float fontSize,
             TextAlignment align,
             Color2 textColor) : base(x, y, height)
        {
            // A null text throws NullReferenceException from ToCharArray. The lines are laid out
            // once here from width, height and font size. The base keeps its own height, which is
            // why the Height setter updates both.
            this.textLines = font.GetTextLines(text.ToCharArray(), width, height, fontSize);
            horizontalAlignment = align;
            this.textColor = textColor;
            SetFullLicenseLevel();
        }


        internal TextBlockElement(char[] text,
             float x,
             float y,
             float width,
             float height,
             PdfFont font,
             float fontSize,
             TextAlignment align,
             Color2 textColor) : base(x, y, height)
        {
            // Same as the public full constructor, but it takes the characters directly, so no
            // string is created. The array goes to the font as given.
            this.textLines = font.GetTextLines(text, width, height, fontSize);
            horizontalAlignment = align;
            this.textColor = textColor;
            SetFullLicenseLevel();
        }

        # endregion

        # region properties

        internal override bool IsCreateLabel
        {
            get { return isCreateLabel; }
        }

        internal bool UpdateCreateLabelY
        {
            get { return updateCreateLabelY; }
            set { updateCreateLabelY = value; }
        }
        /// <summary>
        /// Gets or sets the horizontal alignment of the text within this label.
        /// </summary>
        /// <remarks>This property allows you to explicitly set the horizontal alignment of the text within this label.
        /// To set the horizontal alignment of text relative to the total height of the element, use the <see cref="VAlign">VAlign</see> setting.</remarks>
        public TextAlignment Align
        {
            get
            {
                return horizontalAlignment;
            }
            set
            {
                horizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text within this label.
        /// </summary>
        /// <remarks>This property allows you to explicitly set the vertical alignment of the text within this label.
        /// To set the vertical alignment of text relative to the total width of the element, use the <see cref="Align">Align</see> setting.
        /// </remarks>
        public VerticalAlign VAlign
        {
            get
            {
                return verticalAlignment;
            }
            set
            {
                verticalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to underline the text.
        /// </summary>
        public bool Underline
        {
            get
            {
                return underline;
            }
            set
            {
                underline = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show text right-to-left.
        /// </summary>
        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                // The smart tag changes only when the value actually changes, so setting the same
                // value again does not re-tag. Turning this on with a font that is not
                // OpenType-based takes the remove path, yet the flag is still stored as true.
                if (rightToLeft != value)
                {
                    if (value && Font.OpentypeBasedFont)
                    {
                        textLines = Font.ToRightToLeftLines(textLines);
                    }
                    else
                    {
                        textLines = Font.ToStandardLines(textLines);
                    }
                }
                rightToLeft = value;
            }
        }

        /// <summary>
        /// Gets or sets the text to use in this label.
        /// </summary>
        /// <remarks>Text will fill a box delineated by <see cref="Width" /> and <see cref="Height" />.</remarks>
        public string Text
        {
            get
            {
                return textLines.GetText();
            }
            set
            {
                // The text is written into the existing layout object, unlike the constructors,
                // which build a new one.
                textLines.SetText(value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text.
        /// </summary>
        public Color2 TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the outline color of the text.
        /// </summary>
        public Color2 TextOutlineColor
        {
            get
            {
                return textOutlineColor;
            }
            set
            {
                textOutlineColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the outline width of the text.
        /// </summary>
        public float TextOutlineWidth
        {
            get
            {
                return textOutlineWidth;
            }
            set
            {
                textOutlineWidth = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether the text is struck out.
        /// </summary>
        public bool Strikethrough
        {
            get
            {
                return strikethrough;
            }
            set
            {
                strikethrough = value;
            }
        }

        /// <summary>
        /// The <see cref="Font"/> used to render this label.
        /// </summary>
        public PdfFont Font
        {
            get
            {
                return textLines.Font;
            }
            set
            {
                // The font is assigned to the layout before the tag step, and the add or remove
                // choice follows the new font. Switching to a font that is not OpenType-based
                // strips the tag while RightToLeft stays true.
                textLines.Font = value;
                if (value.OpentypeBasedFont && RightToLeft)
                {
                    textLines = value.ToRightToLeftLines(textLines);
                }
                else
                {
                    textLines = value.ToStandardLines(textLines);
                }
            }
        }

        /// <summary>
        /// The font size in points used to render this label.
        /// </summary>
        public float FontSize
        {
            get
            {
                return textLines.FontSize;
            }
            set
            {
                textLines.FontSize = value;
            }
        }
        /// <summary>
        /// Gets or sets the width of the label in points.
        /// </summary>
        public float Width
        {
            get
            {
                return textLines.Width;
            }
            set
            {
                // Width lives only in the layout; no base width is kept.
                textLines.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the label in points.
        /// </summary>
        public override float Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                // Height lives both in the base element and in the layout. Vertical alignment
                // reads the base value and the layout received it at construction, so both must be
                // updated together.
                base.Height = value;
                textLines.Height = value;
            }
        }

        #endregion

        #region draw methods
        protected override void DrawRotated(ContentWriter writer)
        {
            // A tagged document takes the tagging path, which draws the text itself, then returns
            // so nothing is drawn twice. Text mode and the formatting change are set before
            // tagging starts.
            if (writer.Document.Tag != null)
            {
                writer.SetTextMode();
                textLines.ChangeStringItemFormatting();
                tag(writer);
                return;
            }
            // A VerticalAlign value other than Top, Center or Bottom matches no case and draws
            // nothing.
            switch (verticalAlignment)
            {
                case VerticalAlign.Top:
                    {
                        textLines.Draw(writer,
                                        base.X,
                                        base.Y,
                                        horizontalAlignment,
                                        textColor,
                                        textOutlineColor,
                                        textOutlineWidth,
                                        underline,
                                        rightToLeft,
                                        strikethrough
                                        );
                        return;
                    }
                case VerticalAlign.Center:
                    {
                        // Centres the text block in the box. Example: Y 100, Height 60 and text
                        // height 20 give 100 + 30 - 10 = 120. Text taller than the box starts
                        // above Y.
                        float lineY = base.Y + (base.Height / 2) - (textLines.GetTextHeight() / 2);
                        textLines.Draw(writer,
                                        base.X,
                                        lineY,
                                        horizontalAlignment,
                                        textColor,
                                        textOutlineColor,
                                        textOutlineWidth,
                                        underline,
                                        rightToLeft,
                                        strikethrough
                                        );
                        return;
                    }
                case VerticalAlign.Bottom:
                    {
                        // Puts the end of the text at the box bottom. Example: Y 100, Height 60
                        // and text height 20 give 100 + 60 - 20 = 140.
                        float lineY = base.Y + base.Height - textLines.GetTextHeight();
                        textLines.Draw(writer,
                                        base.X,
                                        lineY,
                                        horizontalAlignment,
                                        textColor,
                                        textOutlineColor,
                                        textOutlineWidth,
                                        underline,
                                        rightToLeft,
                                        strikethrough
                                        );
                        return;
                    }
            }
        }

        void tag(ContentWriter writer)
        {
            AttributeList attributes = null;
            ClassList classes = null;
            StructureElement structureTag = null;

            // Nested-tag path: the text needs its own structure element handed to DrawForTagging,
            // instead of one tag around the whole draw.
            if (textLines.NeedNestedTag)
            {
                if (Tag == null)
                {
                    // With no Tag set, a paragraph element is built here. It carries the label's
                    // layout rectangle and TagOrder, and it is parented to the writer's container
                    // when there is one.
                    structureTag = new StructureElement(StructureTagType.Paragraph, true);

                    Attribute layoutAttributes = new Attribute(AttributeOwner.Layout);
                    layoutAttributes.AddLayoutRectangleAttribute(writer, this);

                    structureTag.AttributeLists.Add(layoutAttributes);

                    if (underline)
                    {
                        // Attributes are copied only when underline is drawn; otherwise
                        // DrawForTagging receives null.
                        attributes = structureTag.GetAttributeListCopy();
                    }
                    structureTag.Order = TagOrder;

                    //Set parent-child relations
                    if (writer.ContainerTag != null)
                    {
                        structureTag.Parent = writer.ContainerTag;
                    }
                }
                else
                {
                    // A list-type Tag is reused as the structure element. Its attributes and
                    // classes are copied for DrawForTagging.
                    if (Tag.IsStructureElement())
                    {
                        structureTag = (StructureElement)Tag;
                        structureTag.ApplyAttributes(writer, this, writer.Document.StructureTreeRoot);
                        attributes = structureTag.GetAttributeListCopy();
                        classes = structureTag.GetClassesCopy();
                        if (writer.ContainerTag != null)
                        {
                            structureTag.Parent = writer.ContainerTag;
                        }
                    }
                    else
                    {
                        // Any other Tag covers the whole draw. Clearing NeedNestedTag sends this
                        // and every later draw of the layout down the single-tag path, and lets
                        // the EmptyTag step below run.
                        Tag.BeginMarkedContent(writer, this);
                        textLines.NeedNestedTag = false;
                    }
                }
            }
            else
            {
                if (Tag == null)
                {
                    // When no Tag is set, a new paragraph tag is made on each draw. It is held
                    // only in a local and never stored on the element.
                    StructureElement placeHolderTag = new StructureElement(StructureTagType.Paragraph, true);
                    placeHolderTag.Order = TagOrder;
                    placeHolderTag.BeginMarkedContent(writer, this);
                }
                else
                {
                    Tag.BeginMarkedContent(writer, this);
                }
            }

            // These are the same vertical offsets as in DrawRotated; keep the two switches in step
            // when changing the alignment math.
            switch (verticalAlignment)
            {
                case VerticalAlign.Top:
                    {
                        textLines.DrawForTagging(writer, base.X, base.Y, horizontalAlignment, textColor, textOutlineColor, textOutlineWidth, underline, rightToLeft, strikethrough, structureTag, attributes, classes);
                        break;
                    }
                case VerticalAlign.Center:
                    {
                        float lineY = base.Y + (base.Height / 2) - (textLines.GetTextHeight() / 2);
                        textLines.DrawForTagging(writer, base.X, lineY, horizontalAlignment, textColor, textOutlineColor, textOutlineWidth, underline, rightToLeft, strikethrough, structureTag, attributes, classes);
                        break;
                    }
                case VerticalAlign.Bottom:
                    {
                        float lineY = base.Y + base.Height - textLines.GetTextHeight();
                        textLines.DrawForTagging(writer, base.X, lineY, horizontalAlignment, textColor, textOutlineColor, textOutlineWidth, underline, rightToLeft, strikethrough, structureTag, attributes, classes);
                        break;
                    }
            }
            // Runs only when no nested tag is in use and no underline is drawn. In the nested case
            // a structure element went to DrawForTagging instead.
            if (!textLines.NeedNestedTag && !underline)
            {
                PdfDocumentHelper.EndMarkedContent(writer);
            }
        }

        #endregion

        #region helper methods
        internal TextLayout2 Lines
        {
            get
            {
                return textLines;
            }
        }

        internal override byte PageElementType
        {
            get { return 66; }
        }

        internal void SetCreateLabel(bool value)
        {
            isCreateLabel = value;
        }

        # endregion

        #region layout

        internal override float GetRemainingHeight(float newWidth)
        {
            // Assigning Width to itself sends the current width back into the layout through the
            // setter before the required height is read.
            this.Width = this.Width;
            return textLines.GetRequiredHeight(0);
        }
        #endregion
    }
}
