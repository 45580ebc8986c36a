using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// One of the 14 standard Type 1 fonts. Every PDF reader has them, so the font is written as
    /// a simple font dictionary without a font program; widths come from StandardFontMetrics.
    /// The text fonts use WinAnsiEncoding, Symbol and ZapfDingbats their built-in encoding.
    /// </summary>
    internal class Type1Font : PdfFont
    {
        private readonly StandardFontMetrics metrics;

        internal Type1Font(StandardFontMetrics metrics)
            : base(new StandardFontEncoder(metrics.Symbolic))
        {
            this.metrics = metrics;
        }

        public override string Name
        {
            get { return metrics.BaseFont; }
        }

        internal override string BaseFontName
        {
            get { return metrics.BaseFont; }
        }

        public override short Ascender
        {
            get { return metrics.Ascender; }
        }

        public override short Descender
        {
            get { return metrics.Descender; }
        }

        internal override short BoundingBoxTop
        {
            get { return metrics.BoundingBox[3]; }
        }

        internal override short BoundingBoxBottom
        {
            get { return metrics.BoundingBox[1]; }
        }

        /// <summary>
        /// A strikeout as thick as the underline, at half the x height.
        /// </summary>
        internal override short StrikeOutSize
        {
            get { return metrics.UnderlineThickness; }
        }

        internal override short StrikeOutPosition
        {
            get { return (short)(metrics.XHeight / 2); }
        }

        internal override short UnderlinePosition
        {
            get { return metrics.UnderlinePosition; }
        }

        internal override short UnderlineThickness
        {
            get { return metrics.UnderlineThickness; }
        }

        /// <summary>
        /// Width in font units of the code the character is encoded as; 0 for a character the
        /// encoding does not hold.
        /// </summary>
        public override short GetGlyphWidth(char glyph)
        {
            int code = ((StandardFontEncoder)Encoder).GetCode(glyph);
            return code < 32 ? (short)0 : metrics.Widths[code - 32];
        }

        /// <summary>
        /// The glyphs of a standard font are its characters (the encoder does no shaping).
        /// </summary>
        internal override int GetGlyphAdvance(OpenTypeLayout.GlyphInfo glyph)
        {
            return GetGlyphWidth((char)glyph.CodePoint);
        }

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(TypeKey);
            writer.WriteName(Font);
            writer.WriteName(SubtypeKey);
            writer.WriteName(Type1Name);
            writer.WriteName(BaseFontKey);
            writer.WriteName(metrics.BaseFont);
            Encoder.DrawEncoding(writer);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// One byte a character: WinAnsiEncoding (code page 1252) for the text fonts; for Symbol and
    /// ZapfDingbats the character's low byte, their built-in codes (also reached from the
    /// U+F020-U+F0FF symbol range). Characters outside the encoding become '?' or 0.
    /// </summary>
    internal class StandardFontEncoder : IEncoderSource
    {
        private static readonly byte[] winAnsiEncodingName = System.Text.Encoding.ASCII.GetBytes("WinAnsiEncoding");
        private static readonly System.Text.Encoding winAnsi = System.Text.Encoding.GetEncoding(1252, new System.Text.EncoderReplacementFallback("?"), new System.Text.DecoderReplacementFallback("?"));

        private readonly bool symbolic;

        internal StandardFontEncoder(bool symbolic) : base(true)
        {
            this.symbolic = symbolic;
        }

        internal int GetCode(char c)
        {
            if (symbolic)
            {
                return c < 256 || (c >= '\uF020' && c <= '\uF0FF') ? c & 0xFF : 0;
            }
            if (c < 128)
            {
                return c;
            }
            return winAnsi.GetBytes(new char[] { c })[0];
        }

        /// <summary>
        /// Symbol and ZapfDingbats keep their built-in encoding, so they write no entry.
        /// </summary>
        public override void DrawEncoding(PdfWriter writer)
        {
            if (!symbolic)
            {
                writer.WriteName(EncodingName);
                writer.WriteName(winAnsiEncodingName);
            }
        }

        public override byte[] Encode(FontSubset subsetter, char[] text, int start, int length, bool rightToLeft)
        {
            byte[] bytes = new byte[length];
            for (int i = 0; i < length; i++)
            {
                bytes[i] = (byte)GetCode(text[rightToLeft ? start + length - 1 - i : start + i]);
            }
            return bytes;
        }
    }
}
