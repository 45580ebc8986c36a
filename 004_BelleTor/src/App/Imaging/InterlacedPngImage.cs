/*
 * Feeds an RGB pixel grid to the PngEncoder base class one scanline at a time, either whole or
 * split into the seven Adam7 interlace passes. It also writes a tRNS chunk when transparency bytes
 * were supplied. The constructor copies the caller's rows into new row arrays. For each pass,
 * GetScanlineCount must run first: it picks the full grid or that pass's sub-grid, stores it in
 * passPixels and returns its row count. GetScanline then reads rows from that stored grid, so the
 * two calls share state and must stay in that order. ExtractPass builds each sub-grid by counting
 * how many of the pass's sample positions fall inside Width and Height, then copying those pixels
 * one 8x8 block at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Imaging
{
    /// <summary>
    /// Pixels are indexed [row][column], that is [y][x], both here and in the grids ExtractPass
    /// returns.
    /// </summary>
    class InterlacedPngImage : PngEncoding.PngEncoder
    {
        /// <summary>
        /// Grid for the pass chosen by the latest GetScanlineCount call. It is null before the
        /// first call, and also when the chosen pass holds no pixels.
        /// </summary>
        private Graphics.ByteTriple[][] passPixels;
        /// <summary>
        /// Private copy of the source rows that every pass is cut from. ExtractPass reads it using
        /// Width and Height, so it needs at least Height rows of at least Width pixels each.
        /// </summary>
        private Graphics.ByteTriple[][] pixels;
        /// <summary>
        /// Header fields and transparency go to the base encoder. The pixel rows are copied here so
        /// that the encoder works on its own row arrays.
        /// </summary>
        internal InterlacedPngImage(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, Graphics.ByteTriple[][] source, byte[] transparency)
            : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, transparency)
        {
            this.pixels = this.CopyPixels(source);
        }
        /// <summary>
        /// Allocates one new row per source row with that row's own length, so a jagged source
        /// keeps its shape. Each element is then assigned across. Walking from the last index down
        /// gives the same result as walking up.
        /// </summary>
        private Graphics.ByteTriple[][] CopyPixels(Graphics.ByteTriple[][] source)
        {
            Graphics.ByteTriple[][] copy = new Graphics.ByteTriple[source.Length][];
            for (int row = source.Length - 1; row >= 0; row--)
            {
                copy[row] = new Graphics.ByteTriple[source[row].Length];
                for (int col = source[row].Length - 1; col >= 0; col--)
                {
                    copy[row][col] = source[row][col];
                }
            }
            return copy;
        }
        /// <summary>
        /// Only valid after GetScanlineCount has set passPixels for the current pass. line must lie
        /// in 0 to that count minus one.
        /// </summary>
        internal override byte[] GetScanline(int line)
        {
            // Three output bytes per pixel in First, Second, Third order. For example, a pass row
            // of 2 pixels yields 6 bytes: p0.First, p0.Second, p0.Third, p1.First, p1.Second,
            // p1.Third.
            byte[] bytes = new byte[this.passPixels[line].Length * 3];
            int count = this.passPixels[line].Length;
            int index = 0;
            for (int i = 0; i < count; i++)
            {
                Graphics.ByteTriple pixel = this.passPixels[line][i];
                bytes[index++] = pixel.First;
                bytes[index++] = pixel.Second;
                bytes[index++] = pixel.Third;
            }
            return bytes;
        }
        /// <summary>
        /// Writes a single tRNS chunk when Trns is set and nothing when it is null. Trns must hold
        /// at least six bytes, because indexes 0 to 5 are read.
        /// </summary>
        internal override void WriteImageData(System.IO.MemoryStream stream)
        {
            if (Trns != null)
            {
                // Buffer holds the 4-byte chunk type followed by the 6 data bytes. That is the
                // range PNG's CRC covers, so the same buffer is reused for the checksum.
                byte[] chunk = new byte[10];
                Quantization.ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo((Array)(chunk), 0);
                chunk[4] = Trns[0];
                chunk[5] = Trns[1];
                chunk[6] = Trns[2];
                chunk[7] = Trns[3];
                chunk[8] = Trns[4];
                chunk[9] = Trns[5];
                // The chunk starts with its data length, 6, written as four bytes. That matches
                // the six data bytes copied above, the size PNG gives a truecolour tRNS of three
                // 16-bit samples.
                stream.Write(Quantization.ByteConverter.ToBytes(6u), 0, (int)(4));
                stream.Write(chunk, 0, chunk.Length);
                // The CRC is taken over type plus data (10 bytes) and written last, after the
                // data.
                stream.Write(Quantization.Crc32.Compute(chunk, chunk.Length), 0, (int)(4));
            }
        }
        /// <summary>
        /// Has a side effect: it replaces passPixels, which every later GetScanline call reads. A
        /// return of 0 means the pass has no scanlines. That happens when ExtractPass returns null,
        /// either because the image is too small to reach any sample of the pass or because pass is
        /// outside 1 to 7.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            // When not interlaced, the full grid is used as is, so its row count is simply the
            // number of source rows.
            if (interlaced)
            {
                this.passPixels = this.ExtractPass((int)(pass));
            }
            else
            {
                this.passPixels = this.pixels;
            }
            if (this.passPixels == null)
            {
                return 0;
            }
            return this.passPixels.Length;
        }
        /// <summary>
        /// Returns the sub-image for one Adam7 pass (1 to 7), or null when the pass is empty or the
        /// number is out of range. Each case first works out the pass's row and column counts from
        /// Height and Width. It then walks the image in 8x8 blocks, copying each block's samples
        /// into consecutive result cells. Result cells past the computed counts are skipped.
        /// Because the counts cover only in-image positions, skipping them also keeps source reads
        /// inside the image.
        /// </summary>
        private Graphics.ByteTriple[][] ExtractPass(int pass)
        {
            Graphics.ByteTriple[][] source = this.pixels;
            Graphics.ByteTriple[][] result = null;
            int height = (int)Height;
            int width = (int)Width;
            uint rows, columns;
            switch (pass)
            {
                // Pass 1 samples x and y that are multiples of 8, one pixel per block. Each count
                // is Width or Height divided by 8, rounded up. For example, Width 17 gives 2 + 1 =
                // 3 columns: x = 0, 8, 16.
                case 1:
                    rows = ((uint)((height / 8) + (height % 8 >= 1 ? 1 : 0)));
                    columns = ((uint)((width / 8) + (width % 8 >= 1 ? 1 : 0)));
                    // A zero count means the pass is empty. null is returned so GetScanlineCount
                    // reports zero scanlines.
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        for (int col = 0; col < columns; col++)
                        {
                            result[row][col] = source[row * 8][col * 8];
                        }
                    }
                    break;
                // Pass 2 samples y that are multiples of 8 and x = 4 mod 8.
                case 2:
                    rows = ((uint)((height / 8) + (height % 8 >= 1 ? 1 : 0)));
                    // A trailing partial block contributes its x = 4 sample only when at least 5
                    // pixels of it exist. Width 12 gives 1 + 1 = 2 columns (x = 4 and 8 + 4 = 12?
                    // no: 12 is out, so x = 4 and x = 12 is excluded). Worked more carefully,
                    // Width 13 gives 1 + 1 = 2 columns: x = 4 and 12. Width 4 gives 0, so the pass
                    // is empty.
                    columns = ((uint)((width / 8) + (width % 8 >= 5 ? 1 : 0)));
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        for (int col = 0; col < columns; col++)
                        {
                            result[row][col] = source[row * 8][(col * 8) + 4];
                        }
                    }
                    break;
                // Pass 3 samples y = 4 mod 8 and x that are multiples of 4, two pixels per block
                // per row.
                case 3:
                    // Rows exist only when the trailing partial block is at least 5 rows tall.
                    // Height 4 yields 0 rows, so the pass is empty.
                    rows = ((uint)((height / 8) + (height % 8 >= 5 ? 1 : 0)));
                    // Each full or nearly full block contributes 2 columns. A remainder of 1 to 4
                    // adds only the x = 0 sample. Width 9 gives 2 * 1 + 1 = 3 columns: x = 0, 4,
                    // 8.
                    columns = (((uint)((width / 8) + (width % 8 >= 5 ? 1 : 0))) * 2);
                    columns += ((uint)((width % 8 >= 1 && width % 8 < 5) ? 1 : 0));
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        // col advances by 2 per block. col + 1 is written only while it is below
                        // columns, so an odd column count leaves the last block with its first
                        // sample only.
                        for (int col = 0, blockCol = 0; col < columns; col += 2, blockCol++)
                        {
                            result[row][col] = source[(row * 8) + 4][blockCol * 8];
                            // The comparison is done in long because columns is unsigned and col
                            // is signed. columns - 1 cannot wrap here, since a zero count has
                            // already returned.
                            if ((long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row][col + 1] = source[(row * 8) + 4][(blockCol * 8) + 4];
                            }
                        }
                    }
                    break;
                // Pass 4 samples y that are multiples of 4 and x = 2 mod 4. A block gives a 2x2
                // patch of results, from rows 0 and 4 and columns 2 and 6.
                case 4:
                    // Two rows per block; a remainder of 1 to 4 adds just the y = 0 row. Height 10
                    // gives 2 * 1 + 1 = 3 rows: y = 0, 4, 8.
                    rows = (((uint)((height / 8) + (height % 8 >= 5 ? 1 : 0))) * 2);
                    rows += ((uint)((height % 8 >= 1 && height % 8 < 5) ? 1 : 0));
                    // A partial block adds both columns when its remainder reaches 7, and one
                    // column (x = 2) for a remainder of 3 to 6. Width 7 gives 2 columns: x = 2, 6.
                    // Width 3 gives 1.
                    columns = (((uint)((width / 8) + (width % 8 >= 7 ? 1 : 0))) * 2);
                    columns += ((uint)((width % 8 >= 3 && width % 8 < 7) ? 1 : 0));
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    // Two result rows are filled per block row. The second row is allocated only
                    // when it exists, and writes to it are guarded by the same test.
                    for (int row = 0, blockRow = 0; row < rows; row += 2, blockRow++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        if ((long)(row + 1) <= (long)(rows - 1))
                        {
                            result[row + 1] = new Graphics.ByteTriple[columns];
                        }
                        for (int col = 0, blockCol = 0; col < columns; col += 2, blockCol++)
                        {
                            // Top-left of the 2x2 patch. The other three cells come from x + 4
                            // and/or y + 4 in the same block, each only when its result row or
                            // column exists.
                            result[row][col] = source[blockRow * 8][(blockCol * 8) + 2];
                            if ((long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row][col + 1] = source[blockRow * 8][(blockCol * 8) + 6];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1))
                            {
                                result[row + 1][col] = source[(blockRow * 8) + 4][(blockCol * 8) + 2];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 1] = source[(blockRow * 8) + 4][(blockCol * 8) + 6];
                            }
                        }
                    }
                    break;
                // Pass 5 samples y = 2 mod 4 and even x. A block gives 2 rows (y = 2 and 6) of up
                // to 4 columns (x = 0, 2, 4, 6).
                case 5:
                    // A partial block adds two rows when its remainder is 7 and one row (y = 2)
                    // for 3 to 6. Height 5 gives 1 row.
                    rows = (((uint)((height / 8) + (height % 8 >= 7 ? 1 : 0))) * 2);
                    rows += ((uint)((height % 8 >= 3 && height % 8 < 7) ? 1 : 0));
                    // A partial block adds one column per even x below the remainder. Width 5
                    // gives 0 + 3 = 3 columns: x = 0, 2, 4. Width 8 gives 4.
                    columns = (((uint)((width / 8) + (width % 8 >= 7 ? 1 : 0))) * 4);
                    columns += (uint)((width % 8 >= 5 && width % 8 < 7) ? 3 : 0);
                    columns += (uint)((width % 8 >= 3 && width % 8 < 5) ? 2 : 0);
                    columns += ((uint)((width % 8 >= 1 && width % 8 < 3) ? 1 : 0));
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    for (int row = 0, blockRow = 0; row < rows; row += 2, blockRow++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        if ((long)(row + 1) <= (long)(rows - 1))
                        {
                            result[row + 1] = new Graphics.ByteTriple[columns];
                        }
                        // col steps by 4 per block. Each of the eight samples is written only if
                        // its result row and column exist.
                        for (int col = 0, blockCol = 0; col < columns; col += 4, blockCol++)
                        {
                            result[row][col] = source[(blockRow * 8) + 2][blockCol * 8];
                            if ((long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row][col + 1] = source[(blockRow * 8) + 2][(blockCol * 8) + 2];
                            }
                            if ((long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row][col + 2] = source[(blockRow * 8) + 2][(blockCol * 8) + 4];
                            }
                            if ((long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row][col + 3] = source[(blockRow * 8) + 2][(blockCol * 8) + 6];
                            }
                            // Second result row of the block, taken from y = blockRow * 8 + 6.
                            if ((long)(row + 1) <= (long)(rows - 1))
                            {
                                result[row + 1][col] = source[(blockRow * 8) + 6][blockCol * 8];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 1] = source[(blockRow * 8) + 6][(blockCol * 8) + 2];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 2] = source[(blockRow * 8) + 6][(blockCol * 8) + 4];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 3] = source[(blockRow * 8) + 6][(blockCol * 8) + 6];
                            }
                        }
                    }
                    break;
                // Pass 6 samples even y and odd x. A block gives 4 rows (y = 0, 2, 4, 6) of 4
                // columns (x = 1, 3, 5, 7).
                case 6:
                    // Rows count every even y below Height. Height 5 gives 0 + 3 = 3 rows: y = 0,
                    // 2, 4.
                    rows = (((uint)((height / 8) + (height % 8 >= 7 ? 1 : 0))) * 4);
                    rows += (uint)((height % 8 >= 5 && height % 8 < 7) ? 3 : 0);
                    rows += (uint)((height % 8 >= 3 && height % 8 < 5) ? 2 : 0);
                    rows += ((uint)((height % 8 >= 1 && height % 8 < 3) ? 1 : 0));
                    // Columns count every odd x below Width, plus 4 per whole block. Width 7 gives
                    // 0 + 3 = 3 columns: x = 1, 3, 5. Width 8 gives 4.
                    columns = (((uint)((width / 8) + (width % 8 >= 8 ? 1 : 0))) * 4);
                    columns += (uint)((width % 8 >= 6 && width % 8 < 8) ? 3 : 0);
                    columns += (uint)((width % 8 >= 4 && width % 8 < 6) ? 2 : 0);
                    columns += ((uint)((width % 8 >= 2 && width % 8 < 4) ? 1 : 0));
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    // Up to four result rows are filled per block row. Each is allocated only when
                    // it lies within rows, and writes to it are guarded the same way.
                    for (int row = 0, blockRow = 0; row < rows; row += 4, blockRow++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        if ((long)(row + 1) <= (long)(rows - 1))
                        {
                            result[row + 1] = new Graphics.ByteTriple[columns];
                        }
                        if ((long)(row + 2) <= (long)(rows - 1))
                        {
                            result[row + 2] = new Graphics.ByteTriple[columns];
                        }
                        if ((long)(row + 3) <= (long)(rows - 1))
                        {
                            result[row + 3] = new Graphics.ByteTriple[columns];
                        }
                        // Sixteen samples per block; each cell is guarded on both its row offset
                        // and its column offset.
                        for (int col = 0, blockCol = 0; col < columns; col += 4, blockCol++)
                        {
                            result[row][col] = source[blockRow * 8][(blockCol * 8) + 1];
                            if ((long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row][col + 1] = source[blockRow * 8][(blockCol * 8) + 3];
                            }
                            if ((long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row][col + 2] = source[blockRow * 8][(blockCol * 8) + 5];
                            }
                            if ((long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row][col + 3] = source[blockRow * 8][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1))
                            {
                                result[row + 1][col] = source[(blockRow * 8) + 2][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 1] = source[(blockRow * 8) + 2][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 2] = source[(blockRow * 8) + 2][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 3] = source[(blockRow * 8) + 2][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1))
                            {
                                result[row + 2][col] = source[(blockRow * 8) + 4][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 1] = source[(blockRow * 8) + 4][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 2] = source[(blockRow * 8) + 4][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 3] = source[(blockRow * 8) + 4][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1))
                            {
                                result[row + 3][col] = source[(blockRow * 8) + 6][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 1] = source[(blockRow * 8) + 6][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 2] = source[(blockRow * 8) + 6][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 3] = source[(blockRow * 8) + 6][(blockCol * 8) + 7];
                            }
                        }
                    }
                    break;
                // Pass 7 samples every x on odd y, so a block gives 4 rows (y = 1, 3, 5, 7) of 8
                // columns.
                case 7:
                    // Rows count every odd y below Height. Height 7 gives 0 + 3 = 3 rows: y = 1,
                    // 3, 5. Height 16 gives 8.
                    rows = (uint)((height / 8) + (height % 8 == 8 ? 1 : 0)) * 4;
                    rows += (uint)((height % 8 >= 6 && height % 8 < 8) ? 3 : 0);
                    rows += (uint)((height % 8 >= 4 && height % 8 < 6) ? 2 : 0);
                    rows += ((uint)((height % 8 >= 2 && height % 8 < 4) ? 1 : 0));
                    // Columns reduce to Width itself: 8 per whole block plus the remainder. Width
                    // 13 gives 8 + 5 = 13.
                    columns = (uint)((width / 8) + (width % 8 == 8 ? 1 : 0)) * 8;
                    columns += (uint)(width % 8 == 7 ? 7 : 0);
                    columns += (uint)(width % 8 == 6 ? 6 : 0);
                    columns += (uint)(width % 8 == 5 ? 5 : 0);
                    columns += (uint)(width % 8 == 4 ? 4 : 0);
                    columns += (uint)(width % 8 == 3 ? 3 : 0);
                    columns += (uint)(width % 8 == 2 ? 2 : 0);
                    columns += (uint)(width % 8 == 1 ? 1 : 0);
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }
                    result = new Graphics.ByteTriple[rows][];
                    for (int row = 0, blockRow = 0; row < rows; row += 4, blockRow++)
                    {
                        result[row] = new Graphics.ByteTriple[columns];
                        if ((long)(row + 1) <= (long)(rows - 1))
                        {
                            result[row + 1] = new Graphics.ByteTriple[columns];
                        }
                        if ((long)(row + 2) <= (long)(rows - 1))
                        {
                            result[row + 2] = new Graphics.ByteTriple[columns];
                        }
                        if ((long)(row + 3) <= (long)(rows - 1))
                        {
                            result[row + 3] = new Graphics.ByteTriple[columns];
                        }
                        // Thirty-two samples per block (4 rows by 8 columns), each guarded so a
                        // partial last block writes only in-range cells.
                        for (int col = 0, blockCol = 0; col < columns; col += 8, blockCol++)
                        {
                            result[row][col] = source[(blockRow * 8) + 1][blockCol * 8];
                            if ((long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row][col + 1] = source[(blockRow * 8) + 1][(blockCol * 8) + 1];
                            }
                            if ((long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row][col + 2] = source[(blockRow * 8) + 1][(blockCol * 8) + 2];
                            }
                            if ((long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row][col + 3] = source[(blockRow * 8) + 1][(blockCol * 8) + 3];
                            }
                            if ((long)(col + 4) <= (long)(columns - 1))
                            {
                                result[row][col + 4] = source[(blockRow * 8) + 1][(blockCol * 8) + 4];
                            }
                            if ((long)(col + 5) <= (long)(columns - 1))
                            {
                                result[row][col + 5] = source[(blockRow * 8) + 1][(blockCol * 8) + 5];
                            }
                            if ((long)(col + 6) <= (long)(columns - 1))
                            {
                                result[row][col + 6] = source[(blockRow * 8) + 1][(blockCol * 8) + 6];
                            }
                            if ((long)(col + 7) <= (long)(columns - 1))
                            {
                                result[row][col + 7] = source[(blockRow * 8) + 1][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1))
                            {
                                result[row + 1][col] = source[(blockRow * 8) + 3][blockCol * 8];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 1] = source[(blockRow * 8) + 3][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 2] = source[(blockRow * 8) + 3][(blockCol * 8) + 2];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 3] = source[(blockRow * 8) + 3][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 4) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 4] = source[(blockRow * 8) + 3][(blockCol * 8) + 4];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 5) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 5] = source[(blockRow * 8) + 3][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 6) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 6] = source[(blockRow * 8) + 3][(blockCol * 8) + 6];
                            }
                            if ((long)(row + 1) <= (long)(rows - 1) && (long)(col + 7) <= (long)(columns - 1))
                            {
                                result[row + 1][col + 7] = source[(blockRow * 8) + 3][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1))
                            {
                                result[row + 2][col] = source[(blockRow * 8) + 5][blockCol * 8];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 1] = source[(blockRow * 8) + 5][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 2] = source[(blockRow * 8) + 5][(blockCol * 8) + 2];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 3] = source[(blockRow * 8) + 5][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 4) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 4] = source[(blockRow * 8) + 5][(blockCol * 8) + 4];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 5) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 5] = source[(blockRow * 8) + 5][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 6) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 6] = source[(blockRow * 8) + 5][(blockCol * 8) + 6];
                            }
                            if ((long)(row + 2) <= (long)(rows - 1) && (long)(col + 7) <= (long)(columns - 1))
                            {
                                result[row + 2][col + 7] = source[(blockRow * 8) + 5][(blockCol * 8) + 7];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1))
                            {
                                result[row + 3][col] = source[(blockRow * 8) + 7][blockCol * 8];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 1) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 1] = source[(blockRow * 8) + 7][(blockCol * 8) + 1];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 2) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 2] = source[(blockRow * 8) + 7][(blockCol * 8) + 2];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 3) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 3] = source[(blockRow * 8) + 7][(blockCol * 8) + 3];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 4) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 4] = source[(blockRow * 8) + 7][(blockCol * 8) + 4];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 5) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 5] = source[(blockRow * 8) + 7][(blockCol * 8) + 5];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 6) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 6] = source[(blockRow * 8) + 7][(blockCol * 8) + 6];
                            }
                            if ((long)(row + 3) <= (long)(rows - 1) && (long)(col + 7) <= (long)(columns - 1))
                            {
                                result[row + 3][col + 7] = source[(blockRow * 8) + 7][(blockCol * 8) + 7];
                            }
                        }
                    }
                    break;
            }
            // Any pass number outside 1 to 7 skips every case and returns null.
            return result;
        }
        /// <summary>
        /// Reports Width unchanged.
        /// </summary>
        internal override int ActualWidth
        {
            get
            {
                return Width;
            }
        }
    }
}
