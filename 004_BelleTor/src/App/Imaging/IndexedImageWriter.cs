/*
 * Converts an RGBA pixel grid into a palette-indexed PNG image for the base encoder. The
 * constructor copies the pixels, then BuildPalette takes or quantizes a palette, maps each pixel
 * to a palette index with optional serpentine error diffusion, and produces the RGB palette bytes
 * and per-entry alpha values. For each pass the encoder calls GetScanlineCount, which loads the
 * shared scanlines field with either all index rows or the Adam7 subset for that pass. GetScanline
 * copies rows out of that field, so the count must be requested before rows of a pass are read.
 * WriteImageData emits the alpha values as a tRNS chunk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace App.Imaging
{
    class IndexedImageWriter : PngEncoding.PngEncoder
    {
        /// <summary>
        /// Rows for the pass currently being written. GetScanlineCount replaces it on each call and
        /// GetScanline reads it; it is null when the pass has no pixels.
        /// </summary>
        private byte[][] scanlines;
        /// <summary>
        /// Working copy of the source grid, read by the quantizer and handed whole to the error
        /// diffuser during BuildPalette.
        /// </summary>
        private Graphics.RgbaPixel[][] pixels;
        /// <summary>
        /// One palette index byte per pixel, Height rows of Width bytes. BuildPalette fills it, and
        /// it serves both as the non-interlaced output and as the source of every interlace pass.
        /// </summary>
        private byte[][] indexedRows;
        /// <summary>
        /// Supplies the custom palette, palette size, alpha mode and dithering percentage that
        /// BuildPalette reads.
        /// </summary>
        private PngEncoding.IndexedSaveOptions options;

        /// <summary>
        /// The order of steps matters: options must be stored and pixels copied before BuildPalette
        /// runs, because it reads both.
        /// </summary>
        internal IndexedImageWriter(int width, int height, byte bitDepth, byte colorType, byte compressionMethod, byte filterMethod, byte interlaceMethod, Graphics.RgbaPixel[][] sourcePixels, byte[] imageData, PngEncoding.IndexedSaveOptions saveOptions) : base(width, height, bitDepth, colorType, compressionMethod, filterMethod, interlaceMethod, imageData)
        {
            options = saveOptions;
            pixels = CopyPixels(sourcePixels);
            // BuildPalette returns the RGB palette bytes and, as side effects, fills indexedRows
            // and Trns, so both are ready before the encoder asks for scanlines or image data.
            PalteIndex = BuildPalette();
        }

        /// <summary>
        /// Builds new outer and row arrays holding the same elements, so each row keeps its own
        /// length. Walking from the last row and column gives the same result as a forward walk.
        /// </summary>
        private Graphics.RgbaPixel[][] CopyPixels(Graphics.RgbaPixel[][] source)
        {
            Graphics.RgbaPixel[][] copy = new Graphics.RgbaPixel[source.Length][];

            for (int row = source.Length - 1; row >= 0; row--)
            {
                copy[row] = new Graphics.RgbaPixel[source[row].Length];

                for (int col = source[row].Length - 1; col >= 0; col--)
                {
                    copy[row][col] = source[row][col];
                }
            }

            return copy;
        }

        /// <summary>
        /// Returns a new array holding row index of the current pass, so the caller can alter it
        /// without touching scanlines. It relies on GetScanlineCount having set scanlines for this
        /// pass, and index must be below the count returned.
        /// </summary>
        internal override byte[] GetScanline(int index)
        {
            byte[] line = new byte[scanlines[index].Length];

            int length = scanlines[index].Length;
            int position = 0;

            for (int i = 0; i < length; i++)
            {
                line[position++] = scanlines[index][i];
            }

            return line;
        }

        /// <summary>
        /// Writes a tRNS chunk in PNG layout: a 4-byte length, then the chunk type and data, then a
        /// CRC computed over the type and data only. For a 16-entry palette the chunk buffer is 20
        /// bytes and the length field holds 16.
        /// </summary>
        internal override void WriteImageData(MemoryStream stream)
        {
            // Trns is assigned by BuildPalette during construction, with one byte per palette
            // entry; if it is null, no chunk is written.
            if (Trns != null)
            {
                byte[] transparency = Trns;
                byte[] chunk = new byte[4 + transparency.Length];

                Quantization.ByteConverter.ToBytes("tRNS".ToCharArray()).CopyTo(chunk, 0);
                transparency.CopyTo(chunk, 4);

                // The length field counts only the transparency bytes, not the 4 type bytes that
                // also sit at the front of chunk.
                stream.Write(Quantization.ByteConverter.ToBytes((uint)transparency.Length), 0, 4);
                stream.Write(chunk, 0, chunk.Length);
                stream.Write(Quantization.Crc32.Compute(chunk, chunk.Length), 0, 4);
            }
        }

        /// <summary>
        /// Selects the rows for the given pass and stores them in scanlines, a side effect that
        /// GetScanline depends on. Non-interlaced output ignores pass and uses the full index grid.
        /// </summary>
        internal override int GetScanlineCount(int pass, bool interlaced)
        {
            if (interlaced)
            {
                scanlines = ExtractInterlacePass(pass);
            }
            else
            {
                scanlines = indexedRows;
            }

            // Some passes contain no pixels, for example pass 2 of an image narrower than 5
            // pixels, and pass numbers outside 1 to 7 also give nothing. Both yield null, which is
            // reported as zero scanlines.
            if (scanlines == null)
            {
                return 0;
            }

            return scanlines.Length;
        }

        /// <summary>
        /// Produces the index grid, sets Trns and returns the palette as RGB bytes, three per
        /// entry, which the constructor stores in PalteIndex.
        /// </summary>
        private byte[] BuildPalette()
        {
            // Rows are allocated before any quantizing so every pixel has a slot. With Height 0
            // the grid is empty and the loops below do nothing.
            indexedRows = new byte[Height][];

            for (int row = 0; row < Height; row++)
            {
                indexedRows[row] = new byte[Width];
            }

            // A palette supplied through the options is used unchanged. Otherwise a palette of
            // PaletteCount colours is quantized from the working pixels, using the alpha-aware
            // quantizer when AlphaMask is set.
            ImageLoading.PaletteStore customPalette = options.CustomPalette;
            if (customPalette == null)
            {
                if (!options.AlphaMask)
                {
                    Quantization.PaletteQuantizer quantizer = new Quantization.PaletteQuantizer();

                    // The generated palette is kept for this image alone; the options are left
                    // unchanged, so a later writer given the same options quantizes its own image.
                    customPalette = new ImageLoading.PaletteStore(quantizer.Quantize(pixels, options.PaletteCount));
                }
                else
                {
                    Quantization.AlphaPaletteQuantizer alphaQuantizer = new Quantization.AlphaPaletteQuantizer();

                    customPalette = new ImageLoading.PaletteStore(alphaQuantizer.Quantize(pixels, options.PaletteCount));
                }
            }

            Graphics.RgbaPixel[] palette = customPalette._Palette;

            // Flipped at the start of each row, so row 0 runs left to right, row 1 right to left,
            // and so on in serpentine order.
            bool leftToRight = false;

            // A pixel passes its error on only when the integer part of threshold has risen since
            // the previous pixel. Because threshold grows by step per pixel, about
            // DitheringPercentage percent of pixels diffuse, and the counter carries on across
            // rows without being reset.
            float threshold = 1f;
            float step = 0.1f;
            int lastStep;

            // At 0 percent, lastStep starts at 1 and threshold stays at 1.5, so the test 1 < 1
            // never holds and no error is diffused.
            if (options.DitheringPercentage == 0)
            {
                threshold = 1.5f;
                step = 0f;

                lastStep = (int)threshold;
            }
            else if (options.DitheringPercentage == 100)
            {
                // At 100 percent the integer part rises by one on every pixel (0 < 1, then 1 < 2,
                // and so on), so every pixel diffuses.
                threshold = 1f;
                step = 1f;

                lastStep = 0;
            }
            else
            {
                // Worked example at 50 percent: threshold runs 1, 1.5, 2, 2.5 while lastStep runs
                // 0, 1, 1, 2. The first, third, fifth and later odd pixels diffuse and the even
                // ones do not; 25 percent gives one pixel in four.
                threshold = 1f;
                step = (options.DitheringPercentage / 100f);

                lastStep = 0;
            }

            for (int row = 0; row < Height; row++)
            {
                leftToRight = !leftToRight;

                if (leftToRight)
                {
                    for (int col = 0; col < Width; col++)
                    {
                        // The pixel is matched as already altered by error from earlier
                        // neighbours. The index is found before diffusing because the chosen
                        // colour palette[index] is what DiffuseError receives. The result is a
                        // byte, so indices range from 0 to 255.
                        byte index = Quantization.ErrorDiffuser.FindNearestIndex(pixels[row][col], palette, options.AlphaMask);

                        indexedRows[row][col] = index;

                        if (lastStep < (int)threshold)
                        {
                            // The diffuser receives the whole working grid, the current direction,
                            // the position and the image bounds.
                            Quantization.ErrorDiffuser.DiffuseError(pixels, palette[index], col, row, leftToRight, Width, Height);
                        }

                        lastStep = (int)threshold;
                        threshold += step;
                    }
                }
                else
                {
                    // Right-to-left half of the serpentine order. The same threshold test applies,
                    // continuing from where the previous row left off.
                    for (int col = Width - 1; col >= 0; col--)
                    {
                        byte index = Quantization.ErrorDiffuser.FindNearestIndex(pixels[row][col], palette, options.AlphaMask);

                        indexedRows[row][col] = index;

                        if (lastStep < (int)threshold)
                        {
                            Quantization.ErrorDiffuser.DiffuseError(pixels, palette[index], col, row, leftToRight, Width, Height);
                        }

                        lastStep = (int)threshold;
                        threshold += step;
                    }
                }
            }

            // Palette colours are flattened into R, G, B triplets.
            byte[] paletteBytes = new byte[palette.Length * 3];

            // One alpha byte per palette entry, index for index with the RGB triplets.
            Trns = new byte[palette.Length];

            for (int p = 0, r = 0; p < palette.Length; p++)
            {
                paletteBytes[r++] = palette[p].RedChannel;
                paletteBytes[r++] = palette[p].GreenChannel;
                paletteBytes[r++] = palette[p].BlueChannel;

                // Alpha is scaled by 255 and truncated, so an alpha of 0.5 gives 127 and 1.0 gives
                // 255.
                Trns[p] = (byte)(palette[p].Alpha * 255f);
            }

            return paletteBytes;
        }

        /// <summary>
        /// Returns the indices of one Adam7 pass as its own small grid, or null if the pass has no
        /// pixels. Each case first derives the pass's row and column counts from height and width
        /// modulo 8. It then copies pixels group by group, one 8x8 source block per step, with
        /// guards skipping group members past the last counted row or column.
        /// </summary>
        private byte[][] ExtractInterlacePass(int pass)
        {
            byte[][] source = indexedRows;
            byte[][] result = null;

            int height = Height;
            int width = Width;
            uint rows, columns;

            switch (pass)
            {
                // Pass 1 takes row 0 and column 0 of every 8x8 block. Both counts are the size
                // divided by 8, rounded up, so width 10 gives columns 0 and 8.
                case 1:
                    rows = (uint)(height / 8 + ((height % 8) < 1 ? 0 : 1));
                    columns = (uint)(width / 8 + ((width % 8) < 1 ? 0 : 1));

                    // In every case, returning here when either count is zero also keeps the
                    // unsigned rows - 1 and columns - 1 tests below from wrapping around.
                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new byte[columns];

                        for (int col = 0; col < columns; col++)
                        {
                            result[row][col] = source[row * 8][col * 8];
                        }
                    }

                    break;

                // Pass 2 takes column 4 of every block in rows 0, 8, 16 and so on. A final partial
                // block adds a column only if it is at least 5 pixels wide, so width 13 gives
                // columns 4 and 12.
                case 2:
                    rows = (uint)(height / 8 + ((height % 8) < 1 ? 0 : 1));
                    columns = (uint)(width / 8 + ((width % 8) < 5 ? 0 : 1));

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new byte[columns];

                        for (int col = 0; col < columns; col++)
                        {
                            result[row][col] = source[row * 8][col * 8 + 4];
                        }
                    }

                    break;

                // Pass 3 takes rows 4, 12, 20 and columns 0, 4, 8. Each full 8-column block
                // contributes two columns, and a remainder of 1 to 4 pixels adds only its column
                // 0, so width 10 gives 3 columns (0, 4, 8).
                case 3:
                    rows = (uint)(height / 8 + ((height % 8) < 5 ? 0 : 1));

                    columns = (uint)(width / 8 + ((width % 8) < 5 ? 0 : 1)) * 2;
                    columns += (uint)(((width % 8) < 1 || (width % 8) >= 5) ? 0 : 1);

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    for (int row = 0; row < rows; row++)
                    {
                        result[row] = new byte[columns];

                        // col advances by two per source block. The second write is skipped when
                        // the last block contributes only one column.
                        for (int col = 0, srcCol = 0; col < columns; col += 2, srcCol++)
                        {
                            result[row][col] = source[row * 8 + 4][srcCol * 8];
                            if (col + 1 <= (columns - 1))
                            {
                                result[row][col + 1] = source[row * 8 + 4][srcCol * 8 + 4];
                            }
                        }
                    }

                    break;

                // Pass 4 takes rows 0, 4, 8 and columns 2, 6, 10, two of each per full block plus
                // one for a partial remainder that reaches far enough. For example, height 6 gives
                // rows 0 and 4, and width 5 gives column 2 only.
                case 4:
                    rows = (uint)(height / 8 + ((height % 8) < 5 ? 0 : 1)) * 2;
                    columns = (uint)(width / 8 + ((width % 8) < 7 ? 0 : 1)) * 2;

                    rows += (uint)(((height % 8) < 1 || (height % 8) >= 5) ? 0 : 1);
                    columns += (uint)(((width % 8) < 3 || (width % 8) >= 7) ? 0 : 1);

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    // Each step fills a 2x2 group of result cells from source rows srcRow*8 and
                    // srcRow*8+4. A row array is created only if that row exists, and the row + 1
                    // guards check this before writing into it.
                    for (int row = 0, srcRow = 0; row < rows; row += 2, srcRow++)
                    {
                        result[row] = new byte[columns];

                        if (row + 1 <= (rows - 1))
                        {
                            result[row + 1] = new byte[columns];
                        }

                        for (int col = 0, srcCol = 0; col < columns; col += 2, srcCol++)
                        {
                            result[row][col] = source[srcRow * 8][srcCol * 8 + 2];
                            if (col + 1 <= (columns - 1))
                            {
                                result[row][col + 1] = source[srcRow * 8][srcCol * 8 + 6];
                            }
                            if (row + 1 <= (rows - 1))
                            {
                                result[row + 1][col] = source[srcRow * 8 + 4][srcCol * 8 + 2];
                            }
                            if (row + 1 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 1][col + 1] = source[srcRow * 8 + 4][srcCol * 8 + 6];
                            }
                        }
                    }

                    break;

                // Pass 5 takes rows 2, 6, 10 and columns 0, 2, 4, 6 of each block, two rows and
                // four columns per full block. For example, width 5 gives 3 columns (0, 2, 4), and
                // height 3 gives the single row 2.
                case 5:
                    rows = (uint)(height / 8 + ((height % 8) < 7 ? 0 : 1)) * 2;
                    columns = (uint)(width / 8 + ((width % 8) < 7 ? 0 : 1)) * 4;

                    rows += (uint)(((height % 8) < 3 || (height % 8) >= 7) ? 0 : 1);

                    columns += (uint)((((width % 8) >= 5 && (width % 8) < 7) ? 3 : 0));
                    columns += (uint)((((width % 8) >= 3 && (width % 8) < 5) ? 2 : 0));
                    columns += (uint)((((width % 8) < 1 || (width % 8) >= 3) ? 0 : 1));

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    // Each step fills a group of 2 rows by 4 columns from source rows srcRow*8+2
                    // and srcRow*8+6.
                    for (int row = 0, srcRow = 0; row < rows; row += 2, srcRow++)
                    {
                        result[row] = new byte[columns];

                        if (row + 1 <= (rows - 1))
                        {
                            result[row + 1] = new byte[columns];
                        }

                        for (int col = 0, srcCol = 0; col < columns; col += 4, srcCol++)
                        {
                            result[row][col] = source[srcRow * 8 + 2][srcCol * 8];
                            if (col + 1 <= (columns - 1))
                            {
                                result[row][col + 1] = source[srcRow * 8 + 2][srcCol * 8 + 2];
                            }
                            if (col + 2 <= (columns - 1))
                            {
                                result[row][col + 2] = source[srcRow * 8 + 2][srcCol * 8 + 4];
                            }
                            if (col + 3 <= (columns - 1))
                            {
                                result[row][col + 3] = source[srcRow * 8 + 2][srcCol * 8 + 6];
                            }
                            if (row + 1 <= (rows - 1))
                            {
                                result[row + 1][col] = source[srcRow * 8 + 6][srcCol * 8];
                            }
                            if (row + 1 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 1][col + 1] = source[srcRow * 8 + 6][srcCol * 8 + 2];
                            }
                            if (row + 1 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 1][col + 2] = source[srcRow * 8 + 6][srcCol * 8 + 4];
                            }
                            if (row + 1 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 1][col + 3] = source[srcRow * 8 + 6][srcCol * 8 + 6];
                            }
                        }
                    }

                    break;

                // Pass 6 takes rows 0, 2, 4, 6 and columns 1, 3, 5, 7 of each block. The counts
                // come to half the height rounded up and half the width rounded down, so height 7
                // and width 7 give 4 rows and 3 columns.
                case 6:
                    rows = (uint)(height / 8 + ((height % 8) < 7 ? 0 : 1)) * 4;
                    columns = (uint)(width / 8 + ((width % 8) < 8 ? 0 : 1)) * 4;

                    rows += (uint)((((height % 8) >= 5 && (height % 8) < 7) ? 3 : 0));
                    rows += (uint)((((height % 8) >= 3 && (height % 8) < 5) ? 2 : 0));
                    rows += (uint)((((height % 8) < 1 || (height % 8) >= 3) ? 0 : 1));

                    columns += (uint)((((width % 8) >= 6 && (width % 8) < 8) ? 3 : 0));
                    columns += (uint)((((width % 8) >= 4 && (width % 8) < 6) ? 2 : 0));
                    columns += (uint)((((width % 8) < 2 || (width % 8) >= 4) ? 0 : 1));

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    // Each step fills a group of 4 rows by 4 columns drawn from one 8x8 source
                    // block, with per-row and per-column guards for partial blocks.
                    for (int row = 0, srcRow = 0; row < rows; row += 4, srcRow++)
                    {
                        result[row] = new byte[columns];

                        if (row + 1 <= (rows - 1))
                        {
                            result[row + 1] = new byte[columns];
                        }

                        if (row + 2 <= (rows - 1))
                        {
                            result[row + 2] = new byte[columns];
                        }

                        if (row + 3 <= (rows - 1))
                        {
                            result[row + 3] = new byte[columns];
                        }

                        for (int col = 0, srcCol = 0; col < columns; col += 4, srcCol++)
                        {
                            result[row][col] = source[srcRow * 8][srcCol * 8 + 1];
                            if (col + 1 <= (columns - 1))
                            {
                                result[row][col + 1] = source[srcRow * 8][srcCol * 8 + 3];
                            }
                            if (col + 2 <= (columns - 1))
                            {
                                result[row][col + 2] = source[srcRow * 8][srcCol * 8 + 5];
                            }
                            if (col + 3 <= (columns - 1))
                            {
                                result[row][col + 3] = source[srcRow * 8][srcCol * 8 + 7];
                            }
                            if (row + 1 <= (rows - 1))
                            {
                                result[row + 1][col] = source[srcRow * 8 + 2][srcCol * 8 + 1];
                            }
                            if (row + 1 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 1][col + 1] = source[srcRow * 8 + 2][srcCol * 8 + 3];
                            }
                            if (row + 1 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 1][col + 2] = source[srcRow * 8 + 2][srcCol * 8 + 5];
                            }
                            if (row + 1 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 1][col + 3] = source[srcRow * 8 + 2][srcCol * 8 + 7];
                            }

                            if (row + 2 <= (rows - 1))
                            {
                                result[row + 2][col] = source[srcRow * 8 + 4][srcCol * 8 + 1];
                            }
                            if (row + 2 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 2][col + 1] = source[srcRow * 8 + 4][srcCol * 8 + 3];
                            }
                            if (row + 2 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 2][col + 2] = source[srcRow * 8 + 4][srcCol * 8 + 5];
                            }
                            if (row + 2 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 2][col + 3] = source[srcRow * 8 + 4][srcCol * 8 + 7];
                            }

                            if (row + 3 <= (rows - 1))
                            {
                                result[row + 3][col] = source[srcRow * 8 + 6][srcCol * 8 + 1];
                            }
                            if (row + 3 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 3][col + 1] = source[srcRow * 8 + 6][srcCol * 8 + 3];
                            }
                            if (row + 3 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 3][col + 2] = source[srcRow * 8 + 6][srcCol * 8 + 5];
                            }
                            if (row + 3 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 3][col + 3] = source[srcRow * 8 + 6][srcCol * 8 + 7];
                            }
                        }
                    }

                    break;

                // Pass 7 takes the odd rows 1, 3, 5, 7 and every column. Rows come to half the
                // height rounded down and columns to the full width, so height 7 gives 3 rows and
                // width 13 gives 13 columns.
                case 7:
                    rows = (uint)(height / 8 + ((height % 8) == 8 ? 1 : 0)) * 4;
                    columns = (uint)(width / 8 + ((width % 8) == 8 ? 1 : 0)) * 8;

                    rows += (uint)((((height % 8) >= 6 && (height % 8) < 8) ? 3 : 0));
                    rows += (uint)((((height % 8) >= 4 && (height % 8) < 6) ? 2 : 0));
                    rows += (uint)((((height % 8) < 2 || (height % 8) >= 4) ? 0 : 1));

                    columns += (uint)((((width % 8) == 7) ? 7 : 0));
                    columns += (uint)((((width % 8) == 6) ? 6 : 0));
                    columns += (uint)((((width % 8) == 5) ? 5 : 0));
                    columns += (uint)((((width % 8) == 4) ? 4 : 0));
                    columns += (uint)((((width % 8) == 3) ? 3 : 0));
                    columns += (uint)((((width % 8) == 2) ? 2 : 0));
                    columns += (uint)((((width % 8) == 1) ? 1 : 0));

                    if (rows == 0 || columns == 0)
                    {
                        return result;
                    }

                    result = new byte[rows][];

                    for (int row = 0, srcRow = 0; row < rows; row += 4, srcRow++)
                    {
                        result[row] = new byte[columns];

                        if (row + 1 <= (rows - 1))
                        {
                            result[row + 1] = new byte[columns];
                        }

                        if (row + 2 <= (rows - 1))
                        {
                            result[row + 2] = new byte[columns];
                        }

                        if (row + 3 <= (rows - 1))
                        {
                            result[row + 3] = new byte[columns];
                        }

                        // Each step fills a group of 4 rows by 8 columns from one source block,
                        // and the guards trim the last block to the remaining width.
                        for (int col = 0, srcCol = 0; col < columns; col += 8, srcCol++)
                        {
                            result[row][col] = source[srcRow * 8 + 1][srcCol * 8];
                            if (col + 1 <= (columns - 1))
                            {
                                result[row][col + 1] = source[srcRow * 8 + 1][srcCol * 8 + 1];
                            }
                            if (col + 2 <= (columns - 1))
                            {
                                result[row][col + 2] = source[srcRow * 8 + 1][srcCol * 8 + 2];
                            }
                            if (col + 3 <= (columns - 1))
                            {
                                result[row][col + 3] = source[srcRow * 8 + 1][srcCol * 8 + 3];
                            }
                            if (col + 4 <= (columns - 1))
                            {
                                result[row][col + 4] = source[srcRow * 8 + 1][srcCol * 8 + 4];
                            }
                            if (col + 5 <= (columns - 1))
                            {
                                result[row][col + 5] = source[srcRow * 8 + 1][srcCol * 8 + 5];
                            }
                            if (col + 6 <= (columns - 1))
                            {
                                result[row][col + 6] = source[srcRow * 8 + 1][srcCol * 8 + 6];
                            }
                            if (col + 7 <= (columns - 1))
                            {
                                result[row][col + 7] = source[srcRow * 8 + 1][srcCol * 8 + 7];
                            }

                            if (row + 1 <= (rows - 1))
                            {
                                result[row + 1][col] = source[srcRow * 8 + 3][srcCol * 8];
                            }
                            if (row + 1 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 1][col + 1] = source[srcRow * 8 + 3][srcCol * 8 + 1];
                            }
                            if (row + 1 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 1][col + 2] = source[srcRow * 8 + 3][srcCol * 8 + 2];
                            }
                            if (row + 1 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 1][col + 3] = source[srcRow * 8 + 3][srcCol * 8 + 3];
                            }
                            if (row + 1 <= (rows - 1) && col + 4 <= (columns - 1))
                            {
                                result[row + 1][col + 4] = source[srcRow * 8 + 3][srcCol * 8 + 4];
                            }
                            if (row + 1 <= (rows - 1) && col + 5 <= (columns - 1))
                            {
                                result[row + 1][col + 5] = source[srcRow * 8 + 3][srcCol * 8 + 5];
                            }
                            if (row + 1 <= (rows - 1) && col + 6 <= (columns - 1))
                            {
                                result[row + 1][col + 6] = source[srcRow * 8 + 3][srcCol * 8 + 6];
                            }
                            if (row + 1 <= (rows - 1) && col + 7 <= (columns - 1))
                            {
                                result[row + 1][col + 7] = source[srcRow * 8 + 3][srcCol * 8 + 7];
                            }

                            if (row + 2 <= (rows - 1))
                            {
                                result[row + 2][col] = source[srcRow * 8 + 5][srcCol * 8];
                            }
                            if (row + 2 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 2][col + 1] = source[srcRow * 8 + 5][srcCol * 8 + 1];
                            }
                            if (row + 2 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 2][col + 2] = source[srcRow * 8 + 5][srcCol * 8 + 2];
                            }
                            if (row + 2 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 2][col + 3] = source[srcRow * 8 + 5][srcCol * 8 + 3];
                            }
                            if (row + 2 <= (rows - 1) && col + 4 <= (columns - 1))
                            {
                                result[row + 2][col + 4] = source[srcRow * 8 + 5][srcCol * 8 + 4];
                            }
                            if (row + 2 <= (rows - 1) && col + 5 <= (columns - 1))
                            {
                                result[row + 2][col + 5] = source[srcRow * 8 + 5][srcCol * 8 + 5];
                            }
                            if (row + 2 <= (rows - 1) && col + 6 <= (columns - 1))
                            {
                                result[row + 2][col + 6] = source[srcRow * 8 + 5][srcCol * 8 + 6];
                            }
                            if (row + 2 <= (rows - 1) && col + 7 <= (columns - 1))
                            {
                                result[row + 2][col + 7] = source[srcRow * 8 + 5][srcCol * 8 + 7];
                            }

                            if (row + 3 <= (rows - 1))
                            {
                                result[row + 3][col] = source[srcRow * 8 + 7][srcCol * 8];
                            }
                            if (row + 3 <= (rows - 1) && col + 1 <= (columns - 1))
                            {
                                result[row + 3][col + 1] = source[srcRow * 8 + 7][srcCol * 8 + 1];
                            }
                            if (row + 3 <= (rows - 1) && col + 2 <= (columns - 1))
                            {
                                result[row + 3][col + 2] = source[srcRow * 8 + 7][srcCol * 8 + 2];
                            }
                            if (row + 3 <= (rows - 1) && col + 3 <= (columns - 1))
                            {
                                result[row + 3][col + 3] = source[srcRow * 8 + 7][srcCol * 8 + 3];
                            }
                            if (row + 3 <= (rows - 1) && col + 4 <= (columns - 1))
                            {
                                result[row + 3][col + 4] = source[srcRow * 8 + 7][srcCol * 8 + 4];
                            }
                            if (row + 3 <= (rows - 1) && col + 5 <= (columns - 1))
                            {
                                result[row + 3][col + 5] = source[srcRow * 8 + 7][srcCol * 8 + 5];
                            }
                            if (row + 3 <= (rows - 1) && col + 6 <= (columns - 1))
                            {
                                result[row + 3][col + 6] = source[srcRow * 8 + 7][srcCol * 8 + 6];
                            }
                            if (row + 3 <= (rows - 1) && col + 7 <= (columns - 1))
                            {
                                result[row + 3][col + 7] = source[srcRow * 8 + 7][srcCol * 8 + 7];
                            }
                        }
                    }

                    break;
            }

            // A pass number outside 1 to 7 matches no case and leaves result null.
            return result;
        }

        /// <summary>
        /// Reports Width as the row length, matching index rows that hold one byte per pixel.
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
