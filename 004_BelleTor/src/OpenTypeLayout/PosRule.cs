/*
 * Parses one glyph-based positioning rule, with both counts placed before the arrays. The input
 * count includes the unstored first glyph, so 0 and 1 both give an empty array. Each lookup record
 * takes 4 bytes.
 */
namespace OpenTypeLayout
{
  internal class PosRule
  {
    internal ushort[] inputGlyphs;
    internal SubstLookupRecord[] lookupRecords;

    internal PosRule(int offset, Fonts.GposTable table)
    {
      int num1 = table.ReadUInt16(offset);
      offset += 2;
      int num2 = table.ReadUInt16(offset);
      offset += 2;
      inputGlyphs = new ushort[num1 > 0 ? num1 - 1 : 0];
      for (int index = 0; index < num1 - 1; ++index)
      {
        inputGlyphs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      lookupRecords = new SubstLookupRecord[num2];
      for (int index = 0; index < num2; ++index)
      {
        lookupRecords[index] = new SubstLookupRecord(offset, table);
        offset += 4;
      }
    }
  }
}
