using App.Pdf.Writing;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The text render mode (Tr) and kerned text arrays (TJ) that the text layouts write: a TJ
    /// array holds strings of the current font's encoding, with adjustments between them in
    /// thousandths of an em.
    /// </summary>
    internal partial class ContentCanvas
    {
        private float fontSize;

        /// <summary>
        /// Selects font and size (Tf) and keeps the size, which TJ adjustments are measured by.
        /// </summary>
        /// <summary>
        /// The size of the font the text written next uses.
        /// </summary>
        internal float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public void SetFont(PdfFont font, float fontSize)
        {
            this.fontSize = fontSize;
            Write_Tf(font, fontSize);
        }

        /// <summary>
        /// Shows glyphs start.. of a shaped buffer (two-byte glyph ids). A non-zero wordSpacing
        /// (points) widens each space glyph through TJ adjustments, since Tw does not apply to
        /// two-byte codes. A font without shaping (the standard fonts) has the characters as its
        /// glyph numbers: they are written in its own encoding.
        /// </summary>
        internal void writeGlyphInfoLine(OpenTypeLayout.GlyphBuffer glyphs, int start, int count, float wordSpacing)
        {
            TextLayout.WebFontEncoder encoder = Font.Encoder as TextLayout.WebFontEncoder;
            if (encoder == null)
            {
                char[] codes = new char[count];
                for (int i = 0; i < count; i++)
                {
                    codes[i] = (char)glyphs[start + i].CodePoint;
                }
                Write_TJ_Open();
                if (wordSpacing != 0)
                {
                    Write_TJ(codes, 0, count, wordSpacing, false);
                }
                else
                {
                    Write_TJ_Text(codes, 0, count, false);
                }
                Write_TJ_Close();
                return;
            }
            if (wordSpacing == 0 || fontSize == 0)
            {
                WriteGlyphRun(encoder, glyphs, start, count);
                WriteRaw(" Tj\n");
                return;
            }
            string adjustment = Number(-wordSpacing * 1000f / fontSize);
            int end = System.Math.Min(start + count, glyphs.Length);
            int runStart = start;
            WriteRaw("[");
            for (int i = start; i < end; i++)
            {
                if (glyphs[i].CodePoint >= 0 && encoder.GetUnicodeForGlyph(glyphs[i].CodePoint) == ' ')
                {
                    WriteGlyphRun(encoder, glyphs, runStart, i - runStart + 1);
                    WriteRaw(adjustment);
                    runStart = i + 1;
                }
            }
            if (runStart < end)
            {
                WriteGlyphRun(encoder, glyphs, runStart, end - runStart);
            }
            WriteRaw("] TJ\n");
        }

        /// <summary>
        /// Shows a laid-out line's pieces of the glyph buffer one after another; the glyphs of a
        /// right-to-left piece are reversed in the buffer first.
        /// </summary>
        internal void WriteGlyphs(OpenTypeLayout.GlyphBuffer glyphs, TextLayout.TextLine line, float wordSpacing)
        {
            if (line.Items == null)
            {
                return;
            }
            foreach (TextLayout.LineSegment segment in line.Items)
            {
                int count = segment.End - segment.Start + 1;
                if (count <= 0)
                {
                    continue;
                }
                if (segment.RightToLeft)
                {
                    glyphs.ReverseRange(segment.Start, count);
                }
                writeGlyphInfoLine(glyphs, segment.Start, count, wordSpacing);
            }
        }

        private void WriteGlyphRun(TextLayout.WebFontEncoder encoder, OpenTypeLayout.GlyphBuffer glyphs, int start, int count)
        {
            BufferChunk chunk = Buffer.ReserveSpace(count * 4 + 2);
            encoder.WriteGlyphs(chunk, DocumentWriter.FontSubsetter, glyphs, start, count);
        }
        /// <summary>Sets the text render mode; PaintMode's values are Tr's 0..3.</summary>
        public void SetTextRenderingMode(PaintMode mode)
        {
            WriteRaw(((int)mode).ToString(System.Globalization.CultureInfo.InvariantCulture) + " Tr\n");
        }

        public void Write_TJ_Open()
        {
            WriteRaw("[");
        }

        public void Write_TJ_Text(char[] text, int start, int length, bool rightToLeft)
        {
            byte[] bytes = Font.Encoder.Encode(DocumentWriter.FontSubsetter, text, start, length, rightToLeft);
            BufferChunk chunk = Buffer.ReserveSpace(bytes.Length * 2 + 2);
            chunk.WriteOpenParen();
            for (int i = 0; i < bytes.Length; i++)
            {
                chunk.WriteEscapedByte(bytes[i]);
            }
            chunk.WriteCloseParen();
        }

        /// <summary>
        /// An adjustment between two strings: a positive kern moves the next glyph closer, so it is
        /// written negated.
        /// </summary>
        public void Write_TJ_SpaceLength(float kern)
        {
            WriteRaw(Number(-kern));
        }

        public void Write_TJ_Close()
        {
            WriteRaw("] TJ\n");
        }
    }
}
