/*
 * Positions a mark on one component of the nearest earlier glyph, which must be in ligature
 * coverage. As with mark-to-base, the constructor reads only mark coverage. Ligature coverage,
 * class count, mark array and ligature array are read on the first Apply2 that meets a covered
 * mark. Apply2 chooses the component from the ligature id and component number packed in LigProps
 * and takes that component's anchor for the mark's class. It then writes the anchor difference as
 * the mark's offset and advances the buffer.
 */
using TextShaping;
using Fonts;
using System;

namespace OpenTypeLayout
{
    internal class MarkToLigatureSubtable : ISubTable
    {
        internal MarkToLigatureSubtable(int offset, GposTable table, LookupTable lookup)
        {
            gposTable = table;
            subtableStart = offset;
            LoadMarkCoverage();
            coveredGlyphs = new TextShaping.GlyphSet();
            if (markCoverage != null)
            {
                lookup.usedGlyphs.Add(markCoverage);
                coveredGlyphs.Add(markCoverage);
            }
        }

        bool ISubTable.IsApplicable(int locodePointKey)
        {
            return coveredGlyphs.Contains(locodePointKey);
        }

        void LoadMarkCoverage()
        {
            if (markCoverage == null)
            {
                int offset = subtableStart;
                offset = offset + 2;
                // The offset at +2 is relative; it is added to subtableStart when the coverage is
                // built.
                int coverageOffset = gposTable.ReadUInt16(offset);
                markCoverage = LookupSubtableFactory.CreateCoverage(subtableStart + coverageOffset, gposTable);
            }
        }

        /// <summary>
        /// Reads the fields after mark coverage, all relative to the subtable start: ligature
        /// coverage at +4, class count at +6, mark array at +8 and ligature array at +10. A null in
        /// any of the three rebuilds all of them.
        /// </summary>
        void LoadTables()
        {
            if (ligatureCoverage == null || markArray == null || ligatureArray == null)
            {
                int offset = subtableStart;
                offset = offset + 4;
                int locidx0 = gposTable.ReadUInt16(offset);
                offset = offset + 2;
                ligatureCoverage = LookupSubtableFactory.CreateCoverage(subtableStart + locidx0, gposTable);
                markClassCount = (ushort)gposTable.ReadUInt16(offset);
                offset = offset + 2;
                int locidx1 = gposTable.ReadUInt16(offset);
                offset = offset + 2;
                markArray = new MarkArray(subtableStart + locidx1, gposTable);
                int locidx2 = gposTable.ReadUInt16(offset);

                // markClassCount is passed so that every component row holds one anchor slot per
                // mark class.
                ligatureArray = new LigatureArray(subtableStart + locidx2, gposTable, markClassCount);
            }
        }

        bool ISubTable.ApplyBackward2(GlyphRun run)
        {
            return false;
        }

        int ISubTable.SubTableSubFormat
        {
            get { return 2; }
        }

        bool ISubTable.Apply2(LookupContext context)
        {
            // baseCodePoint is the code point at the cursor, and it is checked against mark
            // coverage.
            int baseCodePoint = context.Shape_context.Buffer.PeekGlyph(0).CodePoint;

            int mark1Cov = markCoverage.GetCoverageIndex(baseCodePoint);
            if (mark1Cov > -1 && context.Shape_context.Buffer.Idx != 0)
            {
                // Here the tables load before the backward search, whereas mark-to-base loads them
                // only after finding its base.
                LoadTables();

                // Look backwards for a good base glyph.
                ContextMatcher backW = context.ForwardSet;
                backW.Reset(context.Shape_context.Buffer.Idx, 1, false);
                backW.SetLookupFlag(ClassFlags.AddAtEnd);

                // Get the nearest base.
                if (!backW.PreviousMatch())
                    return false;

                // Only the nearest glyph the matcher accepts is tried. If it is not in ligature
                // coverage, the mark stays unpositioned.
                int glyphAtPos = backW.Position;
                int ligGlyphCodePoint = context.Shape_context.Buffer.Info[glyphAtPos].CodePoint;
                int ligCov = ligatureCoverage.GetCoverageIndex(ligGlyphCodePoint);

                // Got the ligature. Now look for a mark
                if (ligCov > -1 && ligCov < ligatureArray.LigatureAttachments.Length && mark1Cov < markArray.MarkRecords.Length)
                {
                    int lastComp = 0;

                    int ligComponentCount = ligatureArray.LigatureAttachments[ligCov].ComponentRecords.Length;
                    // A ligature with no component records has no anchor to attach to.
                    if (ligComponentCount == 0)
                        return false;
                    int ligID = GetLigatureId(context.Shape_context.Buffer.Info[glyphAtPos]);
                    int markID = GetLigatureId(context.Shape_context.Buffer.PeekGlyph(0));
                    int markComp = GetComponentIndex(context.Shape_context.Buffer.PeekGlyph(0));

                    // A mark from the same ligature with a non-zero component number attaches to
                    // that component, clamped to the component count; any other mark goes on the
                    // last component. With three components, a matching mark with component 2 uses
                    // index 1, one with component 5 uses index 2, and a mark from another ligature
                    // also uses index 2.
                    if (ligID == markID && markComp > 0)
                        lastComp = Math.Min(ligComponentCount, GetComponentIndex(context.Shape_context.Buffer.PeekGlyph(0))) - 1;
                    else
                        lastComp = ligComponentCount - 1;

                    int markClassIndex = markArray.MarkRecords[mark1Cov].ClassIndex;
                    // A class index outside 0 to markClassCount-1 would fall outside the
                    // component's anchor row.
                    if (markClassIndex < 0 || markClassIndex >= markClassCount)
                        return false;

                    IGlyphPoint ligAnchor =
                        ligatureArray.LigatureAttachments[ligCov].ComponentRecords[lastComp].LigatureAnchors[markClassIndex];
                    // A null entry means this component has no anchor for the mark's class.
                    if (ligAnchor == null)
                        return false;
                    IGlyphPoint markAnchor = markArray.MarkRecords[mark1Cov].MarkAnchor;

                    // Moves the mark so its anchor meets the component anchor, using the same
                    // subtraction as mark-to-base.
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].x_offset = ligAnchor.XCoordinate - markAnchor.XCoordinate;
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].y_offset = ligAnchor.YCoordinate - markAnchor.YCoordinate;

                    // Indicate that a mark attachment exists here
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].Attach_type = 1;
                    // Negative distance back to the ligature, which comes before the mark.
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].Attach_chain = glyphAtPos - context.Shape_context.Buffer.Idx;
                    context.Shape_context.Buffer.Scratch_flags |= BufferFlags.HasGposAttachment;

                    //Indicate that we positioned this glyph
                    context.Shape_context.Buffer.CopyAndAdvance();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the low four bits of LigProps, or 0 when bit 0x10 is set. For example, 0x43
        /// gives 3 and 0x53 gives 0.
        /// </summary>
        static int GetComponentIndex(GlyphInfo info)
        {
            if (IsMarked(info))
                return 0;

            return info.LigProps & 0xF;
        }

        static bool IsMarked(GlyphInfo info)
        {
            const byte markedFlag = 0x10;
            return ((info.LigProps & markedFlag) != 0);  // Marked
        }

        /// <summary>
        /// The id is everything above bit 4. For example, LigProps 0x43 gives id 2.
        /// </summary>
        static int GetLigatureId(GlyphInfo info)
        {
            return info.LigProps >> 5;
        }

        ICoverageTable markCoverage; // mark1CoverageTableOffset;
        ICoverageTable ligatureCoverage; // ligatureCoverageTableOffset;
        ushort markClassCount; // markClassCount;
        MarkArray markArray; // markArrayTableOffset;
        LigatureArray ligatureArray; // ligatureArrayTableOffset;
        GposTable gposTable; // GPOSinput;
        int subtableStart; // beginOfSubtable;
        /// <summary>
        /// Filled once from mark coverage in the constructor and read only by IsApplicable.
        /// </summary>
        TextShaping.GlyphSet coveredGlyphs;
    }
}
