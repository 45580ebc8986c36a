/*
 * Matches glyph-based context rules at the current glyph. The coverage index of that glyph selects
 * a rule set, and each rule's backtrack, input and lookahead glyph values are compared with the
 * buffer. Then CoverageContextFormat3Subtable.MatchSequence and ApplyLookups run the nested
 * lookups. Coverage is read in the constructor to build the glyphSet for IsApplicable, while rule
 * sets are parsed on the first covered glyph.
 */
namespace OpenTypeLayout
{
  internal class ContextFormat1Subtable : ISubTable
  {
    private ICoverageTable coverage;
    private ContextRuleSet[] ruleSets;
    private Fonts.GsubTable table;
    private int offset;
    private TextShaping.GlyphSet glyphSet;
    private int[] matchPositions;

    internal ContextFormat1Subtable(int offset, Fonts.GsubTable table, LookupTable lookup)
    {
      this.table = table;
      this.offset = offset;
      LoadCoverage();
      glyphSet = new TextShaping.GlyphSet();
      if (coverage != null)
      {
        lookup.usedGlyphs.Add(coverage);
        glyphSet.Add(coverage);
      }
      matchPositions = new int[64];
    }

    bool ISubTable.IsApplicable(int glyph)
    {
      return glyphSet.Contains(glyph);
    }

    int ISubTable.SubTableSubFormat
    {
      get
      {
        return 1;
      }
    }

    private void LoadCoverage()
    {
      int num1 = offset + 2;
      if (coverage != null)
        return;
      int index = offset + table.ReadUInt16(num1);
      coverage = LookupSubtableFactory.CreateCoverage(index, table);
    }

    bool ISubTable.Apply2(TextShaping.LookupContext context)
    {
      int index = offset;
      int index1 = index + 4;
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int index2 = coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
      int position = buffer.Idx;
      if (index2 > -1)
      {
        // The rule set count is at +4, followed by offsets from +6 relative to the subtable. The
        // array is built once and then reused.
        if (ruleSets == null)
        {
          ushort num = (ushort) table.ReadUInt16(index1);
          index1 += 2;
          ruleSets = new ContextRuleSet[num];
          for (int index3 = 0; index3 < num; ++index3)
          {
            int value = offset + table.ReadUInt16(index1);
            ruleSets[index3] = new ContextRuleSet(value, table);
            index1 += 2;
          }
        }
        // A coverage index that has no rule set means no match.
        if (index2 >= ruleSets.Length)
          return false;
        foreach (ContextSubRule rule in ruleSets[index2].rules)
        {
          // Raw bounds check that keeps every backtrack, input and lookahead comparison below
          // within Info.
          bool flag1 = position + rule.inputGlyphs.Length + rule.lookaheadGlyphs.Length < buffer.Len;
          bool flag2 = position - rule.backtrackGlyphs.Length >= 0;
          if (flag1 && flag2)
          {
            int num1 = 0;
            // Compares backwards from the farthest glyph. With two backtrack values, Info[position
            // - 2] is checked against backtrackGlyphs[1] and Info[position - 1] against
            // backtrackGlyphs[0].
            for (int length = rule.backtrackGlyphs.Length; length > 0; --length)
            {
              if (buffer.Info[position - length].CodePoint != rule.backtrackGlyphs[length - 1])
                break;
              ++num1;
            }
            if (num1 == rule.backtrackGlyphs.Length)
            {
              int num2 = 0;
              // Inputs, and then lookaheads, are compared at raw consecutive positions after the
              // current glyph.
              for (int index3 = 0; index3 < rule.inputGlyphs.Length; ++index3)
              {
                if (buffer.Info[position + 1 + index3].CodePoint != rule.inputGlyphs[index3])
                  break;
                ++num2;
              }
              if (num2 == rule.inputGlyphs.Length)
              {
                int num3 = 0;
                for (int index3 = 0; index3 < rule.lookaheadGlyphs.Length; ++index3)
                {
                  if (buffer.Info[position + 1 + rule.inputGlyphs.Length + index3].CodePoint != rule.lookaheadGlyphs[index3])
                    break;
                  ++num3;
                }
                if (num3 == rule.lookaheadGlyphs.Length)
                {
                  int num4 = rule.inputGlyphs.Length + 1;
                  int matchLength;
                  // If MatchSequence fails, the loop moves on to the next rule.
                  if (CoverageContextFormat3Subtable.MatchSequence(context, num4, buffer, out matchLength, ref matchPositions))
                    return CoverageContextFormat3Subtable.ApplyLookups(context, matchLength, matchPositions, rule.substLookupRecords.Length, rule.substLookupRecords, matchLength);
                }
              }
            }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Reverse application always returns false for this subtable.
    /// </summary>
    bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
    {
      return false;
    }
  }
}
