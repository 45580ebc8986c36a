/*
 * Applies GSUB ligature substitution: the coverage index of the current glyph selects a ligature
 * set, and each ligature's components are compared with the following glyphs gathered by
 * MatchSequence. Coverage is parsed in the constructor and copied into a glyph set for
 * IsApplicable; ligature sets are parsed on first use. On a match, ApplyLigature merges the range,
 * replaces the first glyph with the ligature glyph, steps past the other components and renumbers
 * ligature ids and components. ApplyBackward2 only tests whether a run spells a ligature, changing
 * nothing.
 */
using TextShaping;
using Fonts;
using System;

namespace OpenTypeLayout
{
    internal class LigatureSubstitution : ISubTable
    {
        internal LigatureSubstitution(int offset, GsubTable table, LookupTable lookup)
        {
            gsubTable = table;
            subtableStart = offset;
            // The set count sits four bytes in, after the format word and the coverage offset;
            // both apply methods use it to bound coverage indexes.
            ligatureSetCount = (ushort)table.ReadUInt16(subtableStart + 4);
            LoadCoverage();

            coveredGlyphs = new TextShaping.GlyphSet();
            if (coverage != null)
            {
                lookup.usedGlyphs.Add(coverage);
                coveredGlyphs.Add(coverage);
            }

            // Scratch array for up to 64 matched positions, reused by every call; MatchSequence
            // writes into it.
            matchIndices = new int[64];
        }

        bool ISubTable.IsApplicable(int codePoint)
        {
            return coveredGlyphs.Contains(codePoint);
        }

        void LoadCoverage()
        {
            if (coverage == null)
            {
                int coverageOffset = subtableStart + gsubTable.ReadUInt16(subtableStart + 2);
                coverage = LookupSubtableFactory.CreateCoverage(coverageOffset, gsubTable);
            }
        }

        /// <summary>
        /// Set offsets start six bytes in and are relative to the subtable start; all sets are
        /// built on the first call and cached.
        /// </summary>
        void LoadLigatureSets()
        {
            if (ligatureSets == null)
            {
                int offset = subtableStart + 6;
                ligatureSets = new LigatureSet[ligatureSetCount];

                for (int i = 0; i < ligatureSetCount; ++i)
                {
                    int setOffset = subtableStart + gsubTable.ReadUInt16(offset);
                    offset = offset + 2;
                    ligatureSets[i] = new LigatureSet(setOffset, gsubTable);
                }
            }
        }

        /// <summary>
        /// Matches a whole run rather than the buffer. The run's first glyph picks the ligature
        /// set, and a ligature matches when the run has exactly one more glyph than its component
        /// list and every later glyph equals the component at one index lower. For example, the run
        /// f, f, i matches a ligature in f's set whose components are f, i.
        /// </summary>
        bool ISubTable.ApplyBackward2(GlyphRun run)
        {
            if (coverage != null)
            {
                if (run.Glyphs != null)
                {
                    int coverageIndex = coverage.GetCoverageIndex(run.Glyphs[0]);
                    if (coverageIndex > -1 && coverageIndex < ligatureSetCount)
                    {
                        LoadLigatureSets();

                        for (int i = 0; i < ligatureSets[coverageIndex].Ligatures.Length; ++i)
                        {
                            Ligature ligature = ligatureSets[coverageIndex].Ligatures[i];
                            if (run.Glyphs_length - 1 == ligature.Component.Length)
                            {
                                bool matched = true;
                                for (int j = 1; j < run.Glyphs_length; ++j)
                                {
                                    if (run.Glyphs[j] != ligature.Component[j - 1])
                                    {
                                        matched = false;
                                        break;
                                    }
                                }

                                if (matched)
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        int ISubTable.SubTableSubFormat
        {
            get { return 1; }
        }

        bool ISubTable.Apply2(LookupContext context)
        {
            TextShaping.GlyphBuffer buff = context.Shape_context.Buffer;
            int startIndex = buff.Idx;

            int coverageIndex = coverage.GetCoverageIndex(buff.PeekGlyph(0).CodePoint);
            if (coverageIndex > -1 && coverageIndex < ligatureSetCount)
            {
                LoadLigatureSets();
                LigatureSet ligatureSet = ligatureSets[coverageIndex];
                for (int i = 0; i < ligatureSet.Ligatures.Length; ++i)
                {
                    Ligature ligature = ligatureSet.Ligatures[i];

                    // Components must fit after the start: a ligature with two components at index
                    // 8 needs a buffer longer than 10 glyphs.
                    if ((ligature.Component.Length + startIndex) < buff.Len)
                    {
                        int compLen = ligature.Component.Length + 1;
                        int idxToLastGlyph = 0;

                        // attempt to get compLen unmasked glyphs. 
                        if (CoverageContextFormat3Subtable.MatchSequence(context, compLen, buff, out idxToLastGlyph, ref matchIndices))
                        {
                            bool matched = false;
                            for (int j = 0; j < ligature.Component.Length; ++j)
                            {
                                int glyphIndex = matchIndices[j + 1];
                                // Components are compared at the positions MatchSequence recorded,
                                // hence matchIndices[j + 1] rather than startIndex + 1 + j.
                                if (buff.Info[glyphIndex].CodePoint == ligature.Component[j])
                                    matched = true;
                                else
                                {
                                    matched = false;
                                    break;
                                }
                            }

                            // A ligature with no components matches on the first glyph alone,
                            // because the comparison loop never runs and matched stays false.
                            if (matched || ligature.Component.Length == 0)
                            {
                                // Good - we found a ligature.  Set the first glyph idx
                                // to the ligature glyph and assign component values to
                                // all of the other components.
                                int compCount = ligature.Component.Length + 1;

                                // compCount is passed twice: once as the number of matched
                                // positions to walk, and once as the component count recorded on
                                // the ligature.
                                return ApplyLigature(context, compCount, matchIndices, idxToLastGlyph,
                                    ligature.LigGlyph, compCount);
                            }
                        }
                    }
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// matchPositions holds buffer indexes of the components from first to last; the buffer
        /// range from Idx to Idx plus idxToLast is merged before anything changes.
        /// </summary>
        static bool ApplyLigature(LookupContext context, int matchCount, int[] matchPositions, int idxToLast, int ligGlyph, int comCount)
        {
            TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
            buffer.MergeOutputRange(buffer.Idx, buffer.Idx + idxToLast);
            // The result is a mark only if the first glyph has flag 2 and all the others have flag
            // 8. It is a base only if all matched glyphs have flag 8; otherwise it is a ligature.
            bool isMark = GlyphInfoHelper.HasGlyphFlag2(buffer.Info[matchPositions[0]]);
            bool isBaseChar = GlyphInfoHelper.HasGlyphFlag8(buffer.Info[matchPositions[0]]);
            int k;
            for (k = 1; k < matchCount; ++k)
            {
                if (!GlyphInfoHelper.HasGlyphFlag8(buffer.Info[matchPositions[k]]))
                {
                    isBaseChar = false;
                    isMark = false;
                    break;
                }
            }

            bool isLigature = !isBaseChar && !isMark;
            // Only a ligature gets a new serial from GetNextSerial and lastLigID 4; marks and
            // bases pass 0 to ReplaceWithLigature.
            int lastLigID = isLigature ? 4 : 0;
            int comCount1 = 0;
            if (isLigature)
            {
                comCount1 = GlyphInfoHelper.GetNextSerial(buffer);
            }

            // logClass and num2 hold the ligature id and component count of the glyph being
            // absorbed, and size adds up component counts so that attached marks can be renumbered
            // into the new ligature.
            int logClass = GlyphInfoHelper.GetLigatureId(buffer.PeekGlyph(0));
            int num2 = GlyphInfoHelper.GetLigatureComponentOrOne(buffer.PeekGlyph(0));
            int size = num2;

            // Set the base glyph with the Ligature Attachment
            if (isLigature)
            {
                GlyphInfoHelper.SetLigatureProps(buffer.PeekGlyph(0), comCount1, comCount);
                if (GlyphInfoHelper.GetUnicodeType(buffer.PeekGlyph(0)) == GeneralCategory.NULL)
                    GlyphInfoHelper.SetUnicodeType(buffer.PeekGlyph(0), GeneralCategory.LIGATURE);
            }

            context.ReplaceWithLigature(ligGlyph, lastLigID);

            for (int key = 1; key < matchCount; ++key)
            {
                // Set the ligature attachment record to correspond to the mark glyphs
                // with those mark feates
                if (isLigature)
                {
                    int comNumber = GlyphInfoHelper.GetLigatureComponent(buffer.PeekGlyph(0));
                    if (comNumber == 0)
                        comNumber = num2;
                    // A mark keeps its component slot, offset by the components absorbed before
                    // its glyph: with size 3 after a 2-component glyph (num2 2), a mark on
                    // component 1 becomes 3 - 2 + 1 = 2; a component of 0 counts as the last one.
                    int num2New = size - num2 + Math.Min(comNumber, num2);
                    GlyphInfoHelper.SetLigatureIdAndComponent(buffer.PeekGlyph(0), comCount1, num2New);
                }

                // Glyphs between matched components are copied to the output; in a ligature they
                // are first renumbered into it the same way as marks.
                while (buffer.Idx < matchPositions[key])
                {
                    if (isLigature)
                    {
                        int complNum = GlyphInfoHelper.GetLigatureComponent(buffer.Info[buffer.Idx]);
                        if (complNum == 0)
                            complNum = num2;
                        int sizeNew = size - num2
                            + Math.Min(complNum, num2);
                        GlyphInfoHelper.SetLigatureIdAndComponent(buffer.Info[buffer.Idx], comCount1, sizeNew);
                    }

                    buffer.CopyAndAdvance();
                }

                // Recording the absorbed component's ligature id and count before stepping over it
                // lets the final loop renumber marks that were attached to it.
                logClass = GlyphInfoHelper.GetLigatureId(buffer.PeekGlyph(0));
                num2 = GlyphInfoHelper.GetLigatureComponentOrOne(buffer.PeekGlyph(0));
                size += num2;

                // Now we are pointing at the mark record (skipping ignored glyphs)
                buffer.Idx = buffer.Idx + 1;
            }

            // Re-assign ligature component data of left-over marks
            if (!isMark && logClass != 0)
            {
                // Renumbering stops at the first glyph whose ligature id differs from the last
                // absorbed one, or whose component number is 0.
                for (int i = buffer.Idx; i < buffer.Len; ++i)
                {
                    if (logClass != GlyphInfoHelper.GetLigatureId(buffer.Info[i]))
                        break;

                    int compNum1 = GlyphInfoHelper.GetLigatureComponent(buffer.Info[i]);
                    if (compNum1 == 0)
                        break;

                    int size2 = size - num2 + Math.Min(compNum1, num2);
                    GlyphInfoHelper.SetLigatureIdAndComponent(buffer.Info[i], comCount1, size2);
                }
            }

            return true;
        }

        ICoverageTable coverage;
        LigatureSet[] ligatureSets;
        int subtableStart;
        GsubTable gsubTable;
        ushort ligatureSetCount;
        TextShaping.GlyphSet coveredGlyphs;
        int[] matchIndices;
    }
}
