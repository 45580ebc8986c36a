/*
 * Draws a form control as a block box: it works out the final position from alignment, float
 * offset and relative or absolute positioning, paints the background inside the margins, then
 * draws each of its lines at the padded content origin. Draw2 paints plainly, while Render passes
 * the caller's structure element and relation list through to the lines. Both repeat the same
 * positioning steps and then call ApplyBoxOffsets, so a change to one needs the same change in the
 * other. When IsDisabled is set, drawing overwrites the element's own text color, and that color
 * is pushed onto the first element of every line.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout
{
	internal class FormControlElement : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();
		private bool hasSelected = false;
		private bool isDisabled = false;
		private bool isBlockElement = false;
		internal override StyleBase Styles{get{return textStyle;}
			set{textStyle = (TextStyle)value;}}
		internal override int Id{get{return 506042859;}}
		internal override bool IsBlockElement{get{return isBlockElement;}
			set{isBlockElement = value;}}
		/// <summary>
		/// Split pieces are bare new instances; nothing from this element is copied.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement{get{return new FormControlElement();}}
		internal bool HasSelected{get{return hasSelected;}
			set{hasSelected = value;}}
		internal bool IsDisabled{get{return isDisabled;}
			set{isDisabled = value;}}
        /// <summary>
        /// Moves x and y from the outer box corner to the content origin and paints the background
        /// on the way. The top margin and top padding are skipped when IsTopBorder is set, and the
        /// top margin is also skipped when IsIgnoreTopMargin is set. The bottom margin is left out
        /// of the height when IsBottomBorder is set. Left padding and left border width are skipped
        /// when IsLeftBorder is set.
        /// </summary>
        private void ApplyBoxOffsets(ContentWriter writer, ref Length2 x, ref Length2 y)
        {
            Length2 horizontalMargin = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            Length2 verticalMargin = Length2.Zero;
            if (!IsTopBorder && !IsIgnoreTopMargin)
            {
                verticalMargin = Length2.Add(verticalMargin, BoxStyles.Margin.Top);
                y = Length2.Add(y, BoxStyles.Margin.Top);
            }

            if (!IsBottomBorder)
            {
                verticalMargin = Length2.Add(verticalMargin, BoxStyles.Margin.Bottom);
            }

            x = Length2.Add(x, BoxStyles.Margin.Left);
            // Example: Width 100 with left and right margins of 5 gives a background 90 wide,
            // starting at x + 5. Height 40 with top margin 4 and bottom margin 6 (no border flags)
            // gives a background 30 high, starting at y + 4.
            Length2 boxWidth = Length2.Subtract(Width, horizontalMargin);
            Length2 boxHeight = Length2.Subtract(Height, verticalMargin);
            // A float's own X was added by the caller; a positive explicit height overrides the
            // computed one for the background.
            if (IsFloatEnable)
            {
                if (BoxStyles.Height != null)
                {
                    if (Length2.GreaterThan(BoxStyles.Height.Value, Length2.Zero))
                    {
                        boxHeight = BoxStyles.Height.Value;
                    }
                }
            }

            DrawBackground(writer, x, y, boxWidth, boxHeight);
            if (!IsTopBorder)
            {
                y = Length2.Add(y, BoxStyles.Padding.Top);
            }

            if (!IsLeftBorder)
            {
                x = Length2.Add(x, BoxStyles.Padding.Left);
                // The border width counts only when a left border style other than the default is
                // set.
                if (BoxStyles.Border.LeftStyle != default)
                {
                    x = Length2.Add(x, BoxStyles.Border.LeftWidth);
                }
            }
        }

        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Block layout is used whatever IsBlockElement says.
        /// </summary>
        internal override LayoutElement Split(Length2 availableWidth, Length2 availableHeight)
        {
            return LayoutBlockBox(availableWidth, availableHeight);
        }

        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            // The border side flags are copied into the shared box style before drawing, so the
            // background and border code reads this piece's sides.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            // Offsets are applied in this order: alignment, then the float X, then positioning.
            // Positioning can replace x or y outright, which discards the earlier offsets.
            x = Length2.Add(x, AlignX);
            if (IsFloatEnable)
            {
                x = Length2.Add(x, X);
            }

            switch (BoxStyles.Position)
            {
                case PositionKind.Relative:
                {
                    if (BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null)
                    {
                        if (Length2.GreaterThan(BoxStyles.Right.Value, Length2.Zero))
                        {
                            // A positive Right replaces x entirely with Width minus Right, so any
                            // Left or alignment offset added above is discarded.
                            x = Length2.Subtract(Width, BoxStyles.Right.Value);
                        }
                    }

                    if (BoxStyles.Top != null)
                    {
                        y = Length2.Add(y, BoxStyles.Top.Value);
                    }

                    if (BoxStyles.Bottom != null)
                    {
                        if (Length2.GreaterThan(BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(y, BoxStyles.Bottom.Value);
                        }
                    }

                    break;
                }

                case PositionKind.Absolute:
                {
                    // With a z-index, a given Left is applied even when negative.
                    if (BoxStyles.IsZindex && BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, BoxStyles.Left.Value);
                    }
                    else
                    {
                        if (BoxStyles.Left != null)
                        {
                            if (Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero))
                            {
                                x = Length2.Add(x, BoxStyles.Left.Value);
                            }
                        }
                    }

                    if (BoxStyles.Right != null)
                    {
                        if (BoxStyles.Right != null ? Length2.GreaterThan(BoxStyles.Right.Value, Length2.Zero) : true)
                        {
                            // A positive Right overrides Left. For example, with Left 10, Right 20
                            // and MaximumWidth 300, x ends at 280.
                            x = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
                        }
                    }

                    if (BoxStyles.Top != null)
                    {
                        // Top sets y absolutely instead of adding to it. A positive Bottom,
                        // handled next, overrides it with ActualPageHeight minus Bottom.
                        y = BoxStyles.Top.Value;
                    }

                    if (BoxStyles.Bottom != null)
                    {
                        if (BoxStyles.Bottom != null ? BoxStyles.Bottom != null ? Length2.GreaterThan(BoxStyles.Bottom.Value, Length2.Zero) : false : true)
                        {
                            y = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
                        }
                    }

                    break;
                }
            }

            if (isDisabled)
            {
                // This changes the element's own text style, so the color stays after drawing and
                // is copied into every line below.
                textStyle.TextColor = Color2.ParseColor("#BFBFBF");
            }

            ApplyBoxOffsets(writer, ref x, ref y);
            if (Lines != null)
            {
                // The walk stops at the first node whose Line is null, even if later nodes exist.
                for (LineNode node = Lines.Head; node != null && node.Line != null; node = node.Next)
                {
                    LayoutLine line = node.Line;
                    // Visible and Inherit show the line; every other visibility value hides it,
                    // while it is still passed to DrawElements.
                    switch (BoxStyles.Visibility)
                    {
                        case VisibilityKind.Visible:
                        case VisibilityKind.Inherit:
                        {
                            line.Visibility = true;
                            break;
                        }

                        default:
                        {
                            line.Visibility = false;
                            break;
                        }
                    }

                    if (line != null && line.Elements != null)
                    {
                        ((TextStyle)line.Elements.Head.Element.Styles).TextColor = textStyle.TextColor;
                        line.DrawElements(writer, x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as Draw2. No new paragraph is created here: the caller's parentElement and
        /// relation list go straight to each line's DrawElementsWithPosition.
        /// </summary>
        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            x = Length2.Add(x, AlignX);
            if (IsFloatEnable)
            {
                x = Length2.Add(x, X);
            }

            switch (BoxStyles.Position)
            {
                case PositionKind.Relative:
                {
                    if (BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null)
                    {
                        if (Length2.GreaterThan(BoxStyles.Right.Value, Length2.Zero))
                        {
                            x = Length2.Subtract(Width, BoxStyles.Right.Value);
                        }
                    }

                    if (BoxStyles.Top != null)
                    {
                        y = Length2.Add(y, BoxStyles.Top.Value);
                    }

                    if (BoxStyles.Bottom != null)
                    {
                        if (Length2.GreaterThan(BoxStyles.Bottom.Value, Length2.Zero))
                        {
                            y = Length2.Subtract(y, BoxStyles.Bottom.Value);
                        }
                    }

                    break;
                }

                case PositionKind.Absolute:
                {
                    if (BoxStyles.IsZindex && BoxStyles.Left != null)
                    {
                        x = Length2.Add(x, BoxStyles.Left.Value);
                    }
                    else
                    {
                        if (BoxStyles.Left != null)
                        {
                            if (Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero))
                            {
                                x = Length2.Add(x, BoxStyles.Left.Value);
                            }
                        }
                    }

                    if (BoxStyles.Right != null)
                    {
                        if (BoxStyles.Right != null ? Length2.GreaterThan(BoxStyles.Right.Value, Length2.Zero) : true)
                        {
                            x = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
                        }
                    }

                    if (BoxStyles.Top != null)
                    {
                        y = BoxStyles.Top.Value;
                    }

                    if (BoxStyles.Bottom != null)
                    {
                        if (BoxStyles.Bottom != null ? BoxStyles.Bottom != null ? Length2.GreaterThan(BoxStyles.Bottom.Value, Length2.Zero) : false : true)
                        {
                            y = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
                        }
                    }

                    break;
                }
            }

            if (isDisabled)
            {
                textStyle.TextColor = Color2.ParseColor("#BFBFBF");
            }

            ApplyBoxOffsets(writer, ref x, ref y);
            if (Lines != null)
            {
                for (LineNode node = Lines.Head; node != null && node.Line != null; node = node.Next)
                {
                    LayoutLine line = node.Line;
                    switch (BoxStyles.Visibility)
                    {
                        case VisibilityKind.Visible:
                        case VisibilityKind.Inherit:
                        {
                            line.Visibility = true;
                            break;
                        }

                        default:
                        {
                            line.Visibility = false;
                            break;
                        }
                    }

                    if (line != null && line.Elements != null)
                    {
                        ((TextStyle)line.Elements.Head.Element.Styles).TextColor = textStyle.TextColor;
                        line.DrawElementsWithPosition(writer, x, y, parentElement, ref relations);
                    }
                }
            }
        }

        /// <summary>
        /// The parent is shared; styles and box styles are cloned. Selection and disabled state are
        /// copied, and lines are cloned when present.
        /// </summary>
        internal override LayoutElement Clone()
        {
            FormControlElement clone = new FormControlElement();
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = (TextStyle)Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
            clone.IsBlockElement = isBlockElement;
            clone.HasSelected = hasSelected;
            clone.IsDisabled = isDisabled;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }
	}
}
