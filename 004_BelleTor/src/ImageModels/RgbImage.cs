/*
 * Image model created for FormatCode.Rgb, storing Graphics.UShortTriple cells and routing
 * in-bounds writes to PixelWriter.ApplyRgb48 along with the full grid.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class RgbImage : ImageBase
    {
        private Graphics.UShortTriple[][] pixels;


        /// <summary>
        /// Every cell starts as a default UShortTriple; the first argument sets both the outer
        /// length and Height.
        /// </summary>
        internal RgbImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.UShortTriple[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new UShortTriple[hgt];
            }
        }

        internal Graphics.UShortTriple[][] ImageData
        {
            get { return pixels; }
        }

        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyRgb48(pixels, x, y, isQuant);
        }
    }
}
