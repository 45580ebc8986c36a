/*
 * Lays out and draws a box whose tagged output is a Figure structure element. Split lays the box
 * out as a block and then derives its line-height metrics from the final height. Draw2 and Render
 * share the same sequence of steps: copy the border-side flags into BoxStyles.Border, apply
 * absolute or relative offsets, then call DrawBackgroundBox, which moves x and y by ref to the
 * content origin before the lines are drawn. Render also builds the Figure element and takes its
 * alternate text from a name attribute in Attributes.
 */
using App.Html.Styling;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;

namespace Layout
{
    internal class ButtonElement : BoxLayoutElement
    {
        /// <summary>
        /// Only a TextStyle is kept, so the setter's cast throws InvalidCastException for any other
        /// StyleBase subtype.
        /// </summary>
        internal override StyleBase Styles
        {
            get { return this.styles; }
            set { this.styles = (TextStyle)value; }
        }
        private TextStyle styles = new TextStyle();
        internal override int Id
        {
            get { return 426354867; }
        }
        private bool isBlockElement = false;
        internal override bool IsBlockElement
        {
            get { return this.isBlockElement; }
            set { this.isBlockElement = value; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            get { return new HtmlInputButtonElement(); }
        }

        /// <summary>
        /// Raw attribute strings in key=value form, read only by Render when it looks for a name
        /// attribute. The field stays null until the setter is used, and Render then skips the
        /// lookup.
        /// </summary>
        private System.Collections.Generic.List<string> attributes;
        internal System.Collections.Generic.List<string> Attributes
        {
            set { this.attributes = value; }
        }


        /// <summary>
        /// Sets each block-level child's MaximumWidth to its current Width once layout is done,
        /// walking every line of Lines and every element of each line. Both loops end at the first
        /// node whose Line or Element is null instead of skipping that node, so nodes after it are
        /// left unchanged.
        /// </summary>
        private void ApplyBlockElementWidths()
        {
            if (this.Lines != null)
            {
                for (LineNode lineNode = this.Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    if (line != null && line.Elements != null)
                    {
                        for (ElementNode elementNode = line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
                        {
                            if (elementNode.Element.IsBlockElement == true)
                            {
                                elementNode.Element.MaximumWidth = elementNode.Element.Width;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the background rectangle and leaves x and y pointing at the content origin inside
        /// margin, border and padding, so callers must pass the same variables on to line drawing.
        /// </summary>
        private void DrawBackgroundBox(ContentWriter writer, ref Length2 x, ref Length2 y)
        {

            // Both horizontal margins always count. The top margin counts only when IsTopBorder
            // and IsIgnoreTopMargin are both false, and the bottom margin only when IsBottomBorder
            // is false. Of these, only the top margin also moves y down.
            Length2 horizontalMargin = Length2.Add((Length2)this.BoxStyles.Margin.Left, this.BoxStyles.Margin.Right);
            Length2 verticalMargin = Length2.Zero;
            if (this.IsTopBorder == false && this.IsIgnoreTopMargin == false)
            {
                verticalMargin = Length2.Add(verticalMargin, this.BoxStyles.Margin.Top);
                y = Length2.Add(y, this.BoxStyles.Margin.Top);
            }
            if (this.IsBottomBorder == false)
            {
                verticalMargin = Length2.Add(verticalMargin, this.BoxStyles.Margin.Bottom);
            }
            x = Length2.Add((Length2)x, this.BoxStyles.Margin.Left);
            Length2 backgroundX = x;
            Length2 backgroundY = y;
            // Example: Width 100 with left and right margins of 5 gives boxWidth 90. Height is
            // reduced in the same way by whichever vertical margins were counted.
            Length2 boxWidth = Length2.Subtract((Length2)this.Width, horizontalMargin);
            Length2 boxHeight = Length2.Subtract((Length2)this.Height, verticalMargin);

            // An explicit style width replaces the computed width outright, so margins are not
            // subtracted from it.
            if (this.BoxStyles.Width != null)
            {
                boxWidth = this.BoxStyles.Width.Value;
            }
            Length2 backgroundHeight = Length2.Zero;
            // AlignX and BoundX move x only after backgroundX has been captured. backgroundX is
            // captured again further down, after the float adjustment.
            x = Length2.Add(x, Length2.Add(this.AlignX, this.BoundX));


            // A floated box also adds its own X. It takes the explicit style height only when that
            // height is non-zero, so a style height of 0 keeps the height derived from the
            // margins.
            if (this.IsFloatEnable == true)
            {
                x = Length2.Add(x, this.X);
                if (this.BoxStyles.Height != null)
                {
                    if (Length2.NotEqual(this.BoxStyles.Height.Value, Length2.Zero) == true)
                    {
                        boxHeight = this.BoxStyles.Height.Value;
                    }
                }
            }

            backgroundHeight = boxHeight;
            backgroundX = x;
            var border = this.BoxStyles.Border;
            // With the default border style the background is inset by twice each border width.
            // Example: left and right widths of 1 remove 4 from boxWidth and move backgroundX
            // right by 2. The top and bottom widths shrink the height and shift backgroundY in the
            // same way.
            if (border.IsDefaultStyle == true)
            {
                backgroundHeight = Length2.Subtract(backgroundHeight, Length2.Add(Length2.Multiply(border.TopWidth, 2), Length2.Multiply(border.BottomWidth, 2)));
                boxWidth = Length2.Subtract(boxWidth, Length2.Add(Length2.Multiply(border.LeftWidth, 2), Length2.Multiply(border.RightWidth, 2)));
                backgroundX = Length2.Add(backgroundX, Length2.Multiply(border.LeftWidth, 2));
                backgroundY = Length2.Add(backgroundY, Length2.Multiply(border.TopWidth, 2));
            }
            this.DrawBackground(writer, backgroundX, backgroundY, boxWidth, backgroundHeight);

            // After the background is drawn, x and y advance to where the content starts. The top
            // border width is added whatever its style, but the left border width is added only
            // when the left style is not None.
            if (this.IsTopBorder == false)
            {
                y = Length2.Add(y, this.BoxStyles.Border.TopWidth);
                y = Length2.Add(y, this.BoxStyles.Padding.Top);
            }
            if (this.IsLeftBorder == false)
            {
                x = Length2.Add(x, this.BoxStyles.Padding.Left);
                if (this.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
                {
                    x = Length2.Add(x, this.BoxStyles.Border.LeftWidth);
                }
            }
        }

        /// <summary>
        /// EnsureMaxNonBreakableWidth fills the cached MaxNonBreakableContentWidth before it is
        /// returned.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }
        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }
        /// <summary>
        /// The box is laid out as a block first, and its metrics are then taken from the resulting
        /// Height. Example: Height 30, BottomHeight 4 and Descender 5 give an adjustable line
        /// height and default line height of 26, and a maximum ascender and ascender of 21. The
        /// remainder from LayoutBlockBox is returned unchanged.
        /// </summary>
        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            BoxLayoutElement remainder = this.LayoutBlockBox(width, height);
            this.AssignedAdjustableLineHeight = Length2.Subtract(this.Height, this.BoxStyles.BottomHeight);
            this.MaxAscender = Length2.Subtract(this.AssignedAdjustableLineHeight, this.Descender);
            this.DefaultLineHeight = this.AssignedAdjustableLineHeight;
            this.Ascender = this.MaxAscender;
            this.ApplyBlockElementWidths();
            return remainder;
        }
        /// <summary>
        /// The border-side flags are written into the BoxStyles.Border object before anything is
        /// drawn, so the border drawing matches this piece of the box.
        /// </summary>
        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
            this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
            this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
            this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;

            // For absolute positioning, Left is added at any sign when IsZindex is set; otherwise
            // only when Left is at least zero. Right and Bottom are applied after Left and Top and
            // replace x or y outright when they are non-zero. Example: Right 20 with MaximumWidth
            // 500 sets x to 480, whatever Left gave.
            switch (this.BoxStyles.Position)
            {
                case PositionKind.Absolute:
                    if (this.BoxStyles.IsZindex)
                    {
                        if (this.BoxStyles.Left != null)
                        {
                            x = Length2.Add(x, this.BoxStyles.Left.Value);
                        }
                    }
                    else if (this.BoxStyles.Left != null && Length2.GreaterThanOrEqual(this.BoxStyles.Left.Value, Length2.Zero))
                    {
                        x = Length2.Add(x, this.BoxStyles.Left.Value);
                    }

                    if (this.BoxStyles.Right != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Right.Value, Length2.Zero))
                        {
                            x = Length2.Subtract(this.MaximumWidth, this.BoxStyles.Right.Value);
                        }
                    }
                    // An absolute Top replaces y instead of offsetting it. A non-zero Bottom then
                    // overrides it with ActualPageHeight minus Bottom.
                    if (this.BoxStyles.Top != null)
                    {
                        y = this.BoxStyles.Top.Value;
                    }
                    if (this.BoxStyles.Bottom != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(this.ActualPageHeight, this.BoxStyles.Bottom.Value);
                        }
                    }
                    break;
                // Relative offsets add to the incoming position, except a non-zero Right, which
                // sets x to Width minus Right. Width is used here, not MaximumWidth as in the
                // absolute case.
                case PositionKind.Relative:
                    if (this.BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, this.BoxStyles.Left.Value);
                    }
                    if (this.BoxStyles.Right != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Right.Value, Length2.Zero))
                        {
                            x = Length2.Subtract(this.Width, this.BoxStyles.Right.Value);
                        }
                    }
                    if (this.BoxStyles.Top != null)
                    {
                        y = Length2.Add(y, this.BoxStyles.Top.Value);
                    }
                    if (this.BoxStyles.Bottom != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(y, this.BoxStyles.Bottom.Value);
                        }
                    }
                    break;
            }

            // Called after positioning so that the background and the content origin both reflect
            // the offsets.
            DrawBackgroundBox(writer, ref x, ref y);

            if (this.Lines != null)
            {
                for (LineNode lineNode = this.Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    // Visible and Inherit show the line; every other visibility kind hides it. The
                    // line is still aligned and passed to drawing either way.
                    switch (this.BoxStyles.Visibility)
                    {
                        case VisibilityKind.Visible:
                        case VisibilityKind.Inherit:
                            line.Visibility = true;
                            break;
                        default:
                            line.Visibility = false;
                            break;
                    }
                    if (line != null && line.Elements != null)
                    {
                        // Each line is aligned with the following node (null for the last line),
                        // and every line receives the same content origin x and y.
                        line.AlignTextElements(this, lineNode.Next);
                        line.DrawElements(writer, x, y);
                    }
                }
            }
        }



        /// <summary>
        /// Produces the same output as Draw2 but tagged: the content is wrapped in a Figure
        /// structure element under structure, and lines add their relations to the caller's list.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement structure, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            StructureElement figure = new StructureElement(StructureTagType.Figure, true);
            if (attributes != null)
            {
                foreach (string attribute in attributes)
                {
                    // Only the first attribute whose key, lowercased, equals "name" is used. Its
                    // value is the text between the first and second '=', so "name=ok" gives "ok".
                    string[] attributeParts = attribute.Split('=');
                    if (attributeParts[0].ToLower().Equals("name"))
                    {
                        figure.AlternateText = attributeParts[1];
                        break;
                    }
                }
            }
            if (figure.AlternateText == null)
            {
                // Without a name attribute the alternate text becomes "Button" followed by the
                // result of HtmlArea.GetNextId(2).
                figure.AlternateText = "Button" + HtmlArea.GetNextId(2);
            }
            // The border flags and positioning below repeat Draw2 step for step, so a change to
            // one needs the same change in the other.
            figure.Parent = structure;
            this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
            this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
            this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
            this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;
            switch (this.BoxStyles.Position)
            {
                case PositionKind.Absolute:
                    if (this.BoxStyles.IsZindex)
                    {
                        if (this.BoxStyles.Left != null)
                        {
                            x = Length2.Add(x, this.BoxStyles.Left.Value);
                        }
                    }
                    else if (this.BoxStyles.Left != null && Length2.GreaterThanOrEqual(this.BoxStyles.Left.Value, Length2.Zero))
                    {
                        x = Length2.Add(x, this.BoxStyles.Left.Value);
                    }
                    if (this.BoxStyles.Right != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Right.Value, Length2.Zero))
                        {
                            x = Length2.Subtract(this.MaximumWidth, this.BoxStyles.Right.Value);
                        }
                    }
                    if (this.BoxStyles.Top != null)
                    {
                        y = this.BoxStyles.Top.Value;
                    }
                    if (this.BoxStyles.Bottom != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(this.ActualPageHeight, this.BoxStyles.Bottom.Value);
                        }
                    }
                    break;
                case PositionKind.Relative:
                    if (this.BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, this.BoxStyles.Left.Value);
                    }
                    if (this.BoxStyles.Right != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Right.Value, Length2.Zero))
                        {
                            x = Length2.Subtract(this.Width, this.BoxStyles.Right.Value);
                        }
                    }
                    if (this.BoxStyles.Top != null)
                    {
                        y = Length2.Add(y, this.BoxStyles.Top.Value);
                    }
                    if (this.BoxStyles.Bottom != null)
                    {
                        if (Length2.NotEqual(this.BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(y, this.BoxStyles.Bottom.Value);
                        }
                    }
                    break;
            }
            DrawBackgroundBox(writer, ref x, ref y);
            if (this.Lines != null)
            {
                for (LineNode lineNode = this.Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    LayoutLine line = lineNode.Line;
                    switch (this.BoxStyles.Visibility)
                    {
                        case VisibilityKind.Visible:
                        case VisibilityKind.Inherit:
                            line.Visibility = true;
                            break;
                        default:
                            line.Visibility = false;
                            break;
                    }
                    if (line != null && line.Elements != null)
                    {
                        line.AlignTextElements(this, lineNode.Next);
                        // The lines draw with the figure as their structure parent, so their
                        // tagged content and relations hang under it.
                        line.DrawElementsWithPosition(writer, x, y, figure, ref relations);
                    }
                }
                // The writer is switched back to graphics mode once all lines are drawn, but only
                // when Lines is not null.
                writer.SetGraphicsMode();
            }
        }

        /// <summary>
        /// The parent, block flag and cloned lines are carried over, and the styles come from their
        /// own Clone methods. The attributes list is not copied.
        /// </summary>
        internal override LayoutElement Clone()
        {
            HtmlInputButtonElement clone = new HtmlInputButtonElement();
            clone.ParentLayoutElement = this.ParentLayoutElement;
            clone.Styles = this.Styles.Clone();
            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            clone.IsBlockElement = this.isBlockElement;
            if (this.Lines != null)
            {
                clone.Lines = this.Lines.Clone();
            }
            return clone;
        }

    }
}
