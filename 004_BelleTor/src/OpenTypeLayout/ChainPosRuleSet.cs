/*
 * Reads a counted list of rule offsets and builds a ChainPosRule for each. The offsets are
 * relative to the start of this set, not to the advancing cursor, which is why start is kept.
 */
namespace OpenTypeLayout
{
  internal class ChainPosRuleSet
  {
    private ChainPosRule[] rules;

    internal ChainPosRuleSet(int offset, Fonts.GposTable table)
    {
      int start = offset;
      int num1 = table.ReadUInt16(offset);
      offset += 2;
      rules = new ChainPosRule[num1];
      for (int index = 0; index < num1; ++index)
      {
        int num2 = table.ReadUInt16(offset);
        offset += 2;
        rules[index] = new ChainPosRule(start + num2, table);
      }
    }

    internal ChainPosRule[] ChainPosClassRules
    {
      get
      {
        return rules;
      }
    }
  }
}
