/*
 * Lays out and draws a form input box as one box element. Split first checks a fixed CSS height:
 * if that height plus the top and bottom extents does not fit, the box stays whole and is marked
 * as not fitting; otherwise LayoutBlockBox lays it out. Draw2 and Render work out the same final
 * position from alignment, float offset, margins, relative or absolute positioning and a baseline
 * shift. Both then write the line content into a LineContentForm and place it with a translation.
 * Render also wraps that output in a Figure structure element whose alternate text comes from the
 * name attribute or from a generated id.
 */
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using App.Html.Styling;
using HtmlElements;
using Units;
using Layout;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Layout
{
    internal class FormInputElement : BoxLayoutElement
    {
        internal override StyleBase Styles
        {
            get { return _textStyles; }
            set { _textStyles = (TextStyle)value; }
        }

        /// <summary>
        /// Each element class in these files returns its own fixed Id constant.
        /// </summary>
        internal override int Id
        {
            get { return 445520207; }
        }
        
        internal override bool IsBlockElement
        {
            get
            {
                return _isBlockElement;
            }
            set
            {
                _isBlockElement = value;
            }
        }

        FontSet _textFont;
        /// <summary>
        /// Returns a new, empty instance each time; unlike Clone, it copies no styles, font or
        /// lines.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                return new FormInputElement();
            }
        }
        bool _isBlockElement = false;
        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            // EnsureMaxNonBreakableWidth runs first so that MaxNonBreakableContentWidth holds a
            // value for this element when it is read.
            this.EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }

        internal override LayoutElement Split(Length2 width, Length2 height)
        {
            // Only a set Height can stop the layout. For example, with Height 30, TopHeight 5 and
            // BottomHeight 5, the total of 40 exceeds an available height of 35, so the element
            // returns itself unsplit.
            if (BoxStyles.Height != null)
            {
                if (Length2.GreaterThan(BoxStyles.Height.Value + BoxStyles.TopHeight + BoxStyles.BottomHeight, height))
                {
                    this.IsHeightFit = false;
                    // The parent is marked as not fitting as well, so ParentLayoutElement must be
                    // non-null on this path.
                    this.ParentLayoutElement.IsHeightFit = false;
                    this.IsSplittedElement = false;

                    return this;
                }
            }
            return this.LayoutBlockBox(width, height);
        }

        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            // Copies this element's side flags onto the border style before the position is worked
            // out, just as Render does.
            this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
            this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
            this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
            this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;

            // The float offset X is added after alignment when the element is floated, in both
            // Draw2 and Render.
            x = x + (this.AlignX + this.BoundX);

            if (this.IsFloatEnable)
            {
                x = x + this.X;
            }
            // The left margin is added only when IsLeftBorder is false, and the top margin only
            // when IsTopBorder is false. For example, x 100 with margin left 4 becomes 104, or
            // stays 100 when the flag is set.
            if (!this.IsLeftBorder)
            {
                x = x + BoxStyles.Margin.Left;

            }
            if (!this.IsTopBorder)
            {
                y = y + BoxStyles.Margin.Top;

            }

            // For Relative, Left and Top shift the position and Bottom is subtracted, while a
            // nonzero Right replaces x with Width minus Right. For Absolute, Top replaces y
            // outright, a nonzero Bottom sets y to ActualPageHeight minus Bottom, and a nonzero
            // Right sets x to MaximumWidth minus Right. Because the checks run in order, Right
            // overrides Left and Bottom overrides Top. Other position kinds leave x and y as they
            // are.
            switch (BoxStyles.Position)
            {
                case PositionKind.Relative:
                    if (BoxStyles.Left != null)
                    {
                        x = x + BoxStyles.Left.Value;
                    }
                    if (BoxStyles.Right != null && BoxStyles.Right != Length2.Zero)
                    {
                        x = Width - BoxStyles.Right.Value;
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = y + BoxStyles.Top.Value;
                    }
                    if (BoxStyles.Bottom != null && BoxStyles.Bottom != Length2.Zero)
                    {
                        y = y - BoxStyles.Bottom.Value;
                    }
                    break;
                case PositionKind.Absolute:
                    // With IsZindex, any Left value is added, including zero or negative values.
                    // Otherwise only a Left greater than zero moves x.
                    if (BoxStyles.IsZindex)
                    {
                        x = x + (BoxStyles.Left == null ? Length2.Zero : BoxStyles.Left.Value);
                    }
                    else
                    {
                        if (BoxStyles.Left != null && BoxStyles.Left > Length2.Zero)
                            x = x + BoxStyles.Left.Value;
                    }
                    if (BoxStyles.Right != null && BoxStyles.Right != Length2.Zero)
                    {
                        x = MaximumWidth - BoxStyles.Right.Value;
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = BoxStyles.Top.Value;
                    }
                    if (BoxStyles.Bottom != null && BoxStyles.Bottom != Length2.Zero)
                    {
                        y = ActualPageHeight - BoxStyles.Bottom.Value;
                    }
                    break;
            }

            // Moves y by baseline minus Ascender plus half of Ascender plus Descender, minus half
            // the height. For example, a baseline of 12, Ascender 9, Descender 3 and Height 10
            // give 12 - 9 + 6 - 5, so y grows by 4.
            if (this.NeedElementYAdjustment)
            {
                y = y + this.FormElementBaseLine;
                y = y - Ascender;
                y = y + (Ascender + Descender) / 2;
                y = y - Height / 2;
            }
            // With no Lines nothing is written, although the border flags were still updated.
            if (Lines != null)
            {
                LineContentForm drawing = new LineContentForm(this, writer);
                drawing.WriteLineContent();
                drawing.Finish();
                writer.Write_q_();
                // The cm matrix is a pure translation to x and y + Height in PDF coordinates, and
                // q and Q keep it from affecting later drawing. This method converts with the
                // writer's current relative-to and ignore-margins settings, while Render uses
                // ToPdfX and ToPdfY.
                writer.Write_cm(1, 0, 0, 1, writer.Dimensions.GetPdfX((float)(x), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins), writer.Dimensions.GetPdfY((float)(y + this.Height), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins));
                writer.Write_Do(drawing);
                writer.Write_Q();

            }
        }
        internal override void Render(ContentWriter writer,
           Length2 x, Length2 y,
           StructureElement parent, ref List<RelationEntry> relations)
        {
            this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
            this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
            this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
            this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;

            x = x + (this.AlignX + this.BoundX);

            if (this.IsFloatEnable)
            {
                x = x + this.X;
            }
            if (!this.IsLeftBorder)
            {
                x = x + BoxStyles.Margin.Left;

            }
            if (!this.IsTopBorder)
            {
                y = y + BoxStyles.Margin.Top;

            }


            switch (BoxStyles.Position)
            {
                case PositionKind.Relative:
                    if (BoxStyles.Left != null)
                    {
                        x = x + BoxStyles.Left.Value;
                    }
                    if (BoxStyles.Right != null && BoxStyles.Right != Length2.Zero)
                    {
                        x = Width - BoxStyles.Right.Value;
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = y + BoxStyles.Top.Value;
                    }
                    if (BoxStyles.Bottom != null && BoxStyles.Bottom != Length2.Zero)
                    {
                        y = y - BoxStyles.Bottom.Value;
                    }
                    break;
                case PositionKind.Absolute:
                    if (BoxStyles.IsZindex)
                    {
                        x = x + (BoxStyles.Left == null ? Length2.Zero : BoxStyles.Left.Value);
                    }
                    else
                    {
                        if (BoxStyles.Left != null && BoxStyles.Left > Length2.Zero)
                            x = x + BoxStyles.Left.Value;
                    }
                    if (BoxStyles.Right != null && BoxStyles.Right != Length2.Zero)
                    {
                        x = MaximumWidth - BoxStyles.Right.Value;
                    }
                    if (BoxStyles.Top != null)
                    {
                        y = BoxStyles.Top.Value;
                    }
                    if (BoxStyles.Bottom != null && BoxStyles.Bottom != Length2.Zero)
                    {
                        y = ActualPageHeight - BoxStyles.Bottom.Value;
                    }
                    break;
            }

            if (this.NeedElementYAdjustment)
            {
                y = y + this.FormElementBaseLine;
                y = y - Ascender;
                y = y + (Ascender + Descender) / 2;
                y = y - Height / 2;
            }
            if (Lines != null)
            {
                writer.SetGraphicsMode();
                StructureElement figure;
                // An existing Figure parent is reused, so the input is not nested inside a second
                // Figure.
                if (parent.TagType == StructureTagType.Figure)
                {
                    figure = parent;
                }
                else
                {
                    figure = new StructureElement(StructureTagType.Figure, true);
                    if (_attributes != null)
                    {
                        // Attributes are read as key=value strings, and the first key equal to
                        // name, ignoring case, gives the alternate text. For example, Name=user
                        // yields user.
                        foreach (string attribute in _attributes)
                        {
                            string[] parts = attribute.Split(new char[] { '=' });
                            if (parts[0].ToLower().Equals("name"))
                            {
                                figure.AlternateText = parts[1];
                                break;
                            }
                        }
                    }
                    // When no name is found, the Text type gets an InputText prefix; every other
                    // type, including None, gets InputPassword. Either prefix is followed by an id
                    // from HtmlArea.GetNextId.
                    if (figure.AlternateText == null)
                    {
                        if (InputElementType == InputKind.Text)
                        {
                            figure.AlternateText = "InputText" + HtmlArea.GetNextId(4);
                        }
                        else
                        {
                            figure.AlternateText = "InputPassword" + HtmlArea.GetNextId(5);
                        }
                    }
                    // If the grandparent is a Form, the new figure hangs directly under that Form
                    // instead of under the parent.
                    if (parent.Parent == null || parent.Parent.TagType != StructureTagType.Form)
                    {
                        figure.Parent = parent;
                    }
                    else
                    {
                        figure.Parent = parent.Parent;
                    }
                }


                // DrawOrder on the document writer is raised once for each drawn input, before its
                // marked content begins.
                writer.DocumentWriter.DrawOrder += 1;
                figure.BeginMarkedContent(writer);

                LineContentForm drawing = new LineContentForm(this, writer);
                drawing.WriteLineContent();
                drawing.Finish();
                writer.Write_q_();
                writer.Write_cm(1, 0, 0, 1, writer.Dimensions.ToPdfX((float)(x)), writer.Dimensions.ToPdfY((float)(y + this.Height)));
                writer.Write_Do(drawing);
                writer.Write_Q();
                // Closes the marked content opened by BeginMarkedContent, so the form drawing
                // between them is tied to the figure.
                PdfDocumentHelper.EndMarkedContent(writer);


            }
        }

        /// <summary>
        /// The clone shares the parent reference and the font set, while its styles, box styles and
        /// Lines are cloned. _attributes is not copied, so the clone's Render uses generated
        /// alternate text.
        /// </summary>
        internal override LayoutElement Clone()
        {
            FormInputElement clone = new FormInputElement();

            clone.ParentLayoutElement = this.ParentLayoutElement;

            clone.Styles = (TextStyle)this.Styles.Clone();

            clone.BoxStyles = (BoxStyle)this.BoxStyles.Clone();

            clone.IsBlockElement = this._isBlockElement;
            clone.TextFont = _textFont;
            clone.Size = _size;
            clone.InputElementType = _inputElementType;
            if (Lines != null)
            {
                clone.Lines = Lines.Clone();
            }

            return clone;
        }

        TextStyle _textStyles = new TextStyle();
        internal FontSet TextFont
        {
            get
            {
                return _textFont;
            }
            set
            {
                _textFont = value;
            }

        }

        /// <summary>
        /// Defaults to 20. The property is write-only, and in these files only Clone reads the
        /// field.
        /// </summary>
        int _size = 20;
        /// <summary>
        /// size
        /// </summary>
        internal int Size
        {
            set
            {
                _size = value;
            }
        }
        /// <summary>
        /// Defaults to None, which Render names as a password input because it is not Text.
        /// </summary>
        InputKind _inputElementType = InputKind.None;
        /// <summary>
        /// Input Element Type
        /// </summary>
        internal override InputKind InputElementType
        {
            get
            {
                return _inputElementType;
            }
            set
            {
                _inputElementType = value;
            }
        }

        /// <summary>
        /// Write-only. While it is null, Render skips the name lookup.
        /// </summary>
        List<string> _attributes;
        /// <summary>
        /// Html attributes of input element
        /// </summary>
        internal List<string> Attributes
        {
            set
            {
                _attributes = value;
            }
        }
    }
}
