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
        internal static readonly byte[] ajeu = EncodingName;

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
