/*
 * Remembers where a lookup list sits in a layout table and builds its LookupTable objects on the
 * first read of LookupTables, not in the constructor. The list is a count followed by 16-bit
 * offsets, each measured from the list start.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LookupListTable
    {
        internal LookupListTable(ushort offset, LayoutTable table)
        {
            listOffset = offset;
            layoutTable = table;
        }

        /// <summary>
        /// Called only from the LookupTables getter. Each offset is added to listOffset, so an
        /// entry of 10 with the list at 100 gives a lookup at 110.
        /// </summary>
        void LoadLookupTables()
        {
            int offset = listOffset;
            ushort count = (ushort)layoutTable.ReadUInt16(offset);
            offset = offset + 2;
            lookupTables = new LookupTable[count];

            for (int i = 0; i < count; ++i)
            {
                lookupTables[i] = new LookupTable(listOffset + layoutTable.ReadUInt16(offset), layoutTable);
                offset = offset + 2;
            }
        }

        internal LookupTable[] LookupTables
        {
            get
            {
                // Null means not yet loaded. After loading, the array is non-null even when the
                // count is zero, so loading happens once.
                if (lookupTables == null)
                    LoadLookupTables();
                return lookupTables;
            }
        }

        LookupTable[] lookupTables;
        int listOffset;
        LayoutTable layoutTable;
    }
}
