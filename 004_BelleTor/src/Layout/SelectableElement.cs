/*
 * Lays out as a block box and draws its own lines, and keeps selected and disabled states. Draw2
 * and Render run the same steps. They copy the edge flags into the border style and shift the
 * origin for absolute or relative positioning. They grey the text when the element is disabled.
 * PrepareBox then draws the background and moves the origin past margins and padding before each
 * line is drawn. Draw2 draws the lines plainly, while Render draws them tied to the parent
 * structure element and the relation list.
 */
using System.Collections.Generic;

namespace Layout
{
    internal class SelectableElement : BoxLayoutElement
    {
        TextStyle textStyle = new TextStyle();

        internal override StyleBase Styles
        {
            get { return textStyle; }
            set { textStyle = (TextStyle)value; }
        }

        bool isSelected;

        bool isDisabled;

        bool isBlockElement;

        internal override int Id
        {
            get { return 423471123; }
        }

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }

        /// <summary>
        /// A split continuation starts blank; no styles, states or lines are copied into it.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                SelectableElement lmenuitemelement;
                lmenuitemelement = new SelectableElement();
                return lmenuitemelement;
            }
        }

        internal bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        internal bool IsDisabled
        {
            get { return isDisabled; }
            set { isDisabled = value; }
        }

        /// <summary>
        /// Draws the background and moves x and y, by reference, to the content origin.
        /// canvasbottommargin holds the left plus right margins, and canvashorzmargin holds the
        /// vertical margins that apply. For example, Width 100 with side margins of 5 and 5 gives a
        /// background 90 wide. The top margin is skipped when IsTopBorder or IsIgnoreTopMargin is
        /// set, and the bottom margin is skipped when IsBottomBorder is set.
        /// </summary>
        private void PrepareBox(Core.BelleTor.IO.ContentWriter writer, ref Units.Length2 x, ref Units.Length2 y)
        {
            Units.Length2 canvasbottommargin = Units.Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            Units.Length2 canvashorzmargin = Units.Length2.Zero;
            if ((!IsTopBorder) && (!IsIgnoreTopMargin))
            {
                canvashorzmargin = Units.Length2.Add(canvashorzmargin, BoxStyles.Margin.Top);
                y = Units.Length2.Add(y, BoxStyles.Margin.Top);
            }
            if (!IsBottomBorder)
            {
                canvashorzmargin = Units.Length2.Add(canvashorzmargin, BoxStyles.Margin.Bottom);
            }
            x = Units.Length2.Add(x, BoxStyles.Margin.Left);
            Units.Length2 canvaswidth = Units.Length2.Subtract(Width, canvasbottommargin);
            Units.Length2 canvasheight = Units.Length2.Subtract(Height, canvashorzmargin);
            // A floating box is shifted by its own X, and a nonzero styled height replaces the
            // computed background height.
            if (IsFloatEnable)
            {
                x = Units.Length2.Add(x, X);
                if (BoxStyles.Height != null)
                {
                    if (Units.Length2.NotEqual(BoxStyles.Height.Value, Units.Length2.Zero))
                    {
                        canvasheight = BoxStyles.Height.Value;
                    }
                }
            }
            DrawBackground(writer, x, y, canvaswidth, canvasheight);

            // Padding is applied after the background, so the background covers the padding area.
            // Top and left padding are skipped when IsTopBorder or IsLeftBorder is set. Right and
            // bottom padding never move the origin.
            if (!IsTopBorder)
            {
                y = Units.Length2.Add(y, BoxStyles.Padding.Top);
            }
            if (!IsLeftBorder)
            {
                x = Units.Length2.Add(x, BoxStyles.Padding.Left);
            }
        }

        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Always laid out as a block, whatever IsBlockElement holds.
        /// </summary>
        internal override LayoutElement Split(Units.Length2 maximumWidth, Units.Length2 maximumHeight)
        {
            return LayoutBlockBox(maximumWidth, maximumHeight);
        }

        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            // The edge flags are written into BoxStyles.Border itself, so the border drawing sees
            // which edges apply to this piece. These writes change the style object.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            x = Units.Length2.Add(x, AlignX);
            // Absolute: Left is added when IsZindex is set, otherwise only when Left is zero or
            // more. A nonzero Right replaces x with MaximumWidth minus Right, dropping AlignX and
            // Left. Top replaces y outright, and a nonzero Bottom sets y to ActualPageHeight minus
            // Bottom, so 800 and 50 give 750. Relative: Left and Top are added and nonzero Right
            // and Bottom are subtracted, so Left 10 with Right 4 moves x by 6.
            switch (BoxStyles.Position)
            {
                case App.Html.Styling.PositionKind.Absolute:
                    if (BoxStyles.IsZindex && BoxStyles.Left != null)
                    {
                        x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                    }
                    else if (BoxStyles.Left != null)
                    {
                        if (Units.Length2.GreaterThanOrEqual(BoxStyles.Left!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                        }
                    }
                    if (BoxStyles.Right != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Right!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Subtract(MaximumWidth, BoxStyles.Right!.Value);
                        }
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = (Units.Length2)BoxStyles.Top;
                    }
                    if (BoxStyles.Bottom != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Bottom!.Value, Units.Length2.Zero))
                        {
                            y = Units.Length2.Subtract(ActualPageHeight, BoxStyles.Bottom!.Value);
                        }
                    }
                    break;
                case App.Html.Styling.PositionKind.Relative:
                    if (BoxStyles.Left != null)
                    {
                        x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                    }
                    if (BoxStyles.Right != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Right!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Subtract(x, BoxStyles.Right!.Value);
                        }
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = Units.Length2.Add(y, BoxStyles.Top!.Value);
                    }
                    if (BoxStyles.Bottom != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Bottom!.Value, Units.Length2.Zero))
                        {
                            y = Units.Length2.Subtract(y, BoxStyles.Bottom!.Value);
                        }
                    }
                    break;
            }
            // The grey is stored in textStyle itself, so it stays in place after drawing.
            if (isDisabled == true)
            {
                textStyle.TextColor = Graphics.BelleTor.Color2.ParseColor("#BFBFBF");
            }

            // PrepareBox must run before the lines are drawn, because it moves x and y to the
            // content origin that every line uses.
            PrepareBox(writer, ref x, ref y);
            if (Lines != null)
            {
                for (LineNode lline = Lines.Head; lline != null && lline.Line != null; lline = lline.Next)
                {
                    LayoutLine lline2 = lline.Line;
                    // Inherit and Visible show the line and any other visibility hides it; the
                    // flag is set again on every draw.
                    switch (BoxStyles.Visibility)
                    {
                        case App.Html.Styling.VisibilityKind.Inherit:
                        case App.Html.Styling.VisibilityKind.Visible:
                            lline2.Visibility = true;
                            break;
                        default:
                            lline2.Visibility = false;
                            break;
                    }
                    // The first element of each line takes this element's text colour, which is
                    // how the disabled grey reaches the text; each line needs at least one element
                    // here.
                    if (lline2 != null && lline2.Elements != null)
                    {
                        ((TextStyle)lline2.Elements.Head.Element.Styles).TextColor = textStyle.TextColor;
                        lline2.DrawElements(writer, x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Same positioning, greying and box preparation as Draw2, but the lines are drawn with
        /// DrawElementsWithPosition, which also takes the parent structure element and the relation
        /// list.
        /// </summary>
        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            x = Units.Length2.Add(x, AlignX);
            switch (BoxStyles.Position)
            {
                case App.Html.Styling.PositionKind.Absolute:
                    if (BoxStyles.IsZindex && BoxStyles.Left != null)
                    {
                        x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                    }
                    else if (BoxStyles.Left != null)
                    {
                        if (Units.Length2.GreaterThanOrEqual(BoxStyles.Left!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                        }
                    }
                    if (BoxStyles.Right != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Right!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Subtract(MaximumWidth, BoxStyles.Right!.Value);
                        }
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = (Units.Length2)BoxStyles.Top;
                    }
                    if (BoxStyles.Bottom != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Bottom!.Value, Units.Length2.Zero))
                        {
                            y = Units.Length2.Subtract(ActualPageHeight, BoxStyles.Bottom!.Value);
                        }
                    }
                    break;
                case App.Html.Styling.PositionKind.Relative:
                    if (BoxStyles.Left != null)
                    {
                        x = Units.Length2.Add(x, BoxStyles.Left!.Value);
                    }
                    if (BoxStyles.Right != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Right!.Value, Units.Length2.Zero))
                        {
                            x = Units.Length2.Subtract(x, BoxStyles.Right!.Value);
                        }
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = Units.Length2.Add(y, BoxStyles.Top!.Value);
                    }
                    if (BoxStyles.Bottom != null)
                    {
                        if (Units.Length2.NotEqual(BoxStyles.Bottom!.Value, Units.Length2.Zero))
                        {
                            y = Units.Length2.Subtract(y, BoxStyles.Bottom!.Value);
                        }
                    }
                    break;
            }
            if (isDisabled == true)
            {
                textStyle.TextColor = Graphics.BelleTor.Color2.ParseColor("#BFBFBF");
            }

            PrepareBox(writer, ref x, ref y);
            if (Lines != null)
            {
                for (LineNode lline = Lines.Head; lline != null && lline.Line != null; lline = lline.Next)
                {
                    LayoutLine lline2 = lline.Line;
                    switch (BoxStyles.Visibility)
                    {
                        case App.Html.Styling.VisibilityKind.Inherit:
                        case App.Html.Styling.VisibilityKind.Visible:
                            lline2.Visibility = true;
                            break;
                        default:
                            lline2.Visibility = false;
                            break;
                    }
                    if (lline2 != null && lline2.Elements != null)
                    {
                        ((TextStyle)lline2.Elements.Head.Element.Styles).TextColor = textStyle.TextColor;
                        lline2.DrawElementsWithPosition(writer, x, y, parentElement, ref relations);
                    }
                }
                // After all lines are drawn the writer is put back into graphics mode; this
                // happens only when Lines is present.
                writer.SetGraphicsMode();
            }
        }

        /// <summary>
        /// Copies the parent, cloned styles, IsBlockElement and the selected and disabled states.
        /// Lines is cloned only when present.
        /// </summary>
        internal override LayoutElement Clone()
        {
            SelectableElement lmenuitemelement;
            lmenuitemelement = new SelectableElement();
            lmenuitemelement.ParentLayoutElement = ParentLayoutElement;
            lmenuitemelement.Styles = Styles.Clone();
            lmenuitemelement.BoxStyles = (BoxStyle)BoxStyles.Clone();
            lmenuitemelement.IsBlockElement = isBlockElement;
            lmenuitemelement.IsSelected = isSelected;
            lmenuitemelement.IsDisabled = isDisabled;

            if (Lines != null)
            {
                lmenuitemelement.Lines = Lines.Clone();
            }

            return lmenuitemelement;
        }

    }
}
