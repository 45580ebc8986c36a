/*
 * Turns a grayscale image into two-bit, four-level scanlines for the PngEncoder base, either whole
 * or split into the seven Adam7 interlace passes. The constructor copies the source pixels and
 * error-diffusion dithers the copy into palette indices, which are kept in ditheredPixels. A
 * caller must call GetScanlineCount first. It fills passPixels with either the whole dithered
 * image or one pass cut from it, and returns the row count. GetScanline then packs one row of
 * passPixels into bytes, four pixels per byte, so its argument is a row index within whatever
 * GetScanlineCount last selected.
 */
using System.IO;
using Graphics;
using PngEncoding;
using Quantization;

namespace App.Imaging
{
    internal class InterlacedDitheredBitmap : PngEncoder
    {
        /// <summary>
        /// Rows that GetScanline currently serves. This is null until GetScanlineCount runs, and
        /// null again after a call for a pass with no pixels or an unknown pass number.
        /// </summary>
        private GrayPixel[][] passPixels;
        /// <summary>
        /// Height rows of Width palette indices, set once by the constructor and only read
        /// afterwards; every interlace pass is cut from it.
        /// </summary>
        private GrayPixel[][] ditheredPixels;
        /// <summary>
        /// Read only by Dither, for DitheringPercentage.
        /// </summary>
        private IndexedSaveOptions options;

        /// <summary>
        /// Bytes in one packed full-width row at two bits per pixel, which is Width divided by four
        /// and rounded up. Width 10 gives 2.5 plus 1, truncated to 3; Width 8 gives 2 plus 0, which
        /// is 2.
        /// </summary>
        override internal int ActualWidth
        {
            get
            {
                return (int)((float)Width * 0.25f +
                             ((Width % 4) == 0 ? 0 : 1)
                            );
            }
        }

        /// <summary>
        /// The byte parameters and the palette go unchanged to the base class; only pixels and
        /// saveOptions are used here.
        /// </summary>
        internal InterlacedDitheredBitmap(
                     int width,
                     int height,
                     byte sfcOfX,
                     byte gfsX,
                     byte nSfcOfX,
                     byte nGfsX,
                     byte pixelSize,
                     GrayPixel[][] pixels,
                     byte[] clut,
                     IndexedSaveOptions saveOptions)
            : base(width, height, sfcOfX, gfsX, nSfcOfX, nGfsX, pixelSize, clut) 
        {
            // Must be assigned before the Dither call below, which reads
            // options.DitheringPercentage.
            this.options = saveOptions;
            // Dither runs on a fresh copy because it hands its source array to DiffuseError along
            // with each chosen level; the caller's own outer array is never passed there.
            this.ditheredPixels = Dither(ClonePixels(pixels));
        }

        /// <summary>
        /// Builds a new outer array and a new array per row, each sized from its own source row, so
        /// ragged rows keep their lengths. An empty outer array gives an empty copy, and a null
        /// argument or null row throws NullReferenceException.
        /// </summary>
        private GrayPixel[][] ClonePixels(
                               GrayPixel[][] array)
        {
            GrayPixel[][] array2 = new GrayPixel[array.Length][];
            for (int i = (array.Length - 1); i >= 0; i--)
            {
                array2[i] = new GrayPixel[array[i].Length];
                for (int j = (array[i].Length - 1); j >= 0; j--)
                {
                    array2[i][j] = array[i][j];
                }
            }
            return array2;
        }

        /// <summary>
        /// Packs row pass of passPixels into the row length divided by four and rounded up, in
        /// bytes, with the first pixel in the most significant bit pair. Gray values 3, 0, 2, 1
        /// give 192 + 0 + 8 + 1 = 201. A 5-pixel row takes 2 bytes, and the second byte holds only
        /// its top two bits, the rest staying zero from the fresh array.
        /// </summary>
        internal override byte[] GetScanline(
                                                         int pass)
        {
            byte[] array = new byte[(passPixels[pass].Length / 4) +
                                    ((passPixels[pass].Length % 4) > 0 ? 1 : 0)];

            int num = passPixels[pass].Length;
            int num2 = 0;
            int num3 = 0;
            // Each turn fills one output byte with up to four pixels; the per-slot checks stop a
            // short final group from reading past the row.
            while (num3 < num)
            {
                if (num3 < num)
                {
                    // Each mask clears only its own two-bit slot before OR-ing in the index. This
                    // relies on Gray being a palette index from 0 to 3, so that it fits in two
                    // bits.
                    array[num2] = (byte)((array[num2] & 63) |
                                         (byte)(passPixels[pass][num3++].Gray << 6));
                }
                // 207, 243 and 252 clear bits 5-4, 3-2 and 1-0 in turn, the slots after the top
                // one.
                if (num3 < num)
                {
                    array[num2] = (byte)((array[num2] & 207) |
                                         (byte)(passPixels[pass][num3++].Gray << 4));
                }
                if (num3 < num)
                {
                    array[num2] = (byte)((array[num2] & 243) |
                                         (byte)(passPixels[pass][num3++].Gray << 2));
                }
                if (num3 < num)
                {
                    array[num2] = (byte)((array[num2] & 252) |
                                         (byte)(passPixels[pass][num3++].Gray));
                }
                // num2 advances once per group of up to four pixels, so it ends equal to the array
                // length.
                num2++;
            }

            return array;
        }

        internal override void WriteImageData(MemoryStream memoryStream)
        {
        }

        /// <summary>
        /// Chooses the rows GetScanline will serve and returns how many there are, so it must
        /// precede each run of GetScanline calls. With applyInterlacing set, interlaceType is taken
        /// as a pass number 1 to 7 for ExtractPass. Otherwise the whole dithered image is used and
        /// interlaceType is ignored.
        /// </summary>
        internal override int GetScanlineCount(
                                                       int interlaceType,
                                                       bool applyInterlacing)
        {
            if (applyInterlacing) passPixels = this.ExtractPass(interlaceType);
            else this.passPixels = this.ditheredPixels;

            // ExtractPass gives null for a pass with no pixels, such as pass 7 of a one-row image,
            // or for a number outside 1 to 7; the count is then 0.
            if (this.passPixels == null)
                return 0;

            return passPixels.Length;
        }
        /// <summary>
        /// Maps each pixel to the nearest of four gray levels and records that level's index. For a
        /// share of pixels set by DitheringPercentage, it also spreads the quantization error to
        /// neighbours through ErrorDiffuser. source needs at least Height rows of Width pixels, and
        /// the output is exactly Height by Width.
        /// </summary>
        private GrayPixel[][] Dither(GrayPixel[][] source)
        {
            // The levels are spaced 85 apart, and their positions 0 to 3 are the indices stored in
            // the output, the values GetScanline packs into two bits.
            GrayPixel[] array = new GrayPixel[]
                    {
                        new GrayPixel(0),
                        new GrayPixel(85),
                        new GrayPixel(170),
                        new GrayPixel(255)
                    };
            GrayPixel[][] array3 = new GrayPixel[base.Height][];

            for (int i = 0; i < base.Height; i++)
            {
                array3[i] = new GrayPixel[base.Width];
            }

            // sp flips every row, so row 0 runs left to right, row 1 right to left, and so on. The
            // direction is passed to DiffuseError so that it can spread error ahead of the scan.
            bool sp = false;
            // col_error is a running counter, and col_flag holds its integer part as seen at the
            // previous pixel. A pixel diffuses error only when that integer part has grown since
            // then, and col_stride is the growth per pixel. The counter carries on across rows
            // without reset.
            float col_error;
            float col_stride;
            int col_flag = 0;

            // At 0 the stride is zero and col_flag starts at (int)1.5, that is 1. The test 1 < 1
            // never passes, so no error is diffused and the result is plain nearest-level mapping.
            if (options.DitheringPercentage == 0)
            {
                col_error = 1.5f;
                col_stride = 0.0f;
                col_flag = (int)col_error;
            }
            else if (options.DitheringPercentage == 100)
            {
                // At 100 the counter gains exactly 1 per pixel, so every pixel diffuses: 0 < 1,
                // then 1 < 2, then 2 < 3, and so on.
                col_error = 1.0f;
                col_stride = 1.0f;
                col_flag = 0;
            }
            else
            {
                col_error = 1.0f;
                // Other values diffuse at roughly DitheringPercentage pixels in every hundred. At
                // 50 the stride is 0.5: pixel 1 sees 0 < 1 and diffuses, pixel 2 sees 1 < (int)1.5
                // and does not, and pixel 3 sees 1 < 2 and does. At 25 every fourth pixel
                // diffuses, and above 100 the integer part rises each step, so every pixel does.
                col_stride = options.DitheringPercentage / 100.0f;
                col_flag = 0;
            }
             

            for (int jj = 0; jj < Height; ++jj)
            {
                sp = !sp;

                if (sp)
                    for (int ii = 0; ii < Width; ++ii)
                    {
                        // FindNearestIndex picks a palette index for the current, already error-adjusted,
                        // source value. That index both fills the output and selects the level
                        // whose error is diffused.
                        byte fs = ErrorDiffuser.FindNearestIndex(source[jj][ii], array);
                        array3[jj][ii].Gray = fs;

                        // Error is spread from the level actually chosen, array[fs], rather than
                        // from the index, so DiffuseError works in the source's gray scale.
                        if (col_flag < (int)col_error)
                            ErrorDiffuser.DiffuseError(source, array[fs], ii, jj, sp, Width, Height);

                        // Updated at every pixel, diffused or not, so the next test compares
                        // against this pixel's integer part.
                        col_flag = (int)col_error;
                        col_error += col_stride;
                    }
                else
                    for (int ii = Width - 1; ii >= 0; --ii)
                    {
                        byte fs = ErrorDiffuser.FindNearestIndex(source[jj][ii], array);
                        array3[jj][ii].Gray = fs;

                        if (col_flag < (int)col_error)
                            ErrorDiffuser.DiffuseError(source, array[fs], ii, jj, sp, Width, Height);

                        col_flag = (int)col_error;
                        col_error += col_stride;
                    }

            }
            
            return array3;
        }

        /// <summary>
        /// Builds one Adam7 pass from ditheredPixels. Pass 1 takes every 8th pixel of every 8th row
        /// from (0,0), and pass 2 the same rows from column 4. Pass 3 takes row 4 of each block at
        /// columns 0 and 4, and pass 4 takes rows 0 and 4 at columns 2 and 6. Pass 5 takes rows 2
        /// and 6 at even columns, pass 6 even rows at odd columns, and pass 7 odd rows at all
        /// columns. Each case sizes the pass from the image size, then fills it one 8 by 8 block at
        /// a time.
        /// </summary>
        private GrayPixel[][] ExtractPass(
            int interlaceType)
        {
            // Stays null when the pass is empty or interlaceType is not 1 to 7.
            GrayPixel[][] result = null;
            GrayPixel[][] tmp = this.ditheredPixels;

            int height = this.Height;
            int width = this.Width;
            uint number, number2;

            switch (interlaceType)
            {
                case 1:

                    // Rows and columns at 0 mod 8, so both counts are the size over 8 rounded up;
                    // height 10 gives 1 + 1 = 2 rows, 0 and 8.
                    number = (uint)(height / 8 + ((height % 8) < 1 ? 0 : 1));
                    number2 = (uint)(width / 8 + ((width % 8) < 1 ? 0 : 1));
                    // An image shorter or narrower than the pass's start offset has no pixels in
                    // it; returning null keeps GetScanlineCount at 0 instead of yielding empty
                    // rows.
                    if (number == 0u || number2 == 0u)
                        return result;
                    result = new GrayPixel[(int)number][];
                    for (int i = 0; (long)i < (long)((ulong)number); i++)
                    {
                        result[i] = new GrayPixel[(int)number2];
                        for (int j = 0; (long)j < (long)((ulong)number2); j++)
                        {
                            result[i][j] = tmp[i * 8][j * 8];
                        }
                    }
                    break;

                case 2:

                    number = (uint)(height / 8 + ((height % 8) < 1 ? 0 : 1));
                    // A partial block holds column 4 only when width % 8 is at least 5; width 13
                    // gives 1 + 1 = 2 columns, 4 and 12.
                    number2 = (uint)(width / 8 + ((width % 8) < 5 ? 0 : 1));
                    if (number == 0u || number2 == 0u)
                        return result;
                    result = new GrayPixel[(int)number][];
                    for (int k = 0; (long)k < (long)((ulong)number); k++)
                    {
                        result[k] = new GrayPixel[(int)number2];
                        for (int l = 0; (long)l < (long)((ulong)number2); l++)
                        {
                            result[k][l] = tmp[k * 8][l * 8 + 4];
                        }
                    }
                    break;

                case 3:

                    number = (uint)(height / 8 + ((height % 8) < 5 ? 0 : 1));
                    // Two columns per block (0 and 4). A remainder of 5 to 7 counts a full pair
                    // through the first term, while 1 to 4 adds only column 0 of the last block.
                    // Width 10 gives 1 * 2 + 1 = 3 columns, 0, 4 and 8.
                    number2 = (uint)(width / 8 + ((width % 8) < 5 ? 0 : 1)) * 2u + ((width % 8) >= 1 && (width % 8) < 5 ? 1u : 0u);
                    if (number == 0u || number2 == 0u)
                        return result;
                    result = new GrayPixel[(int)number][];
                    for (int m = 0; (long)m < (long)((ulong)number); m++)
                    {
                        result[m] = new GrayPixel[(int)number2];
                        int num = 0;
                        int num2 = 0;
                        // num walks output columns two at a time while num2 counts 8-wide blocks;
                        // the guard drops column +4 of a last block that has only column 0.
                        while ((long)num < (long)((ulong)number2))
                        {
                            result[m][num] = tmp[m * 8 + 4][num2 * 8];
                            if ((long)(num + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[m][num + 1] = tmp[m * 8 + 4][num2 * 8 + 4];
                            }
                            num += 2;
                            num2++;
                        }
                    }
                    break;

                case 4:

                    // Rows 0 and 4 of each block: two per counted block, plus one for a leftover
                    // of 1 to 4 rows. Height 5 gives (0 + 1) * 2 = 2 rows, 0 and 4.
                    number = (uint)(height / 8 + ((height % 8) < 5 ? 0 : 1)) * 2u;
                    number2 = (uint)(width / 8 + ((width % 8) < 7 ? 0 : 1)) * 2u;
                    number = number + ((height % 8) >= 1 && (height % 8) < 5 ? 1u : 0u);

                    // Columns 2 and 6 of each block: width 7 gives (0 + 1) * 2 = 2, and width 3
                    // gives 0 + 1 = 1.
                    number2 += ((width % 8) >= 3 && (width % 8) < 7) ? 1u : 0u;
                    
                    if (number == 0u || number2 == 0u)
                        return result;

                    result = new GrayPixel[(int)number][];
                    int num3 = 0;
                    int num4 = 0;
                    // num3 steps through output rows in pairs and num4 through 8-row blocks. Every
                    // write to the second row or second column is guarded, so a partial last block
                    // never indexes past result.
                    while ((long)num3 < (long)((ulong)number))
                    {
                        result[num3] = new GrayPixel[(int)number2];
                        if ((long)(num3 + 1) <= (long)((ulong)(number - 1u)))
                        {
                            result[num3 + 1] = new GrayPixel[(int)number2];
                        }
                        int num5 = 0;
                        int num6 = 0;
                        while ((long)num5 < (long)((ulong)number2))
                        {
                            result[num3][num5] = tmp[num4 * 8][num6 * 8 + 2];
                            if ((long)(num5 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num3][num5 + 1] = tmp[num4 * 8][num6 * 8 + 6];
                            }
                            if ((long)(num3 + 1) <= (long)((ulong)(number - 1u)))
                            {
                                result[num3 + 1][num5] = tmp[num4 * 8 + 4][num6 * 8 + 2];
                            }
                            if ((long)(num3 + 1) <= (long)((ulong)(number - 1u)) && (long)(num5 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num3 + 1][num5 + 1] = tmp[num4 * 8 + 4][num6 * 8 + 6];
                            }
                            num5 += 2;
                            num6++;
                        }
                        num3 += 2;
                        num4++;
                    }
                    break;

                case 5:

                    // Rows 2 and 6 of each block; height 3 gives 0 + 1 = 1 row, and height 7 gives
                    // (0 + 1) * 2 = 2.
                    number = (uint)(height / 8 + ((height % 8) < 7 ? 0 : 1)) * 2u;
                    // Even columns, four per block. Remainders 1-2, 3-4 and 5-6 add 1, 2 and 3,
                    // and a remainder of 7 counts as a full block. Width 5 gives 3 columns: 0, 2
                    // and 4.
                    number2 = (uint)(width / 8 + ((width % 8) < 7 ? 0 : 1)) * 4u;
                    number += (uint)(((height % 8) >= 3 && (height % 8) < 7) ? 1 : 0);
                    number2 += ((width % 8) >= 5 && (width % 8) < 7 ? 3u : 0u);
                    number2 += ((width % 8) >= 3 && (width % 8) < 5 ? 2u : 0u);
                    number2 += ((width % 8) >= 1 && (width % 8) < 3) ? 1u : 0u;
                    if (number == 0u || number2 == 0u)
                        return result;

                    result = new GrayPixel[(int)number][];
                    int num7 = 0;
                    int num8 = 0;
                    while ((long)num7 < (long)((ulong)number))
                    {
                        result[num7] = new GrayPixel[(int)number2];
                        if ((long)(num7 + 1) <= (long)((ulong)(number - 1u)))
                        {
                            result[num7 + 1] = new GrayPixel[(int)number2];
                        }
                        int num9 = 0;
                        int num10 = 0;
                        // Each block contributes up to four columns (0, 2, 4, 6) to each of two
                        // rows (2 and 6); the guards keep only those inside the counted size.
                        while ((long)num9 < (long)((ulong)number2))
                        {
                            result[num7][num9] = tmp[num8 * 8 + 2][num10 * 8];
                            if ((long)(num9 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7][num9 + 1] = tmp[num8 * 8 + 2][num10 * 8 + 2];
                            }
                            if ((long)(num9 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7][num9 + 2] = tmp[num8 * 8 + 2][num10 * 8 + 4];
                            }
                            if ((long)(num9 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7][num9 + 3] = tmp[num8 * 8 + 2][num10 * 8 + 6];
                            }
                            if ((long)(num7 + 1) <= (long)((ulong)(number - 1u)))
                            {
                                result[num7 + 1][num9] = tmp[num8 * 8 + 6][num10 * 8];
                            }
                            if ((long)(num7 + 1) <= (long)((ulong)(number - 1u)) && (long)(num9 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7 + 1][num9 + 1] = tmp[num8 * 8 + 6][num10 * 8 + 2];
                            }
                            if ((long)(num7 + 1) <= (long)((ulong)(number - 1u)) && (long)(num9 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7 + 1][num9 + 2] = tmp[num8 * 8 + 6][num10 * 8 + 4];
                            }
                            if ((long)(num7 + 1) <= (long)((ulong)(number - 1u)) && (long)(num9 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num7 + 1][num9 + 3] = tmp[num8 * 8 + 6][num10 * 8 + 6];
                            }
                            num9 += 4;
                            num10++;
                        }
                        num7 += 2;
                        num8++;
                    }
                    break;

                case 6:

                    // Even rows, four per block, plus 1 to 3 for a partial block, counted the same
                    // way as the columns of pass 5.
                    number = (uint)(height / 8 + ((height % 8) < 7 ? 0 : 1)) * 4u;
                    // Odd columns. width % 8 is never 8, so the first term is width / 8 * 4, and
                    // remainders 2-3, 4-5 and 6-7 add 1, 2 and 3. Width 7 gives 3 columns: 1, 3
                    // and 5.
                    number2 = (uint)(width / 8 + ((width % 8) < 8 ? 0 : 1)) * 4u;
                    number += (uint)((height % 8) >= 5 && (height % 8) < 7 ? 3u : 0u);
                    number += (uint)(((height % 8) >= 3 && (height % 8) < 5) ? 2u : 0u);
                    number += (uint)(((height % 8) >= 1 && (height % 8) < 3) ? 1u : 0u);

                    number2 += (uint)((width % 8 >= 6 && width % 8 < 8) ? 3u : 0u);
                    number2 += (uint)(((width % 8) >= 4 && (width % 8) < 6) ? 2u : 0u);
                    number2 += (uint)(((width % 8) >= 2 && (width % 8) < 4) ? 1u : 0u);

                    if (number == 0u || number2 == 0u)
                        return result;

                    result = new GrayPixel[(int)number][];
                    int num11 = 0;
                    int num12 = 0;
                    // Up to four output rows (block rows 0, 2, 4, 6) are allocated before filling,
                    // since each inner step writes into all of them.
                    while ((long)num11 < (long)((ulong)number))
                    {
                        result[num11] = new GrayPixel[(int)number2];
                        if ((long)(num11 + 1) <= (long)((ulong)(number - 1u)))
                        {
                            result[num11 + 1] = new GrayPixel[(int)number2];
                        }
                        if ((long)(num11 + 2) <= (long)((ulong)(number - 1u)))
                        {
                            result[num11 + 2] = new GrayPixel[(int)number2];
                        }
                        if ((long)(num11 + 3) <= (long)((ulong)(number - 1u)))
                        {
                            result[num11 + 3] = new GrayPixel[(int)number2];
                        }
                        int num13 = 0;
                        int num14 = 0;
                        while ((long)num13 < (long)((ulong)number2))
                        {
                            result[num11][num13] = tmp[num12 * 8][num14 * 8 + 1];
                            if ((long)(num13 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11][num13 + 1] = tmp[num12 * 8][num14 * 8 + 3];
                            }
                            if ((long)(num13 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11][num13 + 2] = tmp[num12 * 8][num14 * 8 + 5];
                            }
                            if ((long)(num13 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11][num13 + 3] = tmp[num12 * 8][num14 * 8 + 7];
                            }
                            if ((long)(num11 + 1) <= (long)((ulong)(number - 1u)))
                            {
                                result[num11 + 1][num13] = tmp[num12 * 8 + 2][num14 * 8 + 1];
                            }
                            if ((long)(num11 + 1) <= (long)((ulong)(number - 1u)) && (long)(num13 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 1][num13 + 1] = tmp[num12 * 8 + 2][num14 * 8 + 3];
                            }
                            if ((long)(num11 + 1) <= (long)((ulong)(number - 1u)) && (long)(num13 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 1][num13 + 2] = tmp[num12 * 8 + 2][num14 * 8 + 5];
                            }
                            if ((long)(num11 + 1) <= (long)((ulong)(number - 1u)) && (long)(num13 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 1][num13 + 3] = tmp[num12 * 8 + 2][num14 * 8 + 7];
                            }
                            if ((long)(num11 + 2) <= (long)((ulong)(number - 1u)))
                            {
                                result[num11 + 2][num13] = tmp[num12 * 8 + 4][num14 * 8 + 1];
                            }
                            if ((long)(num11 + 2) <= (long)((ulong)(number - 1u)) && (long)(num13 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 2][num13 + 1] = tmp[num12 * 8 + 4][num14 * 8 + 3];
                            }
                            if ((long)(num11 + 2) <= (long)((ulong)(number - 1u)) && (long)(num13 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 2][num13 + 2] = tmp[num12 * 8 + 4][num14 * 8 + 5];
                            }
                            if ((long)(num11 + 2) <= (long)((ulong)(number - 1u)) && (long)(num13 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 2][num13 + 3] = tmp[num12 * 8 + 4][num14 * 8 + 7];
                            }
                            if ((long)(num11 + 3) <= (long)((ulong)(number - 1u)))
                            {
                                result[num11 + 3][num13] = tmp[num12 * 8 + 6][num14 * 8 + 1];
                            }
                            if ((long)(num11 + 3) <= (long)((ulong)(number - 1u)) && (long)(num13 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 3][num13 + 1] = tmp[num12 * 8 + 6][num14 * 8 + 3];
                            }
                            if ((long)(num11 + 3) <= (long)((ulong)(number - 1u)) && (long)(num13 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 3][num13 + 2] = tmp[num12 * 8 + 6][num14 * 8 + 5];
                            }
                            if ((long)(num11 + 3) <= (long)((ulong)(number - 1u)) && (long)(num13 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num11 + 3][num13 + 3] = tmp[num12 * 8 + 6][num14 * 8 + 7];
                            }
                            num13 += 4;
                            num14++;
                        }
                        num11 += 4;
                        num12++;
                    }
                    break;

                case 7:

                    // Odd rows: the comparison with 8 never passes, so this is height / 8 * 4,
                    // plus 1 to 3 for remainders 2-3, 4-5 and 6-7. Height 1 gives 0, and the pass
                    // is empty.
                    number = (uint)(height / 8 + ((height % 8) < 8 ? 0 : 1)) * 4u;
                    // Every column, so the sum equals width itself; width 13 gives 8 + 5.
                    number2 = (uint)(width / 8 + ((width % 8) < 8 ? 0 : 1)) * 8u;
                    number += (uint)((height % 8) >= 6 && (height % 8) < 8 ? 3u : 0u);
                    number += (uint)(((height % 8) >= 4 && (height % 8) < 6) ? 2u : 0u);
                    number += (uint)(((height % 8) >= 2 && (height % 8) < 4) ? 1u : 0u);

                    number2 += (width % 8 == 7 ? 7u : 0u);
                    number2 += (width % 8 == 6 ? 6u : 0u);
                    number2 += (width % 8 == 5 ? 5u : 0u);
                    number2 += (width % 8 == 4 ? 4u : 0u);
                    number2 += (width % 8 == 3 ? 3u : 0u);
                    number2 += (width % 8 == 2 ? 2u : 0u);
                    number2 += (width % 8 == 1 ? 1u : 0u);

                    if (number == 0u || number2 == 0u)
                        return result;

                    result = new GrayPixel[(int)number][];
                    int num15 = 0;
                    int num16 = 0;
                    while ((long)num15 < (long)((ulong)number))
                    {
                        result[num15] = new GrayPixel[(int)number2];
                        if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)))
                        {
                            result[num15 + 1] = new GrayPixel[(int)number2];
                        }
                        if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)))
                        {
                            result[num15 + 2] = new GrayPixel[(int)number2];
                        }
                        if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)))
                        {
                            result[num15 + 3] = new GrayPixel[(int)number2];
                        }
                        int num17 = 0;
                        int num18 = 0;
                        // One block yields eight consecutive columns for each of rows 1, 3, 5 and
                        // 7; each write after the first is guarded by the counted size.
                        while ((long)num17 < (long)((ulong)number2))
                        {
                            result[num15][num17] = tmp[num16 * 8 + 1][num18 * 8];
                            if ((long)(num17 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 1] = tmp[num16 * 8 + 1][num18 * 8 + 1];
                            }
                            if ((long)(num17 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 2] = tmp[num16 * 8 + 1][num18 * 8 + 2];
                            }
                            if ((long)(num17 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 3] = tmp[num16 * 8 + 1][num18 * 8 + 3];
                            }
                            if ((long)(num17 + 4) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 4] = tmp[num16 * 8 + 1][num18 * 8 + 4];
                            }
                            if ((long)(num17 + 5) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 5] = tmp[num16 * 8 + 1][num18 * 8 + 5];
                            }
                            if ((long)(num17 + 6) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 6] = tmp[num16 * 8 + 1][num18 * 8 + 6];
                            }
                            if ((long)(num17 + 7) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15][num17 + 7] = tmp[num16 * 8 + 1][num18 * 8 + 7];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)))
                            {
                                result[num15 + 1][num17] = tmp[num16 * 8 + 3][num18 * 8];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 1] = tmp[num16 * 8 + 3][num18 * 8 + 1];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 2] = tmp[num16 * 8 + 3][num18 * 8 + 2];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 3] = tmp[num16 * 8 + 3][num18 * 8 + 3];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 4) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 4] = tmp[num16 * 8 + 3][num18 * 8 + 4];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 5) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 5] = tmp[num16 * 8 + 3][num18 * 8 + 5];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 6) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 6] = tmp[num16 * 8 + 3][num18 * 8 + 6];
                            }
                            if ((long)(num15 + 1) <= (long)((ulong)(number - 1u)) && (long)(num17 + 7) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 1][num17 + 7] = tmp[num16 * 8 + 3][num18 * 8 + 7];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)))
                            {
                                result[num15 + 2][num17] = tmp[num16 * 8 + 5][num18 * 8];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 1] = tmp[num16 * 8 + 5][num18 * 8 + 1];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 2] = tmp[num16 * 8 + 5][num18 * 8 + 2];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 3] = tmp[num16 * 8 + 5][num18 * 8 + 3];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 4) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 4] = tmp[num16 * 8 + 5][num18 * 8 + 4];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 5) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 5] = tmp[num16 * 8 + 5][num18 * 8 + 5];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 6) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 6] = tmp[num16 * 8 + 5][num18 * 8 + 6];
                            }
                            if ((long)(num15 + 2) <= (long)((ulong)(number - 1u)) && (long)(num17 + 7) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 2][num17 + 7] = tmp[num16 * 8 + 5][num18 * 8 + 7];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)))
                            {
                                result[num15 + 3][num17] = tmp[num16 * 8 + 7][num18 * 8];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 1) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 1] = tmp[num16 * 8 + 7][num18 * 8 + 1];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 2) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 2] = tmp[num16 * 8 + 7][num18 * 8 + 2];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 3) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 3] = tmp[num16 * 8 + 7][num18 * 8 + 3];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 4) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 4] = tmp[num16 * 8 + 7][num18 * 8 + 4];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 5) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 5] = tmp[num16 * 8 + 7][num18 * 8 + 5];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 6) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 6] = tmp[num16 * 8 + 7][num18 * 8 + 6];
                            }
                            if ((long)(num15 + 3) <= (long)((ulong)(number - 1u)) && (long)(num17 + 7) <= (long)((ulong)(number2 - 1u)))
                            {
                                result[num15 + 3][num17 + 7] = tmp[num16 * 8 + 7][num18 * 8 + 7];
                            }
                            num17 += 8;
                            num18++;
                        }
                        num15 += 4;
                        num16++;
                    }
                    break;

            }
            return result;
        }
    }
}
