/*
 * Image model used for all four gray FormatCodes that ImageBase.Create maps here, storing one
 * Graphics.GrayPixel per cell and drawing through PixelWriter.ApplyGray8.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class GrayImage : ImageBase
    {
        private Graphics.GrayPixel[][] pixels;


        internal GrayImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.GrayPixel[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new GrayPixel[hgt];
            }
        }

        internal Graphics.GrayPixel[][] ImageData
        {
            get { return pixels; }
        }

        /// <summary>
        /// An out-of-range x or y makes this a no-op, and isQuant reaches the writer unchanged.
        /// </summary>
        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyGray8(pixels, x, y, isQuant);
        }

    }
}
