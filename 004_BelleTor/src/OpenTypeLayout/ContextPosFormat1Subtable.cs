/*
 * Matches glyph-based context positioning rules. The current glyph's coverage index selects a rule
 * set, and each rule's input glyphs are compared with the raw positions that follow. The first
 * rule that also passes MatchSequence has its records handed to
 * CoverageChainSubstitution.ApplyLookupRecords. No backtrack or lookahead is involved.
 */
namespace OpenTypeLayout
{
  internal class ContextPosFormat1Subtable : ISubTable
  {
    private ICoverageTable coverage;
    private PosRuleSet[] ruleSets;
    private Fonts.GposTable table;
    private int offset;
    private TextShaping.GlyphSet glyphSet;
    private int[] matchPositions;

    internal ContextPosFormat1Subtable(int offset, Fonts.GposTable table, LookupTable lookup)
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

    private void LoadCoverage()
    {
      if (coverage != null)
        return;
      int index1 = offset;
      int coverageOffset = index1 + 2;
      int index2 = index1 + table.ReadUInt16(coverageOffset);
      coverage = LookupSubtableFactory.CreateCoverage(index2, table);
    }

    /// <summary>
    /// The rule set count is at +4, followed by offsets relative to the subtable start.
    /// </summary>
    private void LoadRuleSets()
    {
      if (ruleSets != null)
        return;
      int index1 = offset + 4;
      int num = table.ReadUInt16(index1);
      int entryOffset = index1 + 2;
      ruleSets = new PosRuleSet[num];
      for (int index2 = 0; index2 < num; ++index2)
      {
        int ruleSetOffset = table.ReadUInt16(entryOffset);
        ruleSets[index2] = new PosRuleSet(offset + ruleSetOffset, table);
        entryOffset += 2;
      }
    }

    bool ISubTable.Apply2(TextShaping.LookupContext context)
    {
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int codePoint = buffer.PeekGlyph(0).CodePoint;
      int position = buffer.Idx;
      int coverageIndex = coverage.GetCoverageIndex(codePoint);
      if (coverageIndex <= -1)
        return false;
      LoadRuleSets();
      if (coverageIndex >= ruleSets.Length)
        return false;
      PosRuleSet ruleSet = ruleSets[coverageIndex];
      for (int index1 = 0; index1 < ruleSet.rules.Length; ++index1)
      {
        int num1 = 0;
        PosRule rule = ruleSet.rules[index1];
        for (int index2 = 0; index2 < rule.inputGlyphs.Length; ++index2)
        {
          // The bound test comes first, so Info is not read at or past Len. A rule with no input
          // values passes this comparison trivially.
          if (position + index2 + 1 >= buffer.Len || buffer.Info[position + index2 + 1].CodePoint != rule.inputGlyphs[index2])
            break;
          ++num1;
        }
        if (num1 == rule.inputGlyphs.Length)
        {
          int num2 = rule.inputGlyphs.Length + 1;
          // A rule longer than matchPositions ends the whole search with false rather than trying
          // the next rule.
          if (num2 > matchPositions.Length)
            return false;
          int matchLength;
          // A failed MatchSequence moves on to the next rule.
          if (!CoverageContextFormat3Subtable.MatchSequence(context, num2, buffer, out matchLength, ref matchPositions))
            continue;
          return CoverageChainSubstitution.ApplyLookupRecords(context, num2, matchPositions, rule.lookupRecords.Length, rule.lookupRecords, matchLength);
        }
      }
      return false;
    }

    bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
    {
      return false;
    }

    int ISubTable.SubTableSubFormat
    {
      get
      {
        return 1;
      }
    }
  }
}
