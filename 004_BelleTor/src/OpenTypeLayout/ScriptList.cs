using Fonts;

namespace OpenTypeLayout
{
    /// <summary>
    /// The script list of a GSUB or GPOS table: one record a script tag, each with its script
    /// table (default and per-language language systems), read at construction.
    /// </summary>
    internal class ScriptList
    {
        internal ScriptList(int offset, LayoutTable table)
        {
            int count = table.ReadUInt16(offset);
            scriptRecords = new ScriptRecord[count];
            for (int i = 0; i < count; i++)
            {
                scriptRecords[i] = new ScriptRecord(offset + 2 + i * 6, offset, table);
            }
        }

        internal ScriptRecord[] ScriptRecords
        {
            get { return scriptRecords; }
        }

        ScriptRecord[] scriptRecords;
    }

    internal class ScriptRecord
    {
        internal ScriptRecord(int offset, int baseOffset, LayoutTable table)
        {
            tag = ((char)table.ReadByte(offset)).ToString() + ((char)table.ReadByte(offset + 1)).ToString() +
                  ((char)table.ReadByte(offset + 2)).ToString() + ((char)table.ReadByte(offset + 3)).ToString();
            scriptTable = new ScriptTable(baseOffset + table.ReadUInt16(offset + 4), table);
        }

        internal string Tag
        {
            get { return tag; }
        }

        internal ScriptTable ScriptTable
        {
            get { return scriptTable; }
        }

        string tag;
        ScriptTable scriptTable;
    }

    internal class ScriptTable
    {
        internal ScriptTable(int offset, LayoutTable table)
        {
            int defaultOffset = table.ReadUInt16(offset);
            if (defaultOffset != 0)
            {
                defaultLangSysTable = new LangSysTable(offset + defaultOffset, table);
            }
            int count = table.ReadUInt16(offset + 2);
            langSysRecords = new LangSysRecord[count];
            for (int i = 0; i < count; i++)
            {
                langSysRecords[i] = new LangSysRecord(offset + 4 + i * 6, offset, table);
            }
        }

        /// <summary>
        /// The language system used when no language matches; null when the script has none.
        /// </summary>
        internal LangSysTable DefaultLangSysTable
        {
            get { return defaultLangSysTable; }
        }

        internal LangSysRecord[] LangSysRecords
        {
            get { return langSysRecords; }
        }

        LangSysTable defaultLangSysTable;
        LangSysRecord[] langSysRecords;
    }
}
