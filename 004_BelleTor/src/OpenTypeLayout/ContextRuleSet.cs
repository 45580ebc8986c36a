/*
 * Builds the ContextSubRule list from a count and 16-bit offsets measured from the set's start.
 */
namespace OpenTypeLayout
{
  internal class ContextRuleSet
  {
    internal ContextSubRule[] rules;

    internal ContextRuleSet(int offset, Fonts.GsubTable table)
    {
      int start = offset;
      ushort num1 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      rules = new ContextSubRule[num1];
      for (int index = 0; index < num1; ++index)
      {
        int num2 = start + table.ReadUInt16(offset);
        rules[index] = new ContextSubRule(num2, table);
        offset += 2;
      }
    }
  }
}
