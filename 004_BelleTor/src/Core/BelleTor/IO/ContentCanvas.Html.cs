using App.Pdf.Writing;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The text operators the HTML layout writes besides the TJ arrays of ContentCanvas.TextRuns:
    /// a plain string (Tj), and a string inside an open TJ array whose spaces are widened by the
    /// word spacing.
    /// </summary>
    internal partial class ContentCanvas
    {
        /// <summary>
        /// Shows text in the current font (Tj); with paraEnd the text starts the next line
        /// (the ' operator).
        /// </summary>
        public void Write_Tj_(char[] text, int start, int length, bool paraEnd)
        {
            byte[] bytes = Font.Encoder.Encode(DocumentWriter.FontSubsetter, text, start, length, false);
            BufferChunk chunk = Buffer.ReserveSpace(bytes.Length * 2 + 2);
            chunk.WriteOpenParen();
            for (int i = 0; i < bytes.Length; i++)
            {
                chunk.WriteEscapedByte(bytes[i]);
            }
            chunk.WriteCloseParen();
            WriteRaw(paraEnd ? " '\n" : " Tj\n");
        }

        public void Write_Tj_(char[] text, bool paraEnd)
        {
            Write_Tj_(text, 0, text.Length, paraEnd);
        }

        /// <summary>
        /// Text inside an open TJ array, each space followed by an adjustment that widens it by
        /// wordSpace points (Tw does not apply to the two-byte codes of embedded fonts).
        /// </summary>
        public void Write_TJ(char[] text, int start, int length, float wordSpace, bool rightToLeft)
        {
            int runStart = start;
            int end = start + length;
            for (int i = start; i < end; i++)
            {
                if (text[i] == ' ')
                {
                    Write_TJ_Text(text, runStart, i - runStart + 1, rightToLeft);
                    if (fontSize != 0f)
                    {
                        Write_TJ_SpaceLength(wordSpace * 1000f / fontSize);
                    }
                    runStart = i + 1;
                }
            }
            if (runStart < end)
            {
                Write_TJ_Text(text, runStart, end - runStart, rightToLeft);
            }
        }
    }
}
