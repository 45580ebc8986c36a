/*
 * Turns a grid of gray pixels into a one-bit image and hands it to the PNG encoder base class row
 * by row. The constructor copies the caller's pixels. Dither then sets each pixel to black or
 * white, storing 0 or 1 in Gray, and passes the error on for a share of pixels set by
 * DitheringPercentage. GetScanline reads currentRows, so GetScanlineCount must be called for a
 * pass before rows of that pass are requested. GetScanlineCount points currentRows at either the
 * whole dithered grid or one of seven interlace sub-grids, and GetScanline packs a row of that
 * choice eight pixels to a byte.
 */
using System.IO;
using Quantization;
using Graphics;
using PngEncoding;

namespace App.Imaging;

/// <summary>
/// Holds the dithered grid once it is built. The pass selection in currentRows changes with every
/// GetScanlineCount call, so rows from two different passes can't be requested in alternation.
/// </summary>
internal class DitheredImage : PngEncoder
{
    /// <summary>
    /// Rows of the pass last chosen by GetScanlineCount. This is either the ditheredPixels array
    /// itself or a newly built pass array. It is null before the first call and after a call that
    /// chose a pass with no pixels.
    /// </summary>
    private GrayPixel[][] currentRows;

    /// <summary>
    /// The full Height by Width one-bit result. It is assigned once in the constructor and only
    /// read afterwards; every interlace pass is taken from it.
    /// </summary>
    private GrayPixel[][] ditheredPixels;

    /// <summary>
    /// Kept for Dither, which reads DitheringPercentage from it.
    /// </summary>
    private IndexedSaveOptions saveOptions;

    /// <summary>
    /// Bytes in one packed full-width row, which is Width / 8 rounded up. For Width 10, 10 × 0.125
    /// = 1.25 truncates to 1, and the remainder 2 adds 1, giving 2. For Width 16 the result is
    /// exactly 2.
    /// </summary>
    internal override int ActualWidth => (int)((float)Width * 0.125f) + ((Width % 8 == 0) ? 0 : 1);

    internal DitheredImage(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, GrayPixel[][] pixels, byte[] palette, IndexedSaveOptions options)
        : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, palette)
    {
        // This assignment must come before the Dither call, because Dither reads
        // DitheringPercentage from saveOptions. Dither sizes its output from the Width and Height
        // properties, not from the pixels array.
        saveOptions = options;
        // Dither works on a deep copy. The whole array is passed to ErrorDiffuser.DiffuseError, so
        // whatever it does to its array never reaches the caller's pixels.
        ditheredPixels = Dither(CopyPixels(pixels));
    }

    /// <summary>
    /// Builds a new jagged array and copies each element. Every row keeps its own Length, so ragged
    /// input keeps its shape. An empty source gives an empty array. Running the loops backwards
    /// does not change the result.
    /// </summary>
    private GrayPixel[][] CopyPixels(GrayPixel[][] source)
    {
        GrayPixel[][] array = new GrayPixel[source.Length][];
        for (int num = source.Length - 1; num >= 0; num--)
        {
            array[num] = new GrayPixel[source[num].Length];
            for (int num2 = source[num].Length - 1; num2 >= 0; num2--)
            {
                array[num][num2] = source[num][num2];
            }
        }

        return array;
    }

    /// <summary>
    /// Packs the row selected by the last GetScanlineCount call, eight pixels per byte, most
    /// significant bit first. currentRows must therefore be set before this is called for the same
    /// pass. Each mask clears only the target bit before OR-ing in Gray, which relies on Gray being
    /// 0 or 1. For example, a 10-pixel row gives 2 bytes, and the last byte's low 6 bits stay 0
    /// because the array starts zeroed.
    /// </summary>
    internal override byte[] GetScanline(int rowIndex)
    {
        // Byte count is the row length divided by 8, rounded up. A 3-pixel pass row gives 1 byte,
        // and a 16-pixel row gives 2.
        byte[] array = new byte[currentRows[rowIndex].Length / 8 + ((currentRows[rowIndex].Length % 8 > 0) ? 1 : 0)];
        int num = currentRows[rowIndex].Length;
        int num2 = 0;
        int num3 = 0;
        // Each iteration fills one byte with up to eight pixels, and num3 moves past each pixel it
        // consumes. The checks before every step end the byte early at the row's end.
        while (num3 < num)
        {
            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0x7F) | (currentRows[rowIndex][num3++].Gray << 7));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xBF) | (currentRows[rowIndex][num3++].Gray << 6));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xDF) | (currentRows[rowIndex][num3++].Gray << 5));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xEF) | (currentRows[rowIndex][num3++].Gray << 4));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xF7) | (currentRows[rowIndex][num3++].Gray << 3));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xFB) | (currentRows[rowIndex][num3++].Gray << 2));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xFD) | (currentRows[rowIndex][num3++].Gray << 1));
            }

            if (num3 < num)
            {
                array[num2] = (byte)((array[num2] & 0xFE) | currentRows[rowIndex][num3++].Gray);
            }

            // Moves to the next byte only after its eight bit positions have been tried.
            num2++;
        }

        return array;
    }

    /// <summary>
    /// The body is empty, so this override writes nothing to stream.
    /// </summary>
    internal override void WriteImageData(MemoryStream stream)
    {
    }

    /// <summary>
    /// Chooses the rows GetScanline will pack and returns how many there are. When interlaced is
    /// false, pass is ignored and all Height rows are offered. An interlaced pass with no pixels
    /// gives 0, for example pass 2 of an image 4 or fewer pixels wide. A pass number outside 1 to 7
    /// also gives 0.
    /// </summary>
    internal override int GetScanlineCount(int pass, bool interlaced)
    {
        if (interlaced)
        {
            // A new sub-grid is built on every call. GetScanline then indexes it with row numbers
            // local to the pass, starting at 0.
            currentRows = ExtractInterlacePass(pass);
        }
        else
        {
            currentRows = ditheredPixels;
        }

        // Null here means the pass has no pixels, so it is reported as having no rows.
        if (currentRows == null)
        {
            return 0;
        }

        return currentRows.Length;
    }

    /// <summary>
    /// Error-diffusion pass producing one bit per pixel in Gray. The result is Height rows of Width
    /// pixels, so source must be at least that large.
    /// </summary>
    private GrayPixel[][] Dither(GrayPixel[][] source)
    {
        // Two-entry palette. FindNearestIndex's result is used both as Gray and as an index into this array,
        // so it can only be 0 or 1 here.
        GrayPixel[] array = new GrayPixel[2]
        {
            new GrayPixel(0),
            new GrayPixel(byte.MaxValue)
        };
        // The output is sized from Width and Height. Its elements start with default values, and
        // the loops below set only Gray.
        GrayPixel[][] array2 = new GrayPixel[Height][];
        for (int i = 0; i < Height; i++)
        {
            array2[i] = new GrayPixel[Width];
        }

        // Rows alternate direction: even rows (j = 0, 2, ...) run left to right and odd rows run
        // right to left. The same flag is handed to DiffuseError so it knows which way the scan is going.
        var one = false;
        // num is a running accumulator and num2 is the step added to it after every pixel. num3
        // holds the integer part of num as it was one pixel earlier. The error is passed on at a
        // pixel only when (int)num has risen above num3, so about num2 of every pixel gets
        // diffusion. The accumulator is not reset between rows.
        float num = 1f;
        float num2 = 0.1f;
        int num3;

        if (saveOptions.DitheringPercentage == 0)
        {
            // At percentage 0, num starts at 1.5 and never grows, and num3 starts at (int)num = 1.
            // The test 1 < 1 then fails at every pixel. Each pixel is only set to the nearer of 0
            // and 255, with no diffusion.
            num = 1.5f;
            num2 = 0f;
            num3 = (int)num;
        }
        else if (saveOptions.DitheringPercentage == 100)
        {
            // At percentage 100, num runs 1, 2, 3 and so on while num3 trails one behind, so the
            // test passes at every pixel.
            num = 1f;
            num2 = 1f;
            num3 = 0;
        }
        else
        {
            num = 1f;
            // For other percentages the step is percentage / 100. At 50, num runs 1, 1.5, 2, 2.5
            // and so on. The test passes at pixel 0 (0 < 1), fails at pixel 1 (1 < 1) and passes
            // at pixel 2 (1 < 2), so every other pixel diffuses. At 25 it passes at pixels 0, 4, 8
            // and so on.
            num2 = (float)saveOptions.DitheringPercentage / 100f;
            num3 = 0;
        }

        for (int j = 0; j < Height; j++)
        {
            one = !one;
            if (one)
            {
                for (int k = 0; k < Width; k++)
                {
                    // source is handed whole to DiffuseError before later pixels are read here.
                    // The scan order therefore decides which pixels see the effect of those calls.
                    byte b = ErrorDiffuser.FindNearestIndex(source[j][k], array);
                    array2[j][k].Gray = b;
                    if (num3 < (int)num)
                    {
                        // array[b] is the palette value the pixel was set to (0 or 255), not the
                        // index stored in Gray. The column, row and scan direction go with it.
                        ErrorDiffuser.DiffuseError(source, array[b], k, j, one, Width, Height);
                    }

                    // Updated at every pixel whether or not diffusion ran. The next test therefore
                    // compares against the accumulator's integer part from exactly one pixel back.
                    num3 = (int)num;
                    num += num2;
                }
            }
            else
            {
                // Right-to-left scan of the same row. The accumulator keeps counting across the
                // turn, so the diffusion spacing carries on from the previous row's last pixel.
                for (int num4 = Width - 1; num4 >= 0; num4--)
                {
                    byte b2 = ErrorDiffuser.FindNearestIndex(source[j][num4], array);
                    array2[j][num4].Gray = b2;
                    if (num3 < (int)num)
                    {
                        ErrorDiffuser.DiffuseError(source, array[b2], num4, j, one, Width, Height);
                    }

                    num3 = (int)num;
                    num += num2;
                }
            }
        }

        return array2;
    }

    /// <summary>
    /// Copies one of the seven Adam7 interlace passes out of ditheredPixels as a separate jagged
    /// grid for GetScanline to pack. Each case first computes the pass's row and column counts from
    /// Height and Width, and returns null if either is zero. It then walks the image in 8×8 blocks,
    /// copying the pixels that belong to the pass from fixed offsets in each block. Guards on the
    /// pass indices skip offsets beyond the last pass row or column, which handles partial blocks
    /// at the right and bottom edges.
    /// </summary>
    private GrayPixel[][] ExtractInterlacePass(int pass)
    {
        GrayPixel[][] array = ditheredPixels;
        GrayPixel[][] array2 = null;
        int height = Height;
        int width = Width;
        uint num;
        uint num2;
        switch (pass)
        {
            case 1:
                {
                    // Pass 1 takes row 0 and column 0 of each block, so both counts are the size
                    // divided by 8, rounded up. Height 10 gives 2 rows, from image rows 0 and 8.
                    num = (uint)(height / 8 + ((height % 8 >= 1) ? 1 : 0));
                    num2 = (uint)(width / 8 + ((width % 8 >= 1) ? 1 : 0));
                    // A zero count means the pass holds no pixels, and the null return makes
                    // GetScanlineCount report 0 rows.
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    for (int j = 0; j < num; j++)
                    {
                        array2[j] = new GrayPixel[num2];
                        for (int k = 0; k < num2; k++)
                        {
                            array2[j][k] = array[j * 8][k * 8];
                        }
                    }

                    break;
                }
            case 2:
                {
                    num = (uint)(height / 8 + ((height % 8 >= 1) ? 1 : 0));
                    // Pass 2 takes row 0 and column 4 of each block. A trailing partial block adds
                    // a column only if it holds at least 5 columns. Width 12 gives 1 column (image
                    // column 4), and width 13 gives 2 (columns 4 and 12).
                    num2 = (uint)(width / 8 + ((width % 8 >= 5) ? 1 : 0));
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    for (int l = 0; l < num; l++)
                    {
                        array2[l] = new GrayPixel[num2];
                        for (int m = 0; m < num2; m++)
                        {
                            array2[l][m] = array[l * 8][m * 8 + 4];
                        }
                    }

                    break;
                }
            case 3:
                {
                    // Pass 3 takes row 4 and columns 0 and 4 of each block. A partial block adds a
                    // row only if it reaches row 4, meaning a remainder of 5 or more. Columns are
                    // two per full block, two more for a remainder of 5 to 7 and one for 1 to 4.
                    // Width 11 gives 2 + 1 = 3 columns, from image columns 0, 4 and 8.
                    num = (uint)(height / 8 + ((height % 8 >= 5) ? 1 : 0));
                    num2 = (uint)((width / 8 + ((width % 8 >= 5) ? 1 : 0)) * 2);
                    num2 = (uint)(num2 + ((width % 8 >= 1 && width % 8 < 5) ? 1 : 0));
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    for (int num3 = 0; num3 < num; num3++)
                    {
                        array2[num3] = new GrayPixel[num2];
                        int num4 = 0;
                        int num5 = 0;
                        // num4 steps through pass columns two at a time while num5 counts blocks.
                        // When the column count is odd, the second copy in the last block is
                        // skipped.
                        while (num4 < num2)
                        {
                            array2[num3][num4] = array[num3 * 8 + 4][num5 * 8];
                            if (num4 + 1 <= num2 - 1)
                            {
                                array2[num3][num4 + 1] = array[num3 * 8 + 4][num5 * 8 + 4];
                            }

                            num4 += 2;
                            num5++;
                        }
                    }

                    break;
                }
            case 4:
                {
                    // Pass 4 takes rows 0 and 4 and columns 2 and 6 of each block. Rows are two
                    // per full block, plus two for a remainder of 5 to 7 or one for 1 to 4.
                    // Columns are two per full block, plus two for a remainder of 7 or one for 3
                    // to 6. Height 9 and width 5 give 3 rows (image rows 0, 4, 8) and 1 column
                    // (image column 2).
                    num = (uint)((height / 8 + ((height % 8 >= 5) ? 1 : 0)) * 2);
                    num2 = (uint)((width / 8 + ((width % 8 >= 7) ? 1 : 0)) * 2);
                    num = (uint)(num + ((height % 8 >= 1 && height % 8 < 5) ? 1 : 0));
                    num2 += (uint)((width % 8 >= 3 && width % 8 < 7) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    int num6 = 0;
                    // Each iteration fills two pass rows from one block row, num6. The first comes
                    // from image row num6*8 and the second from num6*8+4. The second is allocated
                    // only if the pass has that many rows.
                    for (int num7 = 0; num7 < num;)
                    {
                        array2[num7] = new GrayPixel[num2];
                        if (num7 + 1 <= num - 1)
                        {
                            array2[num7 + 1] = new GrayPixel[num2];
                        }

                        int num8 = 0;
                        int num9 = 0;
                        // num8 advances two pass columns per block while num9 counts blocks. Each
                        // of the four copies is guarded, so a missing second row or column in the
                        // last block is skipped.
                        while (num8 < num2)
                        {
                            array2[num7][num8] = array[num6 * 8][num9 * 8 + 2];
                            if (num8 + 1 <= num2 - 1)
                            {
                                array2[num7][num8 + 1] = array[num6 * 8][num9 * 8 + 6];
                            }

                            if (num7 + 1 <= num - 1)
                            {
                                array2[num7 + 1][num8] = array[num6 * 8 + 4][num9 * 8 + 2];
                            }

                            if (num7 + 1 <= num - 1 && num8 + 1 <= num2 - 1)
                            {
                                array2[num7 + 1][num8 + 1] = array[num6 * 8 + 4][num9 * 8 + 6];
                            }

                            num8 += 2;
                            num9++;
                        }

                        num7 += 2;
                        num6++;
                    }

                    break;
                }
            case 5:
                {
                    // Pass 5 takes rows 2 and 6 and columns 0, 2, 4 and 6 of each block. Rows are
                    // two per full block, plus two for a remainder of 7 or one for 3 to 6. Columns
                    // are four per full block or remainder of 7, then 3, 2 or 1 for remainders 5
                    // to 6, 3 to 4 and 1 to 2. Width 6 gives 3 columns, from image columns 0, 2
                    // and 4.
                    num = (uint)((height / 8 + ((height % 8 >= 7) ? 1 : 0)) * 2);
                    num2 = (uint)((width / 8 + ((width % 8 >= 7) ? 1 : 0)) * 4);
                    num = (uint)(num + ((height % 8 >= 3 && height % 8 < 7) ? 1 : 0));
                    num2 += (uint)((width % 8 >= 5 && width % 8 < 7) ? 3 : 0);
                    num2 += (uint)((width % 8 >= 3 && width % 8 < 5) ? 2 : 0);
                    num2 += (uint)((width % 8 >= 1 && width % 8 < 3) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    int num10 = 0;
                    // Uses the same two-row stepping as pass 4, now with four pass columns per
                    // block through num12 += 4. Every copy after the first is guarded.
                    for (int num11 = 0; num11 < num;)
                    {
                        array2[num11] = new GrayPixel[num2];
                        if (num11 + 1 <= num - 1)
                        {
                            array2[num11 + 1] = new GrayPixel[num2];
                        }

                        int num12 = 0;
                        int num13 = 0;
                        while (num12 < num2)
                        {
                            array2[num11][num12] = array[num10 * 8 + 2][num13 * 8];
                            if (num12 + 1 <= num2 - 1)
                            {
                                array2[num11][num12 + 1] = array[num10 * 8 + 2][num13 * 8 + 2];
                            }

                            if (num12 + 2 <= num2 - 1)
                            {
                                array2[num11][num12 + 2] = array[num10 * 8 + 2][num13 * 8 + 4];
                            }

                            if (num12 + 3 <= num2 - 1)
                            {
                                array2[num11][num12 + 3] = array[num10 * 8 + 2][num13 * 8 + 6];
                            }

                            if (num11 + 1 <= num - 1)
                            {
                                array2[num11 + 1][num12] = array[num10 * 8 + 6][num13 * 8];
                            }

                            if (num11 + 1 <= num - 1 && num12 + 1 <= num2 - 1)
                            {
                                array2[num11 + 1][num12 + 1] = array[num10 * 8 + 6][num13 * 8 + 2];
                            }

                            if (num11 + 1 <= num - 1 && num12 + 2 <= num2 - 1)
                            {
                                array2[num11 + 1][num12 + 2] = array[num10 * 8 + 6][num13 * 8 + 4];
                            }

                            if (num11 + 1 <= num - 1 && num12 + 3 <= num2 - 1)
                            {
                                array2[num11 + 1][num12 + 3] = array[num10 * 8 + 6][num13 * 8 + 6];
                            }

                            num12 += 4;
                            num13++;
                        }

                        num11 += 2;
                        num10++;
                    }

                    break;
                }
            case 6:
                {
                    // Pass 6 takes rows 0, 2, 4 and 6 and columns 1, 3, 5 and 7 of each block.
                    // Rows are four per full block or remainder of 7, then 3, 2 or 1 for
                    // remainders 5 to 6, 3 to 4 and 1 to 2. Columns are four per full block, plus
                    // 3, 2 or 1 for remainders 6 to 7, 4 to 5 and 2 to 3. Width 11 gives 4 + 1 = 5
                    // columns, from image columns 1, 3, 5, 7 and 9.
                    num = (uint)((height / 8 + ((height % 8 >= 7) ? 1 : 0)) * 4);
                    num2 = (uint)((width / 8 + ((width % 8 >= 8) ? 1 : 0)) * 4);
                    num += (uint)((height % 8 >= 5 && height % 8 < 7) ? 3 : 0);
                    num += (uint)((height % 8 >= 3 && height % 8 < 5) ? 2 : 0);
                    num += (uint)((height % 8 >= 1 && height % 8 < 3) ? 1 : 0);
                    num2 += (uint)((width % 8 >= 6 && width % 8 < 8) ? 3 : 0);
                    num2 += (uint)((width % 8 >= 4 && width % 8 < 6) ? 2 : 0);
                    num2 += (uint)((width % 8 >= 2 && width % 8 < 4) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    int num14 = 0;
                    // Each iteration handles one block row, num14, and up to four pass rows taken
                    // from image rows num14*8, +2, +4 and +6. Pass rows beyond the count are
                    // neither allocated nor written.
                    for (int num15 = 0; num15 < num;)
                    {
                        array2[num15] = new GrayPixel[num2];
                        if (num15 + 1 <= num - 1)
                        {
                            array2[num15 + 1] = new GrayPixel[num2];
                        }

                        if (num15 + 2 <= num - 1)
                        {
                            array2[num15 + 2] = new GrayPixel[num2];
                        }

                        if (num15 + 3 <= num - 1)
                        {
                            array2[num15 + 3] = new GrayPixel[num2];
                        }

                        int num16 = 0;
                        int num17 = 0;
                        // Fills four pass columns per block from image columns +1, +3, +5 and +7,
                        // with each copy guarded against the pass width.
                        while (num16 < num2)
                        {
                            array2[num15][num16] = array[num14 * 8][num17 * 8 + 1];
                            if (num16 + 1 <= num2 - 1)
                            {
                                array2[num15][num16 + 1] = array[num14 * 8][num17 * 8 + 3];
                            }

                            if (num16 + 2 <= num2 - 1)
                            {
                                array2[num15][num16 + 2] = array[num14 * 8][num17 * 8 + 5];
                            }

                            if (num16 + 3 <= num2 - 1)
                            {
                                array2[num15][num16 + 3] = array[num14 * 8][num17 * 8 + 7];
                            }

                            if (num15 + 1 <= num - 1)
                            {
                                array2[num15 + 1][num16] = array[num14 * 8 + 2][num17 * 8 + 1];
                            }

                            if (num15 + 1 <= num - 1 && num16 + 1 <= num2 - 1)
                            {
                                array2[num15 + 1][num16 + 1] = array[num14 * 8 + 2][num17 * 8 + 3];
                            }

                            if (num15 + 1 <= num - 1 && num16 + 2 <= num2 - 1)
                            {
                                array2[num15 + 1][num16 + 2] = array[num14 * 8 + 2][num17 * 8 + 5];
                            }

                            if (num15 + 1 <= num - 1 && num16 + 3 <= num2 - 1)
                            {
                                array2[num15 + 1][num16 + 3] = array[num14 * 8 + 2][num17 * 8 + 7];
                            }

                            if (num15 + 2 <= num - 1)
                            {
                                array2[num15 + 2][num16] = array[num14 * 8 + 4][num17 * 8 + 1];
                            }

                            if (num15 + 2 <= num - 1 && num16 + 1 <= num2 - 1)
                            {
                                array2[num15 + 2][num16 + 1] = array[num14 * 8 + 4][num17 * 8 + 3];
                            }

                            if (num15 + 2 <= num - 1 && num16 + 2 <= num2 - 1)
                            {
                                array2[num15 + 2][num16 + 2] = array[num14 * 8 + 4][num17 * 8 + 5];
                            }

                            if (num15 + 2 <= num - 1 && num16 + 3 <= num2 - 1)
                            {
                                array2[num15 + 2][num16 + 3] = array[num14 * 8 + 4][num17 * 8 + 7];
                            }

                            if (num15 + 3 <= num - 1)
                            {
                                array2[num15 + 3][num16] = array[num14 * 8 + 6][num17 * 8 + 1];
                            }

                            if (num15 + 3 <= num - 1 && num16 + 1 <= num2 - 1)
                            {
                                array2[num15 + 3][num16 + 1] = array[num14 * 8 + 6][num17 * 8 + 3];
                            }

                            if (num15 + 3 <= num - 1 && num16 + 2 <= num2 - 1)
                            {
                                array2[num15 + 3][num16 + 2] = array[num14 * 8 + 6][num17 * 8 + 5];
                            }

                            if (num15 + 3 <= num - 1 && num16 + 3 <= num2 - 1)
                            {
                                array2[num15 + 3][num16 + 3] = array[num14 * 8 + 6][num17 * 8 + 7];
                            }

                            num16 += 4;
                            num17++;
                        }

                        num15 += 4;
                        num14++;
                    }

                    break;
                }
            case 7:
                {
                    // Pass 7 takes rows 1, 3, 5 and 7 and every column. Rows are four per full
                    // block, plus 3, 2 or 1 for remainders 6 to 7, 4 to 5 and 2 to 3. A remainder
                    // of 1 adds no row, because that block has no row 1. The column terms add up
                    // to exactly Width. Height 5 gives 2 rows, from image rows 1 and 3.
                    num = (uint)((height / 8 + ((height % 8 == 8) ? 1 : 0)) * 4);
                    num2 = (uint)((width / 8 + ((width % 8 == 8) ? 1 : 0)) * 8);
                    num += (uint)((height % 8 >= 6 && height % 8 < 8) ? 3 : 0);
                    num += (uint)((height % 8 >= 4 && height % 8 < 6) ? 2 : 0);
                    num += (uint)((height % 8 >= 2 && height % 8 < 4) ? 1 : 0);
                    num2 += (uint)((width % 8 == 7) ? 7 : 0);
                    num2 += (uint)((width % 8 == 6) ? 6 : 0);
                    num2 += (uint)((width % 8 == 5) ? 5 : 0);
                    num2 += (uint)((width % 8 == 4) ? 4 : 0);
                    num2 += (uint)((width % 8 == 3) ? 3 : 0);
                    num2 += (uint)((width % 8 == 2) ? 2 : 0);
                    num2 += (uint)((width % 8 == 1) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array2;
                    }

                    array2 = new GrayPixel[num][];
                    int num18 = 0;
                    // Each iteration takes one block row, num18, and fills up to four pass rows
                    // from image rows +1, +3, +5 and +7.
                    for (int num19 = 0; num19 < num;)
                    {
                        array2[num19] = new GrayPixel[num2];
                        if (num19 + 1 <= num - 1)
                        {
                            array2[num19 + 1] = new GrayPixel[num2];
                        }

                        if (num19 + 2 <= num - 1)
                        {
                            array2[num19 + 2] = new GrayPixel[num2];
                        }

                        if (num19 + 3 <= num - 1)
                        {
                            array2[num19 + 3] = new GrayPixel[num2];
                        }

                        int num20 = 0;
                        int num21 = 0;
                        // Fills eight pass columns per block, one per image column. The guards
                        // stop at the last pass column when Width is not a multiple of 8.
                        while (num20 < num2)
                        {
                            array2[num19][num20] = array[num18 * 8 + 1][num21 * 8];
                            if (num20 + 1 <= num2 - 1)
                            {
                                array2[num19][num20 + 1] = array[num18 * 8 + 1][num21 * 8 + 1];
                            }

                            if (num20 + 2 <= num2 - 1)
                            {
                                array2[num19][num20 + 2] = array[num18 * 8 + 1][num21 * 8 + 2];
                            }

                            if (num20 + 3 <= num2 - 1)
                            {
                                array2[num19][num20 + 3] = array[num18 * 8 + 1][num21 * 8 + 3];
                            }

                            if (num20 + 4 <= num2 - 1)
                            {
                                array2[num19][num20 + 4] = array[num18 * 8 + 1][num21 * 8 + 4];
                            }

                            if (num20 + 5 <= num2 - 1)
                            {
                                array2[num19][num20 + 5] = array[num18 * 8 + 1][num21 * 8 + 5];
                            }

                            if (num20 + 6 <= num2 - 1)
                            {
                                array2[num19][num20 + 6] = array[num18 * 8 + 1][num21 * 8 + 6];
                            }

                            if (num20 + 7 <= num2 - 1)
                            {
                                array2[num19][num20 + 7] = array[num18 * 8 + 1][num21 * 8 + 7];
                            }

                            if (num19 + 1 <= num - 1)
                            {
                                array2[num19 + 1][num20] = array[num18 * 8 + 3][num21 * 8];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 1 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 1] = array[num18 * 8 + 3][num21 * 8 + 1];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 2 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 2] = array[num18 * 8 + 3][num21 * 8 + 2];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 3 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 3] = array[num18 * 8 + 3][num21 * 8 + 3];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 4 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 4] = array[num18 * 8 + 3][num21 * 8 + 4];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 5 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 5] = array[num18 * 8 + 3][num21 * 8 + 5];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 6 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 6] = array[num18 * 8 + 3][num21 * 8 + 6];
                            }

                            if (num19 + 1 <= num - 1 && num20 + 7 <= num2 - 1)
                            {
                                array2[num19 + 1][num20 + 7] = array[num18 * 8 + 3][num21 * 8 + 7];
                            }

                            if (num19 + 2 <= num - 1)
                            {
                                array2[num19 + 2][num20] = array[num18 * 8 + 5][num21 * 8];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 1 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 1] = array[num18 * 8 + 5][num21 * 8 + 1];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 2 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 2] = array[num18 * 8 + 5][num21 * 8 + 2];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 3 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 3] = array[num18 * 8 + 5][num21 * 8 + 3];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 4 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 4] = array[num18 * 8 + 5][num21 * 8 + 4];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 5 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 5] = array[num18 * 8 + 5][num21 * 8 + 5];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 6 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 6] = array[num18 * 8 + 5][num21 * 8 + 6];
                            }

                            if (num19 + 2 <= num - 1 && num20 + 7 <= num2 - 1)
                            {
                                array2[num19 + 2][num20 + 7] = array[num18 * 8 + 5][num21 * 8 + 7];
                            }

                            if (num19 + 3 <= num - 1)
                            {
                                array2[num19 + 3][num20] = array[num18 * 8 + 7][num21 * 8];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 1 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 1] = array[num18 * 8 + 7][num21 * 8 + 1];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 2 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 2] = array[num18 * 8 + 7][num21 * 8 + 2];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 3 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 3] = array[num18 * 8 + 7][num21 * 8 + 3];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 4 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 4] = array[num18 * 8 + 7][num21 * 8 + 4];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 5 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 5] = array[num18 * 8 + 7][num21 * 8 + 5];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 6 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 6] = array[num18 * 8 + 7][num21 * 8 + 6];
                            }

                            if (num19 + 3 <= num - 1 && num20 + 7 <= num2 - 1)
                            {
                                array2[num19 + 3][num20 + 7] = array[num18 * 8 + 7][num21 * 8 + 7];
                            }

                            num20 += 8;
                            num21++;
                        }

                        num19 += 4;
                        num18++;
                    }

                    break;
                }
        }

        // Null when the pass has no pixels or pass is not 1 to 7. Otherwise the result is a new
        // array whose elements are read from ditheredPixels.
        return array2;
    }
}
