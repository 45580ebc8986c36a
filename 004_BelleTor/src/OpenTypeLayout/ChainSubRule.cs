/*
 * Parses one chained substitution rule from four consecutive counted arrays: backtrack, input and
 * lookahead values of 16 bits each, then 4-byte lookup records. ChainContextFormat2Subtable
 * compares these values with class numbers.
 */
namespace OpenTypeLayout
{
  internal class ChainSubRule
  {
    private ushort[] backtracks;
    private ushort[] inputs;
    private ushort[] lookaheads;
    private SubstLookupRecord[] substLookupRecords;

    internal ChainSubRule(int offset, Fonts.GsubTable table)
    {
      int num1 = table.ReadUInt16(offset);
      offset += 2;
      backtracks = new ushort[num1];
      for (int index = 0; index < num1; ++index)
      {
        backtracks[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      int num2 = table.ReadUInt16(offset);
      offset += 2;
      // The stored input count includes the first glyph, which is not kept: a count of 4 keeps 3
      // values. A count of 0 gives an empty array rather than a negative length.
      inputs = new ushort[num2 > 0 ? num2 - 1 : 0];
      for (int index = 0; index < num2 - 1; ++index)
      {
        inputs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      int num3 = table.ReadUInt16(offset);
      offset += 2;
      lookaheads = new ushort[num3];
      for (int index = 0; index < num3; ++index)
      {
        lookaheads[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      int num4 = table.ReadUInt16(offset);
      offset += 2;
      substLookupRecords = new SubstLookupRecord[num4];
      for (int index = 0; index < num4; ++index)
      {
        substLookupRecords[index] = new SubstLookupRecord(offset, table);
        offset += 4;
      }
    }

    internal ushort[] Backtracks
    {
      get
      {
        return backtracks;
      }
    }

    internal ushort[] Inputs
    {
      get
      {
        return inputs;
      }
    }

    internal ushort[] Lookaheads
    {
      get
      {
        return lookaheads;
      }
    }

    internal SubstLookupRecord[] SubstLookupRecords
    {
      get
      {
        return substLookupRecords;
      }
    }
  }
}
