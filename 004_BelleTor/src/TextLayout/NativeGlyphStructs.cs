/*
 * Two structs with the same layout, five uint fields each, which add to 5 × 4 = 20 bytes of field
 * data.
 */
namespace TextLayout
{
    internal struct NativeGlyphInfo
    {
        internal uint Field0;

        internal uint Field1;

        internal uint Field2;

        internal uint Field3;

        internal uint Field4;
    }

    internal struct NativeGlyphPosition
    {
        internal uint Field0;

        internal uint Field1;

        internal uint Field2;

        internal uint Field3;

        internal uint Field4;
    }
}
