using Graphics;

namespace App.Imaging
{
    /// <summary>
    /// Source of 16-bit RGBA (colour type 6, depth 16) scanlines for the PNG encoder: eight bytes a
    /// pixel, red, green, blue and alpha, each big-endian. QuadPacket holds red in Left, green in
    /// Top, blue in Right and alpha as Ratio from 0 to 1.
    /// </summary>
    internal class TileDecoder : PngEncoding.PngEncoder
    {
        private readonly QuadPacket[][] sourceRows;
        private QuadPacket[][] currentRows;

        internal TileDecoder(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, QuadPacket[][] pixels, byte[] transparency)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, transparency)
        {
            this.sourceRows = pixels;
        }

        internal override int ActualWidth
        {
            get { return Width; }
        }

        internal override void WriteImageData(System.IO.MemoryStream stream)
        {
        }

        /// <summary>
        /// Selects the whole image, or with interlacing the Adam7 pass (1 to 7), for GetScanline.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            currentRows = interlaced ? Adam7.PassRows(sourceRows, pass, Width, Height) : sourceRows;
            return currentRows == null ? 0 : currentRows.Length;
        }

        internal override byte[] GetScanline(int row)
        {
            QuadPacket[] pixels = currentRows[row];
            byte[] line = new byte[pixels.Length * 8];
            int j = 0;
            for (int i = 0; i < pixels.Length; i++)
            {
                ushort alpha = (ushort)(pixels[i].Ratio * 65535f + 0.5f);
                j = Put(line, j, pixels[i].Left);
                j = Put(line, j, pixels[i].Top);
                j = Put(line, j, pixels[i].Right);
                j = Put(line, j, alpha);
            }
            return line;
        }

        private static int Put(byte[] line, int index, ushort value)
        {
            line[index] = (byte)(value >> 8);
            line[index + 1] = (byte)value;
            return index + 2;
        }
    }

    /// <summary>
    /// The seven passes of Adam7 interlacing: pass n takes the pixels from row RowStart[n] every
    /// RowStep[n] rows and from column ColumnStart[n] every ColumnStep[n] columns.
    /// </summary>
    internal static class Adam7
    {
        private static readonly int[] RowStart = { 0, 0, 4, 0, 2, 0, 1 };
        private static readonly int[] ColumnStart = { 0, 4, 0, 2, 0, 1, 0 };
        private static readonly int[] RowStep = { 8, 8, 8, 4, 4, 2, 2 };
        private static readonly int[] ColumnStep = { 8, 8, 4, 4, 2, 2, 1 };

        /// <summary>
        /// The rows of a pass, or null when the pass holds no pixel of an image this size (or the
        /// pass is not 1 to 7).
        /// </summary>
        internal static T[][] PassRows<T>(T[][] source, int pass, int width, int height)
        {
            if (pass < 1 || pass > 7)
            {
                return null;
            }
            int p = pass - 1;
            int rows = (height - RowStart[p] + RowStep[p] - 1) / RowStep[p];
            int columns = (width - ColumnStart[p] + ColumnStep[p] - 1) / ColumnStep[p];
            if (rows <= 0 || columns <= 0)
            {
                return null;
            }
            T[][] result = new T[rows][];
            for (int r = 0; r < rows; r++)
            {
                result[r] = new T[columns];
                for (int c = 0; c < columns; c++)
                {
                    result[r][c] = source[RowStart[p] + r * RowStep[p]][ColumnStart[p] + c * ColumnStep[p]];
                }
            }
            return result;
        }
    }
}
