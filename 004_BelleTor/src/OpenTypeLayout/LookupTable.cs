/*
 * Reads a lookup header and turns its subtable offsets into ISubTable objects. It picks
 * substitution or positioning classes by whether the owning table is a GsubTable or a GposTable.
 * Subtables are built lazily the first time SubTables is read, and both apply methods go through
 * that property. TryApplySubTables tries subtables in order against the glyph at the buffer cursor
 * and stops at the first one that covers it and applies; ApplyToGlyphs does the same through
 * ApplyBackward2. Subtable constructors receive this lookup, and the mark-positioning ones add
 * their coverage to usedGlyphs.
 */
using TextShaping;
using Fonts;
using System;

namespace OpenTypeLayout
{
    internal class LookupTable
    {
        internal LookupTable(int offset, LayoutTable table)
        {
            // Saved for LoadSubTables, which re-reads the header later instead of keeping the
            // offsets now.
            tableOffset = offset;
            layoutTable = table;
            lookupType = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;
            lookupFlag = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;
            ushort subCount = (ushort)table.ReadUInt16(offset);
            offset = offset + 2;
            // Skip the subtable offset array, 2 bytes per entry, to reach the word after it. For
            // example, 3 subtables put that word at offset+12.
            offset = offset + (subCount * 2);
            // Read whatever the flag holds. GetEffectiveMarkFilter uses it only when bit 0x10 of
            // lookupFlag is set.
            markFilteringSet = (ushort)table.ReadUInt16(offset);

            // Starts empty. Subtable constructors add their coverage to it while LoadSubTables
            // builds them.
            usedGlyphs = new TextShaping.GlyphSet();
        }

        /// <summary>
        /// Re-reads the count at tableOffset+4 and builds one subtable per offset, each offset
        /// relative to the lookup start. If the layout table is neither a GsubTable nor a
        /// GposTable, the array keeps only null entries.
        /// </summary>
        void LoadSubTables()
        {
            int offset = tableOffset;
            offset = offset + 4;
            ushort subCount = (ushort)layoutTable.ReadUInt16(offset);
            offset = offset + 2;
            subTables = new ISubTable[subCount];

            if (layoutTable is GsubTable)
            {
                GsubTable gsub = (GsubTable)layoutTable;
                for (int i = 0; i < subCount; ++i)
                {
                    // The GSUB factory gets the type already cast to its enum. The GPOS factory
                    // takes the raw number and casts it itself, so its indirection case can
                    // recurse with a type read from the font.
                    subTables[i] = CreateGsubSubTable((GsubLookupType)lookupType, tableOffset + layoutTable.ReadUInt16(offset), gsub);
                    offset = offset + 2;
                }
            }
            else if (layoutTable is GposTable)
            {
                GposTable gpos = (GposTable)layoutTable;
                for (int i = 0; i < subCount; ++i)
                {
                    subTables[i] = CreateGposSubTable(lookupType, tableOffset + layoutTable.ReadUInt16(offset), gpos);
                    offset = offset + 2;
                }
            }
        }

        /// <summary>
        /// Returns true as soon as one subtable's ApplyBackward2 reports success. An empty run
        /// returns false without ever loading the subtables.
        /// </summary>
        internal bool ApplyToGlyphs(GlyphRun run)
        {
            if (run.Glyphs_length > 0)
            {
                for (int i = 0; i < SubTables.Length; ++i)
                {
                    int[] glyphs = new int[run.Glyphs_length];
                    Array.Copy(run.Glyphs, run.GlyphsStartIndex, glyphs, 0, run.Glyphs_length);
                    if (SubTables[i].ApplyBackward2(run))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a positioning type to a subtable class. Where a case has several formats, the
        /// format word at the subtable start also picks the class. An unlisted type returns null,
        /// and so does a format other than 1, 2 or 3 in the three-format cases.
        /// </summary>
        ISubTable CreateGposSubTable(ushort type, int offset, GposTable table)
        {
            ISubTable subTable = null;
            switch ((GposLookupType)type)
            {
                case GposLookupType.Simple:
                    // Format 1 picks the first class; any other value picks the second.
                    ushort simpleFormat = (ushort)table.ReadUInt16(offset);
                    if (simpleFormat == 1)
                        subTable = new SingleAdjustmentFormat1(offset, table, this);
                    else
                        subTable = new SingleAdjustmentFormat2(offset, table, this);
                    break;
                case GposLookupType.Cursive:
                    ushort cursiveFormat = (ushort)table.ReadUInt16(offset);
                    if (cursiveFormat == 1)
                        subTable = new SingleSubstFormat1(offset, table, this);
                    else
                        subTable = new SingleSubstFormat2(offset, table, this);
                    break;
                case GposLookupType.MarkToBase:
                    subTable = new CursivePositioning(offset, table, this);
                    break;
                case GposLookupType.MarkToLigature:
                    subTable = new MarkToBaseSubtable(offset, table, this);
                    break;
                case GposLookupType.MarkToCombining:
                    subTable = new MarkToLigatureSubtable(offset, table, this);
                    break;
                case GposLookupType.ContextPositioning:
                    subTable = new ChainContextSubstitution(offset, table, this);
                    break;
                case GposLookupType.ChainContext:
                    // Formats outside 1 to 3 match no branch and leave subTable null.
                    ushort contextFormat = (ushort)table.ReadUInt16(offset);
                    if (contextFormat == 1)
                        subTable = new ContextPosFormat1Subtable(offset, table, this);
                    else if (contextFormat == 2)
                        subTable = new ContextPosFormat2Subtable(offset, table, this);
                    else if (contextFormat == 3)
                        subTable = new CoverageContextFormat3(offset, table, this);
                    break;
                case GposLookupType.Extension:
                    ushort chainFormat = (ushort)table.ReadUInt16(offset);
                    if (chainFormat == 1)
                        subTable = new ChainRuleSubstitution(offset, table, this);
                    else if (chainFormat == 2)
                        subTable = new ChainClassSubstitution(offset, table, this);
                    else if (chainFormat == 3)
                        subTable = new CoverageChainSubstitution(offset, table, this);
                    break;
                case GposLookupType.ReverseChainingContext:
                    // Indirection case: reads the wrapped type at offset+2 and a 32-bit offset at
                    // offset+4, measured from this subtable, then recurses. For example, a
                    // subtable at 400 holding 0x20 resolves to 432.
                    ushort extensionType = (ushort)table.ReadUInt16(offset + 2);
                    int extensionOffset = table.ReadInt32(offset + 4);
                    subTable = CreateGposSubTable(extensionType, offset + extensionOffset, table);
                    break;
            }

            return subTable;
        }

        internal bool IsReverseLookup()
        {
            return false;
        }

        internal bool IsExtensionLookup()
        {
            // Compares the raw header value with 8, whichever table owns the lookup.
            return lookupType == 8;
        }

        /// <summary>
        /// Puts the lookup flag in the low 16 bits and, when bit 0x10 is set, the mark filtering
        /// set in the bits above. For example, flag 0x0010 with set 3 gives 0x00030010, while flag
        /// 0x0008 returns 0x0008 whatever the set is.
        /// </summary>
        internal int GetEffectiveMarkFilter()
        {
            int flags = (int)lookupFlag;
            if ((flags & 0x10) != 0)
                flags += markFilteringSet << 16;

            return flags;
        }

        /// <summary>
        /// Same dispatch for substitution lookups. The enum value picks the class, and for the two
        /// context cases the format word at offset chooses among three classes. Other formats and
        /// unlisted types give null.
        /// </summary>
        ISubTable CreateGsubSubTable(GsubLookupType type, int offset, GsubTable table)
        {
            ISubTable subTable = null;
            switch (type)
            {
                case GsubLookupType.Simple:
                    // Format 1 picks the first class; any other value picks the second.
                    ushort simpleFormat = (ushort)table.ReadUInt16(offset);
                    if (simpleFormat == 1)
                        subTable = new SingleSubstitutionFormat1(offset, table, this);
                    else
                        subTable = new SingleSubstitutionFormat2(offset, table, this);
                    break;
                case GsubLookupType.MarkToBase:
                    subTable = new MultipleSubstitution(offset, table, this);
                    break;
                case GsubLookupType.Cursive:
                    subTable = new PairAdjustment(offset, table, this);
                    break;
                case GsubLookupType.MarkToLigature:
                    subTable = new LigatureSubstitution(offset, table, this);
                    break;
                case GsubLookupType.ContextPositioning:
                    ushort contextFormat = (ushort)table.ReadUInt16(offset);
                    if (contextFormat == 1)
                        subTable = new SimpleContextFormat1(offset, table, this);
                    else if (contextFormat == 2)
                        subTable = new ClassContextFormat2(offset, table, this);
                    else if (contextFormat == 3)
                        subTable = new ChainCoverageContextFormat3(offset, table, this);
                    break;
                case GsubLookupType.ChainContentPosition:
                    ushort chainFormat = (ushort)table.ReadUInt16(offset);
                    if (chainFormat == 1)
                        subTable = new ContextFormat1Subtable(offset, table, this);
                    else if (chainFormat == 2)
                        subTable = new ChainContextFormat2Subtable(offset, table, this);
                    else if (chainFormat == 3)
                        subTable = new CoverageContextFormat3Subtable(offset, table, this);
                    break;
                case GsubLookupType.Extension:
                    // Reads the wrapped type at offset+2 and a 32-bit offset from this subtable at
                    // offset+4. It recurses so the real subtable is stored in place of the
                    // wrapper.
                    ushort extensionType = (ushort)table.ReadUInt16(offset + 2);
                    int extensionOffset = table.ReadInt32(offset + 4);
                    subTable = CreateGsubSubTable((GsubLookupType)extensionType, offset + extensionOffset, table);
                    break;
                case GsubLookupType.MarkToMark:
                    subTable = new CursivePosition(offset, table, this);
                    break;
            }

            return subTable;
        }

        /// <summary>
        /// Checks each subtable's coverage against the code point at the cursor before calling
        /// Apply2, so Apply2 runs only for subtables that claim that glyph. The first success ends
        /// the loop.
        /// </summary>
        internal bool TryApplySubTables(LookupContext context)
        {
            for (int i = 0; i < SubTables.Length; ++i)
            {
                if (SubTables[i].IsApplicable(context.Shape_context.Buffer.PeekGlyph(0).CodePoint)
                    && SubTables[i].Apply2(context))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first read calls LoadSubTables; later reads return the cached array.
        /// </summary>
        internal ISubTable[] SubTables
        {
            get
            {
                if (subTables == null)
                    LoadSubTables();
                return subTables;
            }
        }

        ushort lookupType;
        ushort lookupFlag;
        ushort markFilteringSet;
        ISubTable[] subTables;
        /// <summary>
        /// Shared with subtable constructors, which add their coverage tables to it.
        /// </summary>
        internal TextShaping.GlyphSet usedGlyphs;
        LayoutTable layoutTable;
        /// <summary>
        /// Start of the lookup table. The subtable count at +4 and every subtable offset are read
        /// relative to it.
        /// </summary>
        int tableOffset;
    }
}
