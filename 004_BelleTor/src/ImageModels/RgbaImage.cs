/*
 * Image model shared by FormatCode.Rgba and the four RgbaVariant codes, storing Graphics.RgbaPixel
 * cells and sending in-bounds writes to PixelWriter.ApplyRgba32.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class RgbaImage : ImageBase
    {
        private Graphics.RgbaPixel[][] pixels;

        internal RgbaImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.RgbaPixel[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new RgbaPixel[hgt];
            }
        }

        /// <summary>
        /// Returns the live grid, so changes made through it are what later WritePixel calls hand
        /// to the writer.
        /// </summary>
        internal Graphics.RgbaPixel[][] ImageData
        {
            get { return pixels; }
        }

        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyRgba32(pixels, x, y, isQuant);
        }
    }
}
