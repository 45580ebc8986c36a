/*
 * Builds a class set's rules from a count and 16-bit offsets taken relative to the set's start.
 * That is why start is kept while the cursor advances.
 */
namespace OpenTypeLayout
{
  internal class PosClassSet
  {
    private PosClassRule[] posClassRules;

    internal PosClassRule[] PosClassRules
    {
      get
      {
        return posClassRules;
      }
    }

    internal PosClassSet(int offset, Fonts.GposTable table)
    {
      int start = offset;
      int num1 = table.ReadUInt16(offset);
      offset += 2;
      posClassRules = new PosClassRule[num1];
      for (int index = 0; index < num1; ++index)
      {
        int num2 = start + table.ReadUInt16(offset);
        offset += 2;
        posClassRules[index] = new PosClassRule(num2, table);
      }
    }
  }
}
