using Fonts;

namespace OpenTypeLayout
{
    /// <summary>
    /// One sequence lookup record of a contextual GSUB or GPOS rule: the lookup at
    /// LookupListIndex is applied to the glyph at SequenceIndex of the matched input.
    /// </summary>
    internal class SubstLookupRecord
    {
        internal SubstLookupRecord(int offset, LayoutTable table)
        {
            sequenceIndex = table.ReadUInt16(offset);
            lookupListIndex = table.ReadUInt16(offset + 2);
        }

        internal int SequenceIndex
        {
            get { return sequenceIndex; }
        }

        internal int LookupListIndex
        {
            get { return lookupListIndex; }
        }

        int sequenceIndex;
        int lookupListIndex;
    }
}
