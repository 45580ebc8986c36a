namespace OpenTypeLayout
{
  internal class LigatureAttachTable
  {
    private IGlyphPoint[] ligatureAnchors;

    internal LigatureAttachTable(int offset, Fonts.GposTable table, ushort count, int baseOffset)
    {
      ligatureAnchors = new IGlyphPoint[count];
      for (int index = 0; index < count; ++index)
      {
        int num1 = table.ReadUInt16(offset);
        offset += 2;
        if (num1 > 0)
          ligatureAnchors[index] = LookupSubtableFactory.CreateAnchor(baseOffset + num1, table);
      }
    }

    internal IGlyphPoint[] LigatureAnchors
    {
      get
      {
        return ligatureAnchors;
      }
    }
  }
}
