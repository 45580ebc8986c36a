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

        /// <summary>
        /// Finds the first of the candidate script tags (packed big-endian, 0 for an unused slot)
        /// that the table lists and returns true with its tag and record index. Otherwise the
        /// default script (DFLT, dflt, then latn) is chosen when present, and false is returned;
        /// without any, the index is 0xFFFF.
        /// </summary>
        internal bool SelectScript(uint[] tags, ref TextShaping.ScriptTag chosen, ref int index)
        {
            for (int i = 0; i < tags.Length; i++)
            {
                if (tags[i] != 0 && FindScript(tags[i], out index))
                {
                    chosen = (TextShaping.ScriptTag)tags[i];
                    return true;
                }
            }
            foreach (string fallback in new[] { "DFLT", "dflt", "latn" })
            {
                uint tag = PackTag(fallback);
                if (FindScript(tag, out index))
                {
                    chosen = (TextShaping.ScriptTag)tag;
                    return false;
                }
            }
            index = 0xFFFF;
            return false;
        }

        private bool FindScript(uint tag, out int index)
        {
            for (int i = 0; i < scriptRecords.Length; i++)
            {
                if (PackTag(scriptRecords[i].Tag) == tag)
                {
                    index = i;
                    return true;
                }
            }
            index = 0xFFFF;
            return false;
        }

        private static uint PackTag(string tag)
        {
            return ((uint)tag[0] << 24) | ((uint)tag[1] << 16) | ((uint)tag[2] << 8) | tag[3];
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
