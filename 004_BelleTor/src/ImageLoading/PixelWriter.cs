using Graphics;

namespace ImageLoading
{
    /// <summary>
    /// Writes one pixel into image data of each pixel layout; isCustomA asks for the source
    /// alpha to be blended. The brushes (solid, level, luminance, colour) implement it.
    /// </summary>
    internal abstract class PixelWriter
    {
        internal abstract void ApplyGray8(GrayPixel[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyGray16(PackedShort[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyGrayAlpha8(ByteFloatPair[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyGray16Alpha(UShortFloatPair[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyRgb24(ByteTriple[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyRgba32(RgbaPixel[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyRgb48(UShortTriple[][] imgData, int x, int y, bool isCustomA);

        internal abstract void ApplyRgba64(QuadPacket[][] imgData, int x, int y, bool isCustomA);

        internal abstract bool IsSameAs(PixelWriter other);
    }
}
