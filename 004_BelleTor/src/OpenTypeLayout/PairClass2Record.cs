/*
 * Reads up to two value records through the caller's ref cursor. A format that is not positive
 * leaves its value null and consumes no bytes, so the second record starts where the first ended.
 */
namespace OpenTypeLayout
{
  internal class PairClass2Record
  {
    private ValueRecord value1;
    private ValueRecord value2;

    internal PairClass2Record(ref int offset, Fonts.GposTable table, LookupFlags valueFormat1, LookupFlags valueFormat2)
    {
      if ((int) valueFormat1 > 0)
        value1 = new ValueRecord(ref offset, table, valueFormat1);
      if ((int) valueFormat2 <= 0)
        return;
      value2 = new ValueRecord(ref offset, table, valueFormat2);
    }

    internal ValueRecord Value1
    {
      get
      {
        return value1;
      }
    }

    internal ValueRecord Value2
    {
      get
      {
        return value2;
      }
    }
  }
}
