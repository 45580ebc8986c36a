/*
 * Parses a positioning ligature array: a count, then 16-bit offsets to attach tables. Each
 * LigatureAttachTable is built during construction and receives the mark class count it needs.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LigatureArray
    {
        internal LigatureArray(int offset, GposTable table, ushort classCount)
        {
            // Kept because attach offsets are measured from the array start, not from the read
            // position, which keeps moving.
            int arrayStart = offset;
            int count = table.ReadUInt16(offset);
            offset = offset + 2;
            ligatureAttachments = new LigatureAttachTable[count];
            for (int i = 0; i < count; ++i)
            {
                int attachOffset = table.ReadUInt16(offset);
                offset = offset + 2;
                ligatureAttachments[i] = new LigatureAttachTable(arrayStart + attachOffset, table, classCount);
            }
        }

        internal LigatureAttachTable[] LigatureAttachments
        {
            get { return ligatureAttachments; }
        }

        LigatureAttachTable[] ligatureAttachments;
    }
}
