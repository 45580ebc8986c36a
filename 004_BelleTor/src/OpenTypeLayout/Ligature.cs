/*
 * Reads one ligature entry: the glyph it produces, followed by the component glyphs that must come
 * after the first glyph.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class Ligature
    {
        internal Ligature(int offset, GsubTable table)
        {
            ligGlyph = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;

            ushort compCount = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;
            // The stored count includes the first glyph, so only count-1 components are kept. For
            // example, a count of 3 gives a two-element array, and 0 or 1 gives an empty one.
            component = new ushort[compCount > 0 ? compCount - 1 : 0];

            for (int i = 0; i < compCount - 1; ++i)
            {
                component[i] = (ushort)table.ReadUInt16(offset);
                offset = offset + 2;
            }
        }

        internal ushort LigGlyph
        {
            get { return ligGlyph; }
        }

        internal ushort[] Component
        {
            get { return component; }
        }

        ushort ligGlyph;
        ushort[] component;
    }
}
