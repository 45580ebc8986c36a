/*
 * Maps glyphs to classes with one 16-bit class value per glyph, for a consecutive run of glyphs
 * beginning at startGlyph.
 */
namespace OpenTypeLayout
{
  internal class ClassFormat1Table : IClassDefinition
  {
    private ushort startGlyph;
    private ushort glyphCount;
    private ushort[] classValues;

    internal ClassFormat1Table(int offset, Fonts.LayoutTable table)
    {
      offset += 2;
      startGlyph = (ushort) table.ReadUInt16(offset);
      offset += 2;
      glyphCount = (ushort) table.ReadUInt16(offset);
      offset += 2;
      classValues = new ushort[glyphCount];
      for (int index = 0; index < glyphCount; ++index)
      {
        classValues[index] = (ushort) table.ReadUInt16(offset);
        offset += 2;
      }
    }

    /// <summary>
    /// Glyphs outside the run give -1. Example: startGlyph 10 with 3 values covers glyphs 10, 11
    /// and 12, and glyph 13 returns -1.
    /// </summary>
    int IClassDefinition.GetClass(int glyph)
    {
      if (glyph >= startGlyph && glyph < startGlyph + glyphCount)
        return classValues[glyph - startGlyph];
      return -1;
    }
  }
}
