/*
 * Expands a palette-indexed image stored at two bits per pixel into a full-color PixelImage,
 * either as plain rows or as the seven Adam7 interlace passes of PNG. Decode inflates the whole
 * zlib stream into one byte buffer. It then hands each scanline to the base class's UnfilterRow
 * together with the previous unfiltered row, and turns every 2-bit index into an RGB brush built
 * from three palette bytes. A single read position, _Firstpix_index, is passed by ref through
 * every UnfilterRow call, so rows and passes must be consumed strictly in stream order. The
 * interlaced path calls ConvertByteLine once per pass, 1 through 7, and each pass scatters its
 * pixels onto the grid positions that pass owns.
 */
namespace PngDecoding
{
    /// <summary>
    /// Holds only the image size and a stride. The inflater, buffer, read position and pass row
    /// offset all live in locals of Decode, so none of them carries over from one Decode call to
    /// the next.
    /// </summary>
    internal class InterlacedPaletteDecoder : ScanlineDecoderBase
    {
        /// <summary>
        /// Image height in pixels, copied from ImageData in the constructor; the row count of every
        /// pass is derived from it.
        /// </summary>
        int _row8count;

        /// <summary>
        /// Image width in pixels; ActualWidth and every per-pass column count are computed from it,
        /// and the plain path uses it to skip padding bits at the end of a row.
        /// </summary>
        int _col8count;

        /// <summary>
        /// Stays 1: it is handed to UnfilterRow as the stride for every row and multiplies the
        /// buffer size in Decode.
        /// </summary>
        int _inc = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        internal InterlacedPaletteDecoder(PngFile imageData)
            : base(imageData)
        {
            // The width needs an explicit int cast while the height is assigned directly, so all
            // later column arithmetic is signed int.
            _row8count = this.ImageData.Height;
            _col8count = (int)this.ImageData.Width;
        }

        /// <summary>
        /// 将索引数据转换为真彩色数据
        /// </summary>
        internal override Drawing.PixelImage Decode(Drawing.FormatCode colorType)
        {
            Drawing.PixelImage data = null;
            // A new inflater per call is fed the image's compressed bytes; nothing is decompressed
            // until Inflate fills a buffer below.
            Compression.ZlibInflater compressedData = new Compression.ZlibInflater();
            compressedData.SetInput(this.ImageData.Data);

            // Previous unfiltered row for the plain path; it is null for the first row, which has
            // no row above it to filter against.
            byte[] row = null;

            // Read position shared by ref with every UnfilterRow call, across rows and, in the
            // interlaced path, across all seven passes; wherever one call leaves it is where the
            // next one starts.
            int _Firstpix_index = 0;

            // InterlacedMode 0 takes the plain row-by-row path; any other value is treated as
            // Adam7 interlacing.
            if (this.ImageData.InterlacedMode == 0)
            {
                // Sized at one byte per pixel per row plus one extra byte per row, which is at
                // least the packed 2-bit data plus a filter-type byte per row; a 10x4 image gets
                // 4*10*1+4 = 44 bytes. The long cast makes the multiplication run in 64 bits, so
                // it cannot wrap around as an int product would.
                var arr = new byte[(long)_row8count * _col8count * _inc + _row8count];

                // The whole decompressed stream is inflated into arr in one call, before any row
                // is unfiltered.
                compressedData.Inflate(arr);

                // The constructor receives height first and width second, whereas SetPixel below
                // takes the column before the row.
                data = new Drawing.PixelImage(_row8count, _col8count, colorType);

                // BackGround is held true for the whole span in which pixels are written and is
                // reset once the last row is done; the interlaced branch does the same.
                data.BackGround = true;

                ImageLoading.ColorBrush color = null;

                ushort paletteIndex;

                // Rows are processed strictly top to bottom, because each one is unfiltered
                // against the row before it and the shared read position moves on with each call.
                for (int rowindex = 0; rowindex < _row8count; rowindex++)
                {

                    // ActualWidth is the packed byte count of one row, ceil(width/4), so that is
                    // the length requested. UnfilterRow also receives the previous row (null on
                    // the first) and the shared read position by ref.
                    byte[] currentRow = UnfilterRow(arr, _inc, row, (int)this.ActualWidth, ref _Firstpix_index);



                    // Column_index walks the bytes of the unfiltered row, while coloumn holds the
                    // pixel column of that byte's first pixel and moves four pixels on for each
                    // byte.
                    int Column_index = 0;

                    int coloumn = 0;

                    // Each byte holds four pixels, most significant bits first; e.g. a byte 0xB4
                    // (binary 10 11 01 00) yields indices 2, 3, 1, 0.
                    while (Column_index < currentRow.Length)
                    {
                        // The top two bits give the leftmost pixel's index; multiplying by 3 turns
                        // it into the offset of its red, green and blue bytes in Palettte, so
                        // index 2 reads bytes 6, 7 and 8. The first pixel of each byte is written
                        // without a width check.
                        paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                        color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                        data.SetPixel(color, coloumn, rowindex);


                        // The other three pixels are checked against the image width so padding
                        // bits in the last byte are not drawn: with width 10 the third byte covers
                        // columns 8 to 11, and only 8 and 9 are set.
                        if (coloumn + 1 < _col8count)
                        {
                            paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                            color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                            data.SetPixel(color, coloumn + 1, rowindex);
                        }


                        if (coloumn + 2 < _col8count)
                        {
                            paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                            color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                            data.SetPixel(color, coloumn + 2, rowindex);
                        }

                        if (coloumn + 3 < _col8count)
                        {
                            // The lowest two bits need no shift.
                            paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                            color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                            data.SetPixel(color, coloumn + 3, rowindex);
                        }


                        Column_index++;
                        coloumn += 4;
                    }
                    // The finished row becomes the reference row for unfiltering the next one.
                    row = currentRow;
                }
                data.BackGround = false;
            }
            else
            {
                // Uses the same one-byte-per-pixel sizing as the plain path. Instead of one extra
                // byte per row, it adds GetInterlacedFilterBytes for the height, converted through
                // uint.
                var arr = new byte[(long)_row8count * _col8count * _inc + (uint)GetInterlacedFilterBytes(_row8count)];
                compressedData.Inflate(arr);
                data = new Drawing.PixelImage(_row8count, _col8count, colorType);
                data.BackGround = true;
                // Pass_First_Indx accumulates how many rows earlier passes consumed;
                // ConvertByteLine adds its own pass's row count before returning.
                int passIndex = 1;
                int Pass_First_Indx = 0;
                // Passes must run in order 1 to 7: in the Adam7 layout each pass's rows follow the
                // previous pass's rows in the inflated stream, and the read position carries over
                // from pass to pass.
                for (; passIndex <= 7; passIndex++)
                {
                    this.ConvertByteLine(passIndex, arr, data, ref Pass_First_Indx, ref _Firstpix_index);
                }
                data.BackGround = false;
            }
            // Transparency is attached after either branch, looked up for ARGB output and the
            // requested color type.
            data.PixelData.Trns = this.GetTransparencyPalette(Drawing.FormatCode.ARGB, colorType);
            return data;
        }



        /// <summary>
        /// Number of bytes one packed row occupies at four pixels per byte, rounded up.
        /// </summary>
        internal uint ActualWidth
        {
            get
            {
                // Width 10 gives 2.5 + 1 = 3.5, which the cast truncates to 3; width 8 gives 2 + 0
                // = 2.
                return (uint)(_col8count * 0.25f + ((_col8count % 4 == 0) ? 0 : 1));
            }
        }

        /// <summary>
        /// Decodes one Adam7 pass. It works out the pass's row and column counts from the image
        /// size, unfilters that many rows of ceil(columns/4) bytes each, and places every pixel at
        /// the image coordinate the pass owns. rowindex comes in as the number of rows used by
        /// earlier passes and goes out increased by this pass's count. The reference row starts
        /// null, so the first row of each pass is unfiltered with no row above it, as each pass is
        /// its own sub-image.
        /// </summary>
        void ConvertByteLine(int passIndex, byte[] data, Drawing.PixelImage pixelData, ref int rowindex, ref int _Firstpix_index)
        {
            int passRowCount;
            int passColumntCount;
            int passRowByteCount;
            ImageLoading.ColorBrush color = null;
            ushort paletteIndex;
            byte[] row = null;
            int coloumn;
            int Column_index;
            // Adam7 grid per pass, as x start/step then y start/step: pass 1 is 0/8, 0/8; 2 is
            // 4/8, 0/8; 3 is 0/4, 4/8; 4 is 2/4, 0/4; 5 is 0/2, 2/4; 6 is 1/2, 0/2; 7 is 0/1, 1/2.
            // These match the SetPixel coordinates in each case.
            switch (passIndex)
            {
                case 1:
                    {
                        // Pass 1 takes every eighth row and column starting at 0, so the counts
                        // are ceil(height/8) and ceil(width/8); width 10 gives 2 columns (x 0 and
                        // 8).
                        passRowCount = _row8count / 8 + ((_row8count % 8 > 0) ? 1 : 0);
                        passColumntCount = _col8count / 8 + ((_col8count % 8 > 0) ? 1 : 0);
                        // Four pixels per byte, rounded up, so the 2 columns above fit in 2/4 + 1
                        // = 1 byte.
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);

                        // The loop variable starts at rowindex, which is 0 on the first pass, and
                        // is used directly as the pass row, so y = passIndex0 * 8.
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount; passIndex0++)
                        {
                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);
                            Column_index = 0;
                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                // Each of the four checks consumes one 2-bit field and advances
                                // coloumn, so a partly used last byte stops as soon as the pass's
                                // column count is reached.
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8, passIndex0 * 8);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8, passIndex0 * 8);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8, passIndex0 * 8);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8, passIndex0 * 8);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            // Kept as the row above for the next row of this pass.
                            row = currentRow;

                        }

                        // Advances the shared row offset, which sets the starting value of the
                        // next pass's loop bounds.
                        rowindex = rowindex + passRowCount;

                    }
                    break;

                case 2:
                    {
                        // Pass 2 starts at column 4 with step 8, so a trailing partial group adds
                        // a column only when width%8 is 5 or more: width 10 gives 1 column (x 4),
                        // width 13 gives 2 (x 4 and 12). Rows match pass 1.
                        passRowCount = _row8count / 8 + ((_row8count % 8 > 0) ? 1 : 0);
                        passColumntCount = _col8count / 8 + (((_col8count % 8) < 5) ? 0 : 1);
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        // col counts rows within this pass from 0 and sets y, while passIndex0
                        // only bounds the loop from the incoming rowindex offset.
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {
                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);

                            Column_index = 0;
                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn*8+4, y = col*8.
                                    pixelData.SetPixel(color, coloumn * 8 + 4, col * 8);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8 + 4, col * 8);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8 + 4, col * 8);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 8 + 4, col * 8);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        rowindex = rowindex + passRowCount;
                    }
                    break;
                case 3:
                    {
                        // Pass 3 columns start at 0 with step 4: each full 8-wide group gives two,
                        // a remainder of 5 to 7 adds two more through the first term, and a
                        // remainder of 1 to 4 adds one. Width 10 gives 1*2 + 1 = 3 (x 0, 4, 8).
                        // Rows start at 4 with step 8, so height%8 of 5 or more adds one: height
                        // 13 gives 2 rows (y 4 and 12).
                        passColumntCount = _col8count / 8 + (((_col8count % 8) < 5) ? 0 : 1);
                        passColumntCount *= 2;
                        passRowCount = _row8count / 8 + (((_row8count % 8) < 5) ? 0 : 1);
                        passColumntCount += ((_col8count % 8) >= 1 && (_col8count % 8) < 5) ? 1 : 0;
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {

                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);
                            Column_index = 0;

                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn*4, y = col*8+4.
                                    pixelData.SetPixel(color, coloumn * 4, col * 8 + 4);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4, col * 8 + 4);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4, col * 8 + 4);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4, col * 8 + 4);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        rowindex = rowindex + passRowCount;
                    }
                    break;
                case 4:
                    {
                        // Pass 4 rows start at 0 with step 4: two per full group, two for a
                        // remainder of 5 to 7, one for 1 to 4, so height 10 gives 1*2 + 1 = 3 (y
                        // 0, 4, 8). Columns start at 2 with step 4: two per full group, two for
                        // remainder 7, one for 3 to 6, so width 10 gives 2 (x 2, 6).
                        passRowCount = (((_row8count / 8) + (((_row8count % 8) < 5) ? 0 : 1)) * 2);
                        passColumntCount = ((_col8count / 8) + (((_col8count % 8) < 7) ? 0 : 1)) * 2;
                        passRowCount += ((_row8count % 8) >= 1 && (_row8count % 8) < 5) ? 1 : 0;
                        passColumntCount += (_col8count % 8) >= 3 && (_col8count % 8) < 7 ? 1 : 0;
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {
                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);

                            Column_index = 0;
                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn*4+2, y = col*4.
                                    pixelData.SetPixel(color, coloumn * 4 + 2, col * 4);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4 + 2, col * 4);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4 + 2, col * 4);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 4 + 2, col * 4);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        rowindex = rowindex + passRowCount;
                    }
                    break;
                case 5:
                    {
                        // Pass 5 rows start at 2 with step 4: height 10 gives 1*2 + 0 = 2 (y 2,
                        // 6). Columns start at 0 with step 2: four per full group, four for
                        // remainder 7, three for 5 or 6, two for 3 or 4, one for 1 or 2; width 10
                        // gives 4 + 1 = 5 (x 0 to 8 by 2).
                        passRowCount = (((_row8count / 8) + (((_row8count % 8) < 7) ? 0 : 1)) * 2);
                        passColumntCount = ((_col8count / 8) + (((_col8count % 8) < 7) ? 0 : 1)) * 4;
                        passRowCount += ((_row8count % 8) >= 3 && (_row8count % 8) < 7) ? 1 : 0;
                        passColumntCount += ((_col8count % 8) >= 5 && (_col8count % 8) < 7) ? 3 : 0;
                        passColumntCount += ((_col8count % 8) >= 3 && (_col8count % 8) < 5) ? 2 : 0;
                        passColumntCount += (_col8count % 8) >= 1 && (_col8count % 8) < 3 ? 1 : 0;
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {

                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);
                            Column_index = 0;

                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn*2, y = col*4+2.
                                    pixelData.SetPixel(color, coloumn * 2, col * 4 + 2);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2, col * 4 + 2);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2, col * 4 + 2);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2, col * 4 + 2);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        rowindex = rowindex + passRowCount;
                    }
                    break;
                case 6:
                    {
                        // Pass 6 rows start at 0 with step 2: four per full group, four for
                        // remainder 7, then three, two or one for remainders 5-6, 3-4 and 1-2, so
                        // height 10 gives 4 + 1 = 5 (y 0 to 8 by 2). Columns start at 1 with step
                        // 2. Since width%8 is always below 8, the first term is width/8*4, and the
                        // remainder adds three for 6-7, two for 4-5, one for 2-3; width 10 gives 4
                        // + 1 = 5 (x 1 to 9 by 2).
                        passRowCount = ((((_row8count / 8) + (((_row8count % 8) < 7) ? 0 : 1)) * 4));
                        passColumntCount = ((_col8count / 8) + (((_col8count % 8) < 8) ? 0 : 1)) * 4;
                        passRowCount += ((_row8count % 8) >= 5 && (_row8count % 8) < 7) ? 3 : 0;
                        passRowCount += ((_row8count % 8) >= 3 && (_row8count % 8) < 5) ? 2 : 0;
                        passRowCount += (_row8count % 8) >= 1 && (_row8count % 8) < 3 ? 1 : 0;
                        passColumntCount += ((_col8count % 8) >= 6 && (_col8count % 8) < 8) ? 3 : 0;
                        passColumntCount += ((_col8count % 8) >= 4 && (_col8count % 8) < 6) ? 2 : 0;
                        passColumntCount += ((_col8count % 8) >= 2 && (_col8count % 8) < 4) ? 1 : 0;
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {

                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);
                            Column_index = 0;

                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn*2+1, y = col*2.
                                    pixelData.SetPixel(color, coloumn * 2 + 1, col * 2);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2 + 1, col * 2);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2 + 1, col * 2);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn * 2 + 1, col * 2);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        rowindex = rowindex + passRowCount;
                    }
                    break;
                case 7:
                    {
                        // Pass 7 fills every column of the odd rows. A remainder of 8 cannot
                        // occur, so rows are height/8*4 plus three, two or one for remainders 6-7,
                        // 4-5 and 2-3 (height 10 gives 5: y 1 to 9 by 2). Columns are width/8*8
                        // plus the remainder, which equals the width (10 gives 10).
                        passRowCount = (((_row8count / 8) + (((_row8count % 8) == 8) ? 1 : 0)) * 4);
                        passColumntCount = ((_col8count / 8) + (((_col8count % 8) == 8) ? 1 : 0)) * 8;
                        passRowCount += ((_row8count % 8) >= 6 && (_row8count % 8) < 8) ? 3 : 0;
                        passRowCount += ((_row8count % 8) >= 4 && (_row8count % 8) < 6) ? 2 : 0;
                        passRowCount += (_row8count % 8) >= 2 && (_row8count % 8) < 4 ? 1 : 0;
                        passColumntCount += (_col8count % 8) == 7 ? 7 : 0;
                        passColumntCount += (_col8count % 8) == 6 ? 6 : 0;
                        passColumntCount += (_col8count % 8) == 5 ? 5 : 0;
                        passColumntCount += (_col8count % 8) == 4 ? 4 : 0;
                        passColumntCount += (_col8count % 8) == 3 ? 3 : 0;
                        passColumntCount += (_col8count % 8) == 2 ? 2 : 0;
                        passColumntCount += (_col8count % 8) == 1 ? 1 : 0;
                        passRowByteCount = passColumntCount / 4 + ((passColumntCount % 4 > 0) ? 1 : 0);
                        int col = 0;
                        for (int passIndex0 = rowindex; passIndex0 < passRowCount + rowindex; passIndex0++)
                        {

                            byte[] currentRow = UnfilterRow(data, _inc, row, passRowByteCount, ref _Firstpix_index);
                            Column_index = 0;

                            coloumn = 0;
                            while (coloumn < passColumntCount)
                            {
                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC0) >> 6) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    // Pixel goes to x = coloumn, y = col*2+1.
                                    pixelData.SetPixel(color, coloumn, col * 2 + 1);
                                    coloumn++;

                                }

                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0x30) >> 4) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn, col * 2 + 1);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {
                                    paletteIndex = (ushort)(((currentRow[Column_index] & 0xC) >> 2) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn, col * 2 + 1);
                                    coloumn++;
                                }


                                if (coloumn < passColumntCount)
                                {

                                    paletteIndex = (ushort)((currentRow[Column_index] & 0x3) * 3);
                                    color = new ImageLoading.ColorBrush(this.ImageData.Palettte[paletteIndex], this.ImageData.Palettte[paletteIndex + 1], this.ImageData.Palettte[paletteIndex + 2]);
                                    pixelData.SetPixel(color, coloumn, col * 2 + 1);
                                    coloumn++;
                                }
                                Column_index++;
                            }

                            row = currentRow;
                            col++;


                        }


                        // After this last pass the offset equals the total row count of all seven
                        // passes, and that value is what the ref argument in Decode ends up
                        // holding.
                        rowindex = rowindex + passRowCount;
                    }
                    break;
            }
        }
    }
}
