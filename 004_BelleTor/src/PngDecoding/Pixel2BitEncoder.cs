/*
 * Decodes the pixel rows of a PNG whose samples are packed four to a byte. It inflates the zlib
 * image data into one buffer and turns each 2-bit sample into one of four levels, written pixel by
 * pixel into a PixelImage. Decode either walks the rows top to bottom or, for interlaced data,
 * calls DecodePass seven times in pass order. Every path shares one offset into the inflated
 * buffer, passed by ref through UnfilterRow, so rows must be read in the order they were stored.
 * The previous unfiltered row is carried forward only within one pass.
 */
using Compression;
using Drawing;
using ImageLoading;

namespace PngDecoding
{
    /// <summary>
    /// Relies on the base class for ImageData, UnfilterRow and GetInterlacedFilterBytes; the code
    /// here only sizes rows, unpacks samples and places them.
    /// </summary>
    internal class Pixel2BitEncoder : ScanlineDecoderBase
    {
        /// <summary>
        /// Cached from ImageData in the constructor; every row, column and byte count below is
        /// derived from these two values.
        /// </summary>
        private int height;
        private int width;
        /// <summary>
        /// Passed to UnfilterRow and used to step through a row's bytes; below eight bits per
        /// sample PNG filtering works on neighbouring bytes, so it stays 1.
        /// </summary>
        private int bytesPerPixel = 1;

        internal Pixel2BitEncoder(PngFile file)
            : base(file)
        {
            this.height = this.ImageData.Height;
            this.width = this.ImageData.Width;
        }

        /// <summary>
        /// Inflates the whole compressed stream into a buffer sized for the expected rows, then
        /// unfilters and unpacks it; format is only handed on to the PixelImage constructor.
        /// </summary>
        internal override PixelImage Decode(FormatCode format)
        {
            PixelImage image;
            ZlibInflater inflater = new ZlibInflater();
            inflater.SetInput(this.ImageData.Data);
            // Null for the first row, which has no row above it for the filters that look upward.
            byte[] previousRow = null;
            // Maps a 2-bit sample value (0 to 3) to the output levels 0, 85, 170 and 255, spread
            // evenly over a byte.
            byte[] palette = new byte[] { 0, 85, 0xaa, 0xff };
            // Read position in the inflated buffer, advanced through ref by each UnfilterRow call
            // across the whole image.
            int offset = 0;
            // InterlacedMode 0 means rows were stored plainly top to bottom; any other value is
            // decoded as seven interlace passes.
            if (this.ImageData.InterlacedMode == 0)
            {
                // Each stored row is ActualWidth packed bytes plus one leading filter-type byte.
                // Example: width 10 and height 3 give ActualWidth 3, so 3 * 3 * 1 + 3 = 12 bytes.
                byte[] buffer = new byte[((this.height * this.ActualWidth) * this.bytesPerPixel) + this.height];
                inflater.Inflate(buffer);
                image = new PixelImage(this.height, this.width, format);
                image.BackGround = true;
                SolidBrush brush = null;
                for (int y = 0; y < this.height; y++)
                {
                    // Unfilters the next ActualWidth bytes against previousRow; the returned bytes
                    // hold only samples.
                    byte[] row = this.UnfilterRow(buffer, this.bytesPerPixel, previousRow, (int)this.ActualWidth, ref offset);
                    for (int i = 0, x = 0; i < row.Length; i++)
                    {
                        // The leftmost pixel sits in the top two bits. Example: byte 0xB4 is 10 11
                        // 01 00, giving indices 2, 3, 1, 0 and levels 170, 255, 85, 0 for x to x +
                        // 3.
                        brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                        image.SetPixel(brush, x, y);
                        brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                        image.SetPixel(brush, x + 1, y);
                        brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                        image.SetPixel(brush, x + 2, y);
                        brush = new SolidBrush(palette[row[i] & 3]);
                        image.SetPixel(brush, x + 3, y);
                        // Each byte covers four pixels, so x equals 4 * i at the start of every
                        // byte.
                        x += 4;
                    }
                    // Kept so the next row's filters can refer to this unfiltered row.
                    previousRow = row;
                }
                image.BackGround = false;
            }
            else
            {
                // Buffer room is height * width plus the count GetInterlacedFilterBytes returns
                // for the height; the passes consume it from offset 0 onward.
                byte[] buffer = new byte[(((this.height * this.width) * this.bytesPerPixel) + this.GetInterlacedFilterBytes(this.height))];
                inflater.Inflate(buffer);
                image = new PixelImage(this.height, this.width, format);
                image.BackGround = true;
                int rowIndex = 0;
                // Passes run 1 through 7 in this order because the shared offset walks the buffer
                // in the order the passes were stored.
                for (int pass = 1; pass <= 7; pass++)
                {
                    this.DecodePass(pass, buffer, image, ref rowIndex, ref offset);
                }
                image.BackGround = false;
            }
            return image;
        }

        /// <summary>
        /// Packed bytes per plain row, the width divided by four and rounded up. Example: width 10
        /// gives 2.5 + 1 = 3.5, truncated to 3; width 8 gives 2 + 0 = 2.
        /// </summary>
        internal uint ActualWidth
        {
            get
            {
                return (uint)((this.width * (0.25f)) + (((this.width % 4) == 0) ? 0 : 1));
            }
        }

        /// <summary>
        /// Decodes one interlace pass. It works out the pass's row and column counts from the image
        /// size, reads each row with UnfilterRow and writes every sample to its spot on that pass's
        /// grid. In every pass rowBytes is the column count divided by four and rounded up, since
        /// four samples share a byte.
        /// </summary>
        private void DecodePass(int pass, byte[] data, PixelImage image, ref int rowIndex, ref int offset)
        {
            int rows;
            int columns;
            int rowBytes;
            byte[] palette = new byte[] { 0, 85, 0xaa, 0xff };
            // Local, so it starts null in every pass: a pass's first row has no earlier row of the
            // same pass to filter against.
            byte[] previousRow = null;
            SolidBrush brush = null;
            switch (pass)
            {
                case 1:
                    // Pass 1 takes every eighth row and column from 0, so both counts round up,
                    // and samples land at 8 * x, 8 * y. Example: height 13 gives 1 + 1 = 2 rows, y
                    // 0 and 8.
                    rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                    columns = (this.width / 8) + (((this.width % 8) > 0) ? 1 : 0);
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int y = rowIndex; y < rows; y++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        // The loop bound and each guard stop at columns, so padding bits in the
                        // row's last byte are never drawn. Example: 3 columns use 1 byte and its
                        // lowest two bits are skipped.
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, x * 8, y * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, x * 8, y * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, x * 8, y * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, x * 8, y * 8);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    // Adds this pass's row count to the running total that Decode passes from call
                    // to call.
                    rowIndex += rows;
                    break;

                case 2:
                    rows = (this.height / 8) + (((this.height % 8) > 0) ? 1 : 0);
                    // Pass 2 starts at column 4 with step 8 on pass 1's rows, so a partial group
                    // adds a column only when width % 8 is 5 or more; samples land at 8 * x + 4, 8
                    // * passRow. Example: width 13 gives 2 columns, x 4 and 12.
                    columns = (this.width / 8) + (((this.width % 8) < 5) ? 0 : 1);
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    // y only counts the stored rows from rowIndex on; passRow picks the image row.
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, (x * 8) + 4, passRow * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, (x * 8) + 4, passRow * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, (x * 8) + 4, passRow * 8);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, (x * 8) + 4, passRow * 8);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;

                case 3:
                    // Pass 3 takes rows 4, 12, 20 and so on, one per eight rows plus one when
                    // height % 8 is 5 or more; samples land at 4 * x, 8 * passRow + 4.
                    rows = (this.height / 8) + (((this.height % 8) < 5) ? 0 : 1);
                    // Columns step by 4 from 0, so the count is the width divided by four and
                    // rounded up. Example: width 10 gives (1 + 0) * 2 = 2, then 1 more since 10 %
                    // 8 is 2, making 3.
                    columns = ((this.width / 8) + (((this.width % 8) < 5) ? 0 : 1)) * 2;
                    columns += ((this.width % 8) < 1) || ((this.width % 8) >= 5) ? 0 : 1;
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, x * 4, (passRow * 8) + 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, x * 4, (passRow * 8) + 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, x * 4, (passRow * 8) + 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, x * 4, (passRow * 8) + 4);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;

                case 4:
                    // Pass 4 rows step by 4 from 0, the height divided by four and rounded up.
                    // Example: height 13 gives (1 + 1) * 2 = 4, with nothing added since 13 % 8 is
                    // 5.
                    rows = ((this.height / 8) + (((this.height % 8) < 5) ? 0 : 1)) * 2;
                    // Pass 4 columns start at 2 with step 4, and samples land at 4 * x + 2, 4 *
                    // passRow. Example: width 13 gives (1 + 0) * 2 + 1 = 3, for x 2, 6 and 10.
                    columns = ((this.width / 8) + (((this.width % 8) < 7) ? 0 : 1)) * 2;
                    rows += ((this.height % 8) < 1) || ((this.height % 8) >= 5) ? 0 : 1;
                    columns += ((this.width % 8) < 3) || ((this.width % 8) >= 7) ? 0 : 1;
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, (x * 4) + 2, passRow * 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, (x * 4) + 2, passRow * 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, (x * 4) + 2, passRow * 4);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, (x * 4) + 2, passRow * 4);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;

                case 5:
                    // Pass 5 rows start at 2 with step 4. Example: height 13 gives (1 + 0) * 2 + 1
                    // = 3, for rows 2, 6 and 10.
                    rows = ((this.height / 8) + (((this.height % 8) < 7) ? 0 : 1)) * 2;
                    // Pass 5 columns step by 2 from 0, the width halved and rounded up; a
                    // remainder of 5 to 6, 3 to 4 or 1 to 2 adds 3, 2 or 1. Samples land at 2 * x,
                    // 4 * passRow + 2. Example: width 13 gives 4 + 3 = 7.
                    columns = ((this.width / 8) + (((this.width % 8) < 7) ? 0 : 1)) * 4;
                    rows += ((this.height % 8) < 3) || ((this.height % 8) >= 7) ? 0 : 1;
                    columns += ((this.width % 8) < 5) || ((this.width % 8) >= 7) ? 0 : 3;
                    columns += ((this.width % 8) >= 3) && ((this.width % 8) < 5) ? 2 : 0;
                    columns += ((this.width % 8) < 1) || ((this.width % 8) >= 3) ? 0 : 1;
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, x * 2, (passRow * 4) + 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, x * 2, (passRow * 4) + 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, x * 2, (passRow * 4) + 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, x * 2, (passRow * 4) + 2);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;

                case 6:
                    // Pass 6 rows step by 2 from 0, the height halved and rounded up. Example:
                    // height 13 gives 1 * 4 + 3 = 7.
                    rows = ((this.height / 8) + (((this.height % 8) < 7) ? 0 : 1)) * 4;
                    // Pass 6 columns start at 1 with step 2, the width halved and rounded down; a
                    // remainder of 6 to 7, 4 to 5 or 2 to 3 adds 3, 2 or 1. Samples land at 2 * x
                    // + 1, 2 * passRow. Example: width 13 gives 4 + 2 = 6.
                    columns = ((this.width / 8) + (((this.width % 8) < 8) ? 0 : 1)) * 4;
                    rows += ((this.height % 8) < 5) || ((this.height % 8) >= 7) ? 0 : 3;
                    rows += ((this.height % 8) >= 3) && ((this.height % 8) < 5) ? 2 : 0;
                    rows += ((this.height % 8) < 1) || ((this.height % 8) >= 3) ? 0 : 1;
                    columns += ((this.width % 8) < 6) || ((this.width % 8) >= 8) ? 0 : 3;
                    columns += ((this.width % 8) >= 4) && ((this.width % 8) < 6) ? 2 : 0;
                    columns += ((this.width % 8) < 2) || ((this.width % 8) >= 4) ? 0 : 1;
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, (x * 2) + 1, passRow * 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, (x * 2) + 1, passRow * 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, (x * 2) + 1, passRow * 2);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, (x * 2) + 1, passRow * 2);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;

                case 7:
                    // Pass 7 covers the odd rows, the height halved and rounded down: 4 per group
                    // of eight plus 3, 2 or 1 for a remainder of 6 to 7, 4 to 5 or 2 to 3.
                    // Example: height 13 gives 4 + 2 = 6.
                    rows = ((this.height / 8) + (((this.height % 8) == 8) ? 1 : 0)) * 4;
                    // Every column belongs to pass 7, so the count adds up to the full width, and
                    // samples land at x, 2 * passRow + 1. Example: width 13 gives 8 + 5 = 13
                    // columns in 4 bytes.
                    columns = ((this.width / 8) + (((this.width % 8) == 8) ? 1 : 0)) * 8;
                    rows += (((this.height % 8) < 6) || ((this.height % 8) >= 8)) ? 0 : 3;
                    rows += ((this.height % 8) < 4) || ((this.height % 8) >= 6) ? 0 : 2;
                    rows += ((this.height % 8) < 2) || ((this.height % 8) >= 4) ? 0 : 1;
                    columns += ((this.width % 8) == 7) ? 7 : 0;
                    columns += ((this.width % 8) == 6) ? 6 : 0;
                    columns += ((this.width % 8) == 5) ? 5 : 0;
                    columns += ((this.width % 8) == 4) ? 4 : 0;
                    columns += ((this.width % 8) == 3) ? 3 : 0;
                    columns += ((this.width % 8) == 2) ? 2 : 0;
                    columns += ((this.width % 8) == 1) ? 1 : 0;
                    rowBytes = (columns / 4) + (((columns % 4) > 0) ? 1 : 0);
                    for (int passRow = 0, y = rowIndex; y < (rows + rowIndex); y++, passRow++)
                    {
                        byte[] row = this.UnfilterRow(data, this.bytesPerPixel, previousRow, rowBytes, ref offset);
                        for (int i = 0, x = 0; x < columns;)
                        {
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0xc0) >> 6]);
                                image.SetPixel(brush, x, (passRow * 2) + 1);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 0x30) >> 4]);
                                image.SetPixel(brush, x, (passRow * 2) + 1);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[(row[i] & 12) >> 2]);
                                image.SetPixel(brush, x, (passRow * 2) + 1);
                                x++;
                            }
                            if (x < columns)
                            {
                                brush = new SolidBrush(palette[row[i] & 3]);
                                image.SetPixel(brush, x, (passRow * 2) + 1);
                                x++;
                            }
                            i += this.bytesPerPixel;
                        }
                        previousRow = row;
                    }
                    rowIndex += rows;
                    break;
            }
        }
    }
}
