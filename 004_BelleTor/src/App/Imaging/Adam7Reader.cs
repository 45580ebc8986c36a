/*
 * Splits a matrix of two-byte point values into PNG scanlines for the base PngEncoder, either as
 * the whole image or as one of the seven Adam7 interlace passes. The constructor keeps a private
 * copy of the matrix in sourcePoints. GetScanlineCount chooses what to emit: it fills the shared
 * currentPoints field, with ExtractPass's output or with the full copy, and returns its row count.
 * GetScanline then turns one row of currentPoints into big-endian byte pairs. GetScanlineCount
 * must therefore run for a pass before any GetScanline call for that pass, and each call discards
 * the rows the previous pass left.
 */
using System.IO;

namespace App.Imaging
{
    /// <summary>
    /// Encoder whose pixel data comes from a prebuilt point matrix indexed [row][column], that is
    /// [y][x], rather than from WriteImageData.
    /// </summary>
    class Adam7Reader : PngEncoding.PngEncoder
    {
        #region "Private Members"
        /// <summary>
        /// Rows of the pass being emitted. It is null until GetScanlineCount runs, and it stays
        /// null after a call for an empty pass or a pass number outside 1 to 7.
        /// </summary>
        private Graphics.PackedShort[][] currentPoints;
        /// <summary>
        /// Copy made in the constructor. Every pass is read from it, and nothing in this class
        /// writes to it after construction.
        /// </summary>
        private Graphics.PackedShort[][] sourcePoints;
        #endregion

        #region "Constructor"
        /// <summary>
        /// Forwards the header values and extraData to the base encoder and stores a copy of
        /// points. points and each of its rows must be non-null, because CopyMatrix reads every
        /// row's Length. For interlaced output the copy should have at least Height rows of at
        /// least Width entries, since ExtractPass indexes it up to those bounds.
        /// </summary>
        internal Adam7Reader(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, Graphics.PackedShort[][] points, byte[] extraData)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, extraData)
        {
            // Copy into temp matrix
            this.sourcePoints = CopyMatrix(points);
        }
        #endregion

        #region "Private Methods"
        /// <summary>
        /// Creates a new outer array and a new array per row, copying entries one at a time.
        /// Afterwards, replacing an entry in the caller's arrays does not change the copy. Walking
        /// the indices backwards still visits every one, so the order has no effect on the result.
        /// </summary>
        private Graphics.PackedShort[][] CopyMatrix(Graphics.PackedShort[][] source)
        {
            Graphics.PackedShort[][] copy = new Graphics.PackedShort[source.Length][];
            for (int row = source.Length - 1; row >= 0; row--)
            {
                // Each copied row takes its source row's own length, so a ragged input stays
                // ragged.
                copy[row] = new Graphics.PackedShort[source[row].Length];
                for (int col = source[row].Length - 1; col >= 0; col--)
                {
                    copy[row][col] = source[row][col];
                }
            }
            return copy;
        }

        #endregion

        #region "Overridden Methods"
        /// <summary>
        /// Serialises one row of currentPoints as two bytes per point, high byte first, so a Value
        /// of 0x1234 becomes 0x12 then 0x34. row must be below the count GetScanlineCount last
        /// returned, and that count must not have been 0, since currentPoints would then be null.
        /// For interlaced passes, row indexes the pass's reduced matrix, not the image.
        /// </summary>
        internal override byte[] GetScanline(int row)
        {
            // The buffer holds exactly two bytes per point, and nothing else is added to the line.
            byte[] line = new byte[(this.currentPoints[row].Length * 2)];
            int count = this.currentPoints[row].Length;
            // offset advances by two per point and ends at line.Length.
            int offset = 0;

            for (int index = 0; index < count; index++)
            {
                // Add point
                Graphics.PackedShort point = this.currentPoints[row][index];

                // Masking keeps bits 8 to 15 and the shift moves them into the low byte. Any bits
                // above 15 that Value might carry are dropped.
                line[offset++] = (byte)((point.Value & 0xFF00) >> 8);
                // The low eight bits follow as the second byte of the pair.
                line[offset++] = (byte)(point.Value & 0xFF);
            }
            return line;
        }

        /// <summary>
        /// Leaves the stream untouched. The only pixel bytes this class supplies are the ones
        /// GetScanline returns.
        /// </summary>
        internal override void WriteImageData(MemoryStream stream)
        {
            // Do nothing... points already added to map
        }

        /// <summary>
        /// Chooses the rows for a pass and returns how many there are. When interlaced is set,
        /// ExtractPass builds the pass; a pass number other than 1 to 7, or a pass with no pixels
        /// at this size, yields 0. When it is not set, pass is ignored and the full copy is used.
        /// currentPoints is replaced on every call, so rows from an earlier pass stop being
        /// available to GetScanline.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            // Calculate points?
            if (interlaced)
            {
                // A new matrix is built on every call, even for a pass number that was used
                // before.
                this.currentPoints = this.ExtractPass(pass);
            }
            else
            {
                // Shares the stored copy by reference. The count returned is then
                // sourcePoints.Length, the matrix's own row count, not Height.
                this.currentPoints = this.sourcePoints;
            }

            // A null result means either an empty pass, such as pass 2 on an image narrower than 5
            // pixels, or an unmatched pass number.
            if (this.currentPoints == null)
            {
                return 0;
            }
            else
            {
                return this.currentPoints.Length;
            }
        }


        /// <summary>
        /// Gathers the pixels of one Adam7 pass into a compact matrix in scan order. Each case
        /// first sizes the pass from Height and Width, using division by 8 plus corrections for the
        /// remainder, and returns null if either size is 0. It then walks the image in 8x8 blocks:
        /// srcRow and srcCol count blocks, and each block contributes a fixed set of offsets. The
        /// guards on row + k and col + k drop offsets beyond the pass size in the last partial
        /// block, which keeps both the result writes and the source reads in range.
        /// </summary>
        private Graphics.PackedShort[][] ExtractPass(int pass)
        {
            // Reads use the stored copy, never currentPoints, so the previous pass cannot affect
            // this one.
            Graphics.PackedShort[][] source = this.sourcePoints;
            Graphics.PackedShort[][] result = null;
            // Pass sizes come from the header Width and Height, not from the dimensions of
            // sourcePoints.
            int height = this.Height;
            int width = this.Width;

            // A pass number outside 1 to 7 matches no case, and result stays null.
            switch (pass)
            {
                // Pass 1 takes the top-left pixel of each 8x8 block, at rows and columns 0, 8, 16
                // and so on. A 10x10 image gives 2 rows and 2 columns, taken from (0,0), (0,8),
                // (8,0) and (8,8).
                case 1:
                    {
                        // height % 8 < 1 means no remainder. Any remainder adds one partial block,
                        // which always contains a row-0 pixel, so the count is rounded up.
                        uint rows = (uint)((height / 8) + ((height % 8 < 1) ? 0 : 1));
                        uint cols = (uint)((width / 8) + ((width % 8 < 1) ? 0 : 1));

                        // This is reached only when Width or Height is 0.
                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        for (uint row = 0; row < rows; row++)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            for (uint col = 0; col < cols; col++)
                            {
                                result[row][col] = source[row * 8][col * 8];
                            }
                        }
                    }
                    break;
                // Pass 2 takes column 4 of every block on rows 0, 8, 16 and so on. A partial block
                // adds a column only when width % 8 is at least 5, so width 10 gives 1 column, at
                // x = 4.
                case 2:
                    {
                        uint rows = (uint)((height / 8) + ((height % 8 < 1) ? 0 : 1));
                        uint cols = (uint)((width / 8) + ((width % 8 < 5) ? 0 : 1));

                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        for (uint row = 0; row < rows; row++)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            for (uint col = 0; col < cols; col++)
                            {
                                result[row][col] = source[row * 8][(col * 8) + 4];
                            }
                        }
                    }
                    break;
                // Pass 3 takes rows 4, 12, 20 and so on, and columns 0, 4, 8 and so on. Each block
                // supplies up to two columns, at offsets 0 and 4.
                case 3:
                    {
                        // A partial block reaches row 4 only when height % 8 is at least 5, so
                        // height 5 gives 1 row and height 4 gives none.
                        uint rows = (uint)((height / 8) + ((height % 8 < 5) ? 0 : 1));
                        // Each block that reaches column 4 gives two columns. A partial block of 1
                        // to 4 columns reaches only column 0 and gives one. Width 10 gives (1 + 0)
                        // * 2 + 1 = 3 columns, at x = 0, 4 and 8.
                        uint cols = (uint)((((width / 8) + ((width % 8 < 5) ? 0 : 1)) * 2) + ((width % 8 < 1 || width % 8 >= 5) ? 0 : 1));


                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        for (uint row = 0; row < rows; row++)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            uint col = 0;
                            uint srcCol = 0;
                            // col steps by two while srcCol steps by one block. With 3 columns,
                            // the second block writes col 2 from x = 8, and the guard skips col 3.
                            while (col < cols)
                            {
                                result[row][col] = source[(row * 8) + 4][srcCol * 8];
                                // (col + 1) <= (cols - 1) means col + 1 < cols. cols is at least 1
                                // here, so cols - 1 cannot wrap.
                                if ((col + 1) <= (cols - 1))
                                {
                                    result[row][col + 1] = source[(row * 8) + 4][(srcCol * 8) + 4];
                                }
                                col += 2;
                                srcCol++;
                            }
                        }
                    }
                    break;
                // Pass 4 takes rows 0, 4, 8 and so on, and columns 2, 6, 10 and so on. Each block
                // fills a 2x2 cell of result from offsets (0,2), (0,6), (4,2) and (4,6).
                case 4:
                    {
                        // Counts rows 0, 4, 8 and so on below Height. A block reaching row 4 gives
                        // two, and a remainder of 1 to 4 gives one. Height 5 gives (0 + 1) * 2 =
                        // 2, and height 4 gives 1.
                        uint rows = (uint)((((height / 8) + ((height % 8 < 5) ? 0 : 1)) * 2) + ((height % 8 < 1 || height % 8 >= 5) ? 0 : 1));

                        // Same pattern shifted by 2: a block reaches column 6 when width % 8 is at
                        // least 7, and only column 2 when it is 3 to 6. Width 7 gives 2 columns,
                        // while width 2 gives 0 and the pass is empty.
                        uint cols = (uint)((((width / 8) + ((width % 8 < 7) ? 0 : 1)) * 2) + ((width % 8 < 3 || width % 8 >= 7) ? 0 : 1));



                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        uint row = 0;
                        uint srcRow = 0;
                        while (row < rows)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            // The second row of a pair exists only when it lies below rows.
                            // Otherwise the last pair is half-filled, and result[row + 1] is never
                            // allocated or written.
                            if ((row + 1) <= (rows - 1))
                            {
                                result[row + 1] = new Graphics.PackedShort[cols];
                            }

                            uint col = 0;
                            uint srcCol = 0;
                            while (col < cols)
                            {
                                result[row][col] = source[srcRow * 8][(srcCol * 8) + 2];
                                if ((col + 1) <= (cols - 1))
                                {
                                    result[row][col + 1] = source[srcRow * 8][(srcCol * 8) + 6];
                                }

                                if ((row + 1) <= (rows - 1))
                                {
                                    result[row + 1][col] = source[(srcRow * 8) + 4][(srcCol * 8) + 2];
                                }

                                if (((row + 1) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 1][col + 1] = source[(srcRow * 8) + 4][(srcCol * 8) + 6];
                                }
                                col += 2;
                                srcCol++;
                            }
                            row += 2;
                            srcRow++;
                        }
                    }
                    break;
                // Pass 5 takes rows 2, 6, 10 and so on, and columns 0, 2, 4 and so on. Each block
                // fills a 2x4 cell from source rows +2 and +6 and columns +0, +2, +4 and +6.
                case 5:
                    {
                        // A block gives two rows when it reaches row 6, which needs a full block
                        // or a remainder of 7, and one row for a remainder of 3 to 6. Height 7
                        // gives 2, height 3 gives 1 and height 2 gives 0.
                        uint rows = (uint)((((height / 8) + ((height % 8 < 7) ? 0 : 1)) * 2) + ((height % 8 < 3 || height % 8 >= 7) ? 0 : 1));
                        // Even columns, which is width halved and rounded up. A full block gives
                        // four, and remainders 5-6, 3-4 and 1-2 give 3, 2 and 1. Width 10 gives 4
                        // + 1 = 5.
                        uint cols = (uint)((((width / 8) + ((width % 8 < 7) ? 0 : 1)) * 4) + ((width % 8 >= 5 && width % 8 < 7) ? 3 : 0) + ((width % 8 >= 3 && width % 8 < 5) ? 2 : 0) + ((width % 8 < 1 || width % 8 >= 3) ? 0 : 1));

                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        uint row = 0;
                        uint srcRow = 0;
                        while (row < rows)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            if ((row + 1) <= (rows - 1))
                            {
                                result[row + 1] = new Graphics.PackedShort[cols];
                            }
                            uint col = 0;
                            uint srcCol = 0;
                            // col moves four at a time. Each of the four column slots and the
                            // second row are guarded separately, so a partial block writes only
                            // the cells that exist.
                            while (col < cols)
                            {
                                result[row][col] = source[(srcRow * 8) + 2][srcCol * 8];
                                if ((col + 1) <= (cols - 1))
                                {
                                    result[row][col + 1] = source[(srcRow * 8) + 2][(srcCol * 8) + 2];
                                }
                                if ((col + 2) <= (cols - 1))
                                {
                                    result[row][col + 2] = source[(srcRow * 8) + 2][(srcCol * 8) + 4];
                                }
                                if ((col + 3) <= (cols - 1))
                                {
                                    result[row][col + 3] = source[(srcRow * 8) + 2][(srcCol * 8) + 6];
                                }
                                if ((row + 1) <= (rows - 1))
                                {
                                    result[row + 1][col] = source[(srcRow * 8) + 6][srcCol * 8];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 1][col + 1] = source[(srcRow * 8) + 6][(srcCol * 8) + 2];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 1][col + 2] = source[(srcRow * 8) + 6][(srcCol * 8) + 4];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 1][col + 3] = source[(srcRow * 8) + 6][(srcCol * 8) + 6];
                                }
                                col += 4;
                                srcCol++;
                            }
                            row += 2;
                            srcRow++;
                        }
                    }
                    break;
                // Pass 6 takes rows 0, 2, 4 and so on, and columns 1, 3, 5 and so on. Each block
                // fills a 4x4 cell from source rows +0, +2, +4 and +6 and columns +1, +3, +5 and
                // +7.
                case 6:
                    {
                        // Even rows, which is height halved and rounded up. Height 10 gives 4 + 1
                        // = 5, and height 7 gives 4.
                        uint rows = (uint)((((height / 8) + ((height % 8 < 7) ? 0 : 1)) * 4) + ((height % 8 >= 5 && height % 8 < 7) ? 3 : 0) + ((height % 8 >= 3 && height % 8 < 5) ? 2 : 0) + ((height % 8 < 1 || height % 8 >= 3) ? 0 : 1));
                        // Odd columns, which is width halved and rounded down. width % 8 is at
                        // most 7, so the (width % 8 < 8) test adds 0 and the block term is width /
                        // 8 * 4. Remainders 2-3, 4-5 and 6-7 add 1, 2 and 3. Width 10 gives 5,
                        // while width 1 gives 0 and the pass is empty.
                        uint cols = (uint)((((width / 8) + ((width % 8 < 8) ? 0 : 1)) * 4) + ((width % 8 >= 6 && width % 8 < 8) ? 3 : 0) + ((width % 8 >= 4 && width % 8 < 6) ? 2 : 0) + ((width % 8 < 2 || width % 8 >= 4) ? 0 : 1));



                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        uint row = 0;
                        uint srcRow = 0;
                        while (row < rows)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            // Up to three more rows are allocated, each only if it lies below
                            // rows, so the last block may fill 1 to 4 rows.
                            if ((row + 1) <= (rows - 1))
                            {
                                result[row + 1] = new Graphics.PackedShort[cols];
                            }
                            if ((row + 2) <= (rows - 1))
                            {
                                result[row + 2] = new Graphics.PackedShort[cols];
                            }
                            if ((row + 3) <= (rows - 1))
                            {
                                result[row + 3] = new Graphics.PackedShort[cols];
                            }
                            uint col = 0;
                            uint srcCol = 0;
                            // col moves four at a time across one block. For each of the four
                            // target rows, the guards write only the columns and rows that exist.
                            while (col < cols)
                            {
                                result[row][col] = source[srcRow * 8][(srcCol * 8) + 1];
                                if ((col + 1) <= (cols - 1))
                                {
                                    result[row][col + 1] = source[srcRow * 8][(srcCol * 8) + 3];
                                }
                                if ((col + 2) <= (cols - 1))
                                {
                                    result[row][col + 2] = source[srcRow * 8][(srcCol * 8) + 5];
                                }
                                if ((col + 3) <= (cols - 1))
                                {
                                    result[row][col + 3] = source[srcRow * 8][(srcCol * 8) + 7];
                                }
                                if ((row + 1) <= (rows - 1))
                                {
                                    result[row + 1][col] = source[(srcRow * 8) + 2][(srcCol * 8) + 1];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 1][col + 1] = source[(srcRow * 8) + 2][(srcCol * 8) + 3];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 1][col + 2] = source[(srcRow * 8) + 2][(srcCol * 8) + 5];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 1][col + 3] = source[(srcRow * 8) + 2][(srcCol * 8) + 7];
                                }
                                if ((row + 2) <= (rows - 1))
                                {
                                    result[row + 2][col] = source[(srcRow * 8) + 4][(srcCol * 8) + 1];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 2][col + 1] = source[(srcRow * 8) + 4][(srcCol * 8) + 3];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 2][col + 2] = source[(srcRow * 8) + 4][(srcCol * 8) + 5];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 2][col + 3] = source[(srcRow * 8) + 4][(srcCol * 8) + 7];
                                }
                                if ((row + 3) <= (rows - 1))
                                {
                                    result[row + 3][col] = source[(srcRow * 8) + 6][(srcCol * 8) + 1];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 3][col + 1] = source[(srcRow * 8) + 6][(srcCol * 8) + 3];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 3][col + 2] = source[(srcRow * 8) + 6][(srcCol * 8) + 5];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 3][col + 3] = source[(srcRow * 8) + 6][(srcCol * 8) + 7];
                                }
                                col += 4;
                                srcCol++;
                            }
                            row += 4;
                            srcRow++;
                        }
                    }
                    break;
                // Pass 7 takes every pixel on rows 1, 3, 5 and so on. Each block fills a 4x8 cell
                // from source rows +1, +3, +5 and +7 across all eight columns.
                case 7:
                    {
                        // height % 8 and width % 8 never reach 8, so these start at height / 8 * 4
                        // rows and width / 8 * 8 columns.
                        uint rows = (uint)((height / 8 + ((height % 8 == 8) ? 1 : 0)) * 4);
                        uint cols = (uint)((width / 8 + ((width % 8 == 8) ? 1 : 0)) * 8);
                        // Odd rows in a partial block: remainders 2-3, 4-5 and 6-7 add 1, 2 and 3,
                        // so rows equals height / 2. Height 10 gives 4 + 1 = 5.
                        rows += (uint)(height % 8 >= 6 && height % 8 < 8 ? 3 : 0);
                        rows += (uint)(height % 8 >= 4 && height % 8 < 6 ? 2 : 0);
                        rows += (uint)((height % 8 >= 2 && height % 8 < 4) ? 1 : 0);
                        // At most one of these additions applies, and it adds width % 8, so cols
                        // equals Width because this pass covers every column.
                        cols += (uint)(width % 8 == 7 ? 7 : 0);
                        cols += (uint)(width % 8 == 6 ? 6 : 0);
                        cols += (uint)(width % 8 == 5 ? 5 : 0);
                        cols += (uint)(width % 8 == 4 ? 4 : 0);
                        cols += (uint)(width % 8 == 3 ? 3 : 0);
                        cols += (uint)(width % 8 == 2 ? 2 : 0);
                        cols += (uint)(width % 8 == 1 ? 1 : 0);
                        // This is zero when Height is below 2 or Width is 0.
                        if ((rows == 0) || (cols == 0))
                        {
                            return (result);
                        }

                        result = new Graphics.PackedShort[rows][];
                        uint row = 0;
                        uint srcRow = 0;
                        while (row < rows)
                        {
                            result[row] = new Graphics.PackedShort[cols];
                            if ((row + 1) <= (rows - 1))
                            {
                                result[row + 1] = new Graphics.PackedShort[cols];
                            }
                            if ((row + 2) <= (rows - 1))
                            {
                                result[row + 2] = new Graphics.PackedShort[cols];
                            }
                            if ((row + 3) <= (rows - 1))
                            {
                                result[row + 3] = new Graphics.PackedShort[cols];
                            }
                            uint col = 0;
                            uint srcCol = 0;
                            // col moves eight at a time through one block. The guards trim the
                            // final partial block to width % 8 columns and drop rows beyond rows.
                            while (col < cols)
                            {
                                result[row][col] = source[(srcRow * 8) + 1][srcCol * 8];
                                if ((col + 1) <= (cols - 1))
                                {
                                    result[row][col + 1] = source[(srcRow * 8) + 1][(srcCol * 8) + 1];
                                }
                                if ((col + 2) <= (cols - 1))
                                {
                                    result[row][col + 2] = source[(srcRow * 8) + 1][(srcCol * 8) + 2];
                                }
                                if ((col + 3) <= (cols - 1))
                                {
                                    result[row][col + 3] = source[(srcRow * 8) + 1][(srcCol * 8) + 3];
                                }
                                if ((col + 4) <= (cols - 1))
                                {
                                    result[row][col + 4] = source[(srcRow * 8) + 1][(srcCol * 8) + 4];
                                }
                                if ((col + 5) <= (cols - 1))
                                {
                                    result[row][col + 5] = source[(srcRow * 8) + 1][(srcCol * 8) + 5];
                                }
                                if ((col + 6) <= (cols - 1))
                                {
                                    result[row][col + 6] = source[(srcRow * 8) + 1][(srcCol * 8) + 6];
                                }
                                if ((col + 7) <= (cols - 1))
                                {
                                    result[row][col + 7] = source[(srcRow * 8) + 1][(srcCol * 8) + 7];
                                }
                                if ((row + 1) <= (rows - 1))
                                {
                                    result[row + 1][col] = source[(srcRow * 8) + 3][srcCol * 8];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 1][col + 1] = source[(srcRow * 8) + 3][(srcCol * 8) + 1];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 1][col + 2] = source[(srcRow * 8) + 3][(srcCol * 8) + 2];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 1][col + 3] = source[(srcRow * 8) + 3][(srcCol * 8) + 3];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 4) <= (cols - 1)))
                                {
                                    result[row + 1][col + 4] = source[(srcRow * 8) + 3][(srcCol * 8) + 4];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 5) <= (cols - 1)))
                                {
                                    result[row + 1][col + 5] = source[(srcRow * 8) + 3][(srcCol * 8) + 5];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 6) <= (cols - 1)))
                                {
                                    result[row + 1][col + 6] = source[(srcRow * 8) + 3][(srcCol * 8) + 6];
                                }
                                if (((row + 1) <= (rows - 1)) && ((col + 7) <= (cols - 1)))
                                {
                                    result[row + 1][col + 7] = source[(srcRow * 8) + 3][(srcCol * 8) + 7];
                                }
                                if ((row + 2) <= (rows - 1))
                                {
                                    result[row + 2][col] = source[(srcRow * 8) + 5][srcCol * 8];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 2][col + 1] = source[(srcRow * 8) + 5][(srcCol * 8) + 1];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 2][col + 2] = source[(srcRow * 8) + 5][(srcCol * 8) + 2];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 2][col + 3] = source[(srcRow * 8) + 5][(srcCol * 8) + 3];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 4) <= (cols - 1)))
                                {
                                    result[row + 2][col + 4] = source[(srcRow * 8) + 5][(srcCol * 8) + 4];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 5) <= (cols - 1)))
                                {
                                    result[row + 2][col + 5] = source[(srcRow * 8) + 5][(srcCol * 8) + 5];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 6) <= (cols - 1)))
                                {
                                    result[row + 2][col + 6] = source[(srcRow * 8) + 5][(srcCol * 8) + 6];
                                }
                                if (((row + 2) <= (rows - 1)) && ((col + 7) <= (cols - 1)))
                                {
                                    result[row + 2][col + 7] = source[(srcRow * 8) + 5][(srcCol * 8) + 7];
                                }
                                if ((row + 3) <= (rows - 1))
                                {
                                    result[row + 3][col] = source[(srcRow * 8) + 7][srcCol * 8];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 1) <= (cols - 1)))
                                {
                                    result[row + 3][col + 1] = source[(srcRow * 8) + 7][(srcCol * 8) + 1];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 2) <= (cols - 1)))
                                {
                                    result[row + 3][col + 2] = source[(srcRow * 8) + 7][(srcCol * 8) + 2];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 3) <= (cols - 1)))
                                {
                                    result[row + 3][col + 3] = source[(srcRow * 8) + 7][(srcCol * 8) + 3];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 4) <= (cols - 1)))
                                {
                                    result[row + 3][col + 4] = source[(srcRow * 8) + 7][(srcCol * 8) + 4];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 5) <= (cols - 1)))
                                {
                                    result[row + 3][col + 5] = source[(srcRow * 8) + 7][(srcCol * 8) + 5];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 6) <= (cols - 1)))
                                {
                                    result[row + 3][col + 6] = source[(srcRow * 8) + 7][(srcCol * 8) + 6];
                                }
                                if (((row + 3) <= (rows - 1)) && ((col + 7) <= (cols - 1)))
                                {
                                    result[row + 3][col + 7] = source[(srcRow * 8) + 7][(srcCol * 8) + 7];
                                }
                                col += 8;
                                srcCol++;
                            }
                            row += 4;
                            srcRow++;
                        }
                    }
                    break;
            }


            // Null for an empty pass or an unmatched pass number, which GetScanlineCount turns
            // into 0.
            return (result);
        }

        /// <summary>
        /// Returns Width whichever pass currentPoints holds, rather than the column count of that
        /// pass's rows.
        /// </summary>
        internal override int ActualWidth
        {
            get
            {
                return (this.Width);
            }
        }
        #endregion
    }
}
