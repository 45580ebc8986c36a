/*
 * Serves a grid of flag-and-weight pixel pairs to the PNG encoder base class as byte scanlines,
 * either straight through or split into the seven Adam7 interlace passes. The constructor keeps a
 * private copy of the pixel rows. GetScanlineCount then picks the row set for a pass, stores it in
 * currentRows and returns its row count. GetScanline reads from that same field, so a count call
 * must come before any scanline call for the same pass. Each pixel becomes two bytes: its flag and
 * its weight scaled to 0..255.
 */
namespace App.Imaging
{
    internal class TileInterlaceDecoder : PngEncoding.PngEncoder
    {
        /// <summary>
        /// Rows of the pass most recently chosen by GetScanlineCount, and the only rows GetScanline
        /// reads. It stays null until that call and becomes null again after an empty pass, so
        /// GetScanline must not be called while it is null.
        /// </summary>
        private Graphics.ByteFloatPair[][] currentRows;

        /// <summary>
        /// Full-resolution rows copied from the constructor's pixels, indexed [row][column]. Every
        /// interlace pass samples from it, and it is assigned only in the constructor.
        /// </summary>
        private Graphics.ByteFloatPair[][] sourceRows;

        /// <summary>
        /// Passes the header values and extra data on to the base encoder and keeps only the pixel
        /// grid here. The interlace passes read pixels up to row Height - 1 and column Width - 1,
        /// so pixels needs at least that many rows and entries per row, or building a pass throws
        /// IndexOutOfRangeException.
        /// </summary>
        internal TileInterlaceDecoder(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, Graphics.ByteFloatPair[][] pixels, byte[] extraData)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, extraData)
        {
            // Because of the copy, replacing rows or entries in the caller's arrays afterwards
            // doesn't change what gets encoded. A null pixels argument throws in CopyRows when it
            // reads rows.Length.
            this.sourceRows = this.CopyRows(pixels);
        }

        /// <summary>
        /// Builds a new outer array and a new array for every row, then assigns each entry across,
        /// so ragged input keeps each row's own length. For example, input rows of lengths 3 and 5
        /// give a copy with two rows of lengths 3 and 5.
        /// </summary>
        private Graphics.ByteFloatPair[][] CopyRows(Graphics.ByteFloatPair[][] rows)
        {
            Graphics.ByteFloatPair[][] copy = new Graphics.ByteFloatPair[rows.Length][];
            // Running from the last index down gives the same result as counting up, since each
            // slot is written exactly once.
            for (int i = rows.Length - 1; i >= 0; i--)
            {
                copy[i] = new Graphics.ByteFloatPair[rows[i].Length];
                for (int j = rows[i].Length - 1; j >= 0; j--)
                {
                    copy[i][j] = rows[i][j];
                }
            }
            return copy;
        }

        /// <summary>
        /// Turns one row of the current pass into bytes, two per pixel in column order: flag first,
        /// then scaled weight. The row index must lie from 0 up to the count last returned by
        /// GetScanlineCount minus one, since it indexes currentRows directly.
        /// </summary>
        internal override byte[] GetScanline(int row)
        {
            // The length comes from the row itself, not from Width, so a pass row of 3 pixels
            // yields 6 bytes, and a non-interlaced ragged row keeps its own length.
            byte[] scanline = new byte[this.currentRows[row].Length * 2];
            int count = this.currentRows[row].Length;
            int offset = 0;
            for (int i = 0; i < count; i++)
            {
                Graphics.ByteFloatPair pair = this.currentRows[row][i];
                scanline[offset++] = pair.Flag;
                // Multiplying by 255 and casting drops the fraction: weight 1 gives 255, weight
                // 0.5 gives 127.5, which becomes 127, and weight 0 gives 0.
                scanline[offset++] = (byte)(255f * pair.Weight);
            }
            return scanline;
        }

        internal override void WriteImageData(global::System.IO.MemoryStream stream)
        {
        }

        /// <summary>
        /// Selects the rows for a pass and reports how many scanlines it has. This is the call that
        /// fills currentRows, so it must run before GetScanline for that pass. Each interlaced call
        /// builds a fresh pass array and drops the previous one.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            if (interlaced)
            {
                this.currentRows = this.BuildInterlacePass(pass);
            }
            else
            {
                // Plain mode shares the stored array rather than copying it. The count is then the
                // number of stored rows, which is the pixel array's length rather than Height.
                this.currentRows = this.sourceRows;
            }
            // BuildInterlacePass returns null when a pass holds no pixels or the pass number is
            // not 1 to 7, and that is reported as zero scanlines.
            if (this.currentRows == null)
            {
                return 0;
            }
            return this.currentRows.Length;
        }

        /// <summary>
        /// Gathers the pixels of one Adam7 pass into a compact grid, with each pass sampling fixed
        /// row and column offsets inside every 8-by-8 block. Each case first works out the pass's
        /// row and column counts from Height and Width, returns null if either is zero, then walks
        /// the source block by block. Within a block several output rows and columns are filled
        /// together. Each extra one is guarded against the computed counts, so blocks cut off by
        /// the image edge fill only what exists.
        /// </summary>
        private Graphics.ByteFloatPair[][] BuildInterlacePass(int pass)
        {
            Graphics.ByteFloatPair[][] source = this.sourceRows;
            Graphics.ByteFloatPair[][] result = null;
            int height = this.Height;
            int width = this.Width;
            uint rowCount;
            uint columnCount;
            switch (pass)
            {
                // Pass 1 takes the top-left pixel of every block: source rows 0, 8, 16 and so on,
                // with the same columns. Both counts are the size divided by 8, rounded up; a
                // height of 10 gives 1 + 1 = 2 rows, namely 0 and 8.
                case 1:
                    rowCount = (uint)(height / 8 + ((height % 8 < 1) ? 0 : 1));
                    columnCount = (uint)(width / 8 + ((width % 8 < 1) ? 0 : 1));
                    // A zero count, as for a zero width or height, returns null so the caller sees
                    // an empty pass.
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    for (int row = 0; row < (int)rowCount; row++)
                    {
                        result[row] = new Graphics.ByteFloatPair[(int)columnCount];
                        for (int col = 0; col < (int)columnCount; col++)
                        {
                            // Output position (row, col) maps straight to source (row * 8, col *
                            // 8), so no bounds guard is needed beyond the rounded-up counts.
                            result[row][col] = source[row * 8][col * 8];
                        }
                    }
                    break;
                // Pass 2 keeps the rows of pass 1 but takes column 4 of each block. A partial last
                // block has that column only when width % 8 is at least 5. Width 13 gives 1 + 1 =
                // 2 columns (4 and 12), while width 4 gives 0 columns and the pass is empty.
                case 2:
                    rowCount = (uint)(height / 8 + ((height % 8 < 1) ? 0 : 1));
                    columnCount = (uint)(width / 8 + ((width % 8 < 5) ? 0 : 1));
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    for (int row = 0; row < (int)rowCount; row++)
                    {
                        result[row] = new Graphics.ByteFloatPair[(int)columnCount];
                        for (int col = 0; col < (int)columnCount; col++)
                        {
                            result[row][col] = source[row * 8][col * 8 + 4];
                        }
                    }
                    break;
                // Pass 3 takes row 4 of each block and columns 0 and 4, so every block gives up to
                // two pixels per row. The row count adds one for a partial block only when height
                // % 8 is at least 5, so that row 4 exists.
                case 3:
                    rowCount = (uint)(height / 8 + ((height % 8 < 5) ? 0 : 1));
                    // Two columns come from every block whose column 4 exists, plus one more when
                    // the partial block reaches only column 0. Width 13 gives (1 + 1) * 2 = 4
                    // columns (0, 4, 8, 12), and width 10 gives 1 * 2 + 1 = 3 columns (0, 4, 8).
                    columnCount = (uint)(width / 8 + ((width % 8 < 5) ? 0 : 1)) * 2u;
                    columnCount += (uint)((width % 8 < 1 || width % 8 >= 5) ? 0 : 1);
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    for (int row = 0; row < (int)rowCount; row++)
                    {
                        result[row] = new Graphics.ByteFloatPair[(int)columnCount];
                        int col = 0;
                        int blockCol = 0;
                        // col advances by 2 per block while blockCol advances by 1, so output
                        // column col comes from source column blockCol * 8 and col + 1 from
                        // blockCol * 8 + 4.
                        while (col < (int)columnCount)
                        {
                            result[row][col] = source[row * 8 + 4][blockCol * 8];
                            // With an odd column count, the last block has only its column-0 pixel
                            // inside the image, so the second write is skipped.
                            if (col + 1 <= (int)(columnCount - 1u))
                            {
                                result[row][col + 1] = source[row * 8 + 4][blockCol * 8 + 4];
                            }
                            col += 2;
                            blockCol++;
                        }
                    }
                    break;
                // Pass 4 takes rows 0 and 4 of each block and columns 2 and 6, so each block fills
                // a 2-by-2 square of the output.
                case 4:
                    // Rows are two per block whose row 4 exists, plus one when the partial block
                    // reaches only row 0; height 10 gives 1 * 2 + 1 = 3 rows (0, 4, 8). Columns
                    // use offsets 2 and 6 the same way: width 11 gives 1 * 2 + 1 = 3 columns (2,
                    // 6, 10), and width 10 gives 2 columns (2, 6).
                    rowCount = (uint)((height / 8 + ((height % 8 < 5) ? 0 : 1)) * 2);
                    columnCount = (uint)((width / 8 + ((width % 8 < 7) ? 0 : 1)) * 2);
                    rowCount += (uint)((height % 8 < 1 || height % 8 >= 5) ? 0 : 1);
                    columnCount += (uint)((width % 8 < 3 || width % 8 >= 7) ? 0 : 1);
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    int pass4Row = 0;
                    int pass4Block = 0;
                    // Output rows advance two at a time while pass4Block moves down one source
                    // block. Output row pass4Row comes from source row pass4Block * 8, and the
                    // next one from pass4Block * 8 + 4.
                    while (pass4Row < (int)rowCount)
                    {
                        result[pass4Row] = new Graphics.ByteFloatPair[(int)columnCount];
                        // The second row of the pair is allocated only if it lies inside rowCount,
                        // and the same check guards every write to it below.
                        if (pass4Row + 1 <= (int)(rowCount - 1u))
                        {
                            result[pass4Row + 1] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        int col = 0;
                        int blockCol = 0;
                        while (col < (int)columnCount)
                        {
                            // The square's top-left comes from block row 0, column 2. The writes
                            // below fill column 6, then the same two columns from block row 4.
                            result[pass4Row][col] = source[pass4Block * 8][blockCol * 8 + 2];
                            if (col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass4Row][col + 1] = source[pass4Block * 8][blockCol * 8 + 6];
                            }
                            if (pass4Row + 1 <= (int)(rowCount - 1u))
                            {
                                result[pass4Row + 1][col] = source[pass4Block * 8 + 4][blockCol * 8 + 2];
                            }
                            if (pass4Row + 1 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass4Row + 1][col + 1] = source[pass4Block * 8 + 4][blockCol * 8 + 6];
                            }
                            col += 2;
                            blockCol++;
                        }
                        pass4Row += 2;
                        pass4Block++;
                    }
                    break;
                // Pass 5 takes rows 2 and 6 of each block and every even column, so each block
                // fills two rows by four columns of the output. Height 10 gives 1 * 2 + 0 = 2 rows
                // (2, 6), and width 10 gives 1 * 4 + 1 = 5 columns (0, 2, 4, 6, 8). The extra 3, 2
                // or 1 columns count the even columns the partial block still holds.
                case 5:
                    rowCount = (uint)((height / 8 + ((height % 8 < 7) ? 0 : 1)) * 2);
                    columnCount = (uint)((width / 8 + ((width % 8 < 7) ? 0 : 1)) * 4);
                    rowCount += (uint)((height % 8 < 3 || height % 8 >= 7) ? 0 : 1);
                    columnCount += ((width % 8 >= 5 && width % 8 < 7) ? 3u : 0u);
                    columnCount += ((width % 8 >= 3 && width % 8 < 5) ? 2u : 0u);
                    columnCount += (uint)((width % 8 < 1 || width % 8 >= 3) ? 0 : 1);
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    int pass5Row = 0;
                    int pass5Block = 0;
                    // Per block the four column writes read source columns 0, 2, 4 and 6, each
                    // guarded so a partial block stops at columnCount. With width 10, the second
                    // block writes only source column 8.
                    while (pass5Row < (int)rowCount)
                    {
                        result[pass5Row] = new Graphics.ByteFloatPair[(int)columnCount];
                        if (pass5Row + 1 <= (int)(rowCount - 1u))
                        {
                            result[pass5Row + 1] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        int col = 0;
                        int blockCol = 0;
                        while (col < (int)columnCount)
                        {
                            // The first of each pair of output rows reads block row 2, and the
                            // second one, written further down, reads block row 6.
                            result[pass5Row][col] = source[pass5Block * 8 + 2][blockCol * 8];
                            if (col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row][col + 1] = source[pass5Block * 8 + 2][blockCol * 8 + 2];
                            }
                            if (col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row][col + 2] = source[pass5Block * 8 + 2][blockCol * 8 + 4];
                            }
                            if (col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row][col + 3] = source[pass5Block * 8 + 2][blockCol * 8 + 6];
                            }
                            if (pass5Row + 1 <= (int)(rowCount - 1u))
                            {
                                result[pass5Row + 1][col] = source[pass5Block * 8 + 6][blockCol * 8];
                            }
                            if (pass5Row + 1 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row + 1][col + 1] = source[pass5Block * 8 + 6][blockCol * 8 + 2];
                            }
                            if (pass5Row + 1 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row + 1][col + 2] = source[pass5Block * 8 + 6][blockCol * 8 + 4];
                            }
                            if (pass5Row + 1 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass5Row + 1][col + 3] = source[pass5Block * 8 + 6][blockCol * 8 + 6];
                            }
                            col += 4;
                            blockCol++;
                        }
                        pass5Row += 2;
                        pass5Block++;
                    }
                    break;
                // Pass 6 takes every even row and every odd column, so each block fills four rows
                // by four columns. Height 10 gives 1 * 4 + 1 = 5 rows (0, 2, 4, 6, 8), and width
                // 10 gives 1 * 4 + 1 = 5 columns (1, 3, 5, 7, 9).
                case 6:
                    rowCount = (uint)((height / 8 + ((height % 8 < 7) ? 0 : 1)) * 4);
                    columnCount = (uint)((width / 8 + ((width % 8 < 8) ? 0 : 1)) * 4);
                    rowCount += ((height % 8 >= 5 && height % 8 < 7) ? 3u : 0u);
                    rowCount += ((height % 8 >= 3 && height % 8 < 5) ? 2u : 0u);
                    rowCount += (uint)((height % 8 < 1 || height % 8 >= 3) ? 0 : 1);
                    columnCount += ((width % 8 >= 6 && width % 8 < 8) ? 3u : 0u);
                    columnCount += ((width % 8 >= 4 && width % 8 < 6) ? 2u : 0u);
                    columnCount += (uint)((width % 8 < 2 || width % 8 >= 4) ? 0 : 1);
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    int pass6Row = 0;
                    int pass6Block = 0;
                    // Output rows advance four at a time, reading source rows pass6Block * 8 plus
                    // 0, 2, 4 and 6. Rows past rowCount are neither allocated nor written.
                    while (pass6Row < (int)rowCount)
                    {
                        result[pass6Row] = new Graphics.ByteFloatPair[(int)columnCount];
                        if (pass6Row + 1 <= (int)(rowCount - 1u))
                        {
                            result[pass6Row + 1] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        if (pass6Row + 2 <= (int)(rowCount - 1u))
                        {
                            result[pass6Row + 2] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        if (pass6Row + 3 <= (int)(rowCount - 1u))
                        {
                            result[pass6Row + 3] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        int col = 0;
                        int blockCol = 0;
                        // Columns advance four at a time, reading source columns blockCol * 8 plus
                        // 1, 3, 5 and 7. Each write is guarded against both counts, so a block cut
                        // by either edge fills only its existing cells.
                        while (col < (int)columnCount)
                        {
                            result[pass6Row][col] = source[pass6Block * 8][blockCol * 8 + 1];
                            if (col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row][col + 1] = source[pass6Block * 8][blockCol * 8 + 3];
                            }
                            if (col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row][col + 2] = source[pass6Block * 8][blockCol * 8 + 5];
                            }
                            if (col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row][col + 3] = source[pass6Block * 8][blockCol * 8 + 7];
                            }
                            if (pass6Row + 1 <= (int)(rowCount - 1u))
                            {
                                result[pass6Row + 1][col] = source[pass6Block * 8 + 2][blockCol * 8 + 1];
                            }
                            if (pass6Row + 1 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 1][col + 1] = source[pass6Block * 8 + 2][blockCol * 8 + 3];
                            }
                            if (pass6Row + 1 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 1][col + 2] = source[pass6Block * 8 + 2][blockCol * 8 + 5];
                            }
                            if (pass6Row + 1 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 1][col + 3] = source[pass6Block * 8 + 2][blockCol * 8 + 7];
                            }
                            if (pass6Row + 2 <= (int)(rowCount - 1u))
                            {
                                result[pass6Row + 2][col] = source[pass6Block * 8 + 4][blockCol * 8 + 1];
                            }
                            if (pass6Row + 2 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 2][col + 1] = source[pass6Block * 8 + 4][blockCol * 8 + 3];
                            }
                            if (pass6Row + 2 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 2][col + 2] = source[pass6Block * 8 + 4][blockCol * 8 + 5];
                            }
                            if (pass6Row + 2 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 2][col + 3] = source[pass6Block * 8 + 4][blockCol * 8 + 7];
                            }
                            if (pass6Row + 3 <= (int)(rowCount - 1u))
                            {
                                result[pass6Row + 3][col] = source[pass6Block * 8 + 6][blockCol * 8 + 1];
                            }
                            if (pass6Row + 3 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 3][col + 1] = source[pass6Block * 8 + 6][blockCol * 8 + 3];
                            }
                            if (pass6Row + 3 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 3][col + 2] = source[pass6Block * 8 + 6][blockCol * 8 + 5];
                            }
                            if (pass6Row + 3 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass6Row + 3][col + 3] = source[pass6Block * 8 + 6][blockCol * 8 + 7];
                            }
                            col += 4;
                            blockCol++;
                        }
                        pass6Row += 4;
                        pass6Block++;
                    }
                    break;
                // Pass 7 takes every odd row and every column. The column terms add width % 8 to
                // eight per full block, so for a non-negative width columnCount comes out equal to
                // width. Height 10 gives 1 * 4 + 1 = 5 rows (1, 3, 5, 7, 9).
                case 7:
                    rowCount = (uint)((height / 8 + ((height % 8 == 8) ? 1 : 0)) * 4);
                    columnCount = (uint)((width / 8 + ((width % 8 == 8) ? 1 : 0)) * 8);
                    rowCount += ((height % 8 >= 6 && height % 8 < 8) ? 3u : 0u);
                    rowCount += ((height % 8 >= 4 && height % 8 < 6) ? 2u : 0u);
                    rowCount += (uint)((height % 8 < 2 || height % 8 >= 4) ? 0 : 1);
                    columnCount += (uint)((width % 8 != 7) ? 0 : 7);
                    columnCount += (uint)((width % 8 != 6) ? 0 : 6);
                    columnCount += (uint)((width % 8 != 5) ? 0 : 5);
                    columnCount += (uint)((width % 8 != 4) ? 0 : 4);
                    columnCount += (uint)((width % 8 != 3) ? 0 : 3);
                    columnCount += (uint)((width % 8 != 2) ? 0 : 2);
                    columnCount += (uint)((width % 8 != 1) ? 0 : 1);
                    if (rowCount == 0u || columnCount == 0u)
                    {
                        return result;
                    }
                    result = new Graphics.ByteFloatPair[(int)rowCount][];
                    int pass7Row = 0;
                    int pass7Block = 0;
                    // Each block fills four output rows from source rows pass7Block * 8 plus 1, 3,
                    // 5 and 7, and eight columns straight across, with the same bounds guards as
                    // the earlier passes.
                    while (pass7Row < (int)rowCount)
                    {
                        result[pass7Row] = new Graphics.ByteFloatPair[(int)columnCount];
                        if (pass7Row + 1 <= (int)(rowCount - 1u))
                        {
                            result[pass7Row + 1] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        if (pass7Row + 2 <= (int)(rowCount - 1u))
                        {
                            result[pass7Row + 2] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        if (pass7Row + 3 <= (int)(rowCount - 1u))
                        {
                            result[pass7Row + 3] = new Graphics.ByteFloatPair[(int)columnCount];
                        }
                        int col = 0;
                        int blockCol = 0;
                        while (col < (int)columnCount)
                        {
                            result[pass7Row][col] = source[pass7Block * 8 + 1][blockCol * 8];
                            if (col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 1] = source[pass7Block * 8 + 1][blockCol * 8 + 1];
                            }
                            if (col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 2] = source[pass7Block * 8 + 1][blockCol * 8 + 2];
                            }
                            if (col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 3] = source[pass7Block * 8 + 1][blockCol * 8 + 3];
                            }
                            if (col + 4 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 4] = source[pass7Block * 8 + 1][blockCol * 8 + 4];
                            }
                            if (col + 5 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 5] = source[pass7Block * 8 + 1][blockCol * 8 + 5];
                            }
                            if (col + 6 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 6] = source[pass7Block * 8 + 1][blockCol * 8 + 6];
                            }
                            if (col + 7 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row][col + 7] = source[pass7Block * 8 + 1][blockCol * 8 + 7];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u))
                            {
                                result[pass7Row + 1][col] = source[pass7Block * 8 + 3][blockCol * 8];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 1] = source[pass7Block * 8 + 3][blockCol * 8 + 1];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 2] = source[pass7Block * 8 + 3][blockCol * 8 + 2];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 3] = source[pass7Block * 8 + 3][blockCol * 8 + 3];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 4 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 4] = source[pass7Block * 8 + 3][blockCol * 8 + 4];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 5 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 5] = source[pass7Block * 8 + 3][blockCol * 8 + 5];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 6 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 6] = source[pass7Block * 8 + 3][blockCol * 8 + 6];
                            }
                            if (pass7Row + 1 <= (int)(rowCount - 1u) && col + 7 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 1][col + 7] = source[pass7Block * 8 + 3][blockCol * 8 + 7];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u))
                            {
                                result[pass7Row + 2][col] = source[pass7Block * 8 + 5][blockCol * 8];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 1] = source[pass7Block * 8 + 5][blockCol * 8 + 1];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 2] = source[pass7Block * 8 + 5][blockCol * 8 + 2];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 3] = source[pass7Block * 8 + 5][blockCol * 8 + 3];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 4 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 4] = source[pass7Block * 8 + 5][blockCol * 8 + 4];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 5 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 5] = source[pass7Block * 8 + 5][blockCol * 8 + 5];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 6 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 6] = source[pass7Block * 8 + 5][blockCol * 8 + 6];
                            }
                            if (pass7Row + 2 <= (int)(rowCount - 1u) && col + 7 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 2][col + 7] = source[pass7Block * 8 + 5][blockCol * 8 + 7];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u))
                            {
                                result[pass7Row + 3][col] = source[pass7Block * 8 + 7][blockCol * 8];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 1 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 1] = source[pass7Block * 8 + 7][blockCol * 8 + 1];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 2 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 2] = source[pass7Block * 8 + 7][blockCol * 8 + 2];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 3 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 3] = source[pass7Block * 8 + 7][blockCol * 8 + 3];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 4 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 4] = source[pass7Block * 8 + 7][blockCol * 8 + 4];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 5 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 5] = source[pass7Block * 8 + 7][blockCol * 8 + 5];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 6 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 6] = source[pass7Block * 8 + 7][blockCol * 8 + 6];
                            }
                            if (pass7Row + 3 <= (int)(rowCount - 1u) && col + 7 <= (int)(columnCount - 1u))
                            {
                                result[pass7Row + 3][col + 7] = source[pass7Block * 8 + 7][blockCol * 8 + 7];
                            }
                            col += 8;
                            blockCol++;
                        }
                        pass7Row += 4;
                        pass7Block++;
                    }
                    break;
            }
            // Result is null here only for a pass number outside 1 to 7, since empty passes have
            // already returned.
            return result;
        }

        /// <summary>
        /// Reports Width as it is, whether or not the rows are interlaced and whatever the lengths
        /// of the stored pixel rows.
        /// </summary>
        internal override int ActualWidth
        {
            get
            {
                return this.Width;
            }
        }
    }
}
