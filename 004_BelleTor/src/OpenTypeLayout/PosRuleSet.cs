/*
 * Builds PosRule entries from a count and offsets relative to the set's start.
 * ContextPosFormat1Subtable reads them through the rules field.
 */
namespace OpenTypeLayout
{
  internal class PosRuleSet
  {
    internal PosRule[] rules;

    internal PosRuleSet(int offset, Fonts.GposTable table)
    {
      int start = offset;
      int count = table.ReadUInt16(offset);
      offset += 2;
      rules = new PosRule[count];
      for (int index = 0; index < count; ++index)
      {
        int ruleOffset = start + table.ReadUInt16(offset);
        rules[index] = new PosRule(ruleOffset, table);
        offset += 2;
      }
    }
  }
}
