/*
 * Image model created for FormatCode.TrueColorAlpha, storing Graphics.QuadPacket cells and sending
 * in-bounds writes to PixelWriter.ApplyRgba64 with the full grid.
 */
using ImageLoading;
using Graphics;

namespace ImageModels
{
    internal class TrueColorAlphaImage : ImageBase
    {
        private Graphics.QuadPacket[][] pixels;


        internal TrueColorAlphaImage(int wid, int hgt)
            : base(wid, hgt)
        {
            pixels = new Graphics.QuadPacket[wid][];
            for (int i = 0; i < wid; i++)
            {
                pixels[i] = new QuadPacket[hgt];
            }
        }

        internal Graphics.QuadPacket[][] ImageData
        {
            get { return pixels; }
        }

        /// <summary>
        /// Skips the writer when x or y is outside the image, so negative or too-large coordinates
        /// never reach it.
        /// </summary>
        internal override void WritePixel(PixelWriter writer, int x, int y, bool isQuant)
        {
            if ((x >= 0 && x < this.Width) && (y >= 0 && y < this.Height))
                writer.ApplyRgba64(pixels, x, y, isQuant);
        }
    }
}
