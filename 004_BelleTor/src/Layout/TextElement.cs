/*
 * Stands for a line-height gap of empty text content: it reports no width and, when height is
 * considered, takes one line of Times Roman metrics at the style's font size. Split returns the
 * element itself when that line is taller than the space available, and null otherwise. Draw2 and
 * Render draw only the box's borders, offset by margin and padding, and only when Lines is not
 * null.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class TextElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();
        internal override int Id
        {
            get { return 1977; }
        }
        /// <summary>
        /// These flags can only be written from outside the class. Clone copies all three to the
        /// copy.
        /// </summary>
        private bool textBreakEnable = false;
        internal bool TextBreakEnable
        {
            set { this.textBreakEnable = value; }
        }

        private bool lineBreakEnable = false;
        internal bool LineBreakEnable
        {
            set { this.lineBreakEnable = value; }
        }

        private bool isHeightNeedsToBeConsider = true;
        internal bool IsHeightNeedsToBeConsider
        {
            set { this.isHeightNeedsToBeConsider = value; }
        }

        private bool isBlockElement = true;
        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }
        /// <summary>
        /// Reports zero width and marks the element as starting and ending with a space, so it adds
        /// no unbreakable width to a line.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.MaxNonBreakableContentWidth = Length2.Zero;
            this.EndWithSpace = true;
            this.StartWithSpace = true;
            return this.MaxNonBreakableContentWidth;
        }
        /// <summary>
        /// Likewise reports zero maximum content width and sets both space flags.
        /// </summary>
        internal override void Arrange()
        {
            this.MaximumContentWidth = Length2.Zero;
            this.EndWithSpace = true;
            this.StartWithSpace = true;
        }
        /// <summary>
        /// When isHeightNeedsToBeConsider is false, no metrics are set and null is returned,
        /// meaning everything fits.
        /// </summary>
        internal override LayoutElement Split(Length2 width, Length2 height)
        {

            if (isHeightNeedsToBeConsider == true)
            {
                // Falls back to 12 when the style's font size is zero. Example: a size of 0
                // measures the line at 12, while a size of 10 measures it at 10. The Width is set
                // to the full width offered.
                float Style_font_size = 12f;
                if (Length2.NotEqual(((TextStyle)this.Styles).Font.FontSize, Length2.Zero) == true)
                {
                    Style_font_size = (float)Length2.FromSingle(((TextStyle)this.Styles).Font.FontSize);
                }
                this.Height = (float)Length2.FromSingle(PdfFont.TimesRoman.GetDefaultLeading(Style_font_size));
                this.Width = width;
                this.DefaultLineHeight = (float)this.Height;
                this.AssignedAdjustableLineHeight = (float)this.Height;
                this.MaxFontSize = (float)Length2.FromSingle(Style_font_size);
                this.MaxAscender = (float)Length2.FromSingle(PdfFont.TimesRoman.GetAscender(Style_font_size));
                // The descender goes through Length2.Negate before being stored, unlike the other
                // metrics.
                this.MaxDescender = (float)Length2.Negate((float)Length2.FromSingle(PdfFont.TimesRoman.GetDescender(Style_font_size)));
                this.LineGap = (float)Length2.FromSingle(PdfFont.TimesRoman.GetLineGap(Style_font_size));
                // When the line is taller than the height offered, both this element and its
                // parent are marked as not fitting, and the element itself is returned as the part
                // left over.
                if (Length2.GreaterThan(this.Height, height) == true)
                {
                    this.IsHeightFit = false;
                    ParentLayoutElement.IsHeightFit = false;
                    return this;
                }
            }
            return null;
        }
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {

            if (this.Lines != null)
            {

                // The border width is the left and right widths minus both margins. The border
                // height is the top and bottom padding plus Height, and y moves up by the top
                // padding so the border encloses it.
                Length2 borderWidth = Length2.Subtract(Length2.Subtract(Length2.Add(this.BoxStyles.LeftWidth, this.BoxStyles.RightWidth), this.BoxStyles.Margin.Left), this.BoxStyles.Margin.Right);
                Length2 borderHeight = Length2.Add(Length2.Add(this.BoxStyles.Padding.Top, this.BoxStyles.Padding.Bottom), this.Height);
                x = Length2.Add(x, this.BoxStyles.Margin.Left);
                y = Length2.Subtract((Length2)y, this.BoxStyles.Padding.Top);
                this.BoxStyles.Border.DrawBorders(writer, x, y, borderWidth, borderHeight);
            }
        }
        /// <summary>
        /// Does the same border drawing as Draw2 and takes no relations list.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement structure)
        {
            if (this.Lines != null)
            {

                Length2 borderWidth = Length2.Subtract(Length2.Subtract(Length2.Add(this.BoxStyles.LeftWidth, this.BoxStyles.RightWidth), this.BoxStyles.Margin.Left), this.BoxStyles.Margin.Right);
                Length2 borderHeight = Length2.Add(Length2.Add(this.BoxStyles.Padding.Top, this.BoxStyles.Padding.Bottom), this.Height);
                x = Length2.Add(x, this.BoxStyles.Margin.Left);
                y = Length2.Subtract(y, this.BoxStyles.Padding.Top);
                this.BoxStyles.Border.DrawBorders(writer, x, y, borderWidth, borderHeight);
            }
        }
        /// <summary>
        /// All three flags are copied as well as the parent link, the cloned styles and the cloned
        /// lines.
        /// </summary>
        internal override LayoutElement Clone()
        {
            TextElement clone = new TextElement();
            clone.ParentLayoutElement = this.ParentLayoutElement;
            clone.Styles = this.Styles.Clone();
            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            clone.IsBlockElement = isBlockElement;
            clone.TextBreakEnable = textBreakEnable;
            clone.LineBreakEnable = lineBreakEnable;
            clone.IsHeightNeedsToBeConsider = isHeightNeedsToBeConsider;
            clone.IsBlockElement = this.isBlockElement;
            if (this.Lines != null)
            {

                clone.Lines = this.Lines.Clone();
            }
            return clone;
        }
    }
}
