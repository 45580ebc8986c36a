/*
 * Lays out a text area as a box whose line height is fixed by its declared height. Split derives
 * that height from the height, top margin, top padding and any top border, and pins the ascender
 * values to it around block layout. Draw2 writes the lines into a separate content form, then
 * places the form with a translation matrix inside a saved graphics state. Render tags the drawing
 * as a Figure whose alternate text comes from a "name" attribute or a generated fallback.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.PageElements.Html;
using Units;
using System;
using System.Collections.Generic;
using System.Text;

namespace Layout
{
    class TextAreaElement:BoxLayoutElement
    {
        TextStyle textStyle = new TextStyle();

        /// <summary>
        /// Passed on unchanged to split pieces and clones.
        /// </summary>
        FontSet textFont = null;

        bool isBlockElement = false;

        /// <summary>
        /// Entries are read as "key=value" strings. The list is only set through Attributes and is
        /// only used by Render, for alternate text.
        /// </summary>
        List<String> attributes = null;

        internal override StyleBase Styles
        {
            get { return textStyle; }
            set { textStyle = (TextStyle)value; }
        }

        internal override int Id
        {
            get { return 23684646; }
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

        internal FontSet TextFont
        {
            get
            {
                return textFont;
            }
            set
            {
                textFont = value;
            }
        }

        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                TextAreaElement textAreaHtmlElement = new TextAreaElement();
                textAreaHtmlElement.TextFont = this.TextFont;
                return textAreaHtmlElement;
            }
        }

        internal List<String> Attributes
        {
            set
            {
                attributes = value;
            }
        }

        internal override Length2 GetMaxNonBreakableContentWidth()
        {
            this.EnsureMaxNonBreakableWidth();
            return this.MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            this.EnsureMaximumContentWidth();
        }

        internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
        {
            // Depends on a declared height. For example, height 40, top margin 5 and top padding 3
            // give 48, and a top border of 1 raises it to 49.
            this.AssignedAdjustableLineHeight = Length2.Add(Length2.Add(this.BoxStyles.Height.Value, this.BoxStyles.Margin.Top), this.BoxStyles.Padding.Top);
            if (this.BoxStyles.BorderGiven)
            {
                this.AssignedAdjustableLineHeight = Length2.Add(this.AssignedAdjustableLineHeight, this.BoxStyles.Border.TopWidth);
            }
            this.DefaultLineHeight = this.AssignedAdjustableLineHeight;
            this.MaxAscender = this.AssignedAdjustableLineHeight;
            this.Ascender = this.AssignedAdjustableLineHeight;
            BoxLayoutElement result = this.LayoutBlockBox(maxWidth, maxHeight);
            // The values are assigned again after LayoutBlockBox so that both hold the assigned
            // line height whatever the layout left in them.
            this.MaxAscender = this.AssignedAdjustableLineHeight;
            this.Ascender = this.AssignedAdjustableLineHeight;
            return result;
        }

        internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
        {
            // This piece's border flags are copied into the shared border style so the content
            // form draws only the borders this piece owns.
            this.BoxStyles.Border.IsRightBorder = this.IsRightBorder;
            this.BoxStyles.Border.IsLeftBorder = this.IsLeftBorder;
            this.BoxStyles.Border.IsTopBorder = this.IsTopBorder;
            this.BoxStyles.Border.IsBottomBorder = this.IsBottomBorder;
            x = Length2.Add(x, this.AlignX);
            if (this.IsFloatEnable)
            {
                x = Length2.Add(x, this.X);
            }
            // The accumulator collects the vertical margins that are subtracted when positioning
            // the form. For example, with y 100, top margin 4, bottom margin 6 and Height 30, y
            // becomes 104, the accumulator becomes 10, and the form sits at 104 + 30 − 10 = 124.
            Length2 zero = Length2.Zero;
            if (!this.IsTopBorder && !this.IsIgnoreTopMargin)
            {
                zero = Length2.Add(zero, this.BoxStyles.Margin.Top);
                y = Length2.Add(y, this.BoxStyles.Margin.Top);
            }
            if (!this.IsBottomBorder)
            {
                zero = Length2.Add(zero, this.BoxStyles.Margin.Bottom);
            }
            x = Length2.Add(x, this.BoxStyles.Margin.Left);
            if (this.BoxStyles.Width.HasValue)
            {
                this.Width = this.BoxStyles.Width.Value;
            }
            // The form's content is written and closed before the q/cm/Do/Q sequence references
            // it.
            LineContentForm contentForm = new LineContentForm(this, writer);
            contentForm.WriteLineContent();
            contentForm.Close();
            writer.Write_q_();

            // The matrix has unit scale and no rotation, so it only translates the form's origin
            // to the converted x and the adjusted bottom y.
            writer.Write_cm(1f, 0f, 0f, 1f, writer.Dimensions.GetPdfX((float)Length2.Convert(x), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins), writer.Dimensions.GetPdfY((float)Length2.Convert(Length2.Subtract(Length2.Add(y, this.Height), zero)), writer.CurrentRelativeTo, writer.CurrentIgnoreMargins));
            writer.Write_Do(contentForm);
            writer.Write_Q();
        }

        internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> list)
        {
            StructureElement paratag = new StructureElement(StructureTagType.Figure, true);
            if (this.attributes != null)
            {
                foreach (String attribute in this.attributes)
                {
                    // The key is matched case-insensitively, and the first "name" entry wins. For
                    // example, "NAME=notes" gives the alternate text "notes".
                    String[] atArray = attribute.Split('=');
                    if (atArray[0].ToLower().Equals("name"))
                    {
                        paratag.AlternateText = atArray[1];
                        break;
                    }
                }
            }
            // Without a matching attribute, the alternate text becomes "TextArea" followed by the
            // next id from HtmlArea.
            if (paratag.AlternateText == null)
            {
                paratag.AlternateText = "TextArea" + HtmlArea.GetNextId(0);
            }
            paratag.Parent = parent;
            // The document's draw order is raised by one before the marked-content section opens.
            writer.DocumentWriter.DrawOrder = writer.DocumentWriter.DrawOrder + 1;
            paratag.BeginMarkedContent(writer);
            this.Draw2(writer, x, y);
            Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
        }

        internal override LayoutElement Clone()
        {
            // The copy gets cloned styles and the same font. The attribute list is not carried
            // over, so a clone falls back to generated alternate text.
            TextAreaElement teh = new TextAreaElement();
            teh.ParentLayoutElement = ParentLayoutElement;
            teh.Styles = Styles.Clone();
            teh.BoxStyles = (BoxStyle)BoxStyles.Clone();
            teh.IsBlockElement = isBlockElement;
            teh.TextFont = textFont;
            if (Lines != null)
            {
                teh.Lines = Lines.Clone();
            }
            return teh;
        }
    }
}
