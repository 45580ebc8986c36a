using App.Pdf.Writing;
using Core.BelleTor.IO;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// Turns text into the bytes that a font's content-stream strings hold, and writes the
    /// font dictionary's /Encoding entry. Single-byte encoders give one byte a character;
    /// the others (Identity-H, web fonts) give glyph indices of two bytes.
    /// </summary>
    internal abstract class IEncoderSource
    {
        internal static readonly byte[] EncodingName = System.Text.Encoding.ASCII.GetBytes("Encoding");

        private readonly bool singleByte;

        protected IEncoderSource(bool singleByte)
        {
            this.singleByte = singleByte;
        }

        internal bool IsSingleByte
        {
            get { return singleByte; }
        }

        public abstract void DrawEncoding(PdfWriter writer);

        public abstract byte[] Encode(FontSubset subsetter, char[] text, int start, int length, bool rightToLeft);

        internal virtual int MaxBytesPerCharacter
        {
            get { return 1; }
        }

        /// <summary>
        /// The glyphs of a run of text for layout. An encoder without shaping gives one glyph a
        /// character, the glyph number being the character code.
        /// </summary>
        internal virtual OpenTypeLayout.GlyphBuffer ShapeText(char[] text, int start, int length, bool markLineBreaks, short[] offsets)
        {
            int max = 0;
            for (int i = start; i < start + length; i++)
            {
                max = System.Math.Max(max, text[i]);
            }
            int[] toUnicode = new int[max + 1];
            for (int i = 0; i <= max; i++)
            {
                toUnicode[i] = i;
            }
            OpenTypeLayout.GlyphBuffer glyphs = new OpenTypeLayout.GlyphBuffer(length, toUnicode);
            for (int i = 0; i < length; i++)
            {
                glyphs[i] = new OpenTypeLayout.GlyphInfo(text[start + i], i);
            }
            return glyphs;
        }

        /// <summary>
        /// The glyphs of the first run of text that one font and direction can take; breakIndex is
        /// set to where the next run starts, and stays unchanged when the whole text is one run.
        /// </summary>
        internal virtual OpenTypeLayout.GlyphBuffer ShapeFirstRun(char[] text, int start, int length, ref int breakIndex)
        {
            return ShapeText(text, start, length, false, null);
        }

        /// <summary>
        /// Writes the run as one escaped string literal into the content buffer.
        /// </summary>
        internal virtual void WriteText(BufferChunk buffer, FontSubset subset, char[] text, int start, int length, bool rightToLeft)
        {
            byte[] bytes = Encode(subset, text, start, length, rightToLeft);
            buffer.WriteOpenParen();
            for (int i = 0; i < bytes.Length; i++)
            {
                buffer.WriteEscapedByte(bytes[i]);
            }
            buffer.WriteCloseParen();
        }
    }
}
