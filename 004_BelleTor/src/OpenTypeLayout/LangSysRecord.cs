/*
 * Reads one language-system record, four tag bytes followed by a 16-bit offset. It then builds the
 * LangSysTable that the offset points to while the record itself is being constructed.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LangSysRecord
    {
        internal LangSysRecord(int offset, int baseOffset, LayoutTable table)
        {
            string tag = ((char)table.ReadByte(offset++)).ToString() + ((char)table.ReadByte(offset++)).ToString() +
                                ((char)table.ReadByte(offset++)).ToString() + ((char)table.ReadByte(offset++)).ToString();

            // After the four offset++ reads, offset sits just past the tag, so this reads the
            // record's 16-bit offset, which is relative to baseOffset rather than to the record.
            int langSysOffset = baseOffset + table.ReadUInt16(offset);
            langSysTable = new LangSysTable(langSysOffset, table);
        }

        internal LangSysTable LangSysTable
        {
            get { return langSysTable; }
        }

        LangSysTable langSysTable;
    }
}
