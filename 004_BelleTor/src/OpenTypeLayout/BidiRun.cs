namespace OpenTypeLayout
{
    /// <summary>
    /// A range from Start to End, both included: the code points of a script in ScriptRanges, or
    /// the glyphs of a right-to-left run in a GlyphBuffer.
    /// </summary>
    internal class BidiRun
    {
        private readonly int start;
        private readonly int end;

        internal BidiRun(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        internal int Start
        {
            get { return start; }
        }

        internal int End
        {
            get { return end; }
        }
    }
}
