/*
 * Image model created for FormatCode.Palette, storing Graphics.PackedShort cells and routing
 * in-bounds writes to PixelWriter.ApplyGray16 together with the full grid.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class PaletteImage : ImageBase
    {
        private Graphics.PackedShort[][] pixels;


        internal PaletteImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.PackedShort[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new PackedShort[hgt];
            }
        }

        internal Graphics.PackedShort[][] ImageData
        {
            get { return pixels; }
        }

        /// <summary>
        /// A write at x equal to Width or y equal to Height is ignored, as is any negative
        /// coordinate.
        /// </summary>
        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {

            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyGray16(pixels, x, y, isQuant);
        }

    }
}
