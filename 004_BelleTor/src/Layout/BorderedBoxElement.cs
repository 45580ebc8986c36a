/*
 * Lays out a box and paints its background and lines onto a ContentWriter page in two ways: Draw2
 * writes plain content, and Render also passes a structure element and a relation list down to
 * each line. Both first work out the start point from alignment, absolute or relative offsets, and
 * margins. They then check whether the first element of the first line has Id 622899778. When it
 * does, the background is moved down and shortened, and Draw_HR strokes the top border in two
 * segments that leave a gap the width of that element. Split picks a base-class layout routine
 * based on IsBlockElement.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Units;

namespace Layout
{
    class BorderedBoxElement : BoxLayoutElement
    {
        #region Declarations
        /// <summary>
        /// Backing store for Styles; a new instance starts with a fresh TextStyle.
        /// </summary>
        TextStyle styles = new TextStyle();
        /// <summary>
        /// Starts true, so a new instance, including the empty one from GetSplittedElement, lays
        /// out as a block until IsBlockElement is changed.
        /// </summary>
        bool isBlock = true;
        #endregion
        #region Properties
        internal override StyleBase Styles
        {
            get { return this.styles; }
            // The cast throws InvalidCastException for any StyleBase that is not a TextStyle.
            set { this.styles = (TextStyle)value; }
        }
        internal override int Id
        {
            // Fixed value returned for every instance; Draw2 and Render in this class recognise a
            // special first element by comparing its Id with a constant in the same way.
            get { return 899925938; }
        }
        internal override bool IsBlockElement
        {
            get { return this.isBlock; }
            set { this.isBlock = value; }
        }
        internal override BoxLayoutElement GetSplittedElement
        {
            // Returns a fresh, empty instance with default styles and IsBlockElement true; nothing
            // from this element is copied into it.
            get { return new BorderedBoxElement(); }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Calculate Maximum non-Breakable Content Width.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            // EnsureMaxNonBreakableWidth runs first so that the MaxNonBreakableContentWidth read
            // next has been computed.
            EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }
        /// <summary>
        /// Calculate Inline Size
        /// </summary>
        internal override void Arrange()
        {
            // Only the maximum content width is computed here; offsets and margins are applied
            // later, in the draw methods.
            EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Strokes the top border at BaseLine in two segments that skip the first element of the
        /// first line: one from StartX to StartX + Padding.Left, one from that point plus the
        /// element's width to StartX + Width. Example: StartX 10, Padding.Left 5, element width 40
        /// and Width 100 give segments 10–15 and 55–110. Both callers invoke it only after finding
        /// that element, so Lines.Head and its first element are present.
        /// </summary>
        private void Draw_HR(ContentWriter Page, Length2 StartX, Length2 BaseLine, Length2 Width)
        {
            // Nothing is drawn when the top border style is None, which is also the state this
            // method leaves behind.
            if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
            {
                DashPattern lineStyle = DashPattern.None;
                // Dotted maps to Dots and Dashed maps to Dash; every other non-None style falls
                // through to Solid.
                switch (BoxStyles.Border.TopStyle)
                {
                    case BorderStyleKind.Dotted:
                        {
                            lineStyle = DashPattern.Dots; break;
                        }
                    case BorderStyleKind.Dashed:
                        {
                            lineStyle = DashPattern.Dash; break;
                        }
                    default:
                        {
                            lineStyle = DashPattern.Solid; break;
                        }
                }
                Page.SetLineStyle(lineStyle);
                Page.SetLineWidth((float)Length2.ToDouble(BoxStyles.Border.TopWidth));
                Page.SetStrokeColor(BoxStyles.Border.TopColor);
                    // Each segment is emitted as Write_m_ at its start point, Write_l_ at its end
                    // point, then Write_S.
                    Page.Write_m_((float)Length2.ToDouble(StartX), (float)Length2.ToDouble(BaseLine));
                    Page.Write_l_((float)Length2.ToDouble(Length2.Add(StartX, BoxStyles.Padding.Left)), (float)Length2.ToDouble(BaseLine));
                    Page.Write_S();
                    // The second segment starts after the left padding plus the width of the first
                    // element of the first line, which leaves a gap where that element sits.
                    Page.Write_m_((float)Length2.ToDouble(Length2.Add(Length2.Add(StartX, BoxStyles.Padding.Left), Lines.Head.Line.Elements.Head.Element.Width)), (float)Length2.ToDouble(BaseLine));
                    Page.Write_l_((float)Length2.ToDouble(Length2.Add(StartX, Width)), (float)Length2.ToDouble(BaseLine));
                    Page.Write_S();
                // Clearing TopStyle on the shared BoxStyles means a second call on the same
                // styles, or any later code that checks TopStyle, finds None and draws no top
                // border.
                BoxStyles.Border.TopStyle = BorderStyleKind.None;
            }
        }
        /// <param name="Width">Width</param>
        /// <param name="Height">Height</param>
        internal override LayoutElement Split(Length2 Width, Length2 Height)
        {
            // Block elements go through LayoutBlockBox and inline ones through LayoutWithSizing,
            // both with the available Width and Height.
            if (this.IsBlockElement)
                return this.LayoutBlockBox(Width, Height);
            return this.LayoutWithSizing(Width, Height);
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        internal override void Draw2(ContentWriter Page, Length2 StartX, Length2 BaseLine)
        {
            // The element's own edge flags are copied onto BoxStyles.Border before anything is
            // drawn, so the background painting below sees which edges are set for this element.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            // AlignX shifts the start before any positioning offset is applied.
            StartX = Length2.Add(StartX, this.AlignX);

            if (BoxStyles.Position == PositionKind.Absolute)
            {
                    // With absolute positioning, Left is added to StartX. Otherwise a non-zero
                    // Right replaces StartX with MaximumWidth − Right, discarding the incoming
                    // StartX and AlignX; for example, MaximumWidth 500 and Right 20 give StartX
                    // 480. A Right of zero leaves StartX unchanged.
                    if (BoxStyles.Left != null)
                        StartX = Length2.Add(StartX, BoxStyles.Left.Value);
                    else if (BoxStyles.Right != null)
                        if (Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero))
                            StartX = Length2.Subtract(this.MaximumWidth, BoxStyles.Right.Value);

                // Vertical offsets apply only when IsSplittedElement is false: Top is added to
                // BaseLine, or a non-zero Bottom sets BaseLine to MaximumHeight − Bottom.
                if (!IsSplittedElement)
                {                        
                        if (BoxStyles.Top != null)
                            BaseLine = Length2.Add(BaseLine, BoxStyles.Top.Value);
                        else if (BoxStyles.Bottom != null)
                            if (Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero))
                                BaseLine = Length2.Subtract(this.MaximumHeight, BoxStyles.Bottom.Value);
                }
            }
            else if (BoxStyles.Position == PositionKind.Relative)
            {
                    // Relative positioning follows the absolute rules, but measures Right against
                    // this.Width and Bottom against this.Y, and always applies the vertical
                    // offset.
                    if (BoxStyles.Left != null)
                        StartX = Length2.Add(StartX, BoxStyles.Left.Value);
                    else if (BoxStyles.Right != null)
                        if (Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero))
                            StartX = Length2.Subtract(this.Width, BoxStyles.Right.Value);

                    if (BoxStyles.Top != null)
                        BaseLine = Length2.Add(BaseLine, BoxStyles.Top.Value);
                    else if (BoxStyles.Bottom != null)
                        if (Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero))
                            BaseLine = Length2.Subtract(this.Y, BoxStyles.Bottom.Value);
            }

            // topMargin collects the vertical margins to take off Height, height_1 becomes the top
            // of the background, and leftMargin collects the horizontal margins to take off Width.
            Length2 topMargin = Length2.Zero;
            Length2 leftMargin = Length2.Zero;
            Length2 height_1 = BaseLine;
            // The top margin is skipped when IsTopBorder or IsIgnoreTopMargin is set, so the
            // background then starts at BaseLine itself.
            if (!IsTopBorder && !IsIgnoreTopMargin)
            {
                    topMargin = Length2.Add(topMargin, BoxStyles.Margin.Top);
                    height_1 = Length2.Add(height_1, BoxStyles.Margin.Top);
            }
            // Example: Height 100, with Margin.Top 10 and Margin.Bottom 15 both applied, gives
            // topMargin 25 and height_2 75.
            if (!IsBottomBorder)
            {
                topMargin = Length2.Add(topMargin, BoxStyles.Margin.Bottom);
            }
            // Only Margin.Left moves StartX; the left and right margins together narrow the
            // background.
            leftMargin = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            StartX = Length2.Add(StartX, BoxStyles.Margin.Left);
            Length2 height_2 = Length2.Subtract(this.Height, topMargin);
            // flag stays true unless the first element of the first line has Id 622899778; zero
            // then holds that element's height for the adjustments below.
            bool flag = true;
            Length2 zero = Length2.Zero;
            LayoutElement lineElement = null;
            // Each link of the chain is null-checked, so a box with no lines or an empty first
            // line keeps flag true and zero at Length2.Zero.
            if (this.Lines != null && this.Lines.Head != null)
                if (this.Lines.Head.Line != null)
                    if (this.Lines.Head.Line.Elements != null && this.Lines.Head.Line.Elements.Head != null)
                    {
                        lineElement = this.Lines.Head.Line.Elements.Head.Element;
                        if (lineElement != null)
                            if (lineElement.Id == 622899778)
                            {
                                // The background moves down by the element's height and loses
                                // twice that height. Example: an element height of 12 with
                                // height_2 at 75 lowers height_1 by 12 and leaves height_2 at 51.
                                zero = lineElement.Height;
                                height_1 = Length2.Add(height_1, zero);
                                height_2 = Length2.Subtract(height_2, Length2.Multiply(zero, 2));
                                flag = false;
                            }
                    }
            // Marks the border as having a top edge whenever the special first element is present.
            if (!flag) BoxStyles.Border.IsTopBorder = true;
            // A floating box adds its own X to StartX and prefers a non-zero BoxStyles.Height over
            // Height less the vertical margins; twice zero is taken off in either case.
            if (this.IsFloatEnable)
            {
                        StartX = Length2.Add(StartX, this.X);
                        Length2 height = Length2.Zero;
                        if (BoxStyles.Height != null && Length2.NotEqual(BoxStyles.Height.Value, Length2.Zero))
                            height = BoxStyles.Height.Value;
                        else
                            height = Length2.Subtract(this.Height, topMargin);
                        height = Length2.Subtract(height, Length2.Multiply(zero, 2));
                        this.DrawBackground(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin), height);
                        if (!flag)
                            this.Draw_HR(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin));
            }
            else if (BoxStyles.Width != null)
            {
                    // With a set Width, and in the final else branch as well, the background spans
                    // Width less the horizontal margins and is height_2 tall, and any rule spans
                    // that same width.
                    this.DrawBackground(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin), height_2);
                    if (!flag)
                        this.Draw_HR(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin));
            }
            else
            {
                    this.DrawBackground(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin), height_2);
                    if (!flag)
                        this.Draw_HR(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin));
            }
            // Line content starts inside the left padding unless IsLeftBorder is set, and also
            // inside the left border width when a left border style is set.
            if (this.Lines != null)
            {
                if (!IsLeftBorder)
                    StartX = Length2.Add(StartX, BoxStyles.Padding.Left);
                if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
                    StartX = Length2.Add(StartX, BoxStyles.Border.LeftWidth);
                // grid records that Padding.Top has been added. It is added once: before the first
                // line when flag is true, or before the second line when the special first element
                // cleared flag on the first pass.
                int grid = 0;
                LineNode node = this.Lines.Head;
                while (node != null && node.Line != null)
                {
                    if (flag && grid == 0)
                    {
                            BaseLine = Length2.Add(BaseLine, BoxStyles.Padding.Top);
                        grid++;
                    }
                    LayoutLine line = node.Line;
                    // Visible or Inherit makes each line visible; any other visibility value hides
                    // it.
                    VisibilityKind visibility = this.BoxStyles.Visibility;
                    if (visibility == VisibilityKind.Visible || visibility == VisibilityKind.Inherit)
                        line.Visibility = true;
                    else
                        line.Visibility = false;
                    if (line != null && line.Elements != null)
                    {
                        // AlignTextElements receives the following node, which is null for the
                        // last line. Every line is drawn at the same StartX, and BaseLine changes
                        // only by the one-time Padding.Top.
                        line.AlignTextElements(this, node.Next);
                        line.DrawElements(Page, StartX, BaseLine);
                    }
                    node = node.Next;
                    // Setting flag after the first pass lets the padding check above run on the
                    // next line when it was skipped.
                    flag = true;
                }
            }
        }
        /// <param name="Page">Page</param>
        /// <param name="StartX">Start X</param>
        /// <param name="BaseLine">Base Line</param>
        /// <param name="TaggedElement">Tagged Element</param>
        internal override void Render(ContentWriter Page, Length2 StartX, Length2 BaseLine, StructureElement TaggedElement, ref List<RelationEntry> lst)
        {
            // Render repeats Draw2's steps, except for the differences noted at the points where
            // they occur.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            StartX = Length2.Add(StartX, this.AlignX);
            if (BoxStyles.Position == PositionKind.Absolute)
            {
                {
                        if (BoxStyles.Left != null)
                            StartX = Length2.Add(StartX, BoxStyles.Left.Value);
                        else if (BoxStyles.Right != null)
                            if (Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero))
                                StartX = Length2.Subtract(this.MaximumWidth, BoxStyles.Right.Value);
                    
                    if (!IsSplittedElement)
                    {
                        {
                                if (BoxStyles.Top != null)
                                    BaseLine = Length2.Add(BaseLine, BoxStyles.Top.Value);
                                else if (BoxStyles.Bottom != null)
                                    if (Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero))
                                        BaseLine = Length2.Subtract(this.MaximumHeight, BoxStyles.Bottom.Value);
                        }
                    }
                }
            }
            else if (BoxStyles.Position == PositionKind.Relative)
            {
                {
                        if (BoxStyles.Left != null)
                            StartX = Length2.Add(StartX, BoxStyles.Left.Value);
                        else if (BoxStyles.Right != null)
                            if (Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero))
                                StartX = Length2.Subtract(this.Width, BoxStyles.Right.Value);

                        if (BoxStyles.Top != null)
                            BaseLine = Length2.Add(BaseLine, BoxStyles.Top.Value);
                        else if (BoxStyles.Bottom != null)
                            if (Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero))
                                BaseLine = Length2.Subtract(this.Y, BoxStyles.Bottom.Value);
                }
            }
            Length2 topMargin = Length2.Zero;
            Length2 leftMargin = Length2.Zero;
            Length2 height_1 = BaseLine;
            if (!IsTopBorder && !IsIgnoreTopMargin)
            {
                    topMargin = Length2.Add(topMargin, BoxStyles.Margin.Top);
                    height_1 = Length2.Add(height_1, BoxStyles.Margin.Top);
            }
            if (!IsBottomBorder)
            {
                topMargin = Length2.Add(topMargin, BoxStyles.Margin.Bottom);
            }
            leftMargin = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            StartX = Length2.Add(StartX, BoxStyles.Margin.Left);
            Length2 height_2 = Length2.Subtract(this.Height, topMargin);
            bool flag = true;
            Length2 zero = Length2.Zero;
            LayoutElement lineElement = null;
            if (this.Lines != null && this.Lines.Head != null)
                if (this.Lines.Head.Line != null)
                    if (this.Lines.Head.Line.Elements != null && this.Lines.Head.Line.Elements.Head != null)
                    {
                        lineElement = this.Lines.Head.Line.Elements.Head.Element;
                        if (lineElement != null)
                            if (lineElement.Id == 622899778)
                            {
                                // Here zero is twice the special element's height, and height_1
                                // and height_2 both move by it. With a height of 12, the
                                // background starts 24 lower and is 24 shorter, whereas Draw2
                                // moves the start by 12 and shortens by 24.
                                zero = Length2.Multiply(lineElement.Height, 2);
                                height_1 = Length2.Add(height_1, zero);
                                height_2 = Length2.Subtract(height_2, zero);
                                // Unlike Draw2, Render does not set BoxStyles.Border.IsTopBorder
                                // when the special element is found.
                                flag = false;
                            }
                    }
            // In the floating case Render does not add this.X to StartX, and it subtracts zero
            // once, since zero already equals twice the element height.
            if (this.IsFloatEnable)
            {
                {
                        Length2 height = Length2.Zero;
                        if (BoxStyles.Height != null && Length2.NotEqual(BoxStyles.Height.Value, Length2.Zero))
                            height = BoxStyles.Height.Value;
                        else
                            height = Length2.Subtract(this.Height, topMargin);
                        height = Length2.Subtract(height, zero);
                        this.DrawBackground(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin), height);
                        if (!flag)
                            this.Draw_HR(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin));
                }
            }
            else if (BoxStyles.Width != null)
            {
                {
                        this.DrawBackground(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin), height_2);
                        if (!flag)
                            this.Draw_HR(Page, StartX, height_1, Length2.Subtract(this.Width, leftMargin));
                }
            }
            else
            {
                {
                        // Without a set Width, Render fills MaximumWidth rather than Width less
                        // the horizontal margins, and any rule spans that MaximumWidth too.
                        this.DrawBackground(Page, StartX, height_1, this.MaximumWidth, height_2);
                        if (!flag)
                            this.Draw_HR(Page, StartX, height_1, this.MaximumWidth);
                }
            }
            if (this.Lines != null)
            {
                if (!IsLeftBorder)
                    StartX = Length2.Add(StartX, BoxStyles.Padding.Left);
                if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
                    StartX = Length2.Add(StartX, BoxStyles.Border.LeftWidth);
                int grid = 0;
                LineNode node = this.Lines.Head;
                while (node != null && node.Line != null)
                {
                    if (flag && grid == 0)
                    {
                            BaseLine = Length2.Add(BaseLine, BoxStyles.Padding.Top);
                        grid++;
                    }
                    LayoutLine line = node.Line;
                    VisibilityKind visibility = this.BoxStyles.Visibility;
                    if (visibility == VisibilityKind.Visible || visibility == VisibilityKind.Inherit)
                        line.Visibility = true;
                    else
                        line.Visibility = false;
                    if (line != null && line.Elements != null)
                    {
                        line.AlignTextElements(this, node.Next);
                        // TaggedElement is handed to every line, and lst is passed by reference,
                        // so the lines work on the caller's list.
                        line.DrawElementsWithPosition(Page, StartX, BaseLine, TaggedElement, ref lst);
                    }
                    node = node.Next;
                    flag = true;
                }
            }
        }
        /// <summary>
        /// Clone Styles Properties
        /// </summary>
        internal override LayoutElement Clone()
        {
            // The copy shares ParentLayoutElement, gets cloned Styles and BoxStyles, and takes
            // IsBlockElement; float, border and offset state are not assigned here.
            BorderedBoxElement obj = new BorderedBoxElement();
            obj.ParentLayoutElement = ParentLayoutElement;
            obj.Styles = Styles.Clone();
            obj.BoxStyles = (BoxStyle)this.BoxStyles.Clone();
            obj.IsBlockElement = this.IsBlockElement;

            // The copy's Lines is set only when this element has lines, and it is then a clone
            // rather than the same list.
            if (Lines != null)
                obj.Lines = this.Lines.Clone();
            return obj;
        }
        #endregion
    }
}
