/*
 * Reads count 16-bit anchor offsets, one per class, and resolves each against baseOffset rather
 * than the cursor. A zero offset leaves a null anchor in that slot.
 */
namespace OpenTypeLayout
{
  internal class ComponentRecord
  {
    private IGlyphPoint[] ligatureAnchors;

    internal ComponentRecord(int offset, Fonts.GposTable table, ushort count, int baseOffset)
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
