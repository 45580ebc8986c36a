/*
 * Decodes zlib-compressed PNG data into a PixelImage. Decode inflates everything into one buffer,
 * then UnfilterRow from the base class undoes one scanline's filter at a time, given the previous
 * unfiltered row, and advances a shared read offset. Each pixel takes eight bytes: three
 * big-endian 16-bit colour samples, then one alpha byte divided by 255, with the eighth byte
 * unread. Plain data is read top to bottom, while interlaced data runs the seven Adam7 passes in
 * order through DecodePass, each placing a smaller sub-image on its own grid.
 */
using Drawing;

namespace PngDecoding
{
    internal class PngDecoder : ScanlineDecoderBase
    {
        int height;
        int width;
        /// <summary>
        /// Bytes per pixel on every path here; it sizes the buffer and steps through each row.
        /// </summary>
        int pDepth = 8;

        internal PngDecoder(PngFile decoder)
            : base(decoder)
        {
            height = this.ImageData.Height;
            width = this.ImageData.Width;
        }

        internal override PixelImage Decode(FormatCode renderingType)
        {
            PixelImage image = null;

            // The whole compressed stream is set as input before either branch inflates it.
            Compression.ZlibInflater npng = new Compression.ZlibInflater();
            npng.SetInput(this.ImageData.Data);
            byte[] prev = null;
            int voffset = 0;
            if (this.ImageData.InterlacedMode == 0)
            {
                // Each row holds width * 8 bytes plus one filter-type byte, so a 10 by 10 image
                // needs 810 bytes; checked throws on overflow instead of wrapping.
                byte[] data = new byte[checked(height * width * pDepth + height)];
                npng.Inflate(data);

                image = new PixelImage(height, width, renderingType);
                // BackGround is raised before the first SetPixel and cleared after the last, on
                // both branches.
                image.BackGround = true;
                for (int i = 0; i < height; i++)
                {
                    // prev is null only for the first row, and voffset ends up just past the row
                    // consumed.
                    byte[] b2 = UnfilterRow(data, pDepth, prev, width, ref voffset);
                    // Together with the header's j++, each pixel consumes eight bytes; m is the x
                    // coordinate.
                    for (int j = 0, m = 0; j < b2.Length; j++)
                    {
                        var pxl = new ImageLoading.LuminanceBrush((ushort)((b2[j++] << 8) + b2[j++]), (ushort)((b2[j++] << 8) + b2[j++]), (ushort)((b2[j++] << 8) + b2[j++]), (b2[j++] / 255f));
                        image.SetPixel(pxl, m++, i);
                    }
                    prev = b2;
                }

                image.BackGround = false;
            }
            else
            {
                // FYI, In Interlaced mode, the image will be have more bytes for the interlacing.
                byte[] data = new byte[checked(height * width * pDepth + GetInterlacedFilterBytes(height))];
                // One buffer serves all passes and is read sequentially through voffset.
                npng.Inflate(data);

                image = new PixelImage(height, width, renderingType);
                image.BackGround = true;

                // Passes must run 1 to 7 in order, since destinationRedOffset and voffset carry
                // each pass's end position into the next.
                int pass = 1;
                int destinationRedOffset = 0;
                voffset = 0;
                for (; pass <= 7; pass++)
                {
                    DecodePass(pass, data, image, ref destinationRedOffset, ref voffset);
                }
                image.BackGround = false;
            }

            return image;
        }

        /// <summary>
        /// pWidth is derived from height and is the pass's row count, while pLength is derived from
        /// width and is its pixels per row. destinationRedOffset totals the rows read so far, so i
        /// starts there and each pass keeps its own row counter for placement.
        /// </summary>
        private void DecodePass(int pass, byte[] data, PixelImage image, ref int destinationRedOffset, ref int voffset)
        {
            int pWidth;
            int pLength;

            // Reset for every pass, so each pass's first row unfilters with no row above it.
            byte[] prev = null;
            int i, j;

            switch (pass)
            {
                case 1:
                    // Rows and columns every 8 from 0, with counts rounded up: a 10 by 10 image
                    // gives 2 by 2.
                    pWidth = ((height / 8) + (((height % 8) < 1) ? 0 : 1));
                    pLength = ((width / 8) + (((width % 8) < 1) ? 0 : 1));

                    // Decode starts this at 0, so i is the pass row and i << 3 the image row.
                    for (i = destinationRedOffset; i < pWidth; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            // Uses the same eight-byte layout as the plain path, reading bytes m
                            // through m + 6.
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 3), (i << 3));
                            m+=pDepth;
                        }
                        prev = b2;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 2:
                    pWidth = ((height / 8) + (((height % 8) < 1) ? 0 : 1));
                    // Columns every 8 from x = 4, so a partial group adds one only when width % 8
                    // is at least 5; width 10 gives 1.
                    pLength = ((width / 8) + (((width % 8) < 5) ? 0 : 1));
                    int wCounter = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 3) + 4, (wCounter << 3));
                            m += pDepth;
                        }
                        prev = b2;
                        wCounter++;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 3:
                    // Rows every 8 from y = 4; columns every 4 from 0, with the two lines reducing
                    // to width / 4 rounded up, so width 10 gives x = 0, 4, 8.
                    pWidth = ((height / 8) + (((height % 8) < 5) ? 0 : 1));
                    pLength = ((width / 8) + (((width % 8) < 5) ? 0 : 1)) * 2;
                    pLength += (((width % 8) < 1) || ((width % 8) >= 5) ? 0 : 1);
                    int cWide = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 2), (cWide << 3) + 4);
                        m+=pDepth;
                        }

                        prev = b2;
                        cWide++;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 4:
                    // Rows every 4 from 0, height / 4 rounded up; columns every 4 from x = 2, so
                    // width 10 gives x = 2, 6.
                    pWidth = ((height / 8) + (((height % 8) < 5) ? 0 : 1)) * 2;
                    pLength = ((width / 8) + (((width % 8) < 7) ? 0 : 1)) * 2;
                    pWidth += (((height % 8) < 1) || ((height % 8) >= 5) ? 0 : 1);
                    pLength += (((width % 8) < 3) || ((width % 8) >= 7) ? 0 : 1);
                    int cWide2 = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 2) + 2, (cWide2 << 2));
                            m += pDepth;
                        }
                        prev = b2;
                        cWide2++;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 5:
                    // Rows every 4 from y = 2; columns every 2 from 0, width / 2 rounded up. A 10
                    // by 10 image gives rows 2 and 6 with 5 columns.
                    pWidth = ((height / 8) + (((height % 8) < 7) ? 0 : 1)) * 2;
                    pLength = ((width / 8) + (((width % 8) < 7) ? 0 : 1)) * 4;
                    pWidth += (((height % 8) < 3) || ((height % 8) >= 7) ? 0 : 1);
                    pLength += (((width % 8) >= 5) && ((width % 8) < 7) ? 3 : 0);
                    pLength += (((width % 8) >= 3) && ((width % 8) < 5) ? 2 : 0);
                    pLength += (((width % 8) < 1) || ((width % 8) >= 3) ? 0 : 1);
                    int wWalk = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 1), (wWalk << 2) + 2);
                            m+= pDepth;
                        }
                        wWalk++;
                        prev = b2;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 6:
                    // Rows every 2 from 0, height / 2 rounded up; columns every 2 from x = 1,
                    // width / 2 rounded down. A 10 by 10 image gives 5 by 5.
                    pWidth = ((height / 8) + (((height % 8) < 7) ? 0 : 1)) * 4;
                    pLength = ((width / 8) + (((width % 8) < 8) ? 0 : 1)) * 4;
                    pWidth += (((height % 8) >= 5) && ((height % 8) < 7) ? 3 : 0);
                    pWidth += (((height % 8) >= 3) && ((height % 8) < 5) ? 2 : 0);
                    pWidth += (((height % 8) < 1) || ((height % 8) >= 3) ? 0 :1);
                    pLength += (((width % 8) >= 6) && ((width % 8) < 8) ? 3 : 0);
                    pLength += (((width % 8) >= 4) && ((width % 8) < 6) ? 2 : 0);
                    pLength += (((width % 8) < 2) || ((width % 8) >= 4) ? 0 : 1);
                    int wWalk2 = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), (k << 1) + 1, (wWalk2 << 1));
                            m+=pDepth;
                        }

                        wWalk2++;
                        prev = b2;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
                case 7:
                    // Every column of rows 1, 3, 5 and so on: the sums reduce to width pixels per
                    // row and height / 2 rows rounded down, so a 10 by 10 image gives 5 rows of
                    // 10.
                    pWidth = ((height / 8) + (((height % 8) == 8) ? 1 : 0)) * 4;
                    pLength = ((width / 8) + (((width % 8) == 8) ? 1 : 0)) * 8;
                    pWidth += (((height % 8) >= 6) && ((height % 8) < 8) ? 3 : 0);
                    pWidth += (((height % 8) >= 4) && ((height % 8) < 6) ? 2 : 0);
                    pWidth += (((height % 8) < 2) || ((height % 8) >= 4) ? 0 : 1);
                    pLength += ((width % 8) == 7 ? 7 : 0);
                    pLength += ((width % 8) == 6 ? 6 : 0);
                    pLength += ((width % 8) == 5 ? 5 : 0);
                    pLength += ((width % 8) == 4 ? 4 : 0);
                    pLength += ((width % 8) == 3 ? 3 : 0);
                    pLength += ((width % 8) == 2 ? 2 : 0);
                    pLength += ((width % 8) == 1 ? 1 : 0);
                    int wWalk3 = 0;
                    for (i = destinationRedOffset; i < pWidth + destinationRedOffset; i++)
                    {
                        byte[] b2 = UnfilterRow(data, pDepth, prev, pLength, ref voffset);
                        int m = 0;

                        for (int k = 0; k < pLength; k++)
                        {
                            image.SetPixel(new ImageLoading.LuminanceBrush((ushort)((b2[m] << 8) + b2[m + 1]), (ushort)((b2[m + 2] << 8) + b2[m + 3]), (ushort)((b2[m + 4] << 8) + b2[m + 5]), (b2[m + 6] / 255.0f)), k, (wWalk3 << 1) + 1);
                            m+=pDepth;
                        }
                        wWalk3++;
                        prev = b2;
                    }

                    destinationRedOffset = destinationRedOffset + pWidth;
                    break;
            }
        }
    }
}
