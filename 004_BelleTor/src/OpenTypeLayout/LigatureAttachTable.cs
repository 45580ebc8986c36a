/*
 * Reads one ligature's component records: a count, then one record per component holding
 * classCount anchor offsets, so the cursor advances 2 × classCount bytes per record. Anchor
 * offsets are resolved against this table's start, kept in tableStart.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LigatureAttachTable
    {
        internal LigatureAttachTable(int offset, GposTable table, ushort classCount)
        {
            int tableStart = offset;
            int count = table.ReadUInt16(offset);
            offset = offset + 2;
            componentRecords = new ComponentRecord[count];
            for (int i = 0; i < count; ++i)
            {
                componentRecords[i] = new ComponentRecord(offset, table, classCount, tableStart);
                offset += 2 * classCount;
            }
        }

        internal ComponentRecord[] ComponentRecords
        {
            get { return componentRecords; }
        }

        ComponentRecord[] componentRecords;
    }
}
