/*
 * Matches a coverage-based context rule in which each backtrack, input and lookahead position has
 * its own coverage table, then applies the rule's nested lookups. The constructor reads the four
 * counts and the input coverages, whose first entry feeds usedGlyphs and IsApplicable. Backtrack
 * coverages, lookahead coverages and lookup records load on first use. The static MatchSequence
 * and ApplyLookups also serve as the matching and application steps for other context subtables,
 * each of which passes its own matchPositions array.
 */
using System;

namespace OpenTypeLayout
{
  internal class CoverageContextFormat3Subtable : ISubTable
  {
    private ICoverageTable[] backtrackCoverages;
    private ICoverageTable[] inputCoverages;
    private ICoverageTable[] lookaheadCoverages;
    private SubstLookupRecord[] lookupRecords;
    private int[] matchPositions;
    private int offset;
    private Fonts.GsubTable table;
    private int backtrackCount;
    private int inputCount;
    private int lookaheadCount;
    private int lookupCount;
    private TextShaping.GlyphSet glyphSet;

    internal CoverageContextFormat3Subtable(int offset, Fonts.GsubTable table, LookupTable lookup)
    {
      this.table = table;
      this.offset = offset;
      // After the 2-byte format field, each count is followed by its array of 2-byte offsets, so
      // each later count lies past the earlier arrays. Example: 1 backtrack and 2 inputs put
      // inputCount at offset + 6, the input offsets at +8 and +10, and lookaheadCount at +12.
      backtrackCount = (ushort) table.ReadUInt16(offset + 2);
      inputCount = (ushort) table.ReadUInt16(offset + 2 + backtrackCount * 2 + 2);
      lookaheadCount = (ushort) table.ReadUInt16(offset + 2 + backtrackCount * 2 + 2 + inputCount * 2 + 2);
      lookupCount = (ushort) table.ReadUInt16(offset + 2 + backtrackCount * 2 + 2 + inputCount * 2 + 2 + lookaheadCount * 2 + 2);
      LoadInputCoverages();
      glyphSet = new TextShaping.GlyphSet();
      if (inputCoverages[0] != null)
      {
        lookup.usedGlyphs.Add(inputCoverages[0]);
        glyphSet.Add(inputCoverages[0]);
      }
      matchPositions = new int[64];
    }

    bool ISubTable.IsApplicable(int glyph)
    {
      return glyphSet.Contains(glyph);
    }

    private void LoadBacktrackCoverages()
    {
      if (backtrackCoverages != null)
        return;
      int index1 = offset + 2;
      int index2 = index1 + 2;
      backtrackCoverages = new ICoverageTable[backtrackCount];
      for (int index3 = 0; index3 < backtrackCount; ++index3)
      {
        int index4 = offset + table.ReadUInt16(index2);
        index2 += 2;
        backtrackCoverages[index3] = LookupSubtableFactory.CreateCoverage(index4, table);
      }
    }

    private void LoadInputCoverages()
    {
      if (inputCoverages != null)
        return;
      int index1 = offset + 2 + backtrackCount * 2 + 2;
      int index2 = index1 + 2;
      inputCoverages = new ICoverageTable[inputCount];
      for (int index3 = 0; index3 < inputCount; ++index3)
      {
        int index4 = offset + table.ReadUInt16(index2);
        index2 += 2;
        inputCoverages[index3] = LookupSubtableFactory.CreateCoverage(index4, table);
      }
    }

    private void LoadLookaheadCoverages()
    {
      if (lookaheadCoverages != null)
        return;
      int index1 = offset + 2 + backtrackCount * 2 + 2 + inputCount * 2 + 2;
      int index2 = index1 + 2;
      lookaheadCoverages = new ICoverageTable[lookaheadCount];
      for (int index3 = 0; index3 < lookaheadCount; ++index3)
      {
        int index4 = offset + table.ReadUInt16(index2);
        index2 += 2;
        lookaheadCoverages[index3] = LookupSubtableFactory.CreateCoverage(index4, table);
      }
    }

    private void LoadLookupRecords()
    {
      if (lookupRecords != null)
        return;
      int index = offset + 2 + backtrackCount * 2 + 2 + inputCount * 2 + 2 + lookaheadCount * 2 + 2;
      int index1 = index + 2;
      lookupRecords = new SubstLookupRecord[lookupCount];
      for (int index2 = 0; index2 < lookupCount; ++index2)
      {
        lookupRecords[index2] = new SubstLookupRecord(index1, table);
        index1 += 4;
      }
    }

    bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
    {
      return MatchesRun(run);
    }

    int ISubTable.SubTableSubFormat
    {
      get
      {
        return 3;
      }
    }

    bool ISubTable.Apply2(TextShaping.LookupContext context)
    {
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int position = buffer.Idx;
      // Raw bounds check: backtrackCount glyphs must exist before the current position, and the
      // remaining inputs plus lookaheads after it.
      if (position - backtrackCount < 0 || position + (inputCount - 1) + lookaheadCount >= buffer.Len)
        return false;
      // A single-glyph input needs no sequence matching, so its position is recorded directly and
      // matchLength stays 1.
      int matchLength = 1;
      if (inputCount == 1)
        matchPositions[0] = position;
      else if (!MatchSequence(context, inputCount, buffer, out matchLength, ref matchPositions))
        return false;
      GlyphInfo[] info = buffer.Info;
      for (int index = 0; index < inputCount; ++index)
      {
        if (inputCoverages[index].GetCoverageIndex(info[matchPositions[index]].CodePoint) == -1)
          return false;
      }
      if (backtrackCount > 0)
      {
        if (position <= 0)
          return false;
        LoadBacktrackCoverages();
        // Backtrack glyphs are tested in Out_info rather than Info, stepping back through the
        // reverse matcher from buffer.CurrentPosition(). backtrackCoverages[0] tests the nearest
        // preceding glyph.
        TextShaping.ContextMatcher matcher = context.ReverseSet;
        matcher.Reset(buffer.CurrentPosition(), backtrackCount, false);
        int index = position;
        int backtrackIndex = 0;
        while (index >= 0 && backtrackIndex < backtrackCount)
        {
          if (!matcher.PreviousMatch())
            return false;
          index = matcher.Position;
          if (backtrackCoverages[backtrackIndex].GetCoverageIndex(buffer.Out_info[index].CodePoint) == -1)
            return false;
          ++backtrackIndex;
        }
      }
      if (lookaheadCount > 0)
      {
        if (position >= buffer.Len - 1)
          return false;
        LoadLookaheadCoverages();
        TextShaping.ContextMatcher matcher = context.ReverseSet;
        matcher.Reset(matchPositions[inputCoverages.Length - 1], lookaheadCoverages.Length, false);
        int index1 = matchPositions[inputCoverages.Length - 1];
        int index2 = 0;
        for (; index1 < buffer.Len && index2 < lookaheadCoverages.Length; ++index2)
        {
          if (!matcher.NextMatch())
            return false;
          index1 = matcher.Position;
          if (lookaheadCoverages[index2].GetCoverageIndex(info[index1].CodePoint) == -1)
            return false;
          ++index1;
        }
      }
      if (position + inputCoverages.Length > buffer.Len)
        return false;
      LoadLookupRecords();
      return ApplyLookups(context, inputCount, matchPositions, lookupRecords.Length, lookupRecords, matchLength);
    }

    /// <summary>
    /// Fills matchPositions with count positions starting at buffer.Idx by stepping the ForwardSet
    /// matcher count - 1 times. It sets matchLength to the span from Idx to the last match: Idx 5
    /// with matches at 5, 7 and 8 gives 4. It fails if count exceeds the array, if the matcher runs
    /// out, or if ligature components conflict.
    /// </summary>
    internal static bool MatchSequence(TextShaping.LookupContext context, int count, TextShaping.GlyphBuffer buffer, out int matchLength, ref int[] matchPositions)
    {
      matchLength = 0;
      if (count > matchPositions.Length)
        return false;
      TextShaping.ContextMatcher matcher = context.ForwardSet;
      matcher.Reset(buffer.Idx, count - 1, true);
      int ligatureId = TextShaping.GlyphInfoHelper.GetLigatureId(buffer.PeekGlyph(0));
      int ligatureComponent = TextShaping.GlyphInfoHelper.GetLigatureComponent(buffer.PeekGlyph(0));
      ScriptKind state = ScriptKind.None;
      matchPositions[0] = buffer.Idx;
      for (int index = 1; index < count; ++index)
      {
        if (!matcher.NextMatch())
          return false;
        matchPositions[index] = matcher.Position;
        // These are the newly matched glyph's ligature id and component. If the first glyph is not
        // a ligature component, a later glyph that is a component of a different ligature fails
        // the match.
        int num3 = TextShaping.GlyphInfoHelper.GetLigatureId(buffer.Info[matcher.Position]);
        int num4 = TextShaping.GlyphInfoHelper.GetLigatureComponent(buffer.Info[matcher.Position]);
        // When the first glyph is a ligature component (nonzero id and component), a later glyph
        // with a different id or component triggers a one-time decision kept in state. The output
        // is searched backwards through glyphs that share the first glyph's id, looking for the
        // one with component 0. Matching continues only if that glyph is found and the matcher
        // gives Yes for it.
        if (ligatureId != 0 && ligatureComponent != 0)
        {
          if (ligatureId != num3 || ligatureComponent != num4)
          {
            if (state == ScriptKind.None)
            {
              bool flag = false;
              GlyphInfo[] outInfo = buffer.Out_info;
              int outLength = buffer.Out_len;
              while (outLength != 0 && TextShaping.GlyphInfoHelper.GetLigatureId(outInfo[outLength - 1]) == ligatureId)
              {
                if (TextShaping.GlyphInfoHelper.GetLigatureComponent(outInfo[outLength - 1]) == 0)
                {
                  --outLength;
                  flag = true;
                  break;
                }
                --outLength;
              }
              state = !flag || matcher.GetMatchResult(outInfo[outLength]) != TextShaping.MatchResult.Yes ? ScriptKind.Blocked : ScriptKind.Allowed;
            }
            if (state == ScriptKind.Blocked)
              return false;
          }
        }
        else if (num3 != 0 && num4 != 0 && num3 != ligatureId)
          return false;
      }
      matchLength = matcher.Position - buffer.Idx + 1;
      return true;
    }

    /// <summary>
    /// Runs each lookup record at its sequence position and keeps matchPositions and the span's end
    /// in step as nested lookups add or remove glyphs. It then moves the buffer to that end and
    /// returns true, even if no record applied. Records whose SequenceIndex is not below count are
    /// ignored. A record at index 0 that names the current lookup is skipped, so that lookup does
    /// not re-enter itself at the same glyph.
    /// </summary>
    internal static bool ApplyLookups(TextShaping.LookupContext context, int count, int[] matchPositions, int recordCount, SubstLookupRecord[] records, int matchLength)
    {
      if (count > matchPositions.Length)
        return false;
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int start = buffer.CurrentPosition();
      int end = start + matchLength;
      // Rebases matchPositions by the difference between CurrentPosition() and Idx, so they share
      // coordinates with start, end and MoveTo.
      int delta = start - buffer.Idx;
      for (int index = 0; index < count; ++index)
        matchPositions[index] += delta;
      for (int index = 0; index < recordCount; ++index)
      {
        int sequenceIndex = records[index].SequenceIndex;
        if (sequenceIndex < count && (sequenceIndex != 0 || records[index].LookupListIndex != context.Lookup_index))
        {
          if (!buffer.MoveTo(matchPositions[sequenceIndex]) || buffer.max_ops <= 0)
            break;
          // The sum CurrentPosition() + RemainingCount() is compared before and after the nested
          // lookup. Its change is taken as glyphs added (positive) or removed (negative).
          int before = buffer.CurrentPosition() + buffer.RemainingCount();
          if (context.Shape_context.OutlineData.GsubTable.Lookups.LookupTables[records[index].LookupListIndex].TryApplySubTables(context))
          {
            int change = buffer.CurrentPosition() + buffer.RemainingCount() - before;
            if (change != 0)
            {
              end += change;
              if (end <= matchPositions[sequenceIndex])
              {
                end = matchPositions[sequenceIndex];
                break;
              }
              int next = sequenceIndex + 1;
              if (change > 0)
              {
                // If growth would need more than the 64 slots, no further records run.
                if (change + count > 64)
                  break;
              }
              else
              {
                // Shrinking is clamped so that count does not fall below next. Example: count 4,
                // sequenceIndex 1 and change -3 give max(-3, 2 - 4) = -2; next becomes 4, nothing
                // is copied and count ends at 2.
                change = Math.Max(change, next - count);
                next -= change;
              }
              // Shifts the tail and numbers the new glyphs. Example: count 3, sequenceIndex 1,
              // change +2 and slot 1 at 10: slot 2 moves to slot 4, slots 2 and 3 become 11 and
              // 12, count becomes 5, and slot 4 gains 2.
              Array.Copy(matchPositions, next, matchPositions, next + change, count - next);
              next += change;
              count += change;
              for (int position = sequenceIndex + 1; position < next; ++position)
                matchPositions[position] = matchPositions[position - 1] + 1;
              for (; next < count; ++next)
                matchPositions[next] += change;
            }
          }
        }
      }
      buffer.MoveTo(end);
      return true;
    }

    /// <summary>
    /// Used for reverse application. The run must hold exactly one glyph per input coverage, and
    /// each glyph must be covered; backtrack and lookahead are ignored. No input coverages means no
    /// match.
    /// </summary>
    private bool MatchesRun(TextShaping.GlyphRun run)
    {
      return inputCoverages.Length != 0 && MatchesInputs(run);
    }

    private bool MatchesInputs(TextShaping.GlyphRun run)
    {
      if (inputCoverages.Length != run.Glyphs_length)
        return false;
      for (int index = 0; index < inputCoverages.Length; ++index)
      {
        if (inputCoverages[index].GetCoverageIndex(run.Glyphs[index]) == -1)
          return false;
      }
      return true;
    }
  }
}
