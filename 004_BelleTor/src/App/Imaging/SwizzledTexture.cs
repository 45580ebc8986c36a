/*
 * Turns a jagged grid of UShortFloatPair values into PNG scanlines for the PngEncoder base. The
 * grid can be sent whole or split into the seven Adam7 interlace passes. The constructor keeps its
 * own copy of the grid's arrays in _pixels. GetScanlineCount picks the grid for a pass (either
 * _pixels itself or a subgrid built by ExtractPass), stores it in _passPixels and returns its row
 * count. GetScanline then packs one row of that grid into four bytes per pixel, so each pass's
 * count must be asked for before its rows are read.
 */
using System.IO;
using Graphics;
using PngEncoding;

namespace App.Imaging;

internal class SwizzledTexture : PngEncoder
{
    /// <summary>
    /// Grid of the pass being encoded, set only by GetScanlineCount and read by GetScanline. It is
    /// null before the first count and after a pass that has no pixels.
    /// </summary>
    private UShortFloatPair[][] _passPixels;
    /// <summary>
    /// Full image grid held by this instance: the first index is the row, up to Height, and the
    /// second the column, up to Width, which is how ExtractPass reads it.
    /// </summary>
    private UShortFloatPair[][] _pixels;

    /// <summary>
    /// Every argument except denseArray goes straight to the base encoder. denseArray is kept only
    /// as a copy of its arrays, so replacing rows or entries in the caller's arrays afterwards does
    /// not change _pixels.
    /// </summary>
    internal SwizzledTexture(
        int width, int height, byte daLumaBitCount,
        byte numLayers,  byte numIndexedLayers, byte primaryMipLevel,
        byte paletteSizeShift, UShortFloatPair[][] denseArray, byte[] info)
        : base(width, height, daLumaBitCount, numLayers,
                numIndexedLayers, primaryMipLevel,
                paletteSizeShift, info)
    {
        _pixels = CopyPixels(denseArray);
    }

    /// <summary>
    /// Builds fresh outer and inner arrays of the same jagged shape and assigns each entry across.
    /// Rows may differ in length and each keeps its own length.
    /// </summary>
    private UShortFloatPair[][] CopyPixels(UShortFloatPair[][] a)
    {
        UShortFloatPair[][] b = new UShortFloatPair[a.Length][];
        // Walks from the last index down; the order does not affect the result, since each entry
        // is written exactly once.
        for (int i = a.Length - 1; i >= 0; i--)
        {
            b[i] = new UShortFloatPair[a[i].Length];
            for (int j = a[i].Length - 1; j >= 0; j--)
            {
                b[i][j] = a[i][j];
            }
        }
        
        // The returned arrays are new, so no array is shared between the caller and _pixels.
        return b;
    }

    /// <summary>
    /// Packs the given row of _passPixels into four bytes per pixel: the high then low byte of
    /// UShortValue, then FloatValue times 255, written twice. For UShortValue 0x1234 and FloatValue
    /// 0.5 the bytes are 0x12, 0x34, 127, 127, because the cast drops the .5 of 127.5. Row width
    /// comes from _passPixels, so the same method serves full rows and the narrower rows of any
    /// pass.
    /// </summary>
    internal override byte[] GetScanline(int row)
    {
        // Sized from this row's pixel count rather than the image width, so rows of sparse passes
        // get shorter buffers.
        byte[] array = new byte[_passPixels[row].Length * 4];
        int num = _passPixels[row].Length;
        // Write position in the output; it advances by four per pixel.
        int num2 = 0;
        
        for (int i = 0; i < num; i++)
        {
            UShortFloatPair pixel = _passPixels[row][i];
            // Big-endian order: the shift keeps bits 8 to 15 here, and the plain cast on the next
            // line keeps bits 0 to 7.
            array[num2++] = (byte)(pixel.UShortValue >> 8);
            array[num2++] = (byte)pixel.UShortValue;
            // The float is scaled toward 0 to 255 and truncated toward zero, so 1.0 gives 255 and
            // 0.999 gives 254.
            array[num2++] = (byte)(255f * pixel.FloatValue);
            // Same value again, so the last two bytes of each pixel always match.
            array[num2++] = (byte)(255f * pixel.FloatValue);
        }

        return array;
    }

    internal override void WriteImageData(MemoryStream memoryStream)
    {
    }

    /// <summary>
    /// Besides counting, this sets _passPixels, which GetScanline reads, so it must run for a pass
    /// before any of that pass's scanlines are requested. With interlaced false the pass number is
    /// ignored and the full grid is used; with interlaced true it selects the Adam7 subgrid.
    /// </summary>
    internal override int GetScanlineCount(int pass, bool interlaced)
    {

        if (interlaced)
        {
            // A new subgrid is built on every call, so asking twice for the same pass builds it
            // twice.
            _passPixels = ExtractPass(pass);
        }
        else
        {
            // Shared by reference, so non-interlaced scanlines are read straight from _pixels.
            _passPixels = _pixels;
        }

        // ExtractPass returns null when the pass has no rows or no columns (for example pass 2 of
        // an image 4 pixels wide) or when pass is outside 1 to 7; such a pass reports zero
        // scanlines.
        if (_passPixels == null)
        {
            return 0;
        }

        return _passPixels.Length;
    }

    /// <summary>
    /// Builds the subgrid of one Adam7 pass from _pixels. Each pass takes the pixels at a fixed
    /// starting row and column inside every 8x8 block and steps by fixed distances. Given as (row,
    /// column) then row step by column step: pass 1 (0,0) 8 by 8, pass 2 (0,4) 8 by 8, pass 3 (4,0)
    /// 8 by 4, pass 4 (0,2) 4 by 4, pass 5 (2,0) 4 by 2, pass 6 (0,1) 2 by 2, pass 7 (1,0) 2 by 1.
    /// Source order is kept.
    /// </summary>
    private UShortFloatPair[][] ExtractPass(int pass)
    {
        var cppArray = _pixels!;
        // Stays null when the pass has no pixels or pass is not 1 to 7, since no case then assigns
        // it.
        UShortFloatPair[][] array = null!;
        uint num;
        uint num2;

        // Rows run along Height and columns along Width, so xDimension counts rows and yDimension
        // columns. _pixels needs at least that many rows and columns, or the reads below go out of
        // range.
        int xDimension = Height;
        int yDimension = Width;

        switch (pass)
        {
            case 1:
                {
                    // One row per 8-row block, plus one for any partial block, since row 0 of it
                    // always exists: a height of 10 gives 1 + 1 = 2, for rows 0 and 8. Columns are
                    // counted the same way.
                    num = (uint)(xDimension / 8 + ((xDimension % 8 >= 1) ? 1 : 0));
                    num2 = (uint)(yDimension / 8 + ((yDimension % 8 >= 1) ? 1 : 0));
                    // A zero height or width leaves no pass 1 pixels, and null is returned.
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    // Each result row gets its own array of num2 entries.
                    array = new UShortFloatPair[num][];
                    for (int i = 0; i < (int)num; i++)
                    {
                        array[i] = new UShortFloatPair[num2];
                        for (int j = 0; j < (int)num2; j++)
                        {
                            // Source row i*8 and column j*8 are the top-left pixel of each 8x8
                            // block.
                            array[i][j] = cppArray[i * 8][j * 8];
                        }
                    }

                    break;
                }
            case 2:
                {
                    num = (uint)(xDimension / 8 + ((xDimension % 8 >= 1) ? 1 : 0));
                    // Column 4 of a partial block exists only when the remainder is at least 5: a
                    // width of 12 gives 1 + 0 = 1 column, a width of 13 gives 2, for columns 4 and
                    // 12.
                    num2 = (uint)(yDimension / 8 + ((yDimension % 8 >= 5) ? 1 : 0));
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    for (int k = 0; k < (int)num; k++)
                    {
                        array[k] = new UShortFloatPair[num2];
                        for (int l = 0; l < (int)num2; l++)
                        {
                            // Reads rows 0, 8, 16 and so on, at columns 4, 12, 20 and so on.
                            array[k][l] = cppArray[k * 8][l * 8 + 4];
                        }
                    }

                    break;
                }
            case 3:
                {
                    // Row 4 of a partial block needs a remainder of at least 5. Columns 0 and 4 of
                    // each block are both taken, so each whole block adds 2 and a remainder of 1
                    // to 4 adds column 0 only: width 10 gives 2 + 1 = 3, for columns 0, 4 and 8.
                    num = (uint)(xDimension / 8 + ((xDimension % 8 >= 5) ? 1 : 0));
                    num2 = (uint)((yDimension / 8 + ((yDimension % 8 >= 5) ? 1 : 0)) * 2);
                    uint num4 = num2;
                    num2 = num4 + (uint)((yDimension % 8 >= 1 && yDimension % 8 < 5) ? 1 : 0);
                    // Past this check num and num2 are nonzero, so num - 1U and num2 - 1U below
                    // cannot wrap around.
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    for (int m = 0; m < (int)num; m++)
                    {
                        array[m] = new UShortFloatPair[num2];
                        int n = 0;
                        int num5 = 0;
                        // n steps by 2 through the result and num5 by 1 through source blocks;
                        // each step fills columns 0 and 4 of one block.
                        while (n < (int)num2)
                        {
                            array[m][n] = cppArray[m * 8 + 4][num5 * 8];
                            // Skips the second slot when num2 is odd: with num2 = 3, the step at n
                            // = 2 fills slot 2 and skips slot 3, which does not exist.
                            if (n + 1 <= (int)(num2 - 1U))
                            {
                                array[m][n + 1] = cppArray[m * 8 + 4][num5 * 8 + 4];
                            }

                            n += 2;
                            num5++;
                        }
                    }

                    break;
                }
            case 4:
                {
                    // Rows 0 and 4 are counted the way pass 3 counts its columns. Columns 2 and 6
                    // need remainders of at least 3 and 7, so a remainder of 7 adds both and 3 to
                    // 6 adds column 2 only. Width 11 gives 2 + 1 = 3, for columns 2, 6 and 10.
                    int num6 = xDimension / 8 + ((xDimension % 8 >= 5) ? 1 : 0);
                    num = (uint)(num6 * 2);
                    int num9 = yDimension / 8 + ((yDimension % 8 >= 7) ? 1 : 0);
                    num2 = (uint)(num9 * 2);
                    uint num10 = num;
                    num = num10 + (uint)((xDimension % 8 >= 1 && xDimension % 8 < 5) ? 1 : 0);
                    uint num11 = num2;
                    num2 = num11 + (uint)((yDimension % 8 >= 3 && yDimension % 8 < 7) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    int num12 = 0;
                    int num13 = 0;
                    // Each outer step fills two result rows, from source rows num13*8 and
                    // num13*8+4, and each inner step two columns, from source columns num15*8+2
                    // and num15*8+6. The guards drop the second row or column of the last group
                    // when a count is odd.
                    while (num12 < (int)num)
                    {
                        array[num12] = new UShortFloatPair[num2];
                        // The second row array is made only when that row exists, and every write
                        // to it below repeats the same test, so a missing row is never indexed.
                        if (num12 + 1 <= (int)(num - 1U))
                        {
                            array[num12 + 1] = new UShortFloatPair[num2];
                        }

                        int num14 = 0;
                        int num15 = 0;
                        while (num14 < (int)num2)
                        {
                            array[num12][num14] = cppArray[num13 * 8][num15 * 8 + 2];
                            if (num14 + 1 <= (int)(num2 - 1U))
                            {
                                array[num12][num14 + 1] = cppArray[num13 * 8][num15 * 8 + 6];
                            }

                            if (num12 + 1 <= (int)(num - 1U))
                            {
                                array[num12 + 1][num14] = cppArray[num13 * 8 + 4][num15 * 8 + 2];
                            }

                            if (num12 + 1 <= (int)(num - 1U) && num14 + 1 <= (int)(num2 - 1U))
                            {
                                array[num12 + 1][num14 + 1] = cppArray[num13 * 8 + 4][num15 * 8 + 6];
                            }

                            num14 += 2;
                            num15++;
                        }

                        num12 += 2;
                        num13++;
                    }

                    break;
                }
            case 5:
                {
                    // Rows 2 and 6: a remainder of 7 adds both, 3 to 6 adds row 2 only. Columns 0,
                    // 2, 4 and 6: whole blocks add 4 each, and remainders 5-6, 3-4 and 1-2 add 3,
                    // 2 and 1. A height and width of 10 give 2 rows (2 and 6) and 4 + 1 = 5
                    // columns (0, 2, 4, 6, 8).
                    int num16 = xDimension / 8 + ((xDimension % 8 >= 7) ? 1 : 0);
                    num = (uint)(num16 * 2);
                    int num19 = yDimension / 8 + ((yDimension % 8 >= 7) ? 1 : 0);
                    num2 = (uint)(num19 * 4);
                    uint num20 = (uint)(xDimension % 8);
                    uint num21 = num;
                    num = num21 + (uint)((num20 >= 3U && num20 < 7U) ? 1 : 0);
                    int num22 = yDimension % 8;
                    uint num23 = num2;
                    num2 = num23 + (uint)((num22 >= 5 && num22 < 7) ? 3 : 0);
                    uint num24 = num2;
                    num2 = num24 + (uint)((yDimension % 8 >= 3 && yDimension % 8 < 5) ? 2 : 0);
                    uint num25 = num2;
                    num2 = num25 + (uint)((yDimension % 8 >= 1 && yDimension % 8 < 3) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    int num26 = 0;
                    int num27 = 0;
                    // Each outer step covers one 8-row band, filling result rows from source rows
                    // +2 and +6. Each inner step fills four result columns from source columns +0,
                    // +2, +4 and +6, and each write is guarded so a short last group stops at the
                    // counted size.
                    while (num26 < (int)num)
                    {
                        array[num26] = new UShortFloatPair[num2];
                        if (num26 + 1 <= (int)(num - 1U))
                        {
                            array[num26 + 1] = new UShortFloatPair[num2];
                        }

                        int num28 = 0;
                        int num29 = 0;
                        while (num28 < (int)num2)
                        {
                            array[num26][num28] = cppArray[num27 * 8 + 2][num29 * 8];
                            if (num28 + 1 <= (int)(num2 - 1U))
                            {
                                array[num26][num28 + 1] = cppArray[num27 * 8 + 2][num29 * 8 + 2];
                            }

                            if (num28 + 2 <= (int)(num2 - 1U))
                            {
                                array[num26][num28 + 2] = cppArray[num27 * 8 + 2][num29 * 8 + 4];
                            }

                            if (num28 + 3 <= (int)(num2 - 1U))
                            {
                                array[num26][num28 + 3] = cppArray[num27 * 8 + 2][num29 * 8 + 6];
                            }

                            if (num26 + 1 <= (int)(num - 1U))
                            {
                                array[num26 + 1][num28] = cppArray[num27 * 8 + 6][num29 * 8];
                            }

                            if (num26 + 1 <= (int)(num - 1U) && num28 + 1 <= (int)(num2 - 1U))
                            {
                                array[num26 + 1][num28 + 1] = cppArray[num27 * 8 + 6][num29 * 8 + 2];
                            }

                            if (num26 + 1 <= (int)(num - 1U) && num28 + 2 <= (int)(num2 - 1U))
                            {
                                array[num26 + 1][num28 + 2] = cppArray[num27 * 8 + 6][num29 * 8 + 4];
                            }

                            if (num26 + 1 <= (int)(num - 1U) && num28 + 3 <= (int)(num2 - 1U))
                            {
                                array[num26 + 1][num28 + 3] = cppArray[num27 * 8 + 6][num29 * 8 + 6];
                            }

                            num28 += 4;
                            num29++;
                        }

                        num26 += 2;
                        num27++;
                    }

                    break;
                }
            case 6:
                {
                    // Rows 0, 2, 4 and 6 are counted as the columns of pass 5. Columns 1, 3, 5 and
                    // 7: each whole block adds 4, and remainders 6-7, 4-5 and 2-3 add 3, 2 and 1,
                    // since a partial block never reaches column 7. Width 10 gives 4 + 1 = 5:
                    // columns 1, 3, 5, 7 and 9.
                    int num30 = xDimension / 8 + ((xDimension % 8 >= 7) ? 1 : 0);
                    num = (uint)(num30 * 4);
                    uint num32 = (uint)(xDimension % 8);
                    uint num34 = num;
                    num = num34 + (uint)((num32 >= 5U && num32 < 7U) ? 3 : 0);
                    uint num35 = num;
                    num = num35 + (uint)((xDimension % 8 >= 3 && xDimension % 8 < 5) ? 2 : 0);
                    uint num36 = num;
                    num = num36 + (uint)((xDimension % 8 >= 1 && xDimension % 8 < 3) ? 1 : 0);
                    int num38 = yDimension / 8 + ((yDimension % 8 >= 8) ? 1 : 0);
                    num2 = (uint)(num38 * 4);
                    uint num39 = (uint)(yDimension % 8);
                    uint num40 = num2;
                    num2 = num40 + (uint)((num39 >= 6U && num39 < 8U) ? 3 : 0);
                    uint num41 = num2;
                    num2 = num41 + (uint)((yDimension % 8 >= 4 && yDimension % 8 < 6) ? 2 : 0);
                    uint num42 = num2;
                    num2 = num42 + (uint)((yDimension % 8 >= 2 && yDimension % 8 < 4) ? 1 : 0);
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    int num43 = 0;
                    int num44 = 0;
                    // Each outer step makes up to four result rows from source rows +0, +2, +4 and
                    // +6 of one band. Each inner step fills up to four columns from source columns
                    // +1, +3, +5 and +7, and rows past num are neither made nor written.
                    while (num43 < (int)num)
                    {
                        array[num43] = new UShortFloatPair[num2];
                        if (num43 + 1 <= (int)(num - 1U))
                        {
                            array[num43 + 1] = new UShortFloatPair[num2];
                        }

                        if (num43 + 2 <= (int)(num - 1U))
                        {
                            array[num43 + 2] = new UShortFloatPair[num2];
                        }

                        if (num43 + 3 <= (int)(num - 1U))
                        {
                            array[num43 + 3] = new UShortFloatPair[num2];
                        }

                        int num45 = 0;
                        int num46 = 0;
                        while (num45 < (int)num2)
                        {
                            array[num43][num45] = cppArray[num44 * 8][num46 * 8 + 1];
                            if (num45 + 1 <= (int)(num2 - 1U))
                            {
                                array[num43][num45 + 1] = cppArray[num44 * 8][num46 * 8 + 3];
                            }

                            if (num45 + 2 <= (int)(num2 - 1U))
                            {
                                array[num43][num45 + 2] = cppArray[num44 * 8][num46 * 8 + 5];
                            }

                            if (num45 + 3 <= (int)(num2 - 1U))
                            {
                                array[num43][num45 + 3] = cppArray[num44 * 8][num46 * 8 + 7];
                            }

                            if (num43 + 1 <= (int)(num - 1U))
                            {
                                array[num43 + 1][num45] = cppArray[num44 * 8 + 2][num46 * 8 + 1];
                            }

                            if (num43 + 1 <= (int)(num - 1U) && num45 + 1 <= (int)(num2 - 1U))
                            {
                                array[num43 + 1][num45 + 1] = cppArray[num44 * 8 + 2][num46 * 8 + 3];
                            }

                            if (num43 + 1 <= (int)(num - 1U) && num45 + 2 <= (int)(num2 - 1U))
                            {
                                array[num43 + 1][num45 + 2] = cppArray[num44 * 8 + 2][num46 * 8 + 5];
                            }

                            if (num43 + 1 <= (int)(num - 1U) && num45 + 3 <= (int)(num2 - 1U))
                            {
                                array[num43 + 1][num45 + 3] = cppArray[num44 * 8 + 2][num46 * 8 + 7];
                            }

                            if (num43 + 2 <= (int)(num - 1U))
                            {
                                array[num43 + 2][num45] = cppArray[num44 * 8 + 4][num46 * 8 + 1];
                            }

                            if (num43 + 2 <= (int)(num - 1U) && num45 + 1 <= (int)(num2 - 1U))
                            {
                                array[num43 + 2][num45 + 1] = cppArray[num44 * 8 + 4][num46 * 8 + 3];
                            }

                            if (num43 + 2 <= (int)(num - 1U) && num45 + 2 <= (int)(num2 - 1U))
                            {
                                array[num43 + 2][num45 + 2] = cppArray[num44 * 8 + 4][num46 * 8 + 5];
                            }

                            if (num43 + 2 <= (int)(num - 1U) && num45 + 3 <= (int)(num2 - 1U))
                            {
                                array[num43 + 2][num45 + 3] = cppArray[num44 * 8 + 4][num46 * 8 + 7];
                            }

                            if (num43 + 3 <= (int)(num - 1U))
                            {
                                array[num43 + 3][num45] = cppArray[num44 * 8 + 6][num46 * 8 + 1];
                            }

                            if (num43 + 3 <= (int)(num - 1U) && num45 + 1 <= (int)(num2 - 1U))
                            {
                                array[num43 + 3][num45 + 1] = cppArray[num44 * 8 + 6][num46 * 8 + 3];
                            }

                            if (num43 + 3 <= (int)(num - 1U) && num45 + 2 <= (int)(num2 - 1U))
                            {
                                array[num43 + 3][num45 + 2] = cppArray[num44 * 8 + 6][num46 * 8 + 5];
                            }

                            if (num43 + 3 <= (int)(num - 1U) && num45 + 3 <= (int)(num2 - 1U))
                            {
                                array[num43 + 3][num45 + 3] = cppArray[num44 * 8 + 6][num46 * 8 + 7];
                            }

                            num45 += 4;
                            num46++;
                        }

                        num43 += 4;
                        num44++;
                    }

                    break;
                }
            case 7:
                {
                    // Rows 1, 3, 5 and 7 of every block: whole blocks give 4 each and remainders
                    // 6-7, 4-5 and 2-3 add 3, 2 and 1. Height 10 gives 5 rows: 1, 3, 5, 7 and 9.
                    num = (uint)(xDimension / 8 + ((xDimension % 8 == 8) ? 1 : 0)) * 4U;
                    uint num47 = (uint)(xDimension % 8);
                    uint num48 = num;
                    num = num48 + (uint)((num47 >= 6U && num47 < 8U) ? 3 : 0);
                    uint num49 = num;
                    num = num49 + (uint)((xDimension % 8 >= 4 && xDimension % 8 < 6) ? 2 : 0);
                    uint num50 = num;
                    num = num50 + (uint)((xDimension % 8 >= 2 && xDimension % 8 < 4) ? 1 : 0);
                    // Every column is taken, so this chain adds 8 per whole block and then the
                    // remainder itself, bringing num2 to the full width: width 10 gives 8 + 2 =
                    // 10.
                    num2 = (uint)(yDimension / 8 + ((yDimension % 8 == 8) ? 1 : 0)) * 8U;
                    uint num51 = (uint)(yDimension % 8);
                    uint num52 = num2;
                    num2 = num52 + ((num51 == 7U) ? 7u : 0u);
                    uint num53 = num2;
                    num2 = num53 + ((yDimension % 8 == 6) ? 6u : 0u);
                    uint num54 = num2;
                    num2 = num54 + ((yDimension % 8 == 5) ? 5u : 0u);
                    uint num55 = num2;
                    num2 = num55 + ((yDimension % 8 == 4) ? 4u : 0u);
                    uint num56 = num2;
                    num2 = num56 + ((yDimension % 8 == 3) ? 3u : 0u);
                    uint num57 = num2;
                    num2 = num57 + ((yDimension % 8 == 2) ? 2u : 0u);
                    uint num58 = num2;
                    num2 = num58 + ((yDimension % 8 == 1) ? 1u : 0u);
                    if (num == 0 || num2 == 0)
                    {
                        return array;
                    }

                    array = new UShortFloatPair[num][];
                    int num59 = 0;
                    int num60 = 0;
                    // Each outer step fills up to four result rows from the odd source rows of one
                    // band, and each inner step up to eight consecutive columns. The guards cut
                    // the last group off at num and num2.
                    while (num59 < (int)num)
                    {
                        array[num59] = new UShortFloatPair[num2];
                        if (num59 + 1 <= (int)(num - 1U))
                        {
                            array[num59 + 1] = new UShortFloatPair[num2];
                        }

                        if (num59 + 2 <= (int)(num - 1U))
                        {
                            array[num59 + 2] = new UShortFloatPair[num2];
                        }

                        if (num59 + 3 <= (int)(num - 1U))
                        {
                            array[num59 + 3] = new UShortFloatPair[num2];
                        }

                        int num61 = 0;
                        int num62 = 0;
                        while (num61 < (int)num2)
                        {
                            array[num59][num61] = cppArray[num60 * 8 + 1][num62 * 8];
                            if (num61 + 1 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 1] = cppArray[num60 * 8 + 1][num62 * 8 + 1];
                            }

                            if (num61 + 2 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 2] = cppArray[num60 * 8 + 1][num62 * 8 + 2];
                            }

                            if (num61 + 3 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 3] = cppArray[num60 * 8 + 1][num62 * 8 + 3];
                            }

                            if (num61 + 4 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 4] = cppArray[num60 * 8 + 1][num62 * 8 + 4];
                            }

                            if (num61 + 5 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 5] = cppArray[num60 * 8 + 1][num62 * 8 + 5];
                            }

                            if (num61 + 6 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 6] = cppArray[num60 * 8 + 1][num62 * 8 + 6];
                            }

                            if (num61 + 7 <= (int)(num2 - 1U))
                            {
                                array[num59][num61 + 7] = cppArray[num60 * 8 + 1][num62 * 8 + 7];
                            }

                            if (num59 + 1 <= (int)(num - 1U))
                            {
                                array[num59 + 1][num61] = cppArray[num60 * 8 + 3][num62 * 8];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 1 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 1] = cppArray[num60 * 8 + 3][num62 * 8 + 1];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 2 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 2] = cppArray[num60 * 8 + 3][num62 * 8 + 2];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 3 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 3] = cppArray[num60 * 8 + 3][num62 * 8 + 3];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 4 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 4] = cppArray[num60 * 8 + 3][num62 * 8 + 4];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 5 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 5] = cppArray[num60 * 8 + 3][num62 * 8 + 5];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 6 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 6] = cppArray[num60 * 8 + 3][num62 * 8 + 6];
                            }

                            if (num59 + 1 <= (int)(num - 1U) && num61 + 7 <= (int)(num2 - 1U))
                            {
                                array[num59 + 1][num61 + 7] = cppArray[num60 * 8 + 3][num62 * 8 + 7];
                            }

                            if (num59 + 2 <= (int)(num - 1U))
                            {
                                array[num59 + 2][num61] = cppArray[num60 * 8 + 5][num62 * 8];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 1 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 1] = cppArray[num60 * 8 + 5][num62 * 8 + 1];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 2 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 2] = cppArray[num60 * 8 + 5][num62 * 8 + 2];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 3 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 3] = cppArray[num60 * 8 + 5][num62 * 8 + 3];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 4 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 4] = cppArray[num60 * 8 + 5][num62 * 8 + 4];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 5 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 5] = cppArray[num60 * 8 + 5][num62 * 8 + 5];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 6 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 6] = cppArray[num60 * 8 + 5][num62 * 8 + 6];
                            }

                            if (num59 + 2 <= (int)(num - 1U) && num61 + 7 <= (int)(num2 - 1U))
                            {
                                array[num59 + 2][num61 + 7] = cppArray[num60 * 8 + 5][num62 * 8 + 7];
                            }

                            if (num59 + 3 <= (int)(num - 1U))
                            {
                                array[num59 + 3][num61] = cppArray[num60 * 8 + 7][num62 * 8];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 1 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 1] = cppArray[num60 * 8 + 7][num62 * 8 + 1];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 2 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 2] = cppArray[num60 * 8 + 7][num62 * 8 + 2];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 3 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 3] = cppArray[num60 * 8 + 7][num62 * 8 + 3];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 4 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 4] = cppArray[num60 * 8 + 7][num62 * 8 + 4];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 5 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 5] = cppArray[num60 * 8 + 7][num62 * 8 + 5];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 6 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 6] = cppArray[num60 * 8 + 7][num62 * 8 + 6];
                            }

                            if (num59 + 3 <= (int)(num - 1U) && num61 + 7 <= (int)(num2 - 1U))
                            {
                                array[num59 + 3][num61 + 7] = cppArray[num60 * 8 + 7][num62 * 8 + 7];
                            }

                            num61 += 8;
                            num62++;
                        }

                        num59 += 4;
                        num60++;
                    }

                    break;
                }
        }

        // Null when pass is outside 1 to 7, since no case runs.
        return array;
    }

    /// <summary>
    /// Reports the full Width for every pass; the narrower pass widths show only in the rows
    /// GetScanline packs.
    /// </summary>
    internal override int ActualWidth => Width;
}
