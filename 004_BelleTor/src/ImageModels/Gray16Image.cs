/*
 * Image model holding a grid of Graphics.ByteFloatPair cells; WritePixel forwards each in-bounds
 * write to PixelWriter.ApplyGrayAlpha8 together with the whole grid.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class Gray16Image : ImageBase
    {
        private Graphics.ByteFloatPair[][] pixels;

        /// <summary>
        /// The outer array gets wid entries and each inner one hgt; the base constructor stores wid
        /// as Height, so the outer length is Height.
        /// </summary>
        internal Gray16Image(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.ByteFloatPair[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new ByteFloatPair[hgt];
            }
        }

        internal Graphics.ByteFloatPair[][] ImageData
        {
            get { return pixels; }
        }

        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyGrayAlpha8(pixels, x, y, isQuant);
        }
    }
}
