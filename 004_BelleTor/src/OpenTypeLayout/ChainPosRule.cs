/*
 * Parses one chained positioning rule laid out as four counted arrays in sequence: backtrack
 * values, input values, lookahead values and 4-byte lookup records. Each array is preceded by its
 * 16-bit count.
 */
namespace OpenTypeLayout
{
  internal class ChainPosRule
  {
    private ushort[] backtracks;
    private ushort[] inputs;
    private ushort[] lookAheads;
    private SubstLookupRecord[] posLookupRecords;

    internal ChainPosRule(int offset, Fonts.GposTable table)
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
      // The input count includes the first glyph, which the rule does not store, so a count of 3
      // keeps 2 values. A count of 0 yields an empty array, and the loop does not run.
      inputs = new ushort[num2 > 0 ? num2 - 1 : 0];
      for (int index = 0; index < num2 - 1; ++index)
      {
        inputs[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      int num3 = table.ReadUInt16(offset);
      offset += 2;
      lookAheads = new ushort[num3];
      for (int index = 0; index < num3; ++index)
      {
        lookAheads[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
      int num4 = table.ReadUInt16(offset);
      offset += 2;
      posLookupRecords = new SubstLookupRecord[num4];
      for (int index = 0; index < num4; ++index)
      {
        posLookupRecords[index] = new SubstLookupRecord(offset, table);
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

    internal ushort[] LookAheads
    {
      get
      {
        return lookAheads;
      }
    }

    internal SubstLookupRecord[] PosLookupRecords
    {
      get
      {
        return posLookupRecords;
      }
    }
  }
}
