
namespace Core.BelleTor.IO
{
    /// <summary>
    /// Text of the HTML layout inside an open TJ array (ContentCanvas.TextRuns), its spaces
    /// widened by the word spacing.
    /// </summary>
    internal partial class ContentCanvas
    {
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
