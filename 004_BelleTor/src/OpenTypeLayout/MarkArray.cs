/*
 * Parses a mark array: a count followed by fixed-size MarkRecord entries. Each entry gets the
 * array start so it can resolve its anchor offset from there.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class MarkArray
    {
        internal MarkArray(int offset, GposTable table)
        {
            int arrayStart = offset;
            int count = table.ReadUInt16(offset);
            offset = offset + 2;

            markRecords = new MarkRecord[count];
            for (int i = 0; i < count; ++i)
            {
                markRecords[i] = new MarkRecord(offset, arrayStart, table);
                // Records are a fixed 4 bytes, so the next one starts 4 bytes further on.
                offset = offset + 4;
            }
        }

        internal MarkRecord[] MarkRecords
        {
            get { return markRecords; }
        }

        MarkRecord[] markRecords;
    }
}
