/*
 * Lays out and paints a body box that fits its lines into a given width and height. When the
 * content or a styled height does not fit, it splits off a continuation element that holds the
 * rest. Split sets the page size and width constraints, then calls LayoutContent. LayoutContent
 * lays out the lines, sets Height and the cut flags, and returns that continuation with the
 * leftover lines and a clone of the positioned-element manager, or null. Draw2 and Render then
 * paint in a fixed order: clip, background, early positioned elements, lines, out-of-flow
 * elements, then the remaining positioned elements. MeasureRequiredHeight runs Split as a trial
 * layout to size the content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace Layout
{
    /// <summary>
    /// A body box that owns its text styles and its positioned-element manager. The cut flags
    /// IsTopBorder and IsBottomBorder are set during layout. Draw2 and Render use them to decide
    /// which margin, border and padding steps to skip at an edge where the box was split.
    /// </summary>
    internal class BodyLayoutElement : BoxLayoutElement
    {
        /// <summary>
        /// Continuation built by the last LayoutContent call; it is reset to null at the start of
        /// each call and stays null when everything fits.
        /// </summary>
        private BodyLayoutElement splittedElement = null;
        /// <summary>
        /// Set true once LayoutContent has laid out a non-null line list; both measure methods put
        /// it back to false after their trial layout.
        /// </summary>
        private bool isLaidOut = false;
        /// <summary>
        /// Text styles shared by reference with every continuation, whose Styles is set to this
        /// same object.
        /// </summary>
        private TextStyle textStyles = new TextStyle();
        /// <summary>
        /// Manager of positioned descendants; Draw2 and Render sort its list by z-index, and each
        /// continuation receives a clone of it.
        /// </summary>
        private FloatLayoutManager positionBoundingElement = new FloatLayoutManager();
        private bool isBlockElement = true;
        private App.Html.Styling.StyleContext styleSheetForHeaderFooter = null;
        /// <summary>
        /// True only while a MeasureRequiredHeight call is inside Split.
        /// </summary>
        private bool isRequiredHeightEnabled = false;

        internal override FloatLayoutManager PositionBoundingElement
        {
            get
            {
                return positionBoundingElement;
            }
            set
            {
                positionBoundingElement = value;
            }
        }

        internal BodyLayoutElement SplittedBodyLayoutElement
        {
            get
            {
                return splittedElement;
            }
        }

        internal override StyleBase Styles
        {
            get
            {
                return textStyles;
            }
            set
            {
                // Any StyleBase that is not a TextStyle makes this cast throw
                // InvalidCastException.
                textStyles = (TextStyle)value;
            }
        }

        internal override bool IsBlockElement
        {
            get
            {
                return isBlockElement;
            }
            set
            {
                isBlockElement = value;
            }
        }

        internal bool IsLaidOut
        {
            get { return isLaidOut; }
        }

        internal App.Html.Styling.StyleContext StyleSheetForHeaderFooter
        {
            get { return styleSheetForHeaderFooter; }
            set { styleSheetForHeaderFooter = value; }
        }

        internal override int Id
        {
            // The same constant for every instance; elsewhere in this class other elements are
            // told apart by comparing their Id with 46415.
            get { return 11228793; }
        }

        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                // Each read builds a fresh element with only Index copied; CreateSplittedElement
                // fills in the width, styles, box styles and background.
                BodyLayoutElement ai1elementSplitted = new BodyLayoutElement();
                ai1elementSplitted.Index = this.Index;
                return ai1elementSplitted;

            }
        }

        internal bool GetRequiredHeightEnable
        {
            get
            {
                return isRequiredHeightEnabled;
            }
        }

        /// <summary>
        /// Lays the lines into width a and height b, where b is already less the top edge, and
        /// returns the continuation for whatever did not fit, or null.
        /// </summary>
        private BodyLayoutElement LayoutContent(Units.Length2 a, Units.Length2 b)
        {
            // Cleared first so a continuation from an earlier call is never returned again.
            splittedElement = null;
            Units.Length2 x = Units.Length2.Zero;
            if (ExtractedLines != null && ExtractedLines.Head.Line.Elements != null)
            {
                // The first element of the extracted head line is dropped before the extracted
                // lines are moved over.
                ExtractedLines.Head.Line.RemoveElement(ExtractedLines.Head.Line.Elements.Head);
                // Walking backwards and prepending keeps the extracted order. For L1, L2, L3, L3
                // is prepended first, then L2 and L1 go in front of it, giving L1 L2 L3 ahead of
                // any existing lines. Lines with null Elements are left out.
                for (int i = ExtractedLines.LineCount; i > 0; i--)
                {
                    LayoutLine lineAdd = ExtractedLines.GetLineAt(i - 1);
                    if (lineAdd != null)
                    {
                        if (lineAdd.Elements != null)
                        {
                            if (Lines == null)
                            {
                                Lines = new LineList(lineAdd);
                            }
                            else
                            {
                                Lines.PrependLine(lineAdd);
                            }
                        }
                    }
                }
            }
            if (Lines != null)
            {
                //Important-----------extract parent property in child lines
                this.ParentLineHeight = textStyles.LineHeight.LineHeight;
                // Cleared so a leftover list from an earlier layout is not taken as overflow from
                // this one; LayoutLines fills it when lines overflow b.
                Lines.SplittedLineList = null;
                Lines.LayoutLines(a, b, this, x);
                isLaidOut = true;
                // Provisional height of the laid-out lines plus the top edge; the branches below
                // replace or extend it.
                Height = Units.Length2.Add(Lines.Height, BoxModel.GetTopEdge());
                // y is the part of a styled height that must carry over into the continuation; it
                // stays zero unless the styled box is cut.
                Units.Length2 y = Units.Length2.Zero;
                Units.Length2 z = Units.Length2.Add(BoxModel.GetTopEdge(), BoxModel.GetBottomEdge());

                // Adds back the top edge that Split subtracted, so b is again the full available
                // height given to Split.
                b = Units.Length2.Add(b, BoxModel.GetTopEdge());

                if (BoxStyles.Height.HasValue)
                {
                    // Example: styled height 500, top and bottom edges 10 each, available height
                    // 400. Since 520 exceeds 400, y = 500 − (400 − 10) = 110 carries over. This
                    // box takes Height 400 and is marked cut at the bottom.
                    if (Units.Length2.GreaterThan(Units.Length2.Add(BoxStyles.Height.Value, z), b))
                    {
                        y = Units.Length2.Subtract(BoxStyles.Height.Value, Units.Length2.Subtract(b, BoxModel.GetTopEdge()));
                        Height = b;
                        IsBottomBorder = true;
                    }
                    else
                    {
                        // The styled box fits, so it takes its styled height plus both edges,
                        // however tall the lines were.
                        Height = Units.Length2.Add(BoxStyles.Height.Value, z);
                    }

                    if (Lines.SplittedLineList != null)
                    {
                        // Leftover lines move to the continuation, which takes the carried-over y
                        // as its styled height when y is nonzero.
                        splittedElement = CreateSplittedElement(y);
                        splittedElement.Lines = Lines.SplittedLineList;
                        BoxModel.AttachChildElements(splittedElement);
                        // When no styled height carries over, the continuation is also marked at
                        // its bottom, left and right.
                        if (Units.Length2.LessThanOrEqual(y, Units.Length2.Zero))
                        {
                            splittedElement.IsBottomBorder = true;
                            splittedElement.IsLeftBorder = true;
                            splittedElement.IsRightBorder = true;
                        }
                    }
                    else if (Units.Length2.GreaterThan(y, Units.Length2.Zero))
                    {
                        // No lines are left over, but the styled height still has y to go. The
                        // continuation therefore holds a single empty line just to take up that
                        // height in the next area.
                        splittedElement = CreateSplittedElement(y);
                        splittedElement.Lines = new LineList(new LayoutLine((LayoutElement)null));
                    }
                }
                else
                {
                    if (Lines.SplittedLineList != null)
                    {
                        // Without a styled height y is still zero here, so the continuation gets
                        // no styled height and sizes to its own lines.
                        splittedElement = CreateSplittedElement(y);
                        splittedElement.Lines = Lines.SplittedLineList;
                        // The continuation receives the box model settings of this element through
                        // BoxModel.AttachChildElements.
                        BoxModel.AttachChildElements(splittedElement);
                        // This box ends at the cut, so Draw2 and Render do not take its bottom
                        // margin off the background height.
                        IsBottomBorder = true;
                    }
                    else
                    {
                        // Everything fitted, so the height becomes the lines plus the top and
                        // bottom edges.
                        Height = Units.Length2.Add(Height, BoxModel.GetBottomEdge());
                    }
                }
            }
            else
            {
                // With no lines at all, the height comes from BoxAreaHeight.
                Height = BoxAreaHeight;
            }
            if (splittedElement != null)
            {
                // The continuation receives a clone of the positioned-element manager rather than
                // this same instance.
                splittedElement.PositionBoundingElement = this.positionBoundingElement.Clone();
            }
            if (splittedElement == null)
            {
                return null;
            }
            return splittedElement;
        }

        /// <summary>
        /// Builds the continuation box. It shares the text styles, width and background with this
        /// element, takes a copy of its box styles, always opens with a top border, and its height
        /// is set from a only when a is positive.
        /// </summary>
        private BodyLayoutElement CreateSplittedElement(Units.Length2 a)
        {
            BodyLayoutElement ai1element = (BodyLayoutElement)this.GetSplittedElement;
            ai1element.MaximumWidth = MaximumWidth;
            ai1element.Styles = textStyles;
            // The box styles are copied, so setting Height on the continuation below leaves
            // BoxStyles.Height of this element as styled.
            ai1element.BoxStyles = (BoxStyle)BoxStyles.Clone();

            // Any nonzero a, negative as well as positive, becomes the continuation's styled
            // height; zero clears it so the continuation is sized by its lines.
            if (Units.Length2.NotEqual(a, Units.Length2.Zero))
            {
                ai1element.BoxStyles.Height = a;
            }
            else
            {
                ai1element.BoxStyles.Height = null;
            }
            ai1element.BackgroundImageResource = this.BackgroundImageResource;
            // Marked as cut at the top, so Draw2 and Render skip its top margin, top border width
            // and top padding.
            ai1element.IsTopBorder = true;
            return ai1element;
        }

        /// <summary>
        /// Draws entries d[e] up to but not including d[f] whose element is not an in-flow holder,
        /// with b and c as the horizontal and vertical origins. Inside, y carries the horizontal
        /// position and x the vertical one. Both are reset to the origins after each element, so no
        /// offset carries into the next. Positions other than Absolute and Relative match no case
        /// and are drawn at the origin.
        /// </summary>
        private void DrawPositionedElements(ContentWriter a, Units.Length2 b, Units.Length2 c, List<ElementRef> d, int e, int f)
        {
            Units.Length2 x = c;
            Units.Length2 y = b;
            for (; e < f; e++)
            {
                if (d[e].Element.IsInFlowElementHolder == false)
                {
                    LayoutElement ai1element = d[e].Element;
                    bool a4 = (!ai1element.IsFromCurrentParent);
                    Units.Length2 a5;
                    Units.Length2 a6;
                    switch (ai1element.BoxStyles.Position)
                    {
                        case App.Html.Styling.PositionKind.Absolute:
                            // Turns bottom and right into negative top and left on the element's
                            // own styles before they are read.
                            ResolveBottomRightOffsets(ai1element);
                            a5 = ai1element.BoxStyles.Left.HasValue ? ai1element.BoxStyles.Left.Value : Units.Length2.Zero;
                            a6 = ai1element.BoxStyles.Top.HasValue ? ai1element.BoxStyles.Top.Value : Units.Length2.Zero;
                            // With a parent, an absolute element starts from the parent's X and Y
                            // instead of the origin, then adds its own X plus left and Y plus top.
                            // Example: parent at (50, 100), element X 5, left 20 gives horizontal
                            // 75.
                            if (ai1element.ParentLayoutElement != null)
                            {
                                y = ai1element.ParentLayoutElement.X;
                                x = ai1element.ParentLayoutElement.Y;
                            }
                            y = Units.Length2.Add(y, Units.Length2.Add(ai1element.X, a5));
                            x = Units.Length2.Add(x, Units.Length2.Add(ai1element.Y, a6));
                            break;
                        case App.Html.Styling.PositionKind.Relative:
                            switch (ai1element.BoxStyles.PositionOffset)
                            {
                                case App.Html.Styling.PositionedOffsets.Vertical:
                                case App.Html.Styling.PositionedOffsets.Horizontal:
                                    // An element that is not from the current parent first moves
                                    // by its parent's X and Y, which must then be non-null; the
                                    // resolved horizontal and vertical offsets follow.
                                    if (a4)
                                    {
                                        y = Units.Length2.Add(y, ai1element.ParentLayoutElement.X);
                                        x = Units.Length2.Add(x, ai1element.ParentLayoutElement.Y);
                                    }

                                    y = Units.Length2.Add(y, GetHorizontalOffset(ai1element, y, false));
                                    if (a4)
                                    {
                                        x = GetVerticalOffset(ai1element, x, a4);
                                    }
                                    else
                                    {
                                        x = Units.Length2.Add(x, GetVerticalOffset(ai1element, x, a4));
                                    }
                                    break;
                                default:
                                    // Other offset kinds add both offsets and then the parent's Y
                                    // plus the element's Y. For an element with Id 46415 they add
                                    // the element's Y plus its own Height instead.
                                    // ParentLayoutElement must be non-null on the first path.
                                    y = Units.Length2.Add(y, GetHorizontalOffset(ai1element, y, false));
                                    x = Units.Length2.Add(x, GetVerticalOffset(ai1element, x, a4));
                                    if (ai1element.Id != 46415)
                                    {
                                        x = Units.Length2.Add(x, Units.Length2.Add(ai1element.ParentLayoutElement.Y, ai1element.Y));
                                    }
                                    else
                                    {
                                        x = Units.Length2.Add(x, Units.Length2.Add(ai1element.Y, ai1element.Height));
                                    }
                                    break;
                            }
                            break;
                    }
                    ai1element.Draw2(a, y, x);
                    x = c;
                    y = b;
                }
            }
        }

        /// <summary>
        /// Places elements exactly as DrawPositionedElements does, but renders each against the
        /// structure element recorded in g for its TagParentHashName. Elements flagged
        /// IsContainsPositionNoNeedToDraw are placed but not rendered.
        /// </summary>
        private void RenderPositionedElements(ContentWriter a, Units.Length2 b, Units.Length2 c, List<ElementRef> d, int e, int f, List<RelationEntry> g)
        {
            Units.Length2 x = c;
            Units.Length2 y = b;

            StructureElement z = null;

            for (; e < f; e++)
            {
                if (d[e].Element.IsInFlowElementHolder == false)
                {
                    LayoutElement bc1element = d[e].Element;
                    bool a4 = (!bc1element.IsFromCurrentParent);
                    Units.Length2 a5;
                    Units.Length2 a6;
                    switch (bc1element.BoxStyles.Position)
                    {
                        case App.Html.Styling.PositionKind.Absolute:
                            ResolveBottomRightOffsets(bc1element);
                            a5 = bc1element.BoxStyles.Left.HasValue ? bc1element.BoxStyles.Left.Value : Units.Length2.Zero;
                            a6 = bc1element.BoxStyles.Top.HasValue ? bc1element.BoxStyles.Top.Value : Units.Length2.Zero;
                            if (bc1element.ParentLayoutElement != null)
                            {
                                y = bc1element.ParentLayoutElement.X;
                                x = bc1element.ParentLayoutElement.Y;
                            }

                            y = Units.Length2.Add(y, Units.Length2.Add(bc1element.X, a5));
                            x = Units.Length2.Add(x, Units.Length2.Add(bc1element.Y, a6));
                            break;
                        case App.Html.Styling.PositionKind.Relative:
                            switch (bc1element.BoxStyles.PositionOffset)
                            {
                                case App.Html.Styling.PositionedOffsets.Vertical:
                                case App.Html.Styling.PositionedOffsets.Horizontal:
                                    if (a4)
                                    {
                                        y = Units.Length2.Add(y, bc1element.ParentLayoutElement.X);
                                        x = Units.Length2.Add(x, bc1element.ParentLayoutElement.Y);
                                    }

                                    y = Units.Length2.Add(y, GetHorizontalOffset(bc1element, y, false));

                                    if (a4)
                                    {
                                        x = GetVerticalOffset(bc1element, x, a4);
                                    }
                                    else
                                    {
                                        x = Units.Length2.Add(x, GetVerticalOffset(bc1element, x, a4));
                                    }
                                    break;
                                default:
                                    y = Units.Length2.Add(y, GetHorizontalOffset(bc1element, y, false));
                                    x = Units.Length2.Add(x, GetVerticalOffset(bc1element, x, a4));
                                    if (bc1element.Id != 46415)
                                    {
                                        x = Units.Length2.Add(x, Units.Length2.Add(bc1element.ParentLayoutElement.Y, bc1element.Y));
                                    }
                                    else
                                    {
                                        x = Units.Length2.Add(x, Units.Length2.Add(bc1element.Y, bc1element.Height));
                                    }
                                    break;
                            }
                            break;
                    }
                    // When no entry matches, g[0] is used; that is the entry Render seeds with
                    // this body and the page's structure element, so g must not be empty.
                    z = FindRelatedElement(bc1element.TagParentHashName, g);
                    if (z == null)
                    {
                        z = g[0].Element;
                    }

                    if (bc1element.IsContainsPositionNoNeedToDraw == false)
                    {
                        bc1element.Render(a, y, x, z, ref g);
                    }
                    x = c;
                    y = b;
                }
            }
        }

        /// <summary>
        /// Changes the element's own styles. A bottom of 20 becomes a top of −20 and a right of 20
        /// a left of −20, overwriting any top or left already set. The change persists, so later
        /// reads see Top and Left.
        /// </summary>
        private void ResolveBottomRightOffsets(LayoutElement a)
        {
            if (a.BoxStyles.Bottom != null)
            {
                a.BoxStyles.Top = (a.BoxStyles.Bottom == null) ? null : new Units.Length2?(Units.Length2.Negate(a.BoxStyles.Bottom.GetValueOrDefault()));
            }
            if (a.BoxStyles.Right != null)
            {
                a.BoxStyles.Left = (a.BoxStyles.Right == null) ? null : new Units.Length2?(Units.Length2.Negate(a.BoxStyles.Right.GetValueOrDefault()));
            }
        }

        /// <summary>
        /// Returns the horizontal offset, added to a when a1 is true or on its own otherwise. Left
        /// wins over Right. Each is converted by UnitResolver.ConvertToPoints with this body's
        /// Width as the reference and the style's own metric type. With neither set the offset is
        /// zero.
        /// </summary>
        private Units.Length2 GetHorizontalOffset(LayoutElement ai1element, Units.Length2 a, bool a1)
        {

            Units.Length2 a2 = Units.Length2.Zero;

            var a3 = ai1element.BoxStyles;

            if (a3.Left.HasValue)
            {
                a2 = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(a3.Left.Value), (float)Units.Length2.FromSingle(this.Width), a3.LeftMetricType);
            }
            else if (a3.Right.HasValue)
            {
                // Right is measured back from the far edge: Width 500, element width 100, right 20
                // gives 500 − (100 + 20) = 380.
                a2 = Units.Length2.Subtract(Width, Units.Length2.Add(ai1element.Width, UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(a3.Right.Value), (float)Units.Length2.FromSingle(Width), a3.RightMetricType)));
            }
            if (a1)
            {
                a = Units.Length2.Add(a, a2);
            }
            else
            {
                a = a2;
            }
            return a;

        }

        /// <summary>
        /// Vertical counterpart of GetHorizontalOffset. Top wins over Bottom; Top is resolved
        /// against this body's Height and Bottom against ActualPageHeight.
        /// </summary>
        private Units.Length2 GetVerticalOffset(LayoutElement ai1element, Units.Length2 a, bool a1)
        {
            Units.Length2 a2 = Units.Length2.Zero;
            var a3 = ai1element.BoxStyles;
            Units.Length2 a4 = this.Height;

            if (a3.Top.HasValue)
            {
                a2 = UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(a3.Top.Value), (float)Units.Length2.FromSingle(a4), a3.TopMetricType);
            }
            else if (a3.Bottom.HasValue)
            {
                // Example: page height 800, element height 50, bottom 10 gives 800 − (50 + 10) =
                // 740.
                a4 = this.ActualPageHeight;
                a2 = Units.Length2.Subtract(a4, Units.Length2.Add(ai1element.Height, UnitResolver.ConvertToPoints((float)Units.Length2.FromSingle(a3.Bottom.Value), (float)Units.Length2.FromSingle(a4), a3.BottomMetricType)));
            }
            if (a1)
            {
                a = Units.Length2.Add(a, a2);
            }
            else
            {
                a = a2;
            }
            return a;
        }

        /// <summary>
        /// Draws the elements in the parent bounding manager that are not in flow. The horizontal
        /// origin b is added to each element's X. The vertical position is the element's Y alone,
        /// plus its Height for Id 46415. Nothing is drawn when ParentBoundingElement is null.
        /// </summary>
        private void DrawOutOfFlowElements(ContentWriter a, Units.Length2 b, Units.Length2 c)
        {
            Units.Length2 x = b;
            Units.Length2 y = c;
            if (this.ParentBoundingElement != null)
            {
                List<ElementRef> a1 = base.ParentBoundingElement.BoundingElementList;
                for (int i = 0; i < a1.Count; i++)
                {
                    if (!a1[i].Element.IsInFlowElement)
                    {
                        if (a1[i].Element.Id == 46415)
                        {
                            y = Units.Length2.Add(a1[i].Element.Y, a1[i].Element.Height);
                            x = Units.Length2.Add(b, a1[i].Element.X);
                        }
                        else
                        {
                            y = a1[i].Element.Y;
                            x = Units.Length2.Add(b, a1[i].Element.X);
                        }

                        a1[i].Element.Draw2(a, x, y);
                    }
                }
            }
        }

        /// <summary>
        /// Render counterpart of DrawOutOfFlowElements. Each element is paired with the structure
        /// element found for its TagParentHashName in d, or with d[0] when none is found.
        /// </summary>
        private void RenderOutOfFlowElements(ContentWriter a, Units.Length2 b, Units.Length2 c, List<RelationEntry> d)
        {
            Units.Length2 x = b;
            Units.Length2 y = c;

            StructureElement z = null;

            if (this.ParentBoundingElement != null)
            {
                List<ElementRef> a1 = base.ParentBoundingElement.BoundingElementList;
                for (int i = 0; i < a1.Count; i++)
                {
                    LayoutElement b1 = a1[i].Element;

                    if (!b1.IsInFlowElement)
                    {
                        z = FindRelatedElement(b1.TagParentHashName, d);
                        if (z == null)
                        {
                            z = d[0].Element;
                        }
                        if (b1.Id == 46415)
                        {
                            y = Units.Length2.Add(b1.Y, b1.Height);
                            x = Units.Length2.Add(b, b1.X);
                        }
                        else
                        {
                            y = b1.Y;
                            x = Units.Length2.Add(b, b1.X);
                        }
                        b1.Render(a, x, y, z, ref d);
                    }
                }
            }
        }

        /// <summary>
        /// Layout entry point. The available width and height become this body's width, height,
        /// maximum size and page size before its own constraints are applied.
        /// </summary>
        internal override LayoutElement Split(Units.Length2 ai1availableWidth, Units.Length2 ai1availableHeight)
        {
            this.Width = ai1availableWidth;
            this.Height = ai1availableHeight;
            this.MaximumWidth = ai1availableWidth;
            this.ActualPageWidth = ai1availableWidth;
            this.ActualPageHeight = ai1availableHeight;

            Units.Length2 x = Units.Length2.Zero;
            Units.Length2 y = Units.Length2.Zero;
            this.MaximumHeight = Height;

            if (ParentBoundingElement == null)
            {
                // Ensures a manager exists before layout; the out-of-flow passes in Draw2 and
                // Render read from it.
                ParentBoundingElement = new FloatLayoutManager();
            }

            var a = Width;
            var b = Height;

            // This call can change Width, which is why the lines are laid out with this.Width read
            // afterwards rather than the available width.
            this.SetWidthConstraints(a, b);

            // Lines get the available height less the top edge, for example 800 − 12 = 788.
            // LayoutContent adds the top edge back when it compares against a styled height.
            x = Units.Length2.Subtract(b, BoxModel.GetTopEdge());
            y = this.Width;
            MaximumWidth = this.Width;
            HtmlAreaRef = HtmlAreaRef;
            return LayoutContent(y, x);
        }

        /// <summary>
        /// Paints the box at (ai1ruler, yruler). The cut flags from layout are copied into the
        /// border styles first, so border drawing sees where the box was split.
        /// </summary>
        internal override void Draw2(ContentWriter ai1page, Units.Length2 ai1ruler, Units.Length2 yruler)
        {
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;

            // These calls follow the PDF operators q, re, W and n. They save the graphics state
            // and clip to a rectangle MaximumWidth wide and ActualPageHeight tall from the
            // incoming position. Write_Q at the end restores the state, so the clip covers only
            // this body.
            ai1page.Write_q_(true);
            //Set Clipping Rectangle
            ai1page.Write_re((float)Units.Length2.FromSingle(ai1ruler), (float)Units.Length2.FromSingle(yruler), (float)Units.Length2.FromSingle(MaximumWidth), (float)Units.Length2.FromSingle(ActualPageHeight));
            ai1page.Write_W();
            ai1page.Write_n();

            // verticalMargin collects the margins that belong to this part and is taken off
            // MaximumHeight for the background. MaximumHeight 700 with margins 10 and 20 and no
            // cut gives a background 670 tall. A bottom cut keeps the 20 and gives 690.
            Units.Length2 verticalMargin = Units.Length2.Zero;
            ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Margin.Left);
            if (!IsTopBorder && !IsIgnoreTopMargin)
            {
                yruler = Units.Length2.Add(yruler, BoxStyles.Margin.Top);
                verticalMargin = BoxStyles.Margin.Top;
            }
            if (!IsBottomBorder)
            {
                verticalMargin = Units.Length2.Add(verticalMargin, BoxStyles.Margin.Bottom);
            }

            DrawBackground(ai1page, ai1ruler, yruler, MaximumWidth, Units.Length2.Subtract(MaximumHeight, verticalMargin));

            // Positioned descendants sorted by z-index. The index a5 splits them: entries before
            // it can be drawn ahead of the lines, and the rest are drawn after everything else.
            List<ElementRef> a4 = SortByZIndex(this.PositionBoundingElement.BoundingElementList);
            int a5 = FindNonNegativeZIndexIndex(a4);
            // The entries before a5 are drawn only when the body itself is neither absolute nor
            // relative; otherwise Draw2 does not draw them.
            if (BoxStyles.Position != App.Html.Styling.PositionKind.Absolute && BoxStyles.Position != App.Html.Styling.PositionKind.Relative)
            {
                if (a5 > 0)
                {
                    DrawPositionedElements(ai1page, ai1ruler, yruler, a4, 0, a5);
                }
            }

            // xx and yy are reassigned further down, once alignment and borders are applied.
            Units.Length2 xx = ai1ruler;
            Units.Length2 yy = yruler;
            switch (BoxStyles.Position)
            {
                case App.Html.Styling.PositionKind.Relative:
                    // Relative: left shifts the position, and a right offset then replaces it with
                    // MaximumWidth − (Width + right) even when left was set. Top shifts down,
                    // otherwise bottom sets yruler to MaximumHeight − (Height + bottom). The
                    // element's Y is added either way, and Width loses the left and right widths.
                    if (BoxStyles.Left.HasValue) ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Left.Value);
                    if (BoxStyles.Right.HasValue) ai1ruler = Units.Length2.Subtract(MaximumWidth, Units.Length2.Add(Width, BoxStyles.Right.Value));

                    if (BoxStyles.Top.HasValue) yruler = Units.Length2.Add(yruler, BoxStyles.Top.Value);
                    else
                    if (BoxStyles.Bottom.HasValue) yruler = Units.Length2.Subtract(MaximumHeight, Units.Length2.Add(Height, BoxStyles.Bottom.Value));
                    yruler = Units.Length2.Add(yruler, Y);
                    Width = Units.Length2.Subtract(Width, Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth));
                    break;
                case App.Html.Styling.PositionKind.Absolute:
                    // Absolute: left is added, otherwise a nonzero right places the box at Width −
                    // right. Top is added, otherwise a nonzero bottom is subtracted.
                    if (BoxStyles.Left.HasValue) ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Left.Value);
                    else
                    if (BoxStyles.Right.HasValue && Units.Length2.NotEqual(BoxStyles.Right.Value, Units.Length2.Zero)) ai1ruler = Units.Length2.Subtract(Width, BoxStyles.Right.Value);

                    if (BoxStyles.Top.HasValue) yruler = Units.Length2.Add(yruler, BoxStyles.Top.Value);
                    else
                    if (BoxStyles.Bottom.HasValue && Units.Length2.NotEqual(BoxStyles.Bottom.Value, Units.Length2.Zero)) yruler = Units.Length2.Subtract(yruler, BoxStyles.Bottom.Value);
                    break;
            }

            //Added to draw Align Text 
            ai1ruler = Units.Length2.Add(ai1ruler, AlignX);
            // A zero Height falls back to MaximumHeight before the content is drawn.
            if (Units.Length2.Equal(Height, Units.Length2.Zero)) Height = MaximumHeight;

            // Top border width and top padding are added only for a part that is not cut at the
            // top.
            if (!IsTopBorder)
            {
                yruler = Units.Length2.Add(yruler, BoxStyles.Border.TopWidth);
                yruler = Units.Length2.Add(yruler, BoxStyles.Padding.Top);
            }

            ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Border.LeftWidth);

            // Origin for the out-of-flow and positioned passes: it includes alignment and the left
            // border but not the left padding that the lines get.
            yy = yruler;
            xx = ai1ruler;

            if (Lines != null)
            {
                ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Padding.Left);
                LineNode q1lineHead = Lines.Head;
                // Walks the lines until the list ends or a node has no line; lines flagged
                // IsContainsPositionNoNeedToLayout are skipped.
                while (q1lineHead != null)
                {
                    LayoutLine q1line = q1lineHead.Line;
                    if (q1line == null)
                        break;
                    if (q1line.IsContainsPositionNoNeedToLayout == false)
                    {
                        App.Html.Styling.VisibilityKind q1Styles = BoxStyles.Visibility;
                        // Visible and Collapse both make the line visible; any other visibility
                        // hides it.
                        if (q1Styles == App.Html.Styling.VisibilityKind.Visible || q1Styles == App.Html.Styling.VisibilityKind.Collapse)
                        {
                            q1line.Visibility = true;
                        }
                        else
                        {
                            q1line.Visibility = false;
                        }


                        if (q1line != null)
                        {
                            if (q1line.Elements != null)
                            {
                                // Alignment takes the next node, so the last line is aligned with
                                // a null next.
                                q1line.AlignTextElements(this, q1lineHead.Next);
                                q1line.DrawElements(ai1page, ai1ruler, yruler);
                            }
                        }
                    }
                    q1lineHead = q1lineHead.Next;
                }
            }
            DrawOutOfFlowElements(ai1page, xx, yy);

            DrawPositionedElements(ai1page, xx, yy, a4, a5, a4.Count);


            ai1page.Write_Tc((float)0);
            ai1page.Write_Q(true);
        }

        /// <summary>
        /// Uses the same geometry as Draw2 but renders against structure elements. a1 starts with
        /// one entry pairing this body's hash code with aPage. It is passed by reference to every
        /// line and element render call, and the lookups for positioned and out-of-flow elements
        /// fall back to this first entry.
        /// </summary>
        internal override void Render(ContentWriter ai1page, Units.Length2 ai1ruler, Units.Length2 yruler, StructureElement aPage)
        {
            List<RelationEntry> a1 = new List<RelationEntry>();
            a1.Add(new RelationEntry(this.GetHashCode(), aPage));
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;

            ai1page.Write_q_();
            //Set Clipping Rectangle
            ai1page.Write_re((float)Units.Length2.FromSingle(ai1ruler), (float)Units.Length2.FromSingle(yruler), (float)Units.Length2.FromSingle(MaximumWidth), (float)Units.Length2.FromSingle(ActualPageHeight));
            ai1page.Write_W();
            ai1page.Write_n();

            Units.Length2 verticalMargin = Units.Length2.Zero;
            ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Margin.Left);
            if (!IsTopBorder && !IsIgnoreTopMargin)
            {
                yruler = Units.Length2.Add(yruler, BoxStyles.Margin.Top);
                verticalMargin = BoxStyles.Margin.Top;
            }
            if (!IsBottomBorder)
            {
                verticalMargin = Units.Length2.Add(verticalMargin, BoxStyles.Margin.Bottom);
            }

            DrawBackgroundAtPosition(ai1page, ai1ruler, yruler, MaximumWidth, Units.Length2.Subtract(MaximumHeight, verticalMargin));

            List<ElementRef> a4 = SortByZIndex(this.PositionBoundingElement.BoundingElementList);
            int a5 = FindNonNegativeZIndexIndex(a4);
            if (BoxStyles.Position != App.Html.Styling.PositionKind.Absolute && BoxStyles.Position != App.Html.Styling.PositionKind.Relative)
            {
                if (a5 > 0)
                {
                    RenderPositionedElements(ai1page, ai1ruler, yruler, a4, 0, a5, a1);
                }
            }

            Units.Length2 xx = ai1ruler;
            Units.Length2 yy = yruler;
            switch (BoxStyles.Position)
            {
                case App.Html.Styling.PositionKind.Relative:
                    if (BoxStyles.Left.HasValue) ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Left.Value);
                    if (BoxStyles.Right.HasValue) ai1ruler = Units.Length2.Subtract(MaximumWidth, Units.Length2.Add(Width, BoxStyles.Right.Value));

                    if (BoxStyles.Top.HasValue) yruler = Units.Length2.Add(yruler, BoxStyles.Top.Value);
                    else
                    if (BoxStyles.Bottom.HasValue) yruler = Units.Length2.Subtract(MaximumHeight, Units.Length2.Add(Height, BoxStyles.Bottom.Value));
                    yruler = Units.Length2.Add(yruler, Y);
                    Width = Units.Length2.Subtract(Width, Units.Length2.Add(BoxStyles.LeftWidth, BoxStyles.RightWidth));
                    break;
                case App.Html.Styling.PositionKind.Absolute:
                    if (BoxStyles.Left.HasValue) ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Left.Value);
                    else
                    if (BoxStyles.Right.HasValue && Units.Length2.NotEqual(BoxStyles.Right.Value, Units.Length2.Zero)) ai1ruler = Units.Length2.Subtract(Width, BoxStyles.Right.Value);

                    if (BoxStyles.Top.HasValue) yruler = Units.Length2.Add(yruler, BoxStyles.Top.Value);
                    else
                    if (BoxStyles.Bottom.HasValue && Units.Length2.NotEqual(BoxStyles.Bottom.Value, Units.Length2.Zero)) yruler = Units.Length2.Subtract(yruler, BoxStyles.Bottom.Value);
                    break;
            }

            //Added to draw Align Text 
            ai1ruler = Units.Length2.Add(ai1ruler, AlignX);
            if (Units.Length2.Equal(Height, Units.Length2.Zero)) Height = MaximumHeight;

            if (!IsTopBorder)
            {
                yruler = Units.Length2.Add(yruler, BoxStyles.Border.TopWidth);
                yruler = Units.Length2.Add(yruler, BoxStyles.Padding.Top);
            }

            ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Border.LeftWidth);

            yy = yruler;
            xx = ai1ruler;
            // a7 is set once the first Relative line has been held back, and a8 marks the second
            // walk from the head. Example with lines S1, R1, S2 (Static, Relative, Static): the
            // first walk draws S1, holds R1 and draws S2. The walk then restarts, skips S1 and S2
            // as Static, and draws R1 last.
            bool a7 = false, a8 = false;


            if (Lines != null)
            {
                ai1ruler = Units.Length2.Add(ai1ruler, BoxStyles.Padding.Left);
                LineNode q1lineHead = Lines.Head;
                while (q1lineHead != null)
                {
                    LayoutLine q1line = q1lineHead.Line;
                    if (q1line == null)
                        break;
                    // Lines already drawn, or flagged not to draw, are passed over on both walks.
                    if (q1line.IsContainsPositionNoNeedToDraw == true || q1line.IsAlreadyDraw == true)
                    {
                        q1lineHead = q1lineHead.Next;
                        continue;
                    }

                    // Only the first Relative line met is held back; later Relative lines are
                    // drawn in place on the first walk.
                    if (q1line.CssPosition == App.Html.Styling.PositionKind.Relative && a7 == false)
                    {
                        q1lineHead = q1lineHead.Next;
                        a7 = true;
                        // If the held-back line was the last one, the second walk starts at once.
                        if (q1lineHead == null && a8 == false)
                        {
                            a8 = true;
                            q1lineHead = Lines.Head;
                        }
                        continue;
                    }
                    // On the second walk Static and Fixed lines are skipped, so only the held-back
                    // line and lines of other position kinds reach drawing.
                    if (a8)
                        switch (q1line.CssPosition)
                        {
                            case App.Html.Styling.PositionKind.Static:
                            case App.Html.Styling.PositionKind.Fixed:
                                q1lineHead = q1lineHead.Next;
                                continue;
                        }
                    App.Html.Styling.VisibilityKind q1Styles = BoxStyles.Visibility;
                    if (q1Styles == App.Html.Styling.VisibilityKind.Visible || q1Styles == App.Html.Styling.VisibilityKind.Collapse)
                    {
                        q1line.Visibility = true;
                    }
                    else
                    {
                        q1line.Visibility = false;
                    }


                    if (q1line != null)
                    {
                        if (q1line.Elements != null)
                        {
                            q1line.AlignTextElements(this, q1lineHead.Next);
                            q1line.DrawElementsWithPosition(ai1page, ai1ruler, yruler, aPage, ref a1);
                        }
                    }
                    q1lineHead = q1lineHead.Next;
                    // The next line inherits this line's DirectHtmlStructureElementParent, so the
                    // structure parent carries down the list.
                    if (q1lineHead != null && q1lineHead.Line != null)
                    {
                        q1lineHead.Line.DirectHtmlStructureElementParent = q1line.DirectHtmlStructureElementParent;
                    }

                    // The first walk has ended with a line held back, so the loop restarts from
                    // the head. With no Relative line a7 stays false and the loop ends after one
                    // walk.
                    if (!a8 && a7 && q1lineHead == null)
                    {
                        a8 = true;
                        q1lineHead = Lines.Head;
                    }


                }
            }
            RenderOutOfFlowElements(ai1page, xx, yy, a1);

            RenderPositionedElements(ai1page, xx, yy, a4, a5, a4.Count, a1);


            ai1page.Write_Tc(0);
            ai1page.Write_Q();
        }


        /// <summary>
        /// Runs a trial layout at the given width with a fixed height of 14400. It returns the
        /// styled height when one is set, otherwise the lines' height (or Height without lines)
        /// rounded up, e.g. 123.2 → 124. The layout results stay on this element; only isLaidOut is
        /// reset.
        /// </summary>
        internal float MeasureRequiredHeight(Units.Length2 ai1availableWidth)
        {
            isRequiredHeightEnabled = true;
            this.Split(ai1availableWidth, Units.Length2.FromSingle(14400f));
            isRequiredHeightEnabled = false;
            isLaidOut = false;
            if (BoxStyles.Height != null)
                return (float)Units.Length2.FromSingle(BoxStyles.Height.Value);
            else
                return (float)System.Math.Ceiling((float)Units.Length2.FromSingle(Lines != null ? Lines.Height : Height));
        }

        /// <summary>
        /// Measures within the given height. Intermediate is set to true when everything fitted and
        /// false when lines were left over.
        /// </summary>
        internal float MeasureRequiredHeight(Units.Length2 ai1availableWidth, Units.Length2 ai1availableHeight, ref bool Intermediate)
        {
            // Same trial layout as the single-argument overload, but within the given height, so
            // lines can overflow.
            isRequiredHeightEnabled = true;
            this.Split(ai1availableWidth, ai1availableHeight);
            isRequiredHeightEnabled = false;
            isLaidOut = false;
            if (Lines == null || Lines.SplittedLineList == null)
            {
                Intermediate = true;
            }
            else
            {
                Intermediate = false;
            }
            // The return value is worked out as in the other overload, so with a styled height it
            // does not depend on whether the content fitted.
            if (BoxStyles.Height != null)
                return (float)Units.Length2.FromSingle(BoxStyles.Height.Value);
            else
                return (float)System.Math.Ceiling((float)Units.Length2.FromSingle(Lines != null ? Lines.Height : Height));
        }
    }
}
