/*
 * Lays out and draws a box element whose content lines sit inside a bordered, backgrounded box,
 * and tags it as a Figure for structured output. Split rejects an explicit height that does not
 * fit and otherwise hands layout to LayoutBlockBox. Draw2 and Render then share the same steps:
 * apply Relative or Absolute offsets, draw the background, center the first line inside the border
 * space, and pass every line the resulting position. Render also builds a structure tag whose
 * alternate text comes from a name attribute and records the element-to-tag relation.
 */
namespace Layout {
    using App.Html.Styling;
    using Core.BelleTor.IO;
    using Graphics.BelleTor;
    using System;
    using System.Collections.Generic;
    using Units;

    internal class HtmlCheckBoxElement : BoxLayoutElement {
        #region Private Fields

        /// <summary>
        /// Replaced through the Styles setter, which casts, so assigning a StyleBase that is not a
        /// TextStyle throws InvalidCastException.
        /// </summary>
        private TextStyle styles = new TextStyle();
        private FontSet textFont;
        private bool isDisabled = false;
        private bool isBlockElement = false;

        private List<string> attributes;


        #endregion

        #region Public Constructors

        public HtmlCheckBoxElement() {
        }

        #endregion

        #region Internal Properties

        internal override StyleBase Styles {
            get {
                return this.styles;
            }
            set {
                this.styles = (TextStyle)value;
            }
        }

        /// <summary>
        /// Returns the same fixed constant as HtmlInputButtonElement.Id.
        /// </summary>
        internal override int Id {
            get {
                return 445520207;
            }
        }

        internal override bool IsBlockElement {
            get {
                return this.isBlockElement;
            }
            set {
                this.isBlockElement = value;
            }
        }

        /// <summary>
        /// Yields a new, empty element with default styles and no lines; nothing from this instance
        /// is carried over.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement {
            get {
                return new HtmlCheckBoxElement();
            }
        }

        internal FontSet TextFont {
            set {
                this.textFont = value;
            }
        }

        internal Boolean IsDisabled {
            get {
                return this.isDisabled;
            }
            set {
                this.isDisabled = value;
            }
        }

        /// <summary>
        /// Raw attribute strings of the form key=value; Render scans them for the alternate text.
        /// </summary>
        internal List<string> Attributes {
            set {
                this.attributes = value;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// EnsureMaxNonBreakableWidth fills MaxNonBreakableContentWidth first, so the value is
        /// computed before it is returned.
        /// </summary>
        internal override Length2 GetMaxNonBreakableContentWidth() {
            this.EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange() {
            this.EnsureMaximumContentWidth();
        }

        internal override LayoutElement Split(Length2 AvailableWidth, Length2 AvailableHeight) {
            // A box with an explicit height that, with TopHeight and BottomHeight added, exceeds
            // AvailableHeight is not laid out: this element and its parent are marked as not
            // fitting and the element is returned unsplit. Example: Height 20, TopHeight 3,
            // BottomHeight 3 gives 26, which exceeds an AvailableHeight of 25.
            if (BoxStyles.Height != null) {
                if (Length2.GreaterThan(Length2.Add(Length2.Add(BoxStyles.Height.Value, BoxStyles.TopHeight), BoxStyles.BottomHeight), AvailableHeight)) {
                    IsHeightFit = false;
                    ParentLayoutElement.IsHeightFit = false;
                    IsSplittedElement = false;
                    return this;
                }
            }

            // With an explicit height, the line height becomes Height plus top margin and top
            // padding, plus the top border width when a border is given, and that one value is
            // used for MaxAscender, DefaultLineHeight and Ascender. Example: 20 + 2 + 3 + 1 = 26.
            if (BoxStyles.Height != null) {
                AssignedAdjustableLineHeight = Length2.Add(Length2.Add(BoxStyles.Height.Value, BoxStyles.Margin.Top), BoxStyles.Padding.Top);
                if (BoxStyles.BorderGiven) {
                    AssignedAdjustableLineHeight = Length2.Add(AssignedAdjustableLineHeight, BoxStyles.Border.TopWidth);
                }
                MaxAscender = AssignedAdjustableLineHeight;
                DefaultLineHeight = AssignedAdjustableLineHeight;
                Ascender = AssignedAdjustableLineHeight;
            }
            // Everything else, including a box without an explicit height, goes to the shared
            // block layout.
            return this.LayoutBlockBox(AvailableWidth, AvailableHeight);
        }

        internal override void Draw2(ContentWriter Writer, Length2 LineElementX, Length2 LTy) {
            // Copies this element's border flags onto the box style before drawing, so the border
            // drawn matches the sides flagged on this element.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;

            Length2 BottomMargin;
            Length2 RightMargin;

            Length2 PageAreaReferenceY;
            Length2 PageAreaReferenceX;

            // Offsets for positioned boxes. Relative: Top and a nonzero Bottom replace LTy instead
            // of offsetting it, and a nonzero Right replaces X with MaximumWidth minus Right,
            // overriding any Left. Absolute: Left and Top are added, a nonzero Bottom is
            // subtracted, and a nonzero Right replaces X with Width minus Right. A Right or Bottom
            // of exactly zero is ignored in both modes.
            switch (BoxStyles.Position) {
                case PositionKind.Relative:
                    // With IsZindex set, a given Left is applied without checking its sign.
                    if (BoxStyles.IsZindex && BoxStyles.Left != null) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }
                    else if (BoxStyles.Left != null && Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero)) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
                        LineElementX = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
                    }

                    if (BoxStyles.Top != null) {
                        LTy = BoxStyles.Top.Value;
                    }

                    // Bottom is checked after Top, so a nonzero Bottom wins: with ActualPageHeight
                    // 800 and Bottom 50, LTy becomes 750 whatever Top was.
                    if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
                        LTy = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
                    }
                    break;
                case PositionKind.Absolute:
                    if (BoxStyles.Left != null) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
                        LineElementX = Length2.Subtract(Width, BoxStyles.Right.Value);
                    }

                    if (BoxStyles.Top != null) {
                        LTy = Length2.Add(LTy, BoxStyles.Top.Value);
                    }

                    if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
                        LTy = Length2.Subtract(LTy, BoxStyles.Bottom.Value);
                    }
                    break;
            }

            // BottomMargin holds the sum of the vertical margins and RightMargin the sum of the
            // horizontal margins; both are subtracted from Height and Width to size the
            // background.
            BottomMargin = Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
            RightMargin = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            // AlignX and BoundX are added after the positioning offsets, so they shift relative
            // and absolute boxes alike.
            LineElementX = Length2.Add(LineElementX, Length2.Add(AlignX, BoundX));
            PageAreaReferenceX = LineElementX;
            PageAreaReferenceX = Length2.Add(PageAreaReferenceX, BoxStyles.Margin.Left);

            // Assumes a first line that has a first element; the head line and its first element
            // are read here and below without null checks.
            LineNode Line = Lines.Head;
            LayoutLine firstLine = Line.Line;
            PageAreaReferenceY = LTy;
            // Background top: LTy moved by the first line's ascender minus the box height, then by
            // BottomHeight and the top margin. Example: LTy 100, Ascender 12, Height 20,
            // BottomHeight 2, Margin.Top 1 gives 100 + (12 − 20) + 2 + 1 = 95.
            PageAreaReferenceY = Length2.Add(PageAreaReferenceY, Length2.Add(Length2.Add(Length2.Subtract(firstLine.Ascender, Height), BoxStyles.BottomHeight), BoxStyles.Margin.Top));
            // With an explicit width the background starts after the left margin; otherwise it
            // starts at the unadjusted X.
            if (BoxStyles.Width != null) {
                this.DrawBackground(Writer, PageAreaReferenceX, PageAreaReferenceY, Length2.Subtract(Width, RightMargin), Length2.Subtract(Height, BottomMargin));
            }
            else {
                this.DrawBackground(Writer, LineElementX, PageAreaReferenceY, Length2.Subtract(Width, RightMargin), Length2.Subtract(Height, BottomMargin));
            }

            Length2 BorderHeight;
            Length2 FirstElementHeight;
            Length2 FirstElementWidth;

            // BorderHeight is the part of Height outside BoxAreaHeight; the first element is
            // centered within it below.
            BorderHeight = Length2.Subtract(Height, BoxAreaHeight);
            FirstElementHeight = Lines.Head.Line.Elements.Head.Element.Height;
            FirstElementWidth = Lines.Head.Line.Elements.Head.Element.Width;

            // If the border space plus TopHeight is smaller than the first line's ascender, LTy is
            // aligned by the ascender; otherwise the first element is centered vertically in
            // BorderHeight. Example: Height 20, BoxAreaHeight 4, TopHeight 2, Ascender 10 give 18,
            // not below 10, so a first element 10 high moves LTy by 16/2 − 10/2 = 3.
            if (Length2.LessThan(Length2.Add(BorderHeight, BoxStyles.TopHeight), firstLine.Ascender)) {
                LTy = Length2.Add(LTy, Length2.Add(Length2.Subtract(firstLine.Ascender, Height), BoxStyles.TopHeight));
            }
            else {
                LTy = Length2.Add(LTy, Length2.Subtract(Length2.Divide(BorderHeight, 2), Length2.Divide(FirstElementHeight, 2)));
            }

            // When the free width Width − BoxAreaWidth exceeds the first element's width, the
            // first line is centered across Width; otherwise X just moves past LeftWidth. Example:
            // Width 30, BoxAreaWidth 4, element and line width 12: 26 > 12, so X moves by 15 − 6 =
            // 9.
            if (Length2.GreaterThan(Length2.Subtract(Width, BoxAreaWidth), FirstElementWidth)) {
                LineElementX = Length2.Add(LineElementX, Length2.Subtract(Length2.Divide(Width, 2), Length2.Divide(firstLine.Width, 2)));
            }
            else {
                LineElementX = Length2.Add(LineElementX, BoxStyles.LeftWidth);
            }

            // Every line receives the same X and Y; its visibility follows the box's Visibility,
            // with Visible and Inherit shown and any other value hidden.
            while (Line != null && Line.Line != null) {
                firstLine = Line.Line;
                switch (BoxStyles.Visibility) {
                    case VisibilityKind.Visible:
                    case VisibilityKind.Inherit:
                        firstLine.Visibility = true;
                        break;
                    default:
                        firstLine.Visibility = false;
                        break;
                }
                if (firstLine != null && firstLine.Elements != null) {
                    firstLine.DrawElements(Writer, LineElementX, LTy);
                }
                Line = Line.Next;
            }
        }

        internal override void Render(ContentWriter Writer, Length2 LineElementX, Length2 LTy, StructureElement TagParent, ref List<RelationEntry> Relations) {
            // Each call creates a fresh Figure tag under TagParent and advances the writer's
            // DrawOrder by one.
            StructureElement Tag = new StructureElement(StructureTagType.Figure, true);
            Tag.Parent = TagParent;
            Writer.DocumentWriter.DrawOrder += 1;

            if (this.attributes != null) {
                // The first attribute whose part before '=' equals "name" in any letter case
                // supplies the text after the first '='; "NAME=agree" yields "agree", and
                // "name=a=b" yields only "a" because Split cuts at every '='.
                foreach (String attribute in this.attributes) {
                    string[] NameAttribute = attribute.Split(new char[] { '=' });
                    if (NameAttribute[0].ToLower().Equals("name")) {
                        Tag.AlternateText = NameAttribute[1];
                        break;
                    }
                }
            }

            // Without a name attribute, the alternate text is "InputCheckBox" plus the HtmlArea.GetNextId
            // suffix.
            if (Tag.AlternateText == null) {
                Tag.AlternateText = "InputCheckBox" + (Core.BelleTor.PageElements.Html.HtmlArea.GetNextId(9));
            }

            // From here to the background the steps repeat Draw2, except that the background goes
            // through DrawBackgroundAtPosition.
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;

            Length2 BottomMargin;
            Length2 RightMargin;

            Length2 PageAreaReferenceY;
            Length2 PageAreaReferenceX;

            switch (BoxStyles.Position) {
                case PositionKind.Relative:
                    if (BoxStyles.IsZindex && BoxStyles.Left != null) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }
                    else if (BoxStyles.Left != null && Length2.GreaterThanOrEqual(BoxStyles.Left.Value, Length2.Zero)) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
                        LineElementX = Length2.Subtract(MaximumWidth, BoxStyles.Right.Value);
                    }

                    if (BoxStyles.Top != null) {
                        LTy = BoxStyles.Top.Value;
                    }

                    if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
                        LTy = Length2.Subtract(ActualPageHeight, BoxStyles.Bottom.Value);
                    }
                    break;
                case PositionKind.Absolute:
                    if (BoxStyles.Left != null) {
                        LineElementX = Length2.Add(LineElementX, BoxStyles.Left.Value);
                    }

                    if (BoxStyles.Right != null && Length2.NotEqual(BoxStyles.Right.Value, Length2.Zero)) {
                        LineElementX = Length2.Subtract(Width, BoxStyles.Right.Value);
                    }

                    if (BoxStyles.Top != null) {
                        LTy = Length2.Add(LTy, BoxStyles.Top.Value);
                    }

                    if (BoxStyles.Bottom != null && Length2.NotEqual(BoxStyles.Bottom.Value, Length2.Zero)) {
                        LTy = Length2.Subtract(LTy, BoxStyles.Bottom.Value);
                    }
                    break;
            }

            BottomMargin = Length2.Add(BoxStyles.Margin.Top, BoxStyles.Margin.Bottom);
            RightMargin = Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right);
            LineElementX = Length2.Add(LineElementX, Length2.Add(AlignX, BoundX));
            PageAreaReferenceX = LineElementX;
            PageAreaReferenceX = Length2.Add(PageAreaReferenceX, BoxStyles.Margin.Left);

            LineNode Line = Lines.Head;
            LayoutLine firstLine = Line.Line;
            PageAreaReferenceY = LTy;
            PageAreaReferenceY = Length2.Add(PageAreaReferenceY, Length2.Add(Length2.Add(Length2.Subtract(firstLine.Ascender, Height), BoxStyles.BottomHeight), BoxStyles.Margin.Top));
            if (BoxStyles.Width != null) {
                this.DrawBackgroundAtPosition(Writer, PageAreaReferenceX, PageAreaReferenceY, Length2.Subtract(Width, RightMargin), Length2.Subtract(Height, BottomMargin));
            }
            else {
                this.DrawBackgroundAtPosition(Writer, LineElementX, PageAreaReferenceY, Length2.Subtract(Width, RightMargin), Length2.Subtract(Height, BottomMargin));
            }

            Length2 BorderHeight;
            Length2 FirstElementHeight;
            Length2 FirstElementWidth;

            BorderHeight = Length2.Subtract(Height, BoxAreaHeight);
            FirstElementHeight = Lines.Head.Line.Elements.Head.Element.Height;
            FirstElementWidth = Lines.Head.Line.Elements.Head.Element.Width;

            if (Length2.LessThan(Length2.Add(BorderHeight, BoxStyles.TopHeight), firstLine.Ascender)) {
                LTy = Length2.Add(LTy, Length2.Add(Length2.Subtract(firstLine.Ascender, Height), BoxStyles.TopHeight));
            }
            else {
                LTy = Length2.Add(LTy, Length2.Subtract(Length2.Divide(BorderHeight, 2), Length2.Divide(FirstElementHeight, 2)));
            }

            if (Length2.GreaterThan(Length2.Subtract(Width, BoxAreaWidth), FirstElementWidth)) {
                LineElementX = Length2.Add(LineElementX, Length2.Subtract(Length2.Divide(Width, 2), Length2.Divide(firstLine.Width, 2)));
            }
            else {
                LineElementX = Length2.Add(LineElementX, BoxStyles.LeftWidth);
            }

            // Only a Relation of None or First records the link from this element's hash code to
            // its tag, and it is added before any line is drawn.
            if (this.Relation == ResultKind.None || this.Relation == ResultKind.First) {
                Relations.Add(new RelationEntry(this.GetHashCode(), Tag));
            }

            while (Line != null && Line.Line != null) {
                firstLine = Line.Line;
                switch (BoxStyles.Visibility) {
                    case VisibilityKind.Visible:
                    case VisibilityKind.Inherit:
                        firstLine.Visibility = true;
                        break;
                    default:
                        firstLine.Visibility = false;
                        break;
                }
                if (firstLine != null && firstLine.Elements != null) {
                    // Unlike Draw2, each line is given the Figure tag and the shared relation
                    // list.
                    firstLine.DrawElementsWithPosition(Writer, LineElementX, LTy, Tag, ref Relations);
                }
                Line = Line.Next;
            }
        }

        internal override LayoutElement Clone() {
            // The copy shares ParentLayoutElement and the font with the source, gets cloned
            // styles, box styles and lines, and keeps the block and disabled flags; the attributes
            // list is not copied and stays null in the clone.
            HtmlCheckBoxElement Element = new HtmlCheckBoxElement();
            Element.ParentLayoutElement = this.ParentLayoutElement;
            Element.Styles = this.Styles.Clone();
            Element.BoxStyles = (BoxStyle)(this.BoxStyles.Clone());
            Element.IsBlockElement = isBlockElement;
            Element.IsDisabled = isDisabled;
            Element.TextFont = textFont;
            if (this.Lines != null) {
                Element.Lines = this.Lines.Clone();
            }

            return Element;
        }

        #endregion
    }
}
