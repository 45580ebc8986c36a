/*
 * Turns the zlib-compressed scanlines of palette-based PNG images into a Drawing.PixelImage. One
 * decoder unpacks two 4-bit palette indices per byte; the other reads one whole index per byte and
 * adds per-entry alpha from the transparency table. Each Decode inflates all image data into one
 * buffer up front, then walks it with the inherited UnfilterRow, which advances a shared position
 * so rows are consumed strictly in order. Non-interlaced images are read top to bottom, while
 * interlaced ones go through DecodePass for passes 1 to 7 in turn, each pass scattering pixels
 * onto the Adam7 grid. Both look up RGB triplets in the flat Palettte array at index times three
 * and finish by setting the image's Trns.
 */
namespace PngDecoding
{
    /// <summary>
    /// Decodes palette images whose pixels are 4-bit indices packed two to a byte, high nibble
    /// first. A row of the image takes ActualWidth bytes, and an odd width leaves the low nibble of
    /// the row's last byte unused.
    /// </summary>
    internal class PaletteNibbleDecoder : ScanlineDecoderBase
    {
        /// <summary>
        /// Pixel dimensions, copied from ImageData once in the constructor so the decode loops read
        /// fields rather than going back to ImageData.
        /// </summary>
        private int height;
        private int width;
        /// <summary>
        /// Passed to UnfilterRow as the byte distance the filters use; a packed sub-byte pixel
        /// still counts as one byte here, and DecodePass also steps byteIndex by this amount once
        /// per byte.
        /// </summary>
        private int bytesPerPixel = 1;
        internal PaletteNibbleDecoder(PngFile pngFile) : base(pngFile)
        {
            this.height = this.ImageData.Height;
            this.width = this.ImageData.Width;
        }
        internal override Drawing.PixelImage Decode(Drawing.FormatCode format)
        {
            Drawing.PixelImage image = null;
            // The whole compressed stream is inflated into one buffer before any pixel is set;
            // decoding then works only on that buffer.
            Compression.ZlibInflater inflater = new Compression.ZlibInflater();
            inflater.SetInput(this.ImageData.Data);
            // Null marks that the first row has no row above it when UnfilterRow reverses its
            // filter.
            byte[] previousRow = null;
            // Read offset into the inflated buffer; UnfilterRow advances it by ref, so rows have
            // to be unfiltered in the order they are stored.
            int position = 0;
            if (this.ImageData.InterlacedMode == 0)
            {
                // Room for one packed row of ActualWidth bytes per image row plus one byte per row
                // for the filter type PNG stores ahead of each scanline. For 5 x 3 pixels: 3 * 3 *
                // 1 + 3 = 12 bytes.
                byte[] buffer = new byte[this.height * this.ActualWidth * this.bytesPerPixel + this.height];
                inflater.Inflate(buffer);
                image = new Drawing.PixelImage(this.height, this.width, format);
                // BackGround is true while pixels are written and is set back to false once the
                // last row is done.
                image.BackGround = true;
                ImageLoading.ColorBrush brush = null;
                ushort paletteIndex;
                for (int y = 0; y < this.height; y++)
                {
                    // Gets this row's bytes with the filter reversed against previousRow; the row
                    // length passed is ActualWidth, the packed byte count.
                    byte[] row = UnfilterRow(buffer, this.bytesPerPixel, previousRow, (int) this.ActualWidth, ref position);
                    int byteIndex = 0, x;
                    // x moves by two per byte while byteIndex moves by one, so byte k holds the
                    // pixels at x = 2k and x = 2k + 1.
                    for (x = 0; byteIndex < row.Length; byteIndex++)
                    {
                        // High nibble first, times three because Palettte stores entries as
                        // consecutive red, green and blue bytes. A byte 0x5A gives index 5, read
                        // from Palettte[15], [16] and [17].
                        paletteIndex = (ushort) (((((ushort) row[byteIndex]) & 0xf0) >> 4) * 3);
                        brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                        image.SetPixel(brush, x, y);
                        x++;
                        // For an odd width the last byte's low nibble lies past the row end and is
                        // skipped; with width 5 the third byte yields only x = 4.
                        if (x < this.width)
                        {
                            paletteIndex = (ushort) ((((ushort) row[byteIndex]) & 0x0f) * 3);
                            brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                            image.SetPixel(brush, x, y);
                        }
                        x++;
                    }
                    // Kept so the next row can be unfiltered against this one.
                    previousRow = row;
                }
                image.BackGround = false;
            }
            else
            {
                // Interlaced data is sized at one byte per pixel, using width rather than
                // ActualWidth, plus the count from GetInterlacedFilterBytes(height); checked makes
                // an overflowing size throw OverflowException instead of wrapping.
                byte[] buffer = new byte[checked(this.height * this.width * this.bytesPerPixel + GetInterlacedFilterBytes(this.height))];
                inflater.Inflate(buffer);
                image = new Drawing.PixelImage(this.height, this.width, format);
                image.BackGround = true;
                // Passes must run 1 to 7 in order, because they share position and rowOffset and
                // each pass's rows follow the previous pass's in the buffer.
                int pass = 1;
                for (int rowOffset = 0; pass <= 7; pass++)
                {
                    this.DecodePass(pass, buffer, image, ref rowOffset, ref position);
                }
                image.BackGround = false;
            }
            // Set only after all pixels are written, from GetTransparencyPalette with a4444 and
            // the requested format.
            image.PixelData.Trns = this.GetTransparencyPalette(Drawing.FormatCode.a4444, format);
            return image;
        }
        /// <summary>
        /// Bytes per packed row, which is half the width rounded up. Width 5 gives 2.5f + 1 = 3.5f,
        /// cast down to 3; width 4 gives 2.0f + 0, so 2.
        /// </summary>
        internal uint ActualWidth
        {
            get
            {
                return (uint) ((this.width * 0.5f) + (((this.width % 2) == 0) ? 0 : 1));
            }
        }
        /// <summary>
        /// Decodes one Adam7 pass: works out from height and width how many pixel rows and columns
        /// fall into the pass, unfilters each of its rows from buffer and writes each pixel at its
        /// place on the full grid. rowOffset arrives as the row total of earlier passes and leaves
        /// raised by this pass's rows; the loops use it only to bound their iterations, while
        /// position is what moves through the buffer.
        /// </summary>
        private void DecodePass(int pass, byte[] buffer, Drawing.PixelImage image, ref int rowOffset, ref int position)
        {
            int rows, columns;
            // Reset to null for every pass, since the first row of a pass is unfiltered without a
            // row above it even when earlier passes came before.
            byte[] previousRow = null;
            int rowBytes;
            ImageLoading.ColorBrush brush = null;
            ushort paletteIndex;
            int row, scanRow;
            switch (pass)
            {
                case 1:
                    // Pass 1 takes every eighth row and column starting at 0, so both counts are
                    // the size divided by 8 rounded up; a 20 x 20 image gives 3 rows and 3
                    // columns.
                    rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                    columns = (this.width / 8) + (((this.width % 8) > 0) ? 1 : 0);
                    // Packed bytes for one row of the pass: the column count halved and rounded
                    // up, so 3 columns need 2 bytes.
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    // row is also the output y here, which lines up only because rowOffset is 0
                    // when pass 1 runs.
                    for (row = rowOffset; row < rows; row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        // Each byte feeds up to two pixels; the column checks stop at the pass
                        // width, so an odd column count leaves the last low nibble unused.
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Pass 1 pixels land on multiples of 8 in both directions.
                                image.SetPixel(brush, column * 8, row * 8);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, column * 8, row * 8);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                    }
                    // Adds this pass's rows so the next pass's loop bounds start from the new
                    // total.
                    rowOffset = rowOffset + rows;
                    break;
                case 2:
                    rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                    // Pass 2 starts at column 4 with step 8, so a partial block adds a column only
                    // when width % 8 is 5 or more; width 13 gives 1 + 1 = 2 columns, at x 4 and
                    // 12.
                    columns = (this.width / 8) + (((this.width % 8) < 5) ? 0 : 1);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    row = 0;
                    // scanRow runs from rowOffset for rows iterations, while row counts the output
                    // rows of this pass from 0.
                    scanRow = rowOffset;
                    for (; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Column 4 of each 8-pixel block, on the same rows as pass 1.
                                image.SetPixel(brush, (column * 8) + 4, row * 8);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, (column * 8) + 4, row * 8);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        row++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 3:
                    // Pass 3 starts at row 4 with step 8, so a partial block adds a row only when
                    // height % 8 is 5 or more.
                    rows = (this.height / 8) + (((this.height % 8) < 5) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 5) ? 0 : 1);
                    // Columns step by 4 from 0: two per full 8-pixel block, plus one when the
                    // remainder is 1 to 4 and two when it is 5 to 7. Width 10: 1 * 2 + 1 = 3
                    // columns, at x 0, 4 and 8.
                    columns = columns * 2;
                    columns = columns + (((this.width % 8) < 1 || (this.width % 8) >= 5) ? 0 : 1);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    scanRow = 0;
                    for (row = rowOffset; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // y is 4 + 8 * scanRow, counted from 0 within the pass; x is a
                                // multiple of 4.
                                image.SetPixel(brush, column * 4, (scanRow * 8) + 4);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, column * 4, (scanRow * 8) + 4);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    // Raises the running row total for pass 4.
                    rowOffset = rowOffset + rows;
                    break;
                case 4:
                    rows = (this.height / 8) + (((this.height % 8) < 5) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 7) ? 0 : 1);
                    // Pass 4 covers rows 0, 4, 8 and so on, height / 4 rounded up: height 6 gives
                    // (0 + 1) * 2 + 0 = 2 rows, at y 0 and 4.
                    rows = rows * 2;
                    columns = columns * 2;
                    rows = rows + (((this.height % 8) < 1 || (this.height % 8) >= 5) ? 0 : 1);
                    // Columns start at 2 with step 4; width 3 gives 0 * 2 + 1 = 1 column, at x 2.
                    columns = columns + (((this.width % 8) < 3 || (this.width % 8) >= 7) ? 0 : 1);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    scanRow = 0;
                    row = rowOffset;
                    for (; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Pixels at x = 4 * column + 2 and y = 4 * scanRow.
                                image.SetPixel(brush, (column * 4) + 2, scanRow * 4);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, (column * 4) + 2, scanRow * 4);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 5:
                    rows = (this.height / 8) + (((this.height % 8) < 7) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 7) ? 0 : 1);
                    // Pass 5 rows start at 2 with step 4: height 7 gives (0 + 1) * 2 + 0 = 2 rows,
                    // at y 2 and 6.
                    rows = rows * 2;
                    // Columns start at 0 with step 2, so they come to half the width rounded up:
                    // width 7 gives (0 + 1) * 4 = 4 columns, at x 0, 2, 4 and 6.
                    columns = columns * 4;
                    rows = rows + (((this.height % 8) < 3 || (this.height % 8) >= 7) ? 0 : 1);
                    columns = columns + (((this.width % 8) >= 5 && (this.width % 8) < 7) ? 3 : 0);
                    columns = columns + (((this.width % 8) >= 3 && (this.width % 8) < 5) ? 2 : 0);
                    columns = columns + (((this.width % 8) < 1 || (this.width % 8) >= 3) ? 0 : 1);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    scanRow = 0;
                    row = rowOffset;
                    for (; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Pixels at x = 2 * column and y = 4 * scanRow + 2.
                                image.SetPixel(brush, column * 2, (scanRow * 4) + 2);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, column * 2, (scanRow * 4) + 2);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 6:
                    rows = (this.height / 8) + (((this.height % 8) < 7) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 8) ? 0 : 1);
                    // Pass 6 rows start at 0 with step 2, height / 2 rounded up: height 6 gives 0
                    // * 4 + 3 = 3 rows, at y 0, 2 and 4.
                    rows = rows * 4;
                    // Columns start at 1 with step 2, width / 2 rounded down: width 6 gives 0 * 4
                    // + 3 = 3 columns, at x 1, 3 and 5.
                    columns = columns * 4;
                    rows = rows + (((this.height % 8) >= 5 && (this.height % 8) < 7) ? 3 : 0);
                    rows = rows + (((this.height % 8) >= 3 && (this.height % 8) < 5) ? 2 : 0);
                    rows = rows + (((this.height % 8) < 1 || (this.height % 8) >= 3) ? 0 : 1);
                    columns = columns + (((this.width % 8) >= 6 && (this.width % 8) < 8) ? 3 : 0);
                    columns = columns + (((this.width % 8) >= 4 && (this.width % 8) < 6) ? 2 : 0);
                    columns = columns + (((this.width % 8) < 2 || (this.width % 8) >= 4) ? 0 : 1);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    scanRow = 0;
                    row = rowOffset;
                    for (; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Odd x on even rows, the gaps the first five passes leave there.
                                image.SetPixel(brush, (column * 2) + 1, scanRow * 2);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, (column * 2) + 1, scanRow * 2);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 7:
                    // Pass 7 fills whole odd rows, so rows come to height / 2 rounded down; height
                    // 7 gives 0 * 4 + 3 = 3 rows, at y 1, 3 and 5.
                    rows = ((this.height / 8) + (((this.height % 8) == 8) ? 1 : 0)) * 4;
                    columns = ((this.width / 8) + (((this.width % 8) == 8) ? 1 : 0)) * 8;
                    rows = rows + (((this.height % 8) >= 6 && (this.height % 8) < 8) ? 3 : 0);
                    rows = rows + (((this.height % 8) >= 4 && (this.height % 8) < 6) ? 2 : 0);
                    rows = rows + (((this.height % 8) < 2 || (this.height % 8) >= 4) ? 0 : 1);
                    // The seven remainder terms add width % 8 to the full blocks, so the column
                    // count equals the width.
                    columns = columns + (((this.width % 8) == 7) ? 7 : 0);
                    columns = columns + (((this.width % 8) == 6) ? 6 : 0);
                    columns = columns + (((this.width % 8) == 5) ? 5 : 0);
                    columns = columns + (((this.width % 8) == 4) ? 4 : 0);
                    columns = columns + (((this.width % 8) == 3) ? 3 : 0);
                    columns = columns + (((this.width % 8) == 2) ? 2 : 0);
                    columns = columns + (((this.width % 8) == 1) ? 1 : 0);
                    rowBytes = (columns / 2) + (((columns % 2) > 0) ? 1 : 0);
                    scanRow = 0;
                    row = rowOffset;
                    for (; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, rowBytes, ref position);
                        int byteIndex = 0, column = 0;
                        while (column < columns)
                        {
                            if (column < columns)
                            {
                                paletteIndex = (ushort) (((((ushort) rowData[byteIndex]) & 0xf0) >> 4) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                // Every x on each odd row, y = 2 * scanRow + 1.
                                image.SetPixel(brush, column, (scanRow * 2) + 1);
                                column++;
                            }
                            if (column < columns)
                            {
                                paletteIndex = (ushort) ((((ushort) rowData[byteIndex]) & 0x0f) * 3);
                                brush = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                image.SetPixel(brush, column, (scanRow * 2) + 1);
                                column++;
                            }
                            byteIndex += this.bytesPerPixel;
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    // After pass 7 rowOffset holds the row total of all passes.
                    rowOffset = rowOffset + rows;
                    break;
            }
        }
    }
    /// <summary>
    /// Decodes palette images with one whole palette index per byte and gives each pixel an alpha
    /// taken from ImageData.Transparency. Unlike the nibble decoder it builds a LuminanceBrush
    /// carrying that alpha instead of a ColorBrush.
    /// </summary>
    internal class PaletteAlphaDecoder : ScanlineDecoderBase
    {
        private int height;
        private int width;
        /// <summary>
        /// Scratch value reused for every pixel: it first holds the raw index for the transparency
        /// lookup and is then multiplied by 3 to address the RGB triplet, so the lookup must come
        /// before the multiply.
        /// </summary>
        private int paletteIndex;
        /// <summary>
        /// One byte per pixel, used both as the filter distance and as the buffer sizing factor.
        /// </summary>
        private int bytesPerPixel = 1;
        internal PaletteAlphaDecoder(PngFile pngFile) : base(pngFile)
        {
            this.height = this.ImageData.Height;
            this.width = this.ImageData.Width;
        }
        internal override Drawing.PixelImage Decode(Drawing.FormatCode format)
        {
            Drawing.PixelImage image = null;
            Compression.ZlibInflater inflater = new Compression.ZlibInflater();
            inflater.SetInput(this.ImageData.Data);
            byte[] previousRow = null;
            int position = 0;
            if (this.ImageData.InterlacedMode == 0)
            {
                // One byte per pixel plus one filter-type byte per row; 4 x 3 pixels need 4 * 3 *
                // 1 + 3 = 15 bytes. checked throws OverflowException rather than letting a huge
                // size wrap.
                byte[] buffer = new byte[checked(this.height * this.width * this.bytesPerPixel + this.height)];
                inflater.Inflate(buffer);
                image = new Drawing.PixelImage(this.height, this.width, format);
                image.BackGround = true;
                for (int y = 0; y < this.height; y++)
                {
                    // Row length is width, since each pixel takes exactly one byte.
                    byte[] row = UnfilterRow(buffer, this.bytesPerPixel, previousRow, this.width, ref position);
                    int byteIndex = 0, x = 0;
                    while (byteIndex < row.Length)
                    {
                        this.paletteIndex = row[byteIndex++];
                        // Alpha is the transparency entry scaled to 0..1 when the table exists and
                        // reaches this index, otherwise fully opaque 1.0. With a three-entry
                        // table, index 1 holding 128 gives about 0.502 and index 7 gives 1.0.
                        float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                        this.paletteIndex *= 3;
                        // Palettte is read at the tripled index for red, green and blue; index 2
                        // reads Palettte[6], [7] and [8].
                        ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                        image.SetPixel(brush, x++, y);
                    }
                    previousRow = row;
                }
                image.BackGround = false;
            }
            else
            {
                // Sized from width, height and GetInterlacedFilterBytes(height); checked throws
                // OverflowException on an overflowing size.
                byte[] buffer = new byte[checked(this.height * this.width * this.bytesPerPixel + GetInterlacedFilterBytes(this.height))];
                inflater.Inflate(buffer);
                image = new Drawing.PixelImage(this.height, this.width, format);
                image.BackGround = true;
                int pass = 1;
                int rowOffset = 0;
                // Passes run 1 to 7 in order, sharing rowOffset and position so each pass reads
                // the rows right after the previous one.
                for (; pass <= 7; pass++)
                {
                    this.DecodePass(pass, buffer, image, ref rowOffset, ref position);
                }
                image.BackGround = false;
            }
            // Trns is set the same way as in the nibble decoder, after every pixel is written.
            image.PixelData.Trns = this.GetTransparencyPalette(Drawing.FormatCode.a4444, format);
            return image;
        }
        /// <summary>
        /// Same pass geometry as the nibble decoder's DecodePass, but each pass row is exactly
        /// columns bytes with one palette index per byte, so there is no nibble splitting or
        /// padding nibble to skip.
        /// </summary>
        private void DecodePass(int pass, byte[] buffer, Drawing.PixelImage image, ref int rowOffset, ref int position)
        {
            int rows, columns;
            // Null at the start of every pass, since each pass's first row is unfiltered with no
            // row above it.
            byte[] previousRow = null;
            int scanRow, row;
            switch (pass)
            {
                case 1:
                    {
                        rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                        columns = (this.width / 8) + (((this.width % 8) > 0) ? 1 : 0);
                        // row is also the output y here, which relies on rowOffset being 0 when
                        // pass 1 runs.
                        for (row = rowOffset; row < rows; row++)
                        {
                            // The row length handed to UnfilterRow equals the column count of the
                            // pass.
                            byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                            int byteIndex = 0, column;
                            for (column = 0; column < columns; column++)
                            {
                                this.paletteIndex = rowData[byteIndex++];
                                // Same alpha rule as Decode: opaque unless the transparency table
                                // covers the index.
                                float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                                this.paletteIndex *= 3;
                                ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                                image.SetPixel(brush, column * 8, row * 8);
                            }
                            previousRow = rowData;
                        }
                        rowOffset = rowOffset + rows;
                        break;
                    }
                case 2:
                    rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                    // Column 4 of each 8-pixel block, present only when the block reaches 5
                    // pixels; width 13 gives 2 columns.
                    columns = (this.width / 8) + (((this.width % 8) < 5) ? 0 : 1);
                    scanRow = 0;
                    // row runs from rowOffset for rows iterations, and scanRow counts output rows
                    // from 0.
                    for (row = rowOffset; row < (rows + rowOffset); row++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // y comes from scanRow rather than the loop variable, because row
                            // starts at rowOffset.
                            image.SetPixel(brush, (column * 8) + 4, scanRow * 8);
                        }
                        previousRow = rowData;
                        scanRow++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 3:
                    rows = (this.height / 8) + (((this.height % 8) < 5) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 5) ? 0 : 1);
                    columns = columns * 2;
                    columns = columns + (((this.width % 8) < 1 || (this.width % 8) >= 5) ? 0 : 1);
                    row = 0;
                    // The roles swap from pass 2: scanRow runs from rowOffset, and row is the
                    // output counter from 0.
                    for (scanRow = rowOffset; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // Pass 3 pixels at x multiples of 4, y = 8 * row + 4.
                            image.SetPixel(brush, column * 4, (row * 8) + 4);
                        }
                        previousRow = rowData;
                        row++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 4:
                    rows = (this.height / 8) + (((this.height % 8) < 5) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 7) ? 0 : 1);
                    rows = rows * 2;
                    columns = columns * 2;
                    rows = rows + (((this.height % 8) < 1 || (this.height % 8) >= 5) ? 0 : 1);
                    columns = columns + (((this.width % 8) < 3 || (this.width % 8) >= 7) ? 0 : 1);
                    row = 0;
                    for (scanRow = rowOffset; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // Pass 4 pixels at x = 4 * column + 2, y = 4 * row.
                            image.SetPixel(brush, (column * 4) + 2, row * 4);
                        }
                        previousRow = rowData;
                        row++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 5:
                    rows = (this.height / 8) + (((this.height % 8) < 7) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 7) ? 0 : 1);
                    rows = rows * 2;
                    columns = columns * 4;
                    rows = rows + (((this.height % 8) < 3 || (this.height % 8) >= 7) ? 0 : 1);
                    columns = columns + (((this.width % 8) >= 5 && (this.width % 8) < 7) ? 3 : 0);
                    columns = columns + (((this.width % 8) >= 3 && (this.width % 8) < 5) ? 2 : 0);
                    columns = columns + (((this.width % 8) < 1 || (this.width % 8) >= 3) ? 0 : 1);
                    row = 0;
                    for (scanRow = rowOffset; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // Pass 5 pixels at even x, y = 4 * row + 2.
                            image.SetPixel(brush, column * 2, (row * 4) + 2);
                        }
                        previousRow = rowData;
                        row++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 6:
                    rows = (this.height / 8) + (((this.height % 8) < 7) ? 0 : 1);
                    columns = (this.width / 8) + (((this.width % 8) < 8) ? 0 : 1);
                    rows = rows * 4;
                    columns = columns * 4;
                    rows = rows + (((this.height % 8) >= 5 && (this.height % 8) < 7) ? 3 : 0);
                    rows = rows + (((this.height % 8) >= 3 && (this.height % 8) < 5) ? 2 : 0);
                    rows = rows + (((this.height % 8) < 1 || (this.height % 8) >= 3) ? 0 : 1);
                    columns = columns + (((this.width % 8) >= 6 && (this.width % 8) < 8) ? 3 : 0);
                    columns = columns + (((this.width % 8) >= 4 && (this.width % 8) < 6) ? 2 : 0);
                    columns = columns + (((this.width % 8) < 2 || (this.width % 8) >= 4) ? 0 : 1);
                    row = 0;
                    for (scanRow = rowOffset; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // Pass 6 pixels at odd x on even rows.
                            image.SetPixel(brush, (column * 2) + 1, row * 2);
                        }
                        previousRow = rowData;
                        row++;
                    }
                    rowOffset = rowOffset + rows;
                    break;
                case 7:
                    rows = ((this.height / 8) + (((this.height % 8) == 8) ? 1 : 0)) * 4;
                    columns = ((this.width / 8) + (((this.width % 8) == 8) ? 1 : 0)) * 8;
                    rows = rows + (((this.height % 8) >= 6 && (this.height % 8) < 8) ? 3 : 0);
                    rows = rows + (((this.height % 8) >= 4 && (this.height % 8) < 6) ? 2 : 0);
                    rows = rows + (((this.height % 8) < 2 || (this.height % 8) >= 4) ? 0 : 1);
                    columns = columns + (((this.width % 8) == 7) ? 7 : 0);
                    columns = columns + (((this.width % 8) == 6) ? 6 : 0);
                    columns = columns + (((this.width % 8) == 5) ? 5 : 0);
                    columns = columns + (((this.width % 8) == 4) ? 4 : 0);
                    columns = columns + (((this.width % 8) == 3) ? 3 : 0);
                    columns = columns + (((this.width % 8) == 2) ? 2 : 0);
                    columns = columns + (((this.width % 8) == 1) ? 1 : 0);
                    row = 0;
                    for (scanRow = rowOffset; scanRow < (rows + rowOffset); scanRow++)
                    {
                        byte[] rowData = UnfilterRow(buffer, this.bytesPerPixel, previousRow, columns, ref position);
                        int byteIndex = 0, column;
                        for (column = 0; column < columns; column++)
                        {
                            this.paletteIndex = rowData[byteIndex++];
                            float alpha = (((this.ImageData.Transparency != null) && (this.ImageData.Transparency.Length > this.paletteIndex)) ? (this.ImageData.Transparency[this.paletteIndex] / 255.0f) : 1.0f);
                            this.paletteIndex *= 3;
                            ImageLoading.LuminanceBrush brush = new ImageLoading.LuminanceBrush(this.ImageData.Palettte[this.paletteIndex], this.ImageData.Palettte[this.paletteIndex + 1], this.ImageData.Palettte[this.paletteIndex + 2], alpha);
                            // Pass 7 fills every column of each odd row, y = 2 * row + 1.
                            image.SetPixel(brush, column, (row * 2) + 1);
                        }
                        previousRow = rowData;
                        row++;
                    }
                    // Each pass adds its rows here, so DecodePass must be called once per pass in
                    // order for the bounds of later passes to line up.
                    rowOffset = rowOffset + rows;
                    break;
            }
        }
    }
}
