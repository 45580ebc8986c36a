/*
 * Lays out and draws an HTML select control as a box element with margins, background, border,
 * padding and child lines. Split sizes the box from its style width and, when set, its style
 * height, then derives the line metrics that place it on a line. Draw2 and Render share the same
 * margin offsets and the same clip bracket, then call DrawBox to paint the background and move the
 * origin to the content corner. Render also builds a tagged Figure structure element, names it
 * from the "name" attribute or a generated id, and passes it to each line as it draws.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using Units;

namespace Layout {
    internal class SelectElement : BoxLayoutElement {
        #region Public Properties
        /// <summary>
        /// The setter casts to TextStyle, so assigning any other StyleBase subtype throws
        /// InvalidCastException.
        /// </summary>
        internal override StyleBase Styles {
            get {
                return styles;
            }
            set {
                styles = (TextStyle)value;
            }
        }
        internal override int Id {
            get {
                return 86147604;
            }
        }
        internal override bool IsBlockElement {
            get {
                return isBlockElement;
            }
            set {
                isBlockElement = value;
            }
        }
        /// <summary>
        /// Each call returns a new, empty SelectElement to hold the continuation part after a
        /// split.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement {
            get {
                return new SelectElement();
            }
        }
        /// <summary>
        /// Write-only; the value is only read back when Clone copies it.
        /// </summary>
        internal int Size {
            set {
                size = value;
            }
        }
        internal bool IsDisabled {
            get {
                return isDisabled;
            }
            set {
                isDisabled = value;
            }
        }
        /// <summary>
        /// Each entry is read by Render as a "key=value" string.
        /// </summary>
        internal List<string> Attributes {
            set {
                attributes = value;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Moves x and y by ref from the outer box corner to the content corner, painting the
        /// background on the way. The top margin is skipped when IsTopBorder or IsIgnoreTopMargin
        /// is set. The bottom margin only shrinks the background when IsBottomBorder is unset. For
        /// example, Height 100 with top and bottom margins of 5 and neither flag set gives a
        /// background height of 90 that starts 5 below y.
        /// </summary>
        private void DrawBox(ContentWriter
writer, ref Length2 x, ref Length2 y) {
            Length2 horizontalMargin = Length2.Add(BoxStyles.Margin.Left,
                BoxStyles.Margin.Right);
            Length2 verticalMargin = Length2.Zero;
            if (!IsTopBorder &&
                !IsIgnoreTopMargin) {

                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Top);
                y = Length2.Add(y, BoxStyles.Margin.Top);
            }
            if (!IsBottomBorder) {
                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Bottom);
            }
            x = Length2.Add(x, BoxStyles.Margin.Left);
            Length2 backgroundWidth = Length2.
                Subtract(BoxStyles.Width.Value, horizontalMargin);
            Length2 backgroundHeight =
            Length2.Subtract(Height, verticalMargin);
            // With floating enabled, a non-zero explicit style height replaces the margin-derived
            // background height.
            if (IsFloatEnable) {
                if (BoxStyles.Height.HasValue) {
                    if (Length2.NotEqual(BoxStyles.
                        Height.Value, Length2.Zero)) {
                        backgroundHeight = BoxStyles.Height.Value;
                    }
                }
            }
            DrawBackground(writer,
                x, y, backgroundWidth,
                backgroundHeight);
            // The top border width is added without checking the border style, unlike the left
            // edge below, which adds the border width only when its style is not None.
            if (!IsTopBorder) {
                y = Length2.Add(y,
                    BoxStyles.Border.TopWidth);
                y = Length2.Add(y,
                    BoxStyles.Padding.Top);
            }
            if (!IsLeftBorder) {
                x = Length2.Add(x,
                    BoxStyles.Padding.Left);
                if (BoxStyles.Border.
                    LeftStyle !=
                    App.Html.Styling.BorderStyleKind.None) {
                    x = Length2.
                     Add(x,
                     BoxStyles.Border.LeftWidth);
                }
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Fills the cached MaxNonBreakableContentWidth first, so the property is valid when read
        /// here.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth() {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }
        internal override void Arrange() {
            EnsureMaximumContentWidth();
        }
        /// <summary>
        /// The box width is the style width plus BoxAreaWidth, whatever availableWidth is.
        /// </summary>
        internal override LayoutElement Split(
            Length2 availableWidth, Length2 availableHeight) {
            Width = Length2.Add(
                BoxStyles.Width.Value,
                BoxAreaWidth);
            // An explicit height that overflows the space is not split. The element returns itself
            // marked as not fitting. For example, height 50 with TopHeight 10 and BottomHeight 10
            // needs 70, so it fails against an availableHeight of 60.
            if (BoxStyles.Height.HasValue) {
                if (Length2.GreaterThan(
                    Length2.Add(
                    Length2.Add(
                    BoxStyles.Height.Value,
                    BoxStyles.TopHeight),
                    BoxStyles.BottomHeight),
                    availableHeight)) {
                    IsHeightFit = false;
                    IsSplittedElement = false;
                    return this;
                }
            }
            BoxLayoutElement result = LayoutBlockBox(availableWidth,
                availableHeight);
            // These metrics make the whole box act as one inline unit whose baseline sits above
            // the bottom box area. For example, Height 30, BottomHeight 4 and Descender 3 give a
            // line height of 26 and an ascender of 23.
            AssignedAdjustableLineHeight = Length2.Subtract(Height,
                BoxStyles.BottomHeight);
            MaxAscender = Length2.Subtract(AssignedAdjustableLineHeight,
                Descender);
            DefaultLineHeight = AssignedAdjustableLineHeight;
            Ascender = MaxAscender;
            return result;
        }
        internal override void Draw2(
            ContentWriter
writer, Length2 x, Length2 y) {
            // Copies this fragment's edge flags onto the border style before any drawing reads it.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            x = Length2.Add(x, AlignX);

            Length2 verticalMargin = Length2.Zero;
            if (!IsTopBorder &&
                !IsIgnoreTopMargin) {

                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Top);
                y = Length2.Add(y, BoxStyles.Margin.Top);
            }
            if (!IsBottomBorder) {
                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Bottom);
            }
            x = Length2.Add(x, BoxStyles.Margin.Left);
            // With a fixed height, these calls mirror the PDF content-stream operators: save
            // graphics state, set a rectangle, clip to it, and end the path without painting. This
            // keeps line content inside the box. The matching restore at the end uses the same
            // condition, so the save and restore stay paired.
            if (BoxStyles.Height.HasValue) {
                writer.Write_q_();
                writer.Write_re((float)
                    Length2.ToPoints(x),
                    (float)Length2.ToPoints(y),
                    (float)Length2.ToPoints(Width),
                    (float)Length2.ToPoints(Height));
                writer.Write_W();
                writer.Write_n();
            }

            DrawBox(writer, ref x, ref y);
            if (Lines != null) {
                // The loop stops at the first node whose Line is null, even if later nodes exist.
                for (LineNode line = Lines.Head;
                    line != null && line.Line != null;
                    line = line.Next) {
                    LayoutLine lineBox = line.Line;
                    VisibilityKind
                             visibility = BoxStyles.Visibility;
                    // Only Visible and Inherit show the lines. Any other visibility value keeps
                    // the lines laid out but marks them not visible.
                    if (visibility ==
                        VisibilityKind.Visible ||
                        visibility ==
                        VisibilityKind.Inherit) {
                        lineBox.Visibility = true;
                    }
                    else {
                        lineBox.Visibility = false;
                    }
                    if (lineBox != null &&
                        lineBox.Elements != null) {
                        lineBox.DrawElements(writer, x, y);
                    }
                }
            }
            if (BoxStyles.Height.HasValue) {
                writer.Write_Q();
            }
        }
        internal override void Render(
            ContentWriter
writer, Length2 x, Length2 y,
            StructureElement
parent, ref List<RelationEntry> relations) {
            // Render matches Draw2 step for step, but it also wraps the content in a Figure
            // structure element for tagging.
            StructureElement taggedContent = new StructureElement(
                          StructureTagType.Figure, true);
            if (attributes != null) {
                foreach (string item in attributes) {
                    // Only the first "name" entry is used, matched case-insensitively. Its text
                    // after the first '=' becomes the alternate text, and the search stops there.
                    string[] attr = item.Split(new char[] { '=' });
                    if (attr[0].ToLower().Equals("name")) {
                        taggedContent.AlternateText = attr[1];
                        break;
                    }
                }
            }
            // If no name attribute is found, the alternate text falls back to "Select" followed by
            // an id from HtmlArea.
            if (taggedContent.AlternateText == null) {
                taggedContent.AlternateText =
                "Select" +
                HtmlArea.GetNextId(3);
            }
            // The figure is parented before any line content is attached to it.
            taggedContent.Parent = parent;
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;
            x = Length2.Add(x, AlignX);

            Length2 verticalMargin = Length2.Zero;
            if (!IsTopBorder &&
                !IsIgnoreTopMargin) {

                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Top);
                y = Length2.Add(y, BoxStyles.Margin.Top);
            }
            if (!IsBottomBorder) {
                verticalMargin = Length2.Add(verticalMargin,
                    BoxStyles.Margin.Bottom);
            }
            x = Length2.Add(x, BoxStyles.Margin.Left);
            if (BoxStyles.Height.HasValue) {
                writer.Write_q_();
                writer.Write_re((float)
                    Length2.ToPoints(x),
                    (float)Length2.ToPoints(y),
                    (float)Length2.ToPoints(Width),
                    (float)Length2.ToPoints(Height));
                writer.Write_W();
                writer.Write_n();
            }

            DrawBox(writer, ref x, ref y);
            // The tagged figure is recorded in relations only for None or First
            // results.
            if (Relation == ResultKind.None ||
                Relation == ResultKind.First
                ) {
                relations.Add(new RelationEntry(GetHashCode(),
                    taggedContent));
            }
            if (Lines != null) {
                for (LineNode line = Lines.Head;
                    line != null && line.Line != null;
                    line = line.Next) {
                    LayoutLine lineBox = line.Line;
                    VisibilityKind
                             visibility = BoxStyles.Visibility;
                    if (visibility ==
                        VisibilityKind.Visible ||
                        visibility ==
                        VisibilityKind.Inherit) {
                        lineBox.Visibility = true;
                    }
                    else {
                        lineBox.Visibility = false;
                    }
                    if (lineBox != null &&
                        lineBox.Elements != null) {
                        // Lines receive the figure as their structure parent, so their tagged
                        // content nests under it and is added to relations.
                        lineBox.DrawElementsWithPosition(writer, x, y,
                            taggedContent, ref relations);
                    }
                }
            }
            if (BoxStyles.Height.HasValue) {
                writer.Write_Q();
            }
        }
        /// <summary>
        /// Styles, BoxStyles and Lines are cloned rather than shared, so changing the copy's border
        /// flags or lines leaves this element alone. ParentLayoutElement is shared by reference.
        /// </summary>
        internal override LayoutElement Clone() {
            SelectElement clone = new SelectElement();
            clone.ParentLayoutElement = ParentLayoutElement;
            clone.Styles = Styles.Clone();
            clone.BoxStyles = (BoxStyle)BoxStyles.
                Clone();
            clone.Size = size;
            clone.IsDisabled = isDisabled;
            clone.IsBlockElement = isBlockElement;
            if (Lines != null) {
                clone.Lines = Lines.
                    Clone();
            }
            return clone;
        }
        #endregion
        private bool isDisabled = false;
        private bool isBlockElement = false;
        private TextStyle styles = new TextStyle();
        /// <summary>
        /// The default of 1 holds until Size is assigned.
        /// </summary>
        private int size = 1;
        /// <summary>
        /// Null means Render uses the generated alternate text.
        /// </summary>
        private List<string> attributes = null;
    }
}
