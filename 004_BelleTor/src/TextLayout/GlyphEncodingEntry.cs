namespace TextLayout
{
    /// <summary>
    /// One row of the WOFF2 triplet encoding table (GlyfTableDecoder): how many bytes a point
    /// takes including its flag byte, how many bits each coordinate delta has, the base added to
    /// each, and the sign of each (0 when that coordinate does not change).
    /// </summary>
    internal class GlyphEncodingEntry
    {
        internal GlyphEncodingEntry(int byteCount, int xBits, int yBits, int deltaX, int deltaY, int xSign, int ySign)
        {
            ByteCount = byteCount;
            XBits = xBits;
            YBits = yBits;
            DeltaX = deltaX;
            DeltaY = deltaY;
            XSign = xSign;
            YSign = ySign;
        }

        internal int ByteCount { get; }

        internal int XBits { get; }

        internal int YBits { get; }

        internal int DeltaX { get; }

        internal int DeltaY { get; }

        internal int XSign { get; }

        internal int YSign { get; }

        internal int TransformX(int value)
        {
            return XSign * (value + DeltaX);
        }

        internal int TransformY(int value)
        {
            return YSign * (value + DeltaY);
        }
    }
}
