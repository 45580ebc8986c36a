/*
 * Parses a mark-to-mark anchor array: a count, then that many Mark2Record rows read one after
 * another. Each row holds classCount anchor offsets measured from the array start.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class Mark2Array
    {
        internal Mark2Array(int offset, int classCount, GposTable table)
        {
            int arrayStart = offset;
            int count = table.ReadUInt16(offset);
            offset = offset + 2;
            mark2Records = new Mark2Record[count];

            for (int i = 0; i < count; ++i)
                mark2Records[i] = new Mark2Record(ref offset, arrayStart, classCount, table);
        }

        internal Mark2Record[] Mark2Records
        {
            get { return mark2Records; }
        }

        Mark2Record[] mark2Records;
    }
}
