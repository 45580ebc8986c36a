/*
 * Holds one class range read as three consecutive 16-bit values: first glyph, last glyph and
 * class. ClassFormat2Table treats both glyph bounds as inclusive and steps 6 bytes per record.
 */
namespace OpenTypeLayout
{
  internal class ClassRangeRecord
  {
    private ushort startGlyph;
    private ushort endGlyph;
    private ushort classValue;

    internal ClassRangeRecord(int offset, Fonts.LayoutTable table)
    {
      startGlyph = (ushort) table.ReadUInt16(offset);
      offset += 2;
      endGlyph = (ushort) table.ReadUInt16(offset);
      offset += 2;
      classValue = (ushort) table.ReadUInt16(offset);
    }

    internal ushort StartGlyph
    {
      get
      {
        return startGlyph;
      }
    }

    internal ushort EndGlyph
    {
      get
      {
        return endGlyph;
      }
    }

    internal ushort ClassValue
    {
      get
      {
        return classValue;
      }
    }
  }
}
