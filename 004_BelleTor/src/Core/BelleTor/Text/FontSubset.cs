using System.Collections;
using System.Collections.Generic;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// The glyphs of one embedded font that a document uses, so that only those are written.
    /// Glyph 0 (.notdef) is always kept. Glyphs that stand for several characters (ligatures)
    /// are listed with their characters for the ToUnicode map.
    /// </summary>
    internal class FontSubset
    {
        private readonly bool[] glyphsUsed;
        private readonly ArrayList multiCharGlyphs = new ArrayList();
        private readonly ArrayList multiCharTexts = new ArrayList();
        private readonly List<int> supplementaryCharacters = new List<int>();

        internal FontSubset(int numberOfGlyphs)
        {
            glyphsUsed = new bool[numberOfGlyphs];
            if (numberOfGlyphs > 0)
            {
                glyphsUsed[0] = true;
            }
        }

        internal bool[] GlyphsUsed
        {
            get { return glyphsUsed; }
        }

        internal void GlyphUsed(int glyph)
        {
            if (glyph >= 0 && glyph < glyphsUsed.Length)
            {
                glyphsUsed[glyph] = true;
            }
        }

        /// <summary>
        /// The characters (char[]) of each glyph in CustomUnicodeMappings, at the same index.
        /// </summary>
        internal ArrayList MultiCharTexts
        {
            get { return multiCharTexts; }
        }

        internal ArrayList CustomUnicodeMappings
        {
            get { return multiCharGlyphs; }
        }

        /// <summary>
        /// Code points above U+FFFF that the text used.
        /// </summary>
        internal List<int> SupplementaryCharacters
        {
            get { return supplementaryCharacters; }
        }
    }
}
