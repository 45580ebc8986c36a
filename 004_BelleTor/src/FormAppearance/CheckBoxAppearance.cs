/*
 * Draws a check box field's appearance stream for one of four states fixed at construction: off,
 * on, pressed-off and pressed-on. The off states paint the background and border. The on states
 * first paint the matching off state and then add the check symbol, so the symbol always lands on
 * top of the box. The symbol is either one font character centred in the field or two stroked
 * diagonals for the cross. Most output goes through ContentCanvas operator helpers, but the symbol
 * character and one fixed dash sequence are written as raw bytes into chunks reserved in the
 * shared buffer.
 */
using System;
using Core.BelleTor.IO;

namespace FormAppearance
{
    internal class CheckBoxAppearance : ContentCanvas
    {
        /// <summary>
        /// Selects which of the four drawing routines DrawByMode runs; only the constructors set
        /// it.
        /// </summary>
        private RichText.CheckStyle style;
        private BelleTor.Forms.CheckBoxFormField checkBox;
        /// <summary>
        /// Stays -1 when the first constructor is used; the second constructor stores the caller's
        /// number, and OriginalObjectNumber returns whichever value was stored.
        /// </summary>
        private int originalObjectNumber;

        internal CheckBoxAppearance(BelleTor.Forms.CheckBoxFormField checkBox, float width, float height, RichText.CheckStyle style, Core.BelleTor.IO.PdfWriter writer, App.Pdf.Writing.ChunkedBufferWriter buffer)
            : base(checkBox, width, height, writer, buffer)
        {
            this.originalObjectNumber = -1;
            this.style = style;
            this.checkBox = checkBox;
        }

        internal CheckBoxAppearance(BelleTor.Forms.CheckBoxFormField checkBox, int originalObjectNumber, float width, float height, RichText.CheckStyle style, Core.BelleTor.IO.PdfWriter writer, App.Pdf.Writing.ChunkedBufferWriter buffer)
            : base(checkBox, width, height, writer, buffer)
        {
            this.originalObjectNumber = originalObjectNumber;
            this.style = style;
            this.checkBox = checkBox;
        }

        internal override int OriginalObjectNumber
        {
            get
            {
                return this.originalObjectNumber;
            }
        }

        /// <summary>
        /// Dispatches on style; a value other than the four check states draws nothing and leaves
        /// the stream empty.
        /// </summary>
        public void DrawByMode()
        {
            if (this.style == RichText.CheckStyle.On)
            {
                this.DrawOn();
                return;
            }
            if (this.style == RichText.CheckStyle.Off)
            {
                this.DrawOff();
                return;
            }
            if (this.style == RichText.CheckStyle.DownOn)
            {
                this.DrawDownOn();
                return;
            }
            if (this.style == RichText.CheckStyle.DownOff)
            {
                this.DrawDownOff();
            }
        }

        /// <summary>
        /// Paints the off state first so the symbol is drawn over the background and border; the
        /// type test admits only check box fields before the cast.
        /// </summary>
        private void DrawOn()
        {
            this.DrawOff();
            if (base.FormField is BelleTor.Forms.CheckBoxFormField)
            {
                this.DrawSymbol((BelleTor.Forms.CheckBoxFormField)base.FormField);
            }
        }

        private void DrawOff()
        {
            // The background is filled over the full field only when a colour is set; without one,
            // nothing is filled.
            if (base.FormField.BackgroundColor != null)
            {
                base.FormField.BackgroundColor.DrawFill(this);
                this.Write_re(0f, 0f, this.FieldWidth, this.FieldHeight);
                this.Write_f();
            }
            if (base.FormField.BorderStyle != null)
            {
                base.ApplyBorderStyle(base.FormField.BorderStyle);
            }
            if (base.FormField.BorderColor != null)
            {
                base.FormField.BorderColor.DrawStroke(this);
            }
            // For border style type 85 only Write_s_ is emitted, and the inset rectangle below is
            // skipped.
            if (base.FormField.BorderStyle != null && base.FormField.BorderStyle.Type == 85)
            {
                this.Write_s_();
                return;
            }
            float border = (float)((this.checkBox.BorderStyle != null) ? this.checkBox.BorderStyle.BorderWidth : 1);
            // The border width falls back to 1 when the check box has no border style. The stroke
            // rectangle is inset by half the border width so the line stays inside the field; a
            // border of 2 on a 20×12 field gives a rectangle at (1,1) sized 18×10.
            this.Write_re((float)border / 2f, border - (float)border / 2f, this.FieldWidth - border, this.FieldHeight - border);
            this.Write_s_();
        }

        private void DrawSymbol(BelleTor.Forms.CheckBoxFormField field)
        {
            float width = this.FieldWidth;
            float border = (float)((this.checkBox.BorderStyle != null) ? this.checkBox.BorderStyle.BorderWidth : 1);
            // Saves the graphics state and clips to the area inside the border so the symbol
            // cannot paint over it; Write_Q at the end restores that state for both branches.
            this.Write_q_();
            this.Write_re((float)border, border, this.FieldWidth - border * 2f, this.FieldHeight - border * 2f);
            this.Write_W();
            this.Write_n();
            // Every symbol except Cross is drawn as a single character whose code is the enum's
            // numeric value.
            if (field.Symbol != BelleTor.PageElements.Forms.FormSymbol.Cross)
            {
                field.TextColor.DrawFill(this);
                int symbol = (int)field.Symbol;
                float size = field.FontSize;
                Graphics.BelleTor.PdfFont font = field.Font;
                // A font size of 0 means automatic sizing; GetSymbolFontSize then derives the size
                // from the glyph's width.
                if (size == 0f)
                {
                    size = this.GetSymbolFontSize((char)symbol, font);
                }
                this.TextMode = true;
                this.Font = font;
                this.Write_BT();
                this.Write_Tf(font, size);
                // Horizontal centring: x is half of the space left after the glyph's width at this
                // size.
                float x = (width - font.GetTextWidth(new char[]
                {
                        (char)symbol
                }, size)) / 2f;
                // Vertical centring uses the midpoint of ascender and descender, scaled from
                // 1000-unit font metrics to the chosen size.
                float halfHeight = (font.Ascender + font.Descender) / 2 * (size / 1000f);
                float y = this.FieldHeight / 2f - halfHeight;
                this.Write_Td_(x, y);
                this.WriteSymbolCharacter(symbol);
                this.Write_ET();
            }
            else
            {
                base.FormField.TextColor.DrawStroke(this);
                float horizontalInset = 0f;
                // Border style types 66 and 73 double the inset used for the cross.
                if (base.FormField.BorderStyle != null && (base.FormField.BorderStyle.Type == 66 || base.FormField.BorderStyle.Type == 73))
                {
                    border *= 2f;
                }
                float verticalInset;
                // The cross is kept square by insetting the longer side. A 30×20 field with border
                // 1 gets a horizontal inset of 5, so the lines run from (7,2) to (23,18) and from
                // (23,2) to (7,18).
                if (this.FieldWidth > this.FieldHeight)
                {
                    horizontalInset = Math.Abs(this.FieldWidth - this.FieldHeight) / 2f;
                    verticalInset = 0f;
                }
                else
                {
                    horizontalInset = 0f;
                    verticalInset = Math.Abs(this.FieldHeight - this.FieldWidth) / 2f;
                }
                float left = horizontalInset + border + 1f;
                float right = this.FieldWidth - (border + 1f) - horizontalInset;
                float bottom = verticalInset + border + 1f;
                float top = this.FieldHeight - (border + 1f) - verticalInset;
                // The cross is always stroked at width 1; the width operator is written only when
                // the field's border width is not already 1.
                if (base.BorderWidth != 1)
                {
                    this.Write_w_(1f);
                }
                // For border style type 68, a fixed dash sequence is written before the diagonals.
                if (base.FormField.BorderStyle != null && base.FormField.BorderStyle.Type == 68)
                {
                    this.WriteSolidDash();
                }
                // Two separate subpaths form the cross: one diagonal starts bottom-left and the
                // other starts bottom-right.
                this.Write_m_(left, bottom);
                this.Write_l_(right, top);
                this.Write_m_(right, bottom);
                this.Write_l_(left, top);
                this.Write_s_();
            }
            this.Write_Q();
        }

        /// <summary>
        /// Same as DrawOn, but the symbol is drawn over the pressed-state background.
        /// </summary>
        private void DrawDownOn()
        {
            this.DrawDownOff();
            if (base.FormField is BelleTor.Forms.CheckBoxFormField)
            {
                this.DrawSymbol((BelleTor.Forms.CheckBoxFormField)base.FormField);
            }
        }

        private void DrawDownOff()
        {
            // The pressed background lowers each colour component by 0.25, so (1,1,1) becomes
            // (0.75,0.75,0.75). With no background colour, a fixed gray fill is used instead.
            if (base.FormField.BackgroundColor != null)
            {
                float r = base.FormField.BackgroundColor.R - 0.25f;
                float g = base.FormField.BackgroundColor.G - 0.25f;
                float b = base.FormField.BackgroundColor.B - 0.25f;
                this.WriteFillRgb(r, g, b);
            }
            else
            {
                this.Write_g_(new Graphics.BelleTor.GrayColor(0.749023f));
            }
            this.Write_re(0f, 0f, this.FieldWidth, this.FieldHeight);
            this.Write_f();
            // From here on, the border drawing matches DrawOff step for step.
            if (base.FormField.BorderStyle != null)
            {
                base.ApplyBorderStyle(base.FormField.BorderStyle);
            }
            if (base.FormField.BorderColor != null)
            {
                base.FormField.BorderColor.DrawStroke(this);
            }
            if (base.FormField.BorderStyle != null && base.FormField.BorderStyle.Type == 85)
            {
                this.Write_s_();
                return;
            }
            float border = (float)((this.checkBox.BorderStyle != null) ? this.checkBox.BorderStyle.BorderWidth : 1);
            this.Write_re((float)border / 2f, border - (float)border / 2f, this.FieldWidth - border, this.FieldHeight - border);
            this.Write_s_();
        }

        private float GetSymbolFontSize(char symbol, Graphics.BelleTor.PdfFont font)
        {
            // The inset starts at three border widths. For border types 66 and 73 it becomes seven
            // widths when the border is wider than 1, and otherwise doubles to six.
            float inset = (float)(base.BorderWidth * 3);
            if (this.checkBox.BorderStyle != null && (this.checkBox.BorderStyle.Type == 66 || this.checkBox.BorderStyle.Type == 73))
            {
                if (base.BorderWidth > 1)
                {
                    inset = (float)(base.BorderWidth * 7);
                }
                else
                {
                    inset *= 2f;
                }
            }
            // The usable width is 97% of the field, or 85% for a square field. Example: a 20×20
            // field with border 1 and neither type 66 nor 73 gives inset 3 and available width
            // 20×0.85−3 = 14.
            float available = this.FieldWidth * 0.97f - inset;
            if (this.FieldWidth == this.FieldHeight)
            {
                available = this.FieldWidth * 0.85f - inset;
            }
            // For fields wider than tall, symbol '4' is sized against 85% of the height and every
            // other symbol against 81%.
            if (symbol == '4')
            {
                if (this.FieldWidth > this.FieldHeight)
                {
                    available = this.FieldHeight * 0.85f - inset;
                }
            }
            else if (this.FieldWidth > this.FieldHeight)
            {
                available = this.FieldHeight * 0.81f - inset;
            }
            // Returns the size at which the glyph's width fills the available width. A 500-unit
            // glyph with 14 available gives 14×1000.001/500 ≈ 28. A zero glyph width gives an
            // infinite float rather than an exception.
            int glyphWidth = font.GetGlyphWidth(symbol);
            return available * 1000.001f / (float)glyphWidth;
        }

        private void WriteSymbolCharacter(int symbol)
        {
            // Reserves exactly seven bytes and fills all seven, so changing the sequence means
            // changing the count too. The symbol is cast to byte, so only its low 8 bits are
            // written.
            App.Pdf.Writing.BufferChunk chunk = base.Buffer.ReserveSpace(7);
            chunk.WriteByte(40);
            chunk.WriteByte((byte)symbol);
            chunk.WriteByte(41);
            chunk.WriteByte(32);
            chunk.WriteByte(84);
            chunk.WriteByte(106);
            chunk.WriteByte(10);
        }

        private void WriteSolidDash()
        {
            // Writes a fixed seven-byte sequence into a reserved chunk; the count passed to
            // ReserveSpace must equal the number of bytes written.
            App.Pdf.Writing.BufferChunk chunk = base.Buffer.ReserveSpace(7);
            chunk.WriteByte(91);
            chunk.WriteByte(93);
            chunk.WriteByte(32);
            chunk.WriteByte(48);
            chunk.WriteByte(32);
            chunk.WriteByte(100);
            chunk.WriteByte(10);
        }
    }
}
