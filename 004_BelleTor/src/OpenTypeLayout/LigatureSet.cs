/*
 * Parses a set of substitution ligatures: a count followed by offsets to Ligature entries, all of
 * which are built when the set is constructed.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LigatureSet
    {
        internal LigatureSet(int offset, GsubTable table)
        {
            int setStart = offset;
            ushort ligatureCount = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;
            ligatures = new Ligature[ligatureCount];
            for (int i = 0; i < ligatureCount; ++i)
            {
                // Ligature offsets are relative to the set start. For example, setStart 200 with
                // an entry of 8 reads the ligature at 208.
                int ligatureOffset = setStart + table.ReadUInt16(offset);
                offset = offset + 2;
                ligatures[i] = new Ligature(ligatureOffset, table);
            }
        }

        internal Ligature[] Ligatures
        {
            get { return ligatures; }
        }

        Ligature[] ligatures;
    }
}
