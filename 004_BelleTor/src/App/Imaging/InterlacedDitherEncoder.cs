using Graphics;
using PngEncoding;

namespace App.Imaging
{
    /// <summary>
    /// Source of 4-bit grayscale (colour type 0, depth 4) scanlines for the PNG encoder: each
    /// level is reduced to one of 16 (0, 17, …, 255), two pixels a byte with the left pixel in the
    /// high bits. DitheringPercentage of the save options sets how much of each pixel's rounding
    /// error is spread to its neighbours (Floyd–Steinberg): 0 rounds only.
    /// </summary>
    internal class InterlacedDitherEncoder : PngEncoder
    {
        private readonly GrayPixel[][] levels;
        private GrayPixel[][] currentRows;

        internal InterlacedDitherEncoder(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, GrayPixel[][] pixels, byte[] transparency, IndexedSaveOptions saveOptions)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, transparency)
        {
            this.levels = Reduce(pixels, saveOptions == null ? 0 : saveOptions.DitheringPercentage / 100f);
        }

        /// <summary>
        /// Bytes in a full-width row: half the width, rounded up.
        /// </summary>
        internal override int ActualWidth
        {
            get { return (Width + 1) / 2; }
        }

        internal override void WriteImageData(System.IO.MemoryStream stream)
        {
        }

        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            currentRows = interlaced ? Adam7.PassRows(levels, pass, Width, Height) : levels;
            return currentRows == null ? 0 : currentRows.Length;
        }

        internal override byte[] GetScanline(int row)
        {
            GrayPixel[] pixels = currentRows[row];
            byte[] line = new byte[(pixels.Length + 1) / 2];
            for (int i = 0; i < pixels.Length; i++)
            {
                line[i / 2] |= (byte)((i % 2 == 0) ? pixels[i].Value << 4 : pixels[i].Value);
            }
            return line;
        }

        /// <summary>
        /// Gives each pixel its 4-bit level (0 to 15), spreading strength times the rounding
        /// error to the right (7/16), lower left (3/16), lower (5/16) and lower right (1/16).
        /// </summary>
        private GrayPixel[][] Reduce(GrayPixel[][] pixels, float strength)
        {
            float[][] values = new float[Height][];
            for (int y = 0; y < Height; y++)
            {
                values[y] = new float[Width];
                for (int x = 0; x < Width; x++)
                {
                    values[y][x] = pixels[y][x].Value;
                }
            }
            GrayPixel[][] result = new GrayPixel[Height][];
            for (int y = 0; y < Height; y++)
            {
                result[y] = new GrayPixel[Width];
                for (int x = 0; x < Width; x++)
                {
                    float value = values[y][x] < 0f ? 0f : (values[y][x] > 255f ? 255f : values[y][x]);
                    int level = (int)(value / 17f + 0.5f);
                    result[y][x] = new GrayPixel((byte)level);
                    float error = (value - level * 17) * strength;
                    if (error == 0f)
                    {
                        continue;
                    }
                    if (x + 1 < Width) values[y][x + 1] += error * 7f / 16f;
                    if (y + 1 < Height)
                    {
                        if (x > 0) values[y + 1][x - 1] += error * 3f / 16f;
                        values[y + 1][x] += error * 5f / 16f;
                        if (x + 1 < Width) values[y + 1][x + 1] += error / 16f;
                    }
                }
            }
            return result;
        }
    }
}
