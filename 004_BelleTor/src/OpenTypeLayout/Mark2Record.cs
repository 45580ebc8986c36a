/*
 * Reads one row of anchor offsets, one per mark class. Each non-zero offset becomes an anchor
 * object whose class depends on the format word found at its target.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class Mark2Record
    {
        /// <summary>
        /// Moves the caller's offset 2 bytes per class, zero entries included, so the following
        /// record starts in the right place.
        /// </summary>
        internal Mark2Record(ref int offset, int arrayStart, int classCount, GposTable table)
        {
            mark2Anchor = new IGlyphPoint[classCount];

            for (int i = 0; i < classCount; ++i)
            {
                int anchorOffset = table.ReadUInt16(offset);
                offset = offset + 2;
                // A zero offset means this class has no anchor in this row, and the slot stays
                // null.
                if (anchorOffset == 0)
                {
                    continue;
                }
                // Anchor offsets are relative to the array start, not to this record. For example,
                // arrayStart 300 with an entry of 24 reads the anchor at 324.
                anchorOffset = arrayStart + anchorOffset;
                int anchorFormat = table.ReadUInt16(anchorOffset);

                if (anchorFormat == 1)
                {
                    AnchorFormat1 anchor1 = new AnchorFormat1(anchorOffset, table);
                    mark2Anchor[i] = anchor1;
                }
                else if (anchorFormat == 2)
                {
                    AnchorFormat2 anchor2 = new AnchorFormat2(anchorOffset, table);
                    mark2Anchor[i] = anchor2;
                }
                else
                {
                    // Any format value other than 1 or 2 is built as AnchorFormat3.
                    AnchorFormat3 anchor3 = new AnchorFormat3(anchorOffset, table);
                    mark2Anchor[i] = anchor3;
                }
            }
        }

        internal IGlyphPoint[] Mark2Anchor
        {
            get { return mark2Anchor; }
        }

        IGlyphPoint[] mark2Anchor;
    }
}
