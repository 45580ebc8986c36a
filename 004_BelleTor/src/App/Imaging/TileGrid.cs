/*
 * Feeds 8-bit grayscale pixel rows to the PNG encoder base, either as the whole image or as one of
 * the seven Adam7 interlace passes. The constructor keeps a copy of the pixel rows in sourceRows.
 * For each pass, GetScanlineCount must be called first: it sets currentRows to sourceRows or to
 * the subimage built by BuildPassRows. GetScanline then turns each row index below that count into
 * one Gray byte per pixel. Passes that hold no pixels for the image size give zero scanlines.
 */
using Graphics;
namespace App.Imaging
{
    class TileGrid : PngEncoding.PngEncoder
    {
        internal TileGrid(int wid, int hei, byte d, byte _cdsz, byte _cfsz, byte _fsz, byte _mode, GrayPixel[][] pixels, byte[] image) : base(wid, hei, d, _cdsz, _cfsz, _fsz, _mode, image) {
            // Keeps its own copy rather than the caller's array, so rows or pixels later
            // reassigned in pixels do not change what is encoded.
            this.sourceRows = CopyRows(pixels);
        }
        /// <summary>
        /// Copies the outer array and each row array, filling from the last index down; the order
        /// makes no difference to the result. Rows may differ in length, since each copy takes its
        /// own source row's length. A null pixels argument or a null row throws.
        /// </summary>
        private GrayPixel[][] CopyRows(GrayPixel[][] pixels)
        {
            GrayPixel[][] output = new GrayPixel[pixels.Length][];
            for (int i = pixels.Length - 1; i >= 0; --i)
            {
                output[i] = new GrayPixel[pixels[i].Length];
                for (int j = pixels[i].Length - 1; j >= 0; --j)
                {
                    output[i][j] = pixels[i][j];
                }
            }
            return output;
        }
        /// <summary>
        /// Reads currentRows, so it gives the row of whichever pass the last GetScanlineCount call
        /// selected; row must be below that count.
        /// </summary>
        internal override byte[] GetScanline(int row)
        {
            byte[] list = new byte[this.currentRows[row].Length];
            int to = this.currentRows[row].Length;
            int j = 0;
            for (int i = 0; i < to; i++)
            {
                GrayPixel pixel = this.currentRows[row][i];
                // Each pixel gives one byte, its Gray value, so the scanline is as long as the
                // pass row in pixels.
                list[j++] = pixel.Gray;
            }
            return list;
        }
        internal override void WriteImageData(System.IO.MemoryStream ms)
        {
        }
        /// <summary>
        /// Must run before GetScanline for a pass, because it is the only place currentRows is set.
        /// Non-interlaced output uses the source rows as they are and ignores pass. Interlaced
        /// output gives 0 when BuildPassRows returns null for an empty pass, for example pass 2 of
        /// an image 1 to 4 pixels wide.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            if (interlaced)
            {
                this.currentRows = this.BuildPassRows(pass);
            }
            else
            {
                this.currentRows = this.sourceRows;
            }
            if (this.currentRows == null)
            {
                return 0;
            }
            return this.currentRows.Length;
        }
        /// <summary>
        /// Builds a pass by sampling sourceRows at fixed offsets inside each 8x8 block. Pass 1
        /// takes (0,0) and pass 2 takes (0,4). Pass 3 takes row 4 at columns 0 and 4, and pass 4
        /// takes rows 0 and 4 at columns 2 and 6. Pass 5 takes rows 2 and 6 at even columns, pass 6
        /// takes even rows at odd columns, and pass 7 takes odd rows at every column. sourceRows
        /// must hold at least Height rows of ActualWidth pixels, or indexing throws.
        /// </summary>
        private GrayPixel[][] BuildPassRows(int pass)
        {
            GrayPixel[][] source = this.sourceRows;
            GrayPixel[][] result = null;
            int h = base.Height;
            int w = this.ActualWidth;
            switch (pass)
            {
                case 1:
                    {
                        // Counts blocks, rounding up: h = 10 gives 1 + 1 = 2 rows (source rows 0
                        // and 8), while h = 8 gives exactly 1.
                        uint rows = (uint)((h / 8) + ((h % 8 < 1) ? 0 : 1));
                        uint cols = (uint)((w / 8) + ((w % 8 < 1) ? 0 : 1));
                        // An empty pass returns null rather than an array, and GetScanlineCount
                        // turns that into 0 scanlines.
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        for (int row = 0; row < rows; row++)
                        {
                            result[row] = new GrayPixel[cols];
                            for (int col = 0; col < cols; col++)
                            {
                                result[row][col] = source[row * 8][col * 8];
                            }
                        }
                        return result;
                    }
                case 2:
                    {
                        uint rows = (uint)((h / 8) + ((h % 8 < 1) ? 0 : 1));
                        // Column 4 of the edge block only exists when the leftover width is at
                        // least 5: w = 10 leaves 2, so cols is 1 and only source column 4 is
                        // taken.
                        uint cols = (uint)((w / 8) + ((w % 8 < 5) ? 0 : 1));
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        for (int row = 0; row < rows; row++)
                        {
                            result[row] = new GrayPixel[cols];
                            for (int col = 0; col < cols; col++)
                            {
                                result[row][col] = source[row * 8][(col * 8) + 4];
                            }
                        }
                        return result;
                    }
                case 3:
                    {
                        uint rows = (uint)((h / 8) + ((h % 8 < 5) ? 0 : 1));
                        // Each full block gives two columns (0 and 4). A leftover width of 5 to 7
                        // is already counted as a full pair by the rounding term, and the next
                        // line adds column 0 alone for a leftover of 1 to 4. For w = 10, cols =
                        // 1*2 + 1 = 3, taking source columns 0, 4 and 8.
                        uint cols = (uint)(((w / 8) + ((w % 8 < 5) ? 0 : 1)) * 2);
                        cols += ((w % 8 < 1) || (w % 8 >= 5)) ? 0u : 1u;
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        for (int row = 0; row < rows; row++)
                        {
                            result[row] = new GrayPixel[cols];
                            int blockCol = 0;
                            // Fills two output columns per block. The bounds check drops the
                            // second one when cols is odd, as with w = 10, where output column 3
                            // would otherwise be written.
                            for (int col = 0; col < cols; col += 2)
                            {
                                result[row][col] = source[(row * 8) + 4][blockCol * 8];
                                if (col + 1 <= cols - 1)
                                {
                                    result[row][col + 1] = source[(row * 8) + 4][(blockCol * 8) + 4];
                                }
                                blockCol++;
                            }
                        }
                        return result;
                    }
                case 4:
                    {
                        // Rows use offsets 0 and 4 and columns use offsets 2 and 6, counted the
                        // same way as the columns of pass 3. For w = 11, the leftover is 3, so
                        // cols = 1*2 + 1 = 3 and source columns 2, 6 and 10 are taken.
                        uint rows = (uint)(((h / 8) + ((h % 8 < 5) ? 0 : 1)) * 2);
                        uint cols = (uint)(((w / 8) + ((w % 8 < 7) ? 0 : 1)) * 2);
                        rows += ((h % 8 < 1) || (h % 8 >= 5)) ? 0u : 1u;
                        cols += ((w % 8 < 3) || (w % 8 >= 7)) ? 0u : 1u;
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        int blockRow = 0;
                        // Each step covers one block row and fills an output row pair from source
                        // offsets 0 and 4. The second row of the pair is neither allocated nor
                        // filled when it would pass rows, which happens when the image ends before
                        // offset 4 of its last block.
                        for (int row = 0; row < rows; row += 2)
                        {
                            result[row] = new GrayPixel[cols];
                            if (row + 1 <= rows - 1)
                            {
                                result[row + 1] = new GrayPixel[cols];
                            }
                            int blockCol = 0;
                            for (int col = 0; col < cols; col += 2)
                            {
                                result[row][col] = source[blockRow * 8][(blockCol * 8) + 2];
                                if (col + 1 <= cols - 1)
                                {
                                    result[row][col + 1] = source[blockRow * 8][(blockCol * 8) + 6];
                                }
                                if (row + 1 <= rows - 1)
                                {
                                    result[row + 1][col] = source[(blockRow * 8) + 4][(blockCol * 8) + 2];
                                }
                                if ((row + 1 <= rows - 1) && (col + 1 <= cols - 1))
                                {
                                    result[row + 1][col + 1] = source[(blockRow * 8) + 4][(blockCol * 8) + 6];
                                }
                                blockCol++;
                            }
                            blockRow++;
                        }
                        return result;
                    }
                case 5:
                    {
                        // Each block gives two rows (2 and 6) and four columns (0, 2, 4, 6). A
                        // leftover width m adds half of m rounded up: 1 to 2 gives 1, 3 to 4 gives
                        // 2, 5 to 6 gives 3, and 7 is counted as a full 4 by the rounding term.
                        // For example, w = 13 gives 4 + 3 = 7 columns, taking sources 0 through 12
                        // in steps of 2.
                        uint rows = (uint)(((h / 8) + ((h % 8 < 7) ? 0 : 1)) * 2);
                        uint cols = (uint)(((w / 8) + ((w % 8 < 7) ? 0 : 1)) * 4);
                        rows += ((h % 8 < 3) || (h % 8 >= 7)) ? 0u : 1u;
                        cols += (uint)((((w % 8 >= 5) && (w % 8 < 7)) ? 3 : 0) + (((w % 8 >= 3) && (w % 8 < 5)) ? 2 : 0) + (((w % 8 < 1) || (w % 8 >= 3)) ? 0 : 1));
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        int blockRow = 0;
                        for (int row = 0; row < rows; row += 2)
                        {
                            result[row] = new GrayPixel[cols];
                            if (row + 1 <= rows - 1)
                            {
                                result[row + 1] = new GrayPixel[cols];
                            }
                            int blockCol = 0;
                            for (int col = 0; col < cols; col += 4)
                            {
                                for (int k = 0; k < 4; k++)
                                {
                                    if (col + k <= cols - 1)
                                    {
                                        // Output column col + k maps to source column blockCol*8 +
                                        // 2k, so the k loop walks the even columns of one block.
                                        result[row][col + k] = source[(blockRow * 8) + 2][(blockCol * 8) + (k * 2)];
                                    }
                                }
                                for (int k = 0; k < 4; k++)
                                {
                                    if ((row + 1 <= rows - 1) && (col + k <= cols - 1))
                                    {
                                        result[row + 1][col + k] = source[(blockRow * 8) + 6][(blockCol * 8) + (k * 2)];
                                    }
                                }
                                blockCol++;
                            }
                            blockRow++;
                        }
                        return result;
                    }
                case 6:
                    {
                        // Each block gives four even rows and four odd columns. A leftover width m
                        // adds m/2 columns rounded down, from odd offsets 1, 3, 5 and 7, so w = 10
                        // gives 4 + 1 = 5. A leftover height adds half of it rounded up, with 7
                        // counted as a full 4 by the rounding term.
                        uint rows = (uint)(((h / 8) + ((h % 8 < 7) ? 0 : 1)) * 4);
                        uint cols = (uint)(((w / 8) + ((w % 8 < 8) ? 0 : 1)) * 4);
                        rows += (uint)((((h % 8 >= 5) && (h % 8 < 7)) ? 3 : 0) + (((h % 8 >= 3) && (h % 8 < 5)) ? 2 : 0) + (((h % 8 < 1) || (h % 8 >= 3)) ? 0 : 1));
                        cols += (uint)((((w % 8 >= 6) && (w % 8 < 8)) ? 3 : 0) + (((w % 8 >= 4) && (w % 8 < 6)) ? 2 : 0) + (((w % 8 < 2) || (w % 8 >= 4)) ? 0 : 1));
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        int blockRow = 0;
                        for (int row = 0; row < rows; row += 4)
                        {
                            for (int r = 0; r < 4; r++)
                            {
                                if (row + r <= rows - 1)
                                {
                                    result[row + r] = new GrayPixel[cols];
                                }
                            }
                            int blockCol = 0;
                            for (int col = 0; col < cols; col += 4)
                            {
                                for (int r = 0; r < 4; r++)
                                {
                                    for (int k = 0; k < 4; k++)
                                    {
                                        if ((row + r <= rows - 1) && (col + k <= cols - 1))
                                        {
                                            // The +1 picks the odd columns of the block, and r*2
                                            // picks its even rows.
                                            result[row + r][col + k] = source[(blockRow * 8) + (r * 2)][(blockCol * 8) + (k * 2) + 1];
                                        }
                                    }
                                }
                                blockCol++;
                            }
                            blockRow++;
                        }
                        return result;
                    }
                case 7:
                    {
                        // Takes odd rows 1, 3, 5 and 7 of every column. A leftover height m adds
                        // m/2 rows rounded down, so h = 10 gives 4 + 1 = 5 rows (sources 1, 3, 5,
                        // 7, 9). Full blocks give 8 columns each and the leftover width adds
                        // itself, so cols always equals w.
                        uint rows = (uint)(((h / 8) + ((h % 8 == 8) ? 1 : 0)) * 4);
                        uint cols = (uint)(((w / 8) + ((w % 8 == 8) ? 1 : 0)) * 8);
                        rows += (uint)((((h % 8 >= 6) && (h % 8 < 8)) ? 3 : 0) + (((h % 8 >= 4) && (h % 8 < 6)) ? 2 : 0) + (((h % 8 < 2) || (h % 8 >= 4)) ? 0 : 1));
                        cols += (uint)(((w % 8 == 7) ? 7 : 0) + ((w % 8 == 6) ? 6 : 0) + ((w % 8 == 5) ? 5 : 0) + ((w % 8 == 4) ? 4 : 0) + ((w % 8 == 3) ? 3 : 0) + ((w % 8 == 2) ? 2 : 0) + ((w % 8 == 1) ? 1 : 0));
                        if ((rows == 0) || (cols == 0))
                        {
                            return null;
                        }
                        result = new GrayPixel[rows][];
                        int blockRow = 0;
                        for (int row = 0; row < rows; row += 4)
                        {
                            for (int r = 0; r < 4; r++)
                            {
                                if (row + r <= rows - 1)
                                {
                                    result[row + r] = new GrayPixel[cols];
                                }
                            }
                            int blockCol = 0;
                            for (int col = 0; col < cols; col += 8)
                            {
                                for (int r = 0; r < 4; r++)
                                {
                                    for (int k = 0; k < 8; k++)
                                    {
                                        if ((row + r <= rows - 1) && (col + k <= cols - 1))
                                        {
                                            // All eight columns of the block are copied in order,
                                            // so each output row here is a full source row.
                                            result[row + r][col + k] = source[(blockRow * 8) + (r * 2) + 1][(blockCol * 8) + k];
                                        }
                                    }
                                }
                                blockCol++;
                            }
                            blockRow++;
                        }
                        return result;
                    }
            }
            // Reached only for a pass outside 1 to 7, where result is still null, so
            // GetScanlineCount reports 0.
            return result;
        }
        /// <summary>
        /// This is the width BuildPassRows uses for its column counts; here it is the base Width
        /// unchanged.
        /// </summary>
        internal override int ActualWidth
        {
            get { return Width; }
        }
        /// <summary>
        /// Rows of the pass chosen by the last GetScanlineCount call. It is null before that call
        /// and after an empty pass.
        /// </summary>
        GrayPixel[][] currentRows;
        /// <summary>
        /// Private copy of the full image, set only in the constructor. For non-interlaced output,
        /// currentRows refers to this same array.
        /// </summary>
        GrayPixel[][] sourceRows;
    }
}
