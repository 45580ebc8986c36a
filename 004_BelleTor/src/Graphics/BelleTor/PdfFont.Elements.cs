using Core.BelleTor.Text;

namespace Graphics.BelleTor
{
    internal abstract partial class PdfFont
    {
        /// <summary>
        /// The same text and settings laid out again as lines that apply this font's kerning.
        /// </summary>
        internal TextLayout2 ToKerningLines(TextLayout2 lines)
        {
            return new global::TextLayout.KerningTextLineList(lines);
        }
    }
}
