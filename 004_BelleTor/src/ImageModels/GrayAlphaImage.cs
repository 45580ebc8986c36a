/*
 * Image model holding a grid of Graphics.UShortFloatPair cells; WritePixel passes the whole grid
 * and the coordinates to PixelWriter.ApplyGray16Alpha.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class GrayAlphaImage : ImageBase
    {
        private Graphics.UShortFloatPair[][] pixels;


        internal GrayAlphaImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.UShortFloatPair[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new UShortFloatPair[hgt];
            }
        }

        internal Graphics.UShortFloatPair[][] ImageData
        {
            get { return pixels; }
        }

        /// <summary>
        /// An x outside 0 to Width - 1 or a y outside 0 to Height - 1 is dropped without error, so
        /// the writer is only called in range.
        /// </summary>
        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyGray16Alpha(pixels, x, y, isQuant);
        }
    }
}
