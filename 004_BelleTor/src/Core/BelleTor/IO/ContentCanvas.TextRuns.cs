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
