/*
 * Image model created for FormatCode.Indexed, storing Graphics.ByteTriple cells and routing
 * in-bounds writes to PixelWriter.ApplyRgb24 together with the full grid.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class IndexedImage : ImageBase
    {
        private Graphics.ByteTriple[][] pixels;


        /// <summary>
        /// Allocates wid inner arrays of hgt default-valued cells; wid also becomes Height through
        /// the base constructor.
        /// </summary>
        internal IndexedImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.ByteTriple[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new ByteTriple[hgt];
            }
        }

        internal Graphics.ByteTriple[][] ImageData
        {
            get { return pixels; }
        }

        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyRgb24(pixels, x, y, isQuant);
        }
    }
}
