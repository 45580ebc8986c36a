/*
 * Positions a mark glyph against a base glyph that comes before it. The constructor reads only the
 * mark coverage, which is enough for IsApplicable and usedGlyphs. Base coverage, the mark array
 * and the base anchor matrix are read on the first Apply2 that finds a base for a covered mark.
 * Apply2 walks back from the buffer cursor to a base and takes the base anchor for the mark's
 * class along with the mark's own anchor. It writes their difference as the mark's offset, records
 * the attachment and advances the buffer.
 */
using TextShaping;
using Fonts;
using System;

namespace OpenTypeLayout
{
    internal class MarkToBaseSubtable : ISubTable
    {
        internal MarkToBaseSubtable(int offset, GposTable table, LookupTable lookup)
        {
            gposTable = table;
            subtableStart = offset;

            // Loaded first because usedGlyphs and coveredGlyphs are both filled from it just
            // below.
            LoadMarkCoverage();

            coveredGlyphs = new TextShaping.GlyphSet();
            // With no coverage, nothing is added to either glyph set.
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
                // The mark coverage offset is the word at +2, measured from the subtable start.
                int coverageOffset = subtableStart + gposTable.ReadUInt16(offset);
                markCoverage = LookupSubtableFactory.CreateCoverage(coverageOffset, gposTable);
            }
        }

        /// <summary>
        /// Reads the fields after mark coverage, each offset relative to the subtable start: base
        /// coverage at +4, class count at +6, mark array at +8 and base array at +10. If any of the
        /// three objects is null, all three are rebuilt.
        /// </summary>
        void LoadTables()
        {
            if (baseCoverage == null || markArray == null || baseArray == null)
            {
                int offset = subtableStart;
                offset = offset + 4;
                int baseCoverageOffset = subtableStart + gposTable.ReadUInt16(offset);
                offset = offset + 2;
                markClassCount = gposTable.ReadUInt16(offset);
                offset = offset + 2;
                int markArrayOffset = subtableStart + gposTable.ReadUInt16(offset);
                offset = offset + 2;
                int baseArrayOffset = subtableStart + gposTable.ReadUInt16(offset);

                baseCoverage = LookupSubtableFactory.CreateCoverage(baseCoverageOffset, gposTable);
                markArray = new MarkArray(markArrayOffset, gposTable);
                // The class count sizes each base record's anchor row, which Apply2 indexes by
                // mark class.
                baseArray = new AnchorMatrix(baseArrayOffset, markClassCount, gposTable);

            }
        }

        bool ISubTable.ApplyBackward2(GlyphRun run)
        {
            // Always false, so ApplyToGlyphs goes on to the next subtable.
            return false;
        }

        int ISubTable.SubTableSubFormat
        {
            get { return 1; }
        }

        bool ISubTable.Apply2(LookupContext context)
        {
            int glyphCodePoint = context.Shape_context.Buffer.PeekGlyph(0).CodePoint;

            int mark1Cov = markCoverage.GetCoverageIndex(glyphCodePoint);
            // Only a covered mark that is not the first glyph in the buffer can attach, since
            // index 0 has nothing before it. mark1Cov also indexes the mark array later on.
            if (mark1Cov > -1 && context.Shape_context.Buffer.Idx != 0)
            {
                // Look backwards for a good base glyph.
                ContextMatcher backW = context.ForwardSet;
                // The context's shared matcher is reset to the cursor before this walk, and
                // AddAtEnd is set as its lookup flag.
                backW.Reset(context.Shape_context.Buffer.Idx, 1, false);
                backW.SetLookupFlag(ClassFlags.AddAtEnd);

                // Get the nearest base.
                while (true)
                {
                    // No earlier glyph passes the matcher, so the mark is left unpositioned.
                    if (!backW.PreviousMatch())
                        return false;
                    // The matcher rolls back and searches again when several things hold: the
                    // candidate has flag 64 and a non-zero component, and the glyph before it
                    // lacks flag 8, shares the candidate's ligature id and has a component number
                    // one lower. Otherwise the loop stops, and backW.Position marks the base.
                    if (GlyphInfoHelper.HasGlyphFlag64(context.Shape_context.Buffer.Info[backW.Position])
                        && GlyphInfoHelper.GetLigatureComponent(context.Shape_context.Buffer.Info[backW.Position]) != 0
                        && backW.Position != 0
                        && !GlyphInfoHelper.HasGlyphFlag8(context.Shape_context.Buffer.Info[backW.Position - 1])
                        && GlyphInfoHelper.GetLigatureId(context.Shape_context.Buffer.Info[backW.Position])
                            == GlyphInfoHelper.GetLigatureId(context.Shape_context.Buffer.Info[backW.Position - 1])
                        && GlyphInfoHelper.GetLigatureComponent(context.Shape_context.Buffer.Info[backW.Position])
                            == GlyphInfoHelper.GetLigatureComponent(context.Shape_context.Buffer.Info[backW.Position - 1]) + 1)
                    {
                        backW.Rollback();
                    }
                    else
                        break;
                }

                // we found the base.
                LoadTables();

                // backW.Position now indexes the chosen base in Buffer.Info.
                int baseGlyphCodePoint = context.Shape_context.Buffer.Info[backW.Position].CodePoint; ;
                int baseCov = baseCoverage.GetCoverageIndex(baseGlyphCodePoint);

                // Keeps both coverage indices inside the parsed arrays. A base outside base
                // coverage returns false without moving the buffer.
                if (baseCov > -1 && baseCov < baseArray.BaseRecords.Length && mark1Cov < markArray.MarkRecords.Length)
                {
                    int markClassIndex = markArray.MarkRecords[mark1Cov].ClassIndex;
                    // A class index outside 0 to markClassCount-1 would fall outside the anchor
                    // row, so the mark is left unpositioned.
                    if (markClassIndex < 0 || markClassIndex >= markClassCount)
                        return false;

                    IGlyphPoint baseAnchor = baseArray.BaseRecords[baseCov].BaseAnchors[markClassIndex];
                    // A null entry means this base has no anchor for the mark's class.
                    if (baseAnchor == null)
                        return false;
                    IGlyphPoint markAnchor = markArray.MarkRecords[mark1Cov].MarkAnchor;

                    // Moves the mark so its anchor lands on the base anchor. For example, base
                    // anchor (500, 700) and mark anchor (100, 0) give offsets (400, 700).
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].x_offset = baseAnchor.XCoordinate - markAnchor.XCoordinate;
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].y_offset = baseAnchor.YCoordinate - markAnchor.YCoordinate;

                    // Indicate that a mark attachment exists here
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].Attach_type = 1; // mark attachments will start at 1
                    // Stores the distance back to the base. For example, a base at index 3 and a
                    // mark at 5 give -2.
                    context.Shape_context.Buffer.Info[context.Shape_context.Buffer.Idx].Attach_chain = backW.Position - context.Shape_context.Buffer.Idx;  // This is a negative value
                    context.Shape_context.Buffer.Scratch_flags |= BufferFlags.HasGposAttachment;

                    //Indicate that we positioned this glyph
                    context.Shape_context.Buffer.CopyAndAdvance();
                    return true;
                }
            }

            return false;
        }

        ICoverageTable markCoverage; // mark1CoverageTableOffset;
        ICoverageTable baseCoverage;  // baseCoverageTableOffset;
        int markClassCount; //markClassCount;
        MarkArray markArray; // markArrayTableOffset;
        AnchorMatrix baseArray; // baseArrayTableOffset;
        GposTable gposTable; // GPOSinput;
        int subtableStart; // beginOfSubtable;
        /// <summary>
        /// Filled once from mark coverage in the constructor and read only by IsApplicable.
        /// </summary>
        TextShaping.GlyphSet coveredGlyphs;
    }
}
