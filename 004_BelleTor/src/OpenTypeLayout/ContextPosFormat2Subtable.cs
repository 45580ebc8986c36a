/*
 * Matches class-based context positioning rules. Coverage is read in the constructor for
 * IsApplicable, and the class definition and class sets are loaded together on the first covered
 * glyph. Apply2 uses the current glyph's class to pick a set and checks each rule's classes over
 * glyphs chosen by the ForwardSet matcher. It then confirms the sequence with MatchSequence before
 * handing the records to CoverageChainSubstitution.ApplyLookupRecords.
 */
namespace OpenTypeLayout
{
  internal class ContextPosFormat2Subtable : ISubTable
  {
    private ICoverageTable coverage;
    private IClassDefinition classDef;
    private PosClassSet[] classSets;
    private Fonts.GposTable table;
    private int offset;
    private TextShaping.GlyphSet glyphSet;
    private int[] matchPositions;

    internal ContextPosFormat2Subtable(int offset, Fonts.GposTable table, LookupTable lookup)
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
    /// The class definition offset is at +4, the class set count at +6 and the set offsets from +8,
    /// all relative to the subtable. A zero offset leaves a null set. classDef is only set once
    /// this has run.
    /// </summary>
    private void LoadClassSets()
    {
      if (classSets != null)
        return;
      int index1 = offset + 4;
      int index2 = offset + table.ReadUInt16(index1);
      classDef = LookupSubtableFactory.CreateClassDefinition(index2, table);
      index1 += 2;
      int num = table.ReadUInt16(index1);
      index1 += 2;
      classSets = new PosClassSet[num];
      for (int index3 = 0; index3 < num; ++index3)
      {
        int num1 = table.ReadUInt16(index1);
        index1 += 2;
        if (num1 != 0)
          classSets[index3] = new PosClassSet(offset + num1, table);
      }
    }

    bool ISubTable.Apply2(TextShaping.LookupContext context)
    {
      TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
      int codePoint = buffer.PeekGlyph(0).CodePoint;
      int position = buffer.Idx;
      if (coverage.GetCoverageIndex(codePoint) <= -1)
        return false;
      LoadClassSets();
      int index1 = classDef.GetClass(codePoint);
      // Rejects classes that have no set, including negative ones.
      if (index1 < 0 || index1 >= classSets.Length || classSets[index1] == null)
        return false;
      PosClassSet classSet = classSets[index1];
      for (int index2 = 0; index2 < classSet.PosClassRules.Length; ++index2)
      {
        PosClassRule rule = classSet.PosClassRules[index2];
        // Raw bounds check done before the matcher is stepped.
        if (position + rule.inputGlyphs.Length < buffer.Len)
        {
          TextShaping.ContextMatcher matcher = context.ForwardSet;
          // The matcher starts at the current glyph, and each NextMatch moves to the next glyph it
          // does not skip. Classes are therefore compared over those glyphs rather than over raw
          // positions.
          matcher.Reset(buffer.Idx, rule.inputGlyphs.Length, false);
          bool flag = true;
          for (int index3 = 0; index3 < rule.inputGlyphs.Length; ++index3)
          {
            if (!matcher.NextMatch())
            {
              flag = false;
              break;
            }
            if (classDef.GetClass(buffer.Info[matcher.Position].CodePoint) != rule.inputGlyphs[index3])
            {
              flag = false;
              break;
            }
          }
          // Rules with no input values are never applied.
          if (flag && rule.inputGlyphs.Length != 0)
          {
            int num1 = rule.inputGlyphs.Length + 1;
            int matchLength;
            if (CoverageContextFormat3Subtable.MatchSequence(context, num1, buffer, out matchLength, ref matchPositions))
              return CoverageChainSubstitution.ApplyLookupRecords(context, num1, matchPositions, rule.PosLookupRecords.Length, rule.PosLookupRecords, matchLength);
          }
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
        return 2;
      }
    }
  }
}
