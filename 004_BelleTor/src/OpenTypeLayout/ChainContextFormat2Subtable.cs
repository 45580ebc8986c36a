/*
 * Matches a class-based chained context rule at the current glyph and, on a match, runs the rule's
 * nested lookups. Only the coverage is read in the constructor, because it feeds both the lookup's
 * usedGlyphs and the glyphSet that IsApplicable tests. The class definitions and rule sets are
 * parsed on first use. Apply2 passes sequence matching and lookup application to the static
 * helpers on CoverageContextFormat3Subtable.
 */
namespace OpenTypeLayout
{
  internal class ChainContextFormat2Subtable : ISubTable
  {
    private ICoverageTable coverage;
    private IClassDefinition backtrackClassDef;
    private IClassDefinition inputClassDef;
    private IClassDefinition lookaheadClassDef;
    private ChainSubRuleSet[] ruleSets;
    private Fonts.GsubTable table;
    private int offset;
    private TextShaping.GlyphSet glyphSet;
    /// <summary>
    /// Scratch array that MatchSequence fills and ApplyLookups adjusts. Rules that need more than
    /// its 64 slots are skipped.
    /// </summary>
    private int[] matchPositions;

    internal ChainContextFormat2Subtable(int offset, Fonts.GsubTable table, LookupTable lookup)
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

    /// <summary>
    /// Accepts a run when its first glyph is covered and that glyph's input class is not -1. The
    /// other glyphs, the backtrack and the lookahead are not checked.
    /// </summary>
    bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
    {
      LoadInputClassDef();
      return coverage.GetCoverageIndex(run.Glyphs[0]) != -1 && inputClassDef.GetClass(run.Glyphs[0]) != -1;
    }

    int ISubTable.SubTableSubFormat
    {
      get
      {
        return 2;
      }
    }

    /// <summary>
    /// Header offsets are counted from the subtable start: backtrack, input and lookahead class
    /// definitions sit at +4, +6 and +8, and the rule set count at +10. A zero offset leaves
    /// backtrackClassDef null.
    /// </summary>
    private void LoadBacktrackClassDef()
    {
      if (backtrackClassDef != null)
        return;
      int index = offset + 4;
      int num = table.ReadUInt16(index);
      if (num == 0)
        return;
      backtrackClassDef = LookupSubtableFactory.CreateClassDefinition(offset + num, table);
    }

    private void LoadInputClassDef()
    {
      if (inputClassDef != null)
        return;
      int index = offset + 6;
      int num = offset + table.ReadUInt16(index);
      inputClassDef = LookupSubtableFactory.CreateClassDefinition(num, table);
    }

    private void LoadLookaheadClassDef()
    {
      if (lookaheadClassDef != null)
        return;
      int index = offset + 8;
      int num = table.ReadUInt16(index);
      if (num == 0)
        return;
      lookaheadClassDef = LookupSubtableFactory.CreateClassDefinition(offset + num, table);
    }

    /// <summary>
    /// There is one rule set per input class, with offsets starting at +12. A zero offset leaves a
    /// null slot, which Apply2 treats as having no rules.
    /// </summary>
    private void LoadRuleSets()
    {
      if (ruleSets != null)
        return;
      int index1 = offset + 10;
      int num1 = table.ReadUInt16(index1);
      int index2 = index1 + 2;
      ruleSets = new ChainSubRuleSet[num1];
      for (int index3 = 0; index3 < num1; ++index3)
      {
        int num2 = table.ReadUInt16(index2);
        index2 += 2;
        if (num2 != 0)
          ruleSets[index3] = new ChainSubRuleSet(offset + num2, table);
      }
    }

    bool ISubTable.Apply2(TextShaping.LookupContext context)
    {
      LoadInputClassDef();
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int codePoint = buffer.PeekGlyph(0).CodePoint;
      int position = buffer.Idx;
      int index1 = coverage.GetCoverageIndex(codePoint);
      int index2 = inputClassDef.GetClass(codePoint);
      if (index1 != -1 && index2 != -1)
      {
        LoadBacktrackClassDef();
        LoadLookaheadClassDef();
        LoadRuleSets();
        if (index2 >= ruleSets.Length || ruleSets[index2] == null)
          return false;
        foreach (ChainSubRule chainSubClassRule in ruleSets[index2].ChainSubClassRules)
        {
          // Raw bounds check: the inputs and lookaheads must fit after the current glyph, and the
          // backtracks before it. Example: at position 3 with 2 inputs and 1 lookahead, 3 + 2 + 1
          // = 6 must be below Len.
          bool flag1 = position + chainSubClassRule.Inputs.Length + chainSubClassRule.Lookaheads.Length < buffer.Len;
          bool flag2 = position - chainSubClassRule.Backtracks.Length >= 0;
          if (flag1 && flag2)
          {
            // Inputs omit the first glyph, so the sequence to match is one longer.
            int num1 = chainSubClassRule.Inputs.Length + 1;
            if (num1 > matchPositions.Length)
              continue;
            int matchLength;
            if (!CoverageContextFormat3Subtable.MatchSequence(context, num1, buffer, out matchLength, ref matchPositions))
              continue;
            int num2 = 0;
            for (int index3 = 0; index3 < chainSubClassRule.Inputs.Length; ++index3)
            {
              if (chainSubClassRule.Inputs[index3] != inputClassDef.GetClass(buffer.Info[matchPositions[index3]].CodePoint))
                break;
              ++num2;
            }
            if (num2 == chainSubClassRule.Inputs.Length)
            {
              // Backtrack classes are read from raw positions, walking left from the glyph before
              // the current one, so Backtracks[0] is compared with the nearest glyph.
              int num3 = 0;
              for (int index3 = 0; index3 < chainSubClassRule.Backtracks.Length; ++index3)
              {
                if (chainSubClassRule.Backtracks[index3] != backtrackClassDef.GetClass(buffer.Info[position - 1 - index3].CodePoint))
                  break;
                ++num3;
              }
              if (num3 == chainSubClassRule.Backtracks.Length)
              {
                int num4 = 0;
                for (int index3 = 0; index3 < chainSubClassRule.Lookaheads.Length; ++index3)
                {
                  // Lookahead positions are raw indices directly after the input span, without the
                  // skipping that MatchSequence does.
                  int index4 = position + chainSubClassRule.Inputs.Length + 1 + index3;
                  if (chainSubClassRule.Lookaheads[index3] != lookaheadClassDef.GetClass(buffer.Info[index4].CodePoint))
                    break;
                  ++num4;
                }
                if (num4 == chainSubClassRule.Lookaheads.Length)
                  return CoverageContextFormat3Subtable.ApplyLookups(context, num1, matchPositions, chainSubClassRule.SubstLookupRecords.Length, chainSubClassRule.SubstLookupRecords, matchLength);
              }
            }
          }
        }
      }
      return false;
    }

    private void LoadCoverage()
    {
      if (coverage != null)
        return;
      int index = offset + 2;
      int num = offset + table.ReadUInt16(index);
      coverage = LookupSubtableFactory.CreateCoverage(num, table);
    }
  }
}
