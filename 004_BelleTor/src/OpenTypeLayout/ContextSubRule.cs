/*
 * Parses one glyph-based context rule from counted backtrack, input and lookahead arrays of 16-bit
 * glyph values, followed by 4-byte lookup records. ContextFormat1Subtable reads these fields
 * directly.
 */
namespace OpenTypeLayout
{
  internal class ContextSubRule
  {
    internal ushort[] backtrackGlyphs;
    internal ushort[] inputGlyphs;
    internal ushort[] lookaheadGlyphs;
    internal SubstLookupRecord[] substLookupRecords;

    internal ContextSubRule(int offset, Fonts.GsubTable table)
    {
      ushort num1 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      backtrackGlyphs = new ushort[num1];
      for (int index = 0; index < num1; ++index)
      {
        backtrackGlyphs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      ushort num2 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      // The input count covers the first glyph, which is not stored: a count of 2 keeps one value,
      // and 0 keeps none.
      inputGlyphs = new ushort[num2 > 0 ? num2 - 1 : 0];
      for (int index = 0; index < num2 - 1; ++index)
      {
        inputGlyphs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      ushort num3 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      lookaheadGlyphs = new ushort[num3];
      for (int index = 0; index < num3; ++index)
      {
        lookaheadGlyphs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      ushort num4 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      substLookupRecords = new SubstLookupRecord[num4];
      for (int index = 0; index < num4; ++index)
      {
        substLookupRecords[index] = new SubstLookupRecord(offset, table);
        offset += 4;
      }
    }
  }
}
