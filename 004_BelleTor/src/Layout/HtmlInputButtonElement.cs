/*
 * Draws a box element by writing its content lines into one form object and painting that form at
 * a translated position, tagging it as a Figure in structured output. Split rejects an explicit
 * height that does not fit and otherwise uses LayoutBlockBox. Draw2 and Render compute the same X
 * and Y from alignment, float offset, margins and an optional first-line baseline adjustment, then
 * build a LineContentForm from this element and paint it with Do inside a q/Q pair around a cm
 * translation. Render also reuses or creates a Figure tag, wraps the painting in marked content
 * and records a relation entry.
 */
namespace Layout {
    using Core.BelleTor.IO;
    using Graphics.BelleTor;
    using HtmlElements;
    using System;
    using System.Collections.Generic;
    using Units;

    internal class HtmlInputButtonElement : BoxLayoutElement {
        #region Private Fields

        private TextStyle styles = new TextStyle();
        private FontSet textFont;
        private bool isBlockElement = false;

        private List<string> attributes;


        #endregion

        #region Public Constructors

        public HtmlInputButtonElement() {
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
        /// Same constant as HtmlCheckBoxElement.Id.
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

        internal override BoxLayoutElement GetSplittedElement {
            get {
                return new HtmlInputButtonElement();
            }
        }

        internal FontSet TextFont {
            get {
                return this.textFont;
            }
            set {
                this.textFont = value;
            }
        }

        internal List<string> Attributes {
            set {
                this.attributes = value;
            }
        }

        #endregion

        #region Internal Methods

        internal override Length2 GetMaxNonBreakableContentWidth() {
            this.EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange() {
            this.EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Same height check as in HtmlCheckBoxElement, but here an explicit height does not change
        /// the line-height values before LayoutBlockBox runs.
        /// </summary>
        internal override LayoutElement Split(Length2 AvailableWidth, Length2 AvailableHeight) {
            if (BoxStyles.Height != null) {
                if (Length2.GreaterThan(Length2.Add(Length2.Add(BoxStyles.Height.Value, BoxStyles.TopHeight), BoxStyles.BottomHeight), AvailableHeight)) {
                    IsHeightFit = false;
                    ParentLayoutElement.IsHeightFit = false;
                    IsSplittedElement = false;
                    return this;
                }
            }

            return this.LayoutBlockBox(AvailableWidth, AvailableHeight);
        }

        internal override void Draw2(ContentWriter Writer, Length2 LineElementX, Length2 LTy) {
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;

            // X gathers AlignX and BoundX, the element's own X when floating, and the left margin
            // only when IsLeftBorder is false; LTy gets the top margin under the matching
            // IsTopBorder condition.
            LineElementX = Length2.Add(LineElementX, Length2.Add(AlignX, BoundX));
            if (IsFloatEnable) {
                LineElementX = Length2.Add(LineElementX, X);
            }
            if (!IsLeftBorder) {
                LineElementX = Length2.Add(LineElementX, BoxStyles.Margin.Left);
            }
            if (!IsTopBorder) {
                LTy = Length2.Add(LTy, BoxStyles.Margin.Top);
            }

            if (Lines != null) {
                // Baseline adjustment: LTy + TextY + first line ascender − this element's Ascender
                // − top padding, minus the top border width when a border with a style other than
                // None is given. Example: LTy 50, TextY 4, line ascender 10, Ascender 12, padding
                // 2, border 1 gives 50 + 4 + 10 − 12 − 2 − 1 = 49.
                if (NeedElementYAdjustment) {
                    LineNode Line = Lines.Head;
                    if (Line != null && Line.Line != null) {
                        LayoutLine FirstLine = Line.Line;
                        LTy = Length2.Add(Length2.Add(LTy, TextY), FirstLine.Ascender);
                        LTy = Length2.Subtract(Length2.Subtract(LTy, Ascender), BoxStyles.Padding.Top);
                        if (BoxStyles.BorderGiven && BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None) {
                            LTy = Length2.Subtract(LTy, BoxStyles.Border.TopWidth);
                        }
                    }
                }

                // The element's lines are written into a separate form object and finished before
                // the form is placed as a whole.
                LineContentForm ImageShapeObject = new LineContentForm(this, Writer);
                ImageShapeObject.WriteLineContent();
                ImageShapeObject.Finish();

                // q and Q save and restore the graphics state around the cm translation (matrix 1
                // 0 0 1 tx ty), so the move does not carry into later content; the y passed is LTy
                // + Height rather than LTy.
                Writer.Write_q_();
                Writer.Write_cm(1, 0, 0, 1, Writer.Dimensions.GetPdfX((float)Length2.FromSingle(LineElementX), Writer.CurrentRelativeTo, Writer.CurrentIgnoreMargins), Writer.Dimensions.GetPdfY((float)Length2.FromSingle(Length2.Add(LTy, Height)), Writer.CurrentRelativeTo, Writer.CurrentIgnoreMargins));
                Writer.Write_Do(ImageShapeObject);
                Writer.Write_Q();
            }
        }

        internal override void Render(ContentWriter Writer, Length2 LineElementX, Length2 LTy, StructureElement TagParent, ref List<RelationEntry> Relations) {
            BoxStyles.Border.IsRightBorder = IsRightBorder;
            BoxStyles.Border.IsLeftBorder = IsLeftBorder;
            BoxStyles.Border.IsTopBorder = IsTopBorder;
            BoxStyles.Border.IsBottomBorder = IsBottomBorder;

            LineElementX = Length2.Add(LineElementX, Length2.Add(AlignX, BoundX));
            if (IsFloatEnable) {
                LineElementX = Length2.Add(LineElementX, X);
            }

            if (!IsLeftBorder) {
                LineElementX = Length2.Add(LineElementX, BoxStyles.Margin.Left);
            }

            if (!IsTopBorder) {
                LTy = Length2.Add(LTy, BoxStyles.Margin.Top);
            }

            // The relation links this element's hash code to TagParent, not to the Figure tag
            // chosen below, and is added for a Relation of First or None even when Lines is null.
            if (this.Relation == ResultKind.First || this.Relation == ResultKind.None) {
                Relations.Add(new RelationEntry(this.GetHashCode(), TagParent));
            }

            if (Lines != null) {
                Writer.SetGraphicsMode();
                //Tagged pdf to add inline image and Button,Reset and submit images(resources) in Figure tag. 
                StructureElement Tag;
                // A parent that is already a Figure is reused, so no Figure is nested inside
                // another; only a newly created tag gets alternate text and a parent link.
                if (TagParent.TagType == StructureTagType.Figure) {
                    Tag = TagParent;
                }
                else {
                    Tag = new StructureElement(StructureTagType.Figure, true);
                    if (this.attributes != null) {
                        foreach (String attribute in this.attributes) {
                            string[] NameAttribute = attribute.Split(new char[] { '=' });
                            if (NameAttribute[0].ToLower().Equals("name")) {
                                Tag.AlternateText = NameAttribute[1];
                                break;
                            }
                        }
                    }

                    // Without a name, the alternate text falls back to a type label plus the HtmlArea.GetNextId
                    // suffix.
                    if (Tag.AlternateText == null) {
                        // Button and Reset get their own prefixes; any other input type gets the
                        // Submit prefix.
                        if (this.InputElementType == InputKind.Button) {
                            Tag.AlternateText = "InputButton" + (Core.BelleTor.PageElements.Html.HtmlArea.GetNextId(6));
                        }
                        else if (this.InputElementType == InputKind.Reset) {
                            Tag.AlternateText = "InputReset" + (Core.BelleTor.PageElements.Html.HtmlArea.GetNextId(7));
                        }
                        else {
                            Tag.AlternateText = "InputSubmit" + (Core.BelleTor.PageElements.Html.HtmlArea.GetNextId(8));
                        }
                    }

                    Tag.Parent = TagParent;
                }
                // DrawOrder advances and marked content opens on the chosen tag before painting;
                // EndMarkedContent after the Q closes it, so the form's painting falls inside it.
                Writer.DocumentWriter.DrawOrder += 1;
                Tag.BeginMarkedContent(Writer);


                if (NeedElementYAdjustment) {
                    LineNode Line = Lines.Head;
                    if (Line != null && Line.Line != null) {
                        LayoutLine FirstLine = Line.Line;
                        LTy = Length2.Add(Length2.Add(LTy, TextY), FirstLine.Ascender);
                        LTy = Length2.Subtract(Length2.Subtract(LTy, Ascender), BoxStyles.Padding.Top);
                        if (BoxStyles.BorderGiven && BoxStyles.Border.TopStyle != App.Html.Styling.BorderStyleKind.None) {
                            LTy = Length2.Subtract(LTy, BoxStyles.Border.TopWidth);
                        }
                    }
                }

                LineContentForm ImageShapeObject = new LineContentForm(this, Writer);
                ImageShapeObject.WriteLineContent();
                ImageShapeObject.Finish();

                Writer.Write_q_();
                Writer.Write_cm(1, 0, 0, 1, Writer.Dimensions.GetPdfX((float)Length2.FromSingle(LineElementX)), Writer.Dimensions.GetPdfY((float)Length2.FromSingle(Length2.Add(LTy, Height))));
                Writer.Write_Do(ImageShapeObject);
                Writer.Write_Q();

                PdfDocumentHelper.EndMarkedContent(Writer);


            }
        }

        /// <summary>
        /// Lines are copied through Lines.Clone, while the font reference is shared with the source.
        /// </summary>
        internal override LayoutElement Clone() {
            HtmlInputButtonElement Element = new HtmlInputButtonElement();
            // ParentLayoutElement is shared rather than cloned, and the attributes list is not
            // copied, so it stays null in the clone.
            Element.ParentLayoutElement = this.ParentLayoutElement;
            Element.Styles = this.Styles.Clone();
            Element.BoxStyles = (BoxStyle)(this.BoxStyles.Clone());
            Element.IsBlockElement = this.isBlockElement;
            Element.TextFont = this.textFont;
            if (this.Lines != null) {
                Element.Lines = this.Lines.Clone();
            }

            return Element;
        }

        #endregion
    }
}
