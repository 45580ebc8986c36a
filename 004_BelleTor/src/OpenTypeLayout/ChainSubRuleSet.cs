/*
 * Builds the ChainSubRule list of one rule set from a count followed by 16-bit offsets. Each
 * offset is added to the set's own start, not to the advancing cursor.
 */
namespace OpenTypeLayout
{
  internal class ChainSubRuleSet
  {
    private ChainSubRule[] rules;

    internal ChainSubRuleSet(int offset, Fonts.GsubTable table)
    {
      int start = offset;
      int num1 = table.ReadUInt16(offset);
      offset += 2;
      rules = new ChainSubRule[num1];
      for (int index = 0; index < num1; ++index)
      {
        int num2 = start + table.ReadUInt16(offset);
        rules[index] = new ChainSubRule(num2, table);
        offset += 2;
      }
    }

    internal ChainSubRule[] ChainSubClassRules
    {
      get
      {
        return rules;
      }
    }
  }
}
