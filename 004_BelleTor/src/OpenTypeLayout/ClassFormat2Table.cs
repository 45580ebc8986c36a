/*
 * Maps glyphs to classes through 6-byte range records, which are searched by recursive binary
 * search.
 */
namespace OpenTypeLayout
{
  internal class ClassFormat2Table : IClassDefinition
  {
    private ClassRangeRecord[] ranges;

    internal ClassFormat2Table(int offset, Fonts.LayoutTable table)
    {
      offset += 2;
      ushort num1 = (ushort) table.ReadUInt16(offset);
      offset += 2;
      ranges = new ClassRangeRecord[num1];
      for (int index = 0; index < num1; ++index)
      {
        ranges[index] = new ClassRangeRecord(offset, table);
        offset += 6;
      }
    }

    int IClassDefinition.GetClass(int glyph)
    {
      return FindClass(0, ranges.Length - 1, glyph);
    }

    /// <summary>
    /// Assumes the ranges are sorted by StartGlyph and do not overlap, and treats EndGlyph as
    /// inclusive. A glyph in no range, or an empty table, gives 0 rather than -1. Example: with
    /// ranges 5–9 and 20–30, glyph 12 misses both and returns 0.
    /// </summary>
    private int FindClass(int low, int high, int glyph)
    {
      if (high >= low)
      {
        int index = low + (high - low) / 2;
        if (glyph >= ranges[index].StartGlyph && glyph <= ranges[index].EndGlyph)
          return ranges[index].ClassValue;
        if (ranges[index].StartGlyph > glyph)
          return FindClass(low, index - 1, glyph);
        return FindClass(index + 1, high, glyph);
      }
      return 0;
    }
  }
}
