/*
 * Reads count PairClass2Records back to back through the shared ref offset. This leaves the
 * caller's cursor just past the last record.
 */
namespace OpenTypeLayout
{
  internal class PairClass1Record
  {
    private PairClass2Record[] class2Records;

    internal PairClass1Record(ref int offset, Fonts.GposTable table, int count, LookupFlags valueFormat1, LookupFlags valueFormat2)
    {
      class2Records = new PairClass2Record[count];
      for (int index = 0; index < count; ++index)
        class2Records[index] = new PairClass2Record(ref offset, table, valueFormat1, valueFormat2);
    }

    internal PairClass2Record[] Class2Records
    {
      get
      {
        return class2Records;
      }
    }
  }
}
