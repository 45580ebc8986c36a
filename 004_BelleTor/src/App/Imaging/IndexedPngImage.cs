/*
 * Turns RGBA pixels into PNG data with at most four palette entries and two-bit samples. The
 * constructor copies the pixel rows, and IndexPixels takes the palette from the options or
 * quantizes one. It dithers the copy onto that palette into indexedData, fills Trns with one alpha
 * byte per entry, and returns the RGB palette bytes. GetScanlineCount sets the scanlines field to
 * either all of indexedData or one Adam7 pass built by ExtractPass, so it must run before
 * GetScanline, which packs one of those rows four pixels per byte. WriteImageData emits a tRNS
 * chunk from Trns.
 */
using System;
using System.IO;
using Quantization;
using Graphics;
using PngEncoding;
using ImageLoading;

namespace App.Imaging
{
    /// <summary>
    /// An object containing all the info necessary to write an indexed PNG
    /// image with a palette of at most four colors.
    /// Each pixel is stored as a two-bit palette index.
    /// </summary>
    internal class IndexedPngImage : PngEncoder
    {
        #region Fields

        /// <summary>
        /// Rows chosen by the latest GetScanlineCount call, either indexedData itself or a pass
        /// built from it. It is null before that call and after an empty pass is chosen, and
        /// GetScanline cannot be used in either state.
        /// </summary>
        private byte[][] scanlines;
        /// <summary>
        /// One byte per pixel holding a palette index from 0 to 3, in Height rows of Width entries.
        /// IndexPixels fills it once during construction, and ExtractPass and GetScanlineCount only
        /// read it afterwards.
        /// </summary>
        private byte[][] indexedData;
        /// <summary>
        /// Supplies the custom palette, the palette size, the alpha flag and the dithering
        /// percentage. It must be non-null, because IndexPixels dereferences it without a check.
        /// </summary>
        private IndexedSaveOptions options;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor runs first with the size, depth, background color, color type and
        /// transparency. The body then indexes a copy of values, so values must hold at least
        /// Height rows of at least Width pixels each, since IndexPixels reads every one of them.
        /// </summary>
        internal IndexedPngImage(int width, int height,
            byte bitdepth,
            byte bkgcolorred, byte bkgcolorgreen, byte bkgcolorblue,
            byte colortype, RgbaPixel[][] values, byte[] trns, IndexedSaveOptions info)
            : base(width, height, bitdepth,
            bkgcolorred, bkgcolorgreen, bkgcolorblue,
            colortype, trns)
        {
            // The options are stored before indexing because IndexPixels reads them.
            options = info;
            // PalteIndex receives the RGB palette bytes, three per entry, that IndexPixels
            // returns. Trns is assigned inside the same call, after the base constructor has
            // already run.
            PalteIndex = IndexPixels(ClonePixels(values));
        }

        /// <summary>
        /// Deep clone the fuck out of this array
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        private RgbaPixel[][] ClonePixels(RgbaPixel[][] values)
        {
            // New outer and row arrays of the same lengths are made and each element is assigned
            // across. Any element replaced while IndexPixels works on this array is replaced here,
            // not in the caller's row arrays. Rows of different lengths keep their own lengths,
            // and walking from the end gives the same result as walking from the start.
            var v = new RgbaPixel[values.Length][];
            for (int i = values.Length - 1; i >= 0; i--)
            {
                v[i] = new RgbaPixel[values[i].Length];
                for (int j = values[i].Length - 1; j >= 0; j--)
                {
                    v[i][j] = values[i][j];
                }
            }
            return v;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Create an array of bytes from the indexed data
        /// </summary>
        /// <param name="index">The index pointing to the reduced data</param>
        /// <returns>The uncompressed PNG data</returns>
        internal override byte[] GetScanline(int index)
        {
            // The output holds four two-bit samples per byte, so its length is the row length
            // divided by four, rounded up. A row of 10 indices gives 10 / 4 = 2 plus 1 for the
            // remainder, so 3 bytes. scanlines must already be set by GetScanlineCount, and index
            // must be below the count it returned.
            byte[] targetBytes = new byte[scanlines[index].Length / 4 +
                (scanlines[index].Length % 4 > 0 ? 1 : 0)];

            int length = scanlines[index].Length;

            int targetIndex = 0;
            int pixelIndex = 0;
            // Each loop turn fills one output byte from up to four consecutive indices, with the
            // first pixel in the top two bits. Indices 3, 1, 2 and 0 give 3<<6 | 1<<4 | 2<<2 | 0 =
            // 192 + 16 + 8 = 216. When a row ends partway through a byte, the unused bit pairs
            // stay zero, so 10 pixels leave the last byte with its low four bits clear.
            while (pixelIndex < length)
            {
                // Each mask keeps every bit except the pair being written: 63 clears bits 7 and 6,
                // 207 bits 5 and 4, 243 bits 3 and 2, and 252 bits 1 and 0. The shifted index is
                // then ORed in, and it must be 0 to 3 so the shift reaches no other pair.
                if (pixelIndex < length) { targetBytes[targetIndex] = (byte)((targetBytes[targetIndex]) & 63 | scanlines[index][pixelIndex++] << 6); }
                if (pixelIndex < length) { targetBytes[targetIndex] = (byte)((targetBytes[targetIndex]) & 207 | scanlines[index][pixelIndex++] << 4); }
                if (pixelIndex < length) { targetBytes[targetIndex] = (byte)((targetBytes[targetIndex]) & 243 | scanlines[index][pixelIndex++] << 2); }
                if (pixelIndex < length) { targetBytes[targetIndex] = (byte)((targetBytes[targetIndex]) & 252 | scanlines[index][pixelIndex++]); }
                targetIndex++;
            }

            return targetBytes;
        }

        /// <summary>
        /// Writes the transparency to the memory stream
        /// </summary>
        /// <param name="outputStream">The stream to write to</param>
        internal override void WriteImageData(MemoryStream outputStream)
        {
            byte[] trns;
            byte[] trnsData;

            // Writes a tRNS chunk in PNG chunk order: a four-byte data length, the four type bytes
            // followed by the alpha bytes, then a CRC over the type and data but not the length.
            // Nothing is written when Trns is null. After construction Trns holds one alpha per
            // palette entry, so the chunk length equals the palette size, at most 4.
            if (Trns != null)
            {
                trns = Trns;
                //Write the data effeciently without extra copies
                trnsData = new byte[4 + trns.Length];
                // The type and the data share one buffer so that a single Crc32.Compute call
                // covers both, since the chunk CRC must span the type bytes as well as the data.
                ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo(trnsData, 0);
                trns.CopyTo(trnsData, 4);
                // The length counts only the alpha bytes, not the four type bytes that trnsData
                // also holds.
                outputStream.Write(ByteConverter.ToBytes((uint)trns.Length), 0, 4);
                outputStream.Write(trnsData, 0, trnsData.Length);
                outputStream.Write(Crc32.Compute(trnsData, trnsData.Length), 0, 4);
            }
        }

        /// <summary>
        /// Selects the scanlines to write: one interlace pass or the whole image
        /// </summary>
        /// <param name="colorWidthDepth">The interlace pass (1 to 7)</param>
        /// <param name="shrinkDepth">Whether the image is interlaced</param>
        internal override int GetScanlineCount(int colorWidthDepth, bool shrinkDepth)
        {
            // This call sets scanlines, which GetScanline reads, so it has to come before any
            // GetScanline call for the same pass. When shrinkDepth is true, colorWidthDepth
            // selects the Adam7 pass. Otherwise colorWidthDepth is ignored and the full rows of
            // indexedData are used.
            if (shrinkDepth)
            {
                scanlines = ExtractPass(colorWidthDepth);
            }
            else
            {
                scanlines = indexedData;
            }
            // A null here means the chosen pass holds no pixels or the pass number was outside 1
            // to 7, and a count of 0 lets the caller skip it. In a 3 by 3 image, pass 2 needs at
            // least five columns, so it yields null and 0.
            if (scanlines == null)
            {
                return 0;
            }
            else
            {
                return scanlines.Length;
            }
        }

        /// <summary>
        /// Maps the pixels onto a palette of at most four colors with
        /// error diffusion dithering and returns the RGB palette
        /// </summary>
        /// <param name="values">The pixels of the image</param>
        private byte[] IndexPixels(RgbaPixel[][] values)
        {
            // Runs once from the constructor. It allocates indexedData, settles on a palette of at
            // most four colors, and maps every pixel of values to a palette index with optional
            // error diffusion. It then turns the palette into RGB bytes for the return value and
            // alpha bytes for Trns. values is the constructor's copy, read one pixel at a time and
            // handed to DiffuseError.
            indexedData = new byte[Height][];
            RgbaPixel[] palette;
            bool odd;
            float ditheringStep;
            float required;
            int errors;
            byte[] rgb;
            int y;
            int x;

            for (y = 0; y < Height; y++)
            {
                // Rows start as all zeros, which is palette index 0, and the dithering loop below
                // overwrites every cell.
                indexedData[y] = new byte[Width];
            }

            PaletteQuantizer fsd;
            AlphaPaletteQuantizer fsdalpha;
            // A palette is built only when none is given. It serves this image alone and is not
            // stored back on the options, so later images using the same options get their own.
            PaletteStore customPalette = options.CustomPalette;
            if (customPalette == null)
            {
                // AlphaMask chooses AlphaPaletteQuantizer over PaletteQuantizer here, and the same
                // flag is passed to every FindNearestIndex call below.
                if (!options.AlphaMask)
                {
                    fsd = new PaletteQuantizer();
                    // The requested count is capped at 4 because two-bit samples can address only
                    // four entries. A PaletteCount of 16 asks for 4, and a PaletteCount of 3 asks
                    // for 3.
                    customPalette = new PaletteStore(fsd.
                        Quantize(values, options.PaletteCount < 4
                        ? options.PaletteCount : 4));
                }
                else
                {
                    fsdalpha = new AlphaPaletteQuantizer();
                    customPalette = new PaletteStore(fsdalpha.
                        Quantize(values, options.PaletteCount < 4
                        ? options.PaletteCount : 4));
                }
            }

            // A custom palette is not limited by PaletteCount, so one longer than four is cut to
            // its first four entries. With six entries, entries 4 and 5 are dropped and pixels can
            // map only to entries 0 to 3. A palette of four or fewer entries is used as the same
            // array, not a copy.
            if (customPalette._Palette.Length > 4)
            {
                palette = new RgbaPixel[4];
                for (int i = 0; i < 4; i++)
                {
                    palette[i] = customPalette._Palette[i];
                }
            }
            else
            {
                palette = customPalette._Palette;
            }

            odd = false;
            ditheringStep = 1f;
            required = 0.1f;
            // These values drive a rate counter. After each pixel, errors takes the whole part of
            // ditheringStep and ditheringStep grows by required. Error is diffused only when the
            // whole part has risen since the previous pixel, so roughly DitheringPercentage
            // percent of pixels spread their error.
            if (options.DitheringPercentage == 0)
            {
                // At 0 the step stays at 1.5 with no growth and errors starts at 1. The test 1 < 1
                // then fails on every pixel, so no error is diffused.
                ditheringStep = 1.5f;
                required = 0f;
                errors = (int)ditheringStep;
            }
            else if (options.DitheringPercentage == 100)
            {
                // At 100 the step rises by a whole 1 per pixel, so the comparison holds every time
                // and every pixel diffuses its error.
                ditheringStep = 1f;
                required = 1f;
                errors = 0;
            }
            else
            {
                // Between the two, the step grows by the fraction. At 50, pixel 1 diffuses (0 <
                // 1), pixel 2 does not (1 < 1.5 truncates to 1 < 1), and pixel 3 does (1 < 2), so
                // every other pixel diffuses. Values above 100 grow the step by more than 1 per
                // pixel and behave like 100.
                ditheringStep = 1f;
                required = options.DitheringPercentage / 100f;
                errors = 0;
            }

            //Apply error diffusion dithering
            for (y = 0; y < Height; y++)
            {
                // odd flips before each row, so row 0 runs left to right, row 1 right to left, and
                // so on, and the flag goes to DiffuseError with the position. errors and
                // ditheringStep carry over from row to row and are never reset.
                odd = !odd;
                if (odd)
                {
                    for (x = 0; x < Width; x++)
                    {
                        // The pixel, possibly already changed by diffusion from earlier pixels, is
                        // matched against the palette, and its index is stored before any
                        // diffusion from this pixel. DiffuseError receives the working array, the
                        // chosen palette color and the scan direction.
                        int index = indexedData[y][x] = ErrorDiffuser.FindNearestIndex(values[y][x],
                            palette, options.AlphaMask);
                        if (errors < (int)ditheringStep)
                        {
                            ErrorDiffuser.DiffuseError(values, palette[index], x, y,
                                odd, Width, Height);
                        }
                        // errors keeps the whole part of the step as it was for this pixel. The
                        // next pixel diffuses only if adding required pushes the step past the
                        // next whole number.
                        errors = (int)ditheringStep;
                        ditheringStep += required;
                    }
                }
                else
                {
                    // Reverse rows walk x down from Width - 1 to 0 and otherwise follow the same
                    // steps as forward rows, sharing the same counters.
                    for (x = Width - 1; x >= 0; x--)
                    {
                        int index = indexedData[y][x] = (byte)ErrorDiffuser.FindNearestIndex(values[y][x],
                            palette, options.AlphaMask);
                        if (errors < (int)ditheringStep)
                        {
                            ErrorDiffuser.DiffuseError(values, palette[index], x, y,
                                odd, Width, Height);
                        }
                        errors = (int)ditheringStep;
                        ditheringStep += required;
                    }
                }
            }

            //Convert ColorValue palette to byte array
            rgb = new byte[palette.Length * 3];
            // Each palette entry j becomes RGB bytes 3j to 3j + 2 of the returned array and alpha
            // byte j of Trns, so Trns has exactly one entry per palette color. With a two-entry
            // palette, rgb has 6 bytes and Trns has 2.
            Trns = new byte[palette.Length];
            int j = 0, k = 0;
            for (; j < palette.Length; j++)
            {
                rgb[k++] = palette[j].RedChannel;
                rgb[k++] = palette[j].GreenChannel;
                rgb[k++] = palette[j].BlueChannel;
                Trns[j] = (byte)(palette[j].Alpha * byte.MaxValue);
            }

            return rgb;
        }

        /// <summary>
        /// Extracts the indexed pixels that belong to the given
        /// Adam7 interlace pass
        /// </summary>
        /// <param name="colorWidthDepth">The interlace pass (1 to 7)</param>
        private byte[][] ExtractPass(int colorWidthDepth)
        {
            // Builds the sub-image of one Adam7 pass from indexedData, taking pixels at fixed
            // offsets inside every 8 by 8 block. Pass 1 takes every 8th row and column from 0,
            // pass 2 the same rows with columns from 4, and pass 3 rows from 4 with columns every
            // 4. Pass 4 takes rows every 4 with columns from 2 every 4, pass 5 rows from 2 every 4
            // with columns every 2, pass 6 every 2nd row with columns from 1 every 2, and pass 7
            // rows from 1 every 2 with every column.
            byte[][] uncompressedData = indexedData;
            byte[][] byteData = null;
            int rows = Height;
            int columns = Width;
            uint rowsshrinked;
            uint columnsshrinked;

            // Each case first counts the start positions that fall inside the image, which is
            // (size - offset) / step rounded up, and then copies them. The counts are built from
            // size / 8 and size % 8, so partial blocks at the right and bottom edges are included.
            switch (colorWidthDepth)
            {
                case 1:
                    /*Adam7 pass 1*/
                    rowsshrinked = (uint)(rows / 8) + (uint)(rows % 8 < 1 ? 0 : 1);
                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 < 1 ? 0 : 1);

                    // An image too small to hold any pixel of this pass yields null rather than an
                    // empty array, and every case below checks the same way.
                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    for (int y = 0; y < rowsshrinked; y++)
                    {
                        byteData[y] = new byte[columnsshrinked];

                        for (int x = 0; x < columnsshrinked; x++)
                        {
                            // Pass pixel (x, y) is image pixel (8x, 8y), so both counts keep 8x
                            // and 8y inside the image.
                            byteData[y][x] = uncompressedData[y * 8][x * 8];
                        }
                    }

                    break;
                case 2:
                    /*Adam7 pass 2*/
                    rowsshrinked = (uint)(rows / 8) + (uint)(rows % 8 < 1 ? 0 : 1);
                    // Columns start at 4, so a partial block adds a column only when it has at
                    // least five pixels. Width 12 gives 1 + 0 = 1 column (image column 4), and
                    // width 13 gives 2 (columns 4 and 12).
                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 < 5 ? 0 : 1);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    for (int y = 0; y < rowsshrinked; y++)
                    {
                        byteData[y] = new byte[columnsshrinked];

                        for (int x = 0; x < columnsshrinked; x++)
                            byteData[y][x] = uncompressedData[y * 8][x * 8 + 4];

                    }

                    break;
                case 3:
                    /*Adam7 pass 3*/
                    rowsshrinked = (uint)(rows / 8) + (uint)(rows % 8 < 5 ? 0 : 1);
                    // Rows start at 4 every 8, and columns are taken every 4. That is two per full
                    // block, a partial block of 5 to 7 pixels counting as full, and one more for a
                    // partial block of 1 to 4. Width 9 gives 1 * 2 + 1 = 3 columns: image columns
                    // 0, 4 and 8.
                    columnsshrinked = (uint)((columns / 8) +
                        (uint)(columns % 8 < 5 ? 0 : 1)) * 2;

                    columnsshrinked += (uint)(columns % 8 < 1 ||
                        columns % 8 >= 5 ? 0 : 1);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    for (int y = 0; y < rowsshrinked; y++)
                    {
                        byteData[y] = new byte[columnsshrinked];

                        int newx = 0;
                        // Each turn of x covers one 8-pixel block and fills up to two pass
                        // columns, image columns 8x and 8x + 4. The second is skipped when it
                        // would pass the count, so a width-9 image stops after column 8.
                        for (int x = 0; newx < columnsshrinked; x++)
                        {
                            byteData[y][newx] = uncompressedData[y * 8 + 4][x * 8];
                            if (newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[y][newx + 1] =
                                    uncompressedData[y * 8 + 4][x * 8 + 4];
                            }
                            newx += 2;
                        }

                    }

                    break;
                case 4:
                    /*Adam7 pass 4*/
                    rowsshrinked = (uint)(rows / 8) +
                        (uint)(rows % 8 < 5 ? 0 : 1);
                    // Rows run every 4 from 0 and columns every 4 from 2, each counted as two per
                    // block plus one for a partial block that reaches only the first offset.
                    // Height 10 gives 1 * 2 + 1 = 3 rows (0, 4, 8). Width 5 gives 0 + 1 = 1 column
                    // (2), and width 7 gives 2 (2 and 6).
                    rowsshrinked *= 2;

                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 < 7 ? 0 : 1);
                    columnsshrinked *= 2;

                    rowsshrinked += (uint)(rows % 8 < 1 || rows % 8 >= 5 ? 0 : 1);
                    columnsshrinked += (uint)(columns % 8 < 3 || columns % 8 >= 7 ?
                        0 : 1);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    int newy = 0;
                    // Each outer turn covers one 8-row band and fills pass rows newy and newy + 1
                    // from image rows 8y and 8y + 4. The second row array is created and written
                    // only when it is within the count, and columns 8x + 2 and 8x + 6 follow the
                    // same rule. The loops stop on the pass counts rather than the image size, so
                    // those counts keep every read inside the image.
                    for (int y = 0; newy < rowsshrinked; y++)
                    {
                        byteData[newy] = new byte[columnsshrinked];
                        if (newy + 1 <= rowsshrinked - 1)
                        {
                            byteData[newy + 1] = new byte[columnsshrinked];
                        }

                        int newx = 0;
                        for (int x = 0; newx < columnsshrinked; x++)
                        {
                            byteData[newy][newx] = uncompressedData[y * 8][x * 8 + 2];
                            if (newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 1] =
                                    uncompressedData[y * 8][x * 8 + 6];
                            }
                            if (newy + 1 <= rowsshrinked - 1)
                            {
                                byteData[newy + 1][newx] =
                                    uncompressedData[y * 8 + 4][x * 8 + 2];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 1] =
                                    uncompressedData[y * 8 + 4][x * 8 + 6];
                            }
                            newx += 2;
                        }

                        newy += 2;
                    }

                    break;
                case 5:
                    /*Adam7 pass 5*/
                    rowsshrinked = (uint)(rows / 8) +
                        (uint)(rows % 8 < 7 ? 0 : 1);
                    // Rows run every 4 from 2 and columns every 2 from 0. Columns come to four per
                    // full block plus 1, 2 or 3 for a partial block of 1 to 2, 3 to 4 or 5 to 6
                    // pixels, with a partial block of 7 counted as full. Width 6 gives 0 + 3 = 3
                    // columns (0, 2, 4), and width 7 gives 4.
                    rowsshrinked *= 2;

                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 < 7 ? 0 : 1);
                    columnsshrinked *= 4;

                    // Height 3 gives 0 * 2 + 1 = 1 row, image row 2. Height 7 gives (0 + 1) * 2 =
                    // 2 rows, image rows 2 and 6.
                    rowsshrinked += (uint)(rows % 8 < 3 || rows % 8 >= 7 ? 0 : 1);

                    columnsshrinked += (uint)(columns % 8 >= 5 && columns % 8 < 7
                        ? 3 : 0);
                    columnsshrinked += (uint)(columns % 8 >= 3 && columns % 8 < 5
                        ? 2 : 0);
                    columnsshrinked += (uint)(columns % 8 < 1 || columns % 8 >= 3
                        ? 0 : 1);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    newy = 0;
                    for (int y = 0; newy < rowsshrinked; y++)
                    {
                        byteData[newy] = new byte[columnsshrinked];
                        if (newy + 1 <= rowsshrinked - 1)
                        {
                            byteData[newy + 1] = new byte[columnsshrinked];
                        }

                        int newx = 0;
                        // Four pass columns per block come from image columns 8x, 8x + 2, 8x + 4
                        // and 8x + 6, and two pass rows from image rows 8y + 2 and 8y + 6. Each
                        // later position is guarded, so a partial block fills only as many cells
                        // as the counts allow.
                        for (int x = 0; newx < columnsshrinked; x++)
                        {
                            byteData[newy][newx] = uncompressedData[y * 8 + 2][x * 8];
                            if (newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 1] =
                                    uncompressedData[y * 8 + 2][x * 8 + 2];
                            }
                            if (newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 2] =
                                    uncompressedData[y * 8 + 2][x * 8 + 4];
                            }
                            if (newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 3] =
                                    uncompressedData[y * 8 + 2][x * 8 + 6];
                            }

                            if (newy + 1 <= rowsshrinked - 1)
                            {
                                byteData[newy + 1][newx] =
                                    uncompressedData[y * 8 + 6][x * 8];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 1] =
                                    uncompressedData[y * 8 + 6][x * 8 + 2];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 2] =
                                    uncompressedData[y * 8 + 6][x * 8 + 4];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 3] =
                                    uncompressedData[y * 8 + 6][x * 8 + 6];
                            }
                            newx += 4;
                        }
                        newy += 2;
                    }

                    break;
                case 6:
                    /*Adam7 pass 6*/
                    rowsshrinked = (uint)(rows / 8) +
                        (uint)(rows % 8 < 7 ? 0 : 1);
                    // Rows run every 2 from 0 and columns every 2 from 1. Rows come to four per
                    // full band plus half the remainder rounded up, so height 5 gives 3 rows (0,
                    // 2, 4). Columns come to four per full block plus half the remainder rounded
                    // down, so width 7 gives 3 columns (1, 3, 5) and width 1 gives an empty pass.
                    rowsshrinked *= 4;

                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 < 8 ? 0 : 1);
                    columnsshrinked *= 4;

                    rowsshrinked += (uint)(rows % 8 >= 5 && rows % 8 < 7 ? 3 : 0);
                    rowsshrinked += (uint)(rows % 8 >= 3 && rows % 8 < 5 ? 2 : 0);
                    rowsshrinked += (uint)(rows % 8 < 1 || rows % 8 >= 3 ? 0 : 1);

                    columnsshrinked += (uint)(columns % 8 >= 6 && columns % 8 < 8
                        ? 3 : 0);
                    columnsshrinked += (uint)(columns % 8 >= 4 && columns % 8 < 6
                        ? 2
                        : 0);
                    columnsshrinked += (uint)(columns % 8 < 2 || columns % 8 >= 4
                        ? 0 : 1);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    newy = 0;
                    // Each band of 8 image rows yields up to four pass rows, from image rows 8y,
                    // 8y + 2, 8y + 4 and 8y + 6. Each block yields up to four pass columns, from
                    // 8x + 1, 8x + 3, 8x + 5 and 8x + 7, with every position after the first
                    // guarded against the counts.
                    for (int y = 0; newy < rowsshrinked; y++)
                    {
                        byteData[newy] = new byte[columnsshrinked];
                        if (newy + 1 <= rowsshrinked - 1)
                        {
                            byteData[newy + 1] = new byte[columnsshrinked];
                        }
                        if (newy + 2 <= rowsshrinked - 1)
                        {
                            byteData[newy + 2] = new byte[columnsshrinked];
                        }
                        if (newy + 3 <= rowsshrinked - 1)
                        {
                            byteData[newy + 3] = new byte[columnsshrinked];
                        }

                        int newx = 0;
                        for (int x = 0; newx < columnsshrinked; x++)
                        {
                            byteData[newy][newx] = uncompressedData[y * 8][x * 8 + 1];
                            if (newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 1] =
                                    uncompressedData[y * 8][x * 8 + 3];
                            }
                            if (newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 2] =
                                    uncompressedData[y * 8][x * 8 + 5];
                            }
                            if (newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 3] =
                                    uncompressedData[y * 8][x * 8 + 7];
                            }

                            if (newy + 1 <= rowsshrinked - 1)
                            {
                                byteData[newy + 1][newx] =
                                    uncompressedData[y * 8 + 2][x * 8 + 1];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 1] =
                                    uncompressedData[y * 8 + 2][x * 8 + 3];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 2] =
                                    uncompressedData[y * 8 + 2][x * 8 + 5];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 3] =
                                    uncompressedData[y * 8 + 2][x * 8 + 7];
                            }

                            if (newy + 2 <= rowsshrinked - 1)
                            {
                                byteData[newy + 2][newx] =
                                    uncompressedData[y * 8 + 4][x * 8 + 1];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 1] =
                                    uncompressedData[y * 8 + 4][x * 8 + 3];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 2] =
                                    uncompressedData[y * 8 + 4][x * 8 + 5];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 3] =
                                    uncompressedData[y * 8 + 4][x * 8 + 7];
                            }

                            if (newy + 3 <= rowsshrinked - 1)
                            {
                                byteData[newy + 3][newx] =
                                    uncompressedData[y * 8 + 6][x * 8 + 1];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 1] =
                                    uncompressedData[y * 8 + 6][x * 8 + 3];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 2] =
                                    uncompressedData[y * 8 + 6][x * 8 + 5];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 3] =
                                    uncompressedData[y * 8 + 6][x * 8 + 7];
                            }

                            newx += 4;
                        }
                        newy += 4;
                    }

                    break;
                case 7:
                    /*Adam7 pass 7*/
                    rowsshrinked = (uint)(rows / 8) +
                        (uint)(rows % 8 == 8 ? 1 : 0);
                    // Rows run every 2 from 1, with every column taken. Rows come to four per full
                    // band plus 1, 2 or 3 for a remainder of 2 to 3, 4 to 5 or 6 to 7. Columns add
                    // the remainder to eight per full block, which equals the image width. Height
                    // 5 gives 2 rows (1, 3), and height 1 gives an empty pass.
                    rowsshrinked *= 4;

                    columnsshrinked = (uint)(columns / 8) +
                        (uint)(columns % 8 == 8 ? 1 : 0);
                    columnsshrinked *= 8;

                    rowsshrinked += (uint)(rows % 8 >= 6 && rows % 8 < 8 ? 3 : 0);
                    rowsshrinked += (uint)(rows % 8 >= 4 && rows % 8 < 6 ? 2 : 0);
                    rowsshrinked += (uint)(rows % 8 >= 2 && rows % 8 < 4 ? 1 : 0);

                    columnsshrinked += (uint)(columns % 8 == 7 ? 7 : 0);
                    columnsshrinked += (uint)(columns % 8 == 6 ? 6 : 0);
                    columnsshrinked += (uint)(columns % 8 == 5 ? 5 : 0);
                    columnsshrinked += (uint)(columns % 8 == 4 ? 4 : 0);
                    columnsshrinked += (uint)(columns % 8 == 3 ? 3 : 0);
                    columnsshrinked += (uint)(columns % 8 == 2 ? 2 : 0);
                    columnsshrinked += (uint)(columns % 8 == 1 ? 1 : 0);

                    if (rowsshrinked == 0 || columnsshrinked == 0)
                    {
                        return byteData;
                    }

                    byteData = new byte[rowsshrinked][];

                    newy = 0;
                    // Each band fills up to four pass rows from the odd image rows 8y + 1 to 8y +
                    // 7, copying up to eight consecutive pixels per block. Pass 7 rows are
                    // therefore full-width copies of those image rows.
                    for (int y = 0; newy < rowsshrinked; y++)
                    {
                        byteData[newy] = new byte[columnsshrinked];
                        if (newy + 1 <= rowsshrinked - 1)
                        {
                            byteData[newy + 1] = new byte[columnsshrinked];
                        }
                        if (newy + 2 <= rowsshrinked - 1)
                        {
                            byteData[newy + 2] = new byte[columnsshrinked];
                        }
                        if (newy + 3 <= rowsshrinked - 1)
                        {
                            byteData[newy + 3] = new byte[columnsshrinked];
                        }

                        int newx = 0;
                        for (int x = 0; newx < columnsshrinked; x++)
                        {
                            byteData[newy][newx] = uncompressedData[y * 8 + 1][x * 8];
                            if (newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 1] =
                                    uncompressedData[y * 8 + 1][x * 8 + 1];
                            }
                            if (newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 2] =
                                    uncompressedData[y * 8 + 1][x * 8 + 2];
                            }
                            if (newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 3] =
                                    uncompressedData[y * 8 + 1][x * 8 + 3];
                            }
                            if (newx + 4 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 4] =
                                    uncompressedData[y * 8 + 1][x * 8 + 4];
                            }
                            if (newx + 5 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 5] =
                                    uncompressedData[y * 8 + 1][x * 8 + 5];
                            }
                            if (newx + 6 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 6] =
                                    uncompressedData[y * 8 + 1][x * 8 + 6];
                            }
                            if (newx + 7 <= columnsshrinked - 1)
                            {
                                byteData[newy][newx + 7] =
                                    uncompressedData[y * 8 + 1][x * 8 + 7];
                            }

                            if (newy + 1 <= rowsshrinked - 1)
                            {
                                byteData[newy + 1][newx] =
                                    uncompressedData[y * 8 + 3][x * 8];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 1] =
                                    uncompressedData[y * 8 + 3][x * 8 + 1];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 2] =
                                    uncompressedData[y * 8 + 3][x * 8 + 2];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 3] =
                                    uncompressedData[y * 8 + 3][x * 8 + 3];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 4 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 4] =
                                    uncompressedData[y * 8 + 3][x * 8 + 4];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 5 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 5] =
                                    uncompressedData[y * 8 + 3][x * 8 + 5];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 6 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 6] =
                                    uncompressedData[y * 8 + 3][x * 8 + 6];
                            }
                            if (newy + 1 <= rowsshrinked - 1 &&
                                newx + 7 <= columnsshrinked - 1)
                            {
                                byteData[newy + 1][newx + 7] =
                                    uncompressedData[y * 8 + 3][x * 8 + 7];
                            }

                            if (newy + 2 <= rowsshrinked - 1)
                            {
                                byteData[newy + 2][newx] =
                                    uncompressedData[y * 8 + 5][x * 8];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 1] =
                                    uncompressedData[y * 8 + 5][x * 8 + 1];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 2] =
                                    uncompressedData[y * 8 + 5][x * 8 + 2];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 3] =
                                    uncompressedData[y * 8 + 5][x * 8 + 3];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 4 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 4] =
                                    uncompressedData[y * 8 + 5][x * 8 + 4];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 5 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 5] =
                                    uncompressedData[y * 8 + 5][x * 8 + 5];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 6 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 6] =
                                    uncompressedData[y * 8 + 5][x * 8 + 6];
                            }
                            if (newy + 2 <= rowsshrinked - 1 &&
                                newx + 7 <= columnsshrinked - 1)
                            {
                                byteData[newy + 2][newx + 7] =
                                    uncompressedData[y * 8 + 5][x * 8 + 7];
                            }

                            if (newy + 3 <= rowsshrinked - 1)
                            {
                                byteData[newy + 3][newx] =
                                    uncompressedData[y * 8 + 7][x * 8];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 1 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 1] =
                                    uncompressedData[y * 8 + 7][x * 8 + 1];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 2 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 2] =
                                    uncompressedData[y * 8 + 7][x * 8 + 2];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 3 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 3] =
                                    uncompressedData[y * 8 + 7][x * 8 + 3];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 4 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 4] =
                                    uncompressedData[y * 8 + 7][x * 8 + 4];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 5 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 5] =
                                    uncompressedData[y * 8 + 7][x * 8 + 5];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 6 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 6] =
                                    uncompressedData[y * 8 + 7][x * 8 + 6];
                            }
                            if (newy + 3 <= rowsshrinked - 1 &&
                                newx + 7 <= columnsshrinked - 1)
                            {
                                byteData[newy + 3][newx + 7] =
                                    uncompressedData[y * 8 + 7][x * 8 + 7];
                            }

                            newx += 8;
                        }
                        newy += 4;
                    }

                    break;
            }

            // A pass number outside 1 to 7 matches no case and leaves byteData null, which
            // GetScanlineCount reports as 0 rows.
            return byteData;
        }

        #endregion

        #region Properties

        internal override int ActualWidth
        {
            get
            {
                // Bytes in a full-width packed row, Width / 4 rounded up, matching the length
                // GetScanline gives a row of indexedData. Width 10 gives 2.5 + 1 = 3.5, truncated
                // to 3, and width 8 gives 2 + 0 = 2.
                return (int)(Width * 0.25f +
                    (Width % 4 == 0 ? 0 : 1));
            }
        }

        #endregion
    }
}
