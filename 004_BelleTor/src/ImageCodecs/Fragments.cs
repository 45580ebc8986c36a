/*
 * Decodes PDF image samples of one byte per pixel into a PixelImage: RawImageDecoder produces
 * grayscale, with soft-mask alpha when a mask exists, and IndexedImageDecoder produces palette
 * colours. Each Decode copies size, sample bytes and predictor from the PdfImage into fields,
 * allocates the image, then picks a path by predictor. Predictor 15 undoes PNG-style row filters,
 * where every row starts with a filter byte. Predictor 2, raw only, undoes horizontal
 * differencing, and any other value reads samples directly. Image must be read after Decode, since
 * the field is null before it.
 */
using System;
using System.IO;
using Core.BelleTor.Merger;
using Drawing;
using Pdf.Parsing;
using PdfMerging;
using ImageLoading;

namespace ImageCodecs
{
    /// <summary>
    /// Produces a gray image, with an alpha channel only when the source carries a soft mask.
    /// </summary>
    internal class RawImageDecoder : ImageDecoderBase
    {
        /// <summary>
        /// Softmask bytes are consumed one per pixel in row-major order in the predictor 2 and
        /// default paths, falling back to 255 once the mask runs out. The predictor 15 path writes
        /// ColorBrush pixels and does not read the mask.
        /// </summary>
        internal override void Decode(PdfImage source)
        {
            this.width = source.Width;
            this.height = source.Height;
            this.imageData = source.ImageData;
            this.softmask = source.Softmask;
            this.predictor = source.Predictor;
            if (this.softmask != null)
            {
                this.image = new PixelImage(this.height, this.width, FormatCode.GrayAlpha);
            }
            else
            {
                this.image = new PixelImage(this.height, this.width, FormatCode.Gray);
            }
            // Both cursors are shared across all rows and never reset per row.
            int maskIndex = 0;
            int dataIndex = 0;
            // Predictor 2: each stored byte is the difference from its left neighbour, so a row is
            // rebuilt by a running sum.
            if (this.predictor == 2)
            {
                // Bytes are copied into a height-by-width grid first. Bytes past the end of the
                // data stay 0, so a short buffer still yields fully set pixels.
                byte[,] samples = new byte[this.height, this.width];
                for (int i = 0; i < this.image.Height; i++)
                {
                    for (int j = 0; j < this.image.Width; j++)
                    {
                        if (dataIndex < this.imageData.Length)
                        {
                            samples[i, j] = this.imageData[dataIndex];
                        }
                        dataIndex++;
                    }
                }
                for (int k = 0; k < this.image.Height; k++)
                {
                    // Running sum along the row, wrapping modulo 256 because the array is byte:
                    // stored 10, 5, 250 become 10, 15, 9 (15 + 250 = 265, less 256). The bound is
                    // Width - 1 because each step writes l + 1.
                    for (int l = 0; l < this.image.Width - 1; l++)
                    {
                        samples[k, l + 1] += samples[k, l];
                    }
                }
                for (int m = 0; m < this.image.Height; m++)
                {
                    for (int n = 0; n < this.image.Width; n++)
                    {
                        // Alpha defaults to 255 and is divided by 255 below, giving 1.0 without a
                        // mask. A mask byte of 128 gives about 0.5.
                        int alpha = 255;
                        if (this.softmask != null && maskIndex < this.softmask.Length)
                        {
                            alpha = this.softmask[maskIndex];
                            maskIndex++;
                        }
                        this.image.SetPixel(new LuminanceBrush(samples[m, n], samples[m, n], samples[m, n], (float)alpha / 255f), n, m);
                    }
                }
                return;
            }
            // Predictor 15: each row holds one filter-type byte followed by width sample bytes, so
            // a row spans width + 1 bytes. Rows are reconstructed in place in imageData, which
            // lets later filters read already-decoded bytes of the previous row at dataIndex -
            // (width + 1).
            if (this.predictor == 15)
            {
                for (int row = 0; row < this.image.Height; row++)
                {
                    byte value = 0;
                    // Stops all decoding once the data is exhausted, leaving later rows unset.
                    if (dataIndex >= this.imageData.Length)
                    {
                        break;
                    }
                    // Filter 0: samples are stored as is.
                    if (this.imageData[dataIndex] == 0)
                    {
                        dataIndex++;
                        for (int column = 0; column < this.image.Width; column++)
                        {
                            if (dataIndex < this.imageData.Length)
                            {
                                this.image.SetPixel(new ColorBrush(this.imageData[dataIndex], this.imageData[dataIndex], this.imageData[dataIndex]), column, row);
                            }
                            dataIndex++;
                        }
                    }
                    else if (this.imageData[dataIndex] == 1)
                    {
                        // Filter 1 adds the left neighbour. Column 0 is taken as is, since
                        // dataIndex - 1 would point at the row's filter byte rather than a sample.
                        dataIndex++;
                        for (int column = 0; column < this.image.Width; column++)
                        {
                            if (dataIndex >= this.imageData.Length)
                            {
                                break;
                            }
                            if (column == 0)
                            {
                                value = this.imageData[dataIndex];
                                dataIndex++;
                            }
                            else
                            {
                                // The sum is written back, so the next column's left neighbour is
                                // already decoded. The byte addition wraps modulo 256.
                                value = (this.imageData[dataIndex] += this.imageData[dataIndex - 1]);
                                dataIndex++;
                            }
                            this.image.SetPixel(new ColorBrush(value, value, value), column, row);
                        }
                    }
                    else if (this.imageData[dataIndex] == 2)
                    {
                        // Filter 2 adds the same column of the previous row, found width + 1 bytes
                        // back. The first row has no row above and is taken as is.
                        dataIndex++;
                        for (int column = 0; column < this.image.Width; column++)
                        {
                            if (dataIndex >= this.imageData.Length)
                            {
                                break;
                            }
                            if (row == 0)
                            {
                                value = this.imageData[dataIndex];
                                dataIndex++;
                            }
                            else
                            {
                                value = (this.imageData[dataIndex] += this.imageData[dataIndex - (this.width + 1)]);
                                dataIndex++;
                            }
                            this.image.SetPixel(new ColorBrush(value, value, value), column, row);
                        }
                    }
                    else if (this.imageData[dataIndex] == 3)
                    {
                        // Filter 3 adds the average of left and up, each treated as 0 when outside
                        // the image. The sum is formed in int before halving, so left 200 and up
                        // 100 add 150 rather than an overflowed byte.
                        dataIndex++;
                        for (int column = 0; column < this.image.Width; column++)
                        {
                            if (dataIndex >= this.imageData.Length)
                            {
                                break;
                            }
                            if (row == 0)
                            {
                                if (column == 0)
                                {
                                    value = this.imageData[dataIndex];
                                    dataIndex++;
                                }
                                else
                                {
                                    // First row: only the left neighbour exists, so half of it is
                                    // added, e.g. left 9 adds 4.
                                    value = (this.imageData[dataIndex] += (byte)((int)this.imageData[dataIndex - 1] / 2));
                                    dataIndex++;
                                }
                            }
                            else if (column == 0)
                            {
                                value = (this.imageData[dataIndex] += (byte)((int)this.imageData[dataIndex - (this.width + 1)] / 2));
                                dataIndex++;
                            }
                            else
                            {
                                // Interior: left 100 and up 51 add 151 / 2 = 75, truncated.
                                value = (this.imageData[dataIndex] += (byte)(((int)this.imageData[dataIndex - (this.width + 1)] + (int)this.imageData[dataIndex - 1]) / 2));
                                dataIndex++;
                            }
                            this.image.SetPixel(new ColorBrush(value, value, value), column, row);
                        }
                    }
                    else if (this.imageData[dataIndex] == 4)
                    {
                        // Filter 4 adds the PaethPredictor result of left, up and upper-left,
                        // passing 0 for any neighbour outside the image.
                        dataIndex++;
                        for (int column = 0; column < this.image.Width; column++)
                        {
                            if (dataIndex >= this.imageData.Length)
                            {
                                break;
                            }
                            if (row == 0)
                            {
                                if (column == 0)
                                {
                                    value = this.imageData[dataIndex];
                                    dataIndex++;
                                }
                                else
                                {
                                    value = this.imageData[dataIndex] = (byte)(this.imageData[dataIndex] + this.PaethPredictor(this.imageData[dataIndex - 1], 0, 0));
                                    dataIndex++;
                                }
                            }
                            else if (column == 0)
                            {
                                value = this.imageData[dataIndex] = (byte)(this.imageData[dataIndex] + this.PaethPredictor(0, this.imageData[dataIndex - (this.width + 1)], 0));
                                dataIndex++;
                            }
                            else
                            {
                                // Upper-left sits one byte before the previous row's same column.
                                value = this.imageData[dataIndex] = (byte)(this.imageData[dataIndex] + this.PaethPredictor(this.imageData[dataIndex - 1], this.imageData[dataIndex - (this.width + 1)], this.imageData[dataIndex - (this.width + 1) - 1]));
                                dataIndex++;
                            }
                            this.image.SetPixel(new ColorBrush(value, value, value), column, row);
                        }
                    }
                }
                return;
            }
            // Any other predictor: samples are read directly, one byte per pixel.
            for (int row = 0; row < this.image.Height; row++)
            {
                // If the buffer holds exactly one extra byte per row, each row's leading byte is
                // skipped. E.g. width 4, height 3 and 15 bytes: 15 - 12 = 3 equals the height, so
                // bytes 0, 5 and 10 are skipped.
                if (this.imageData.Length - this.width * this.height == this.height)
                {
                    dataIndex++;
                }
                for (int column = 0; column < this.image.Width; column++)
                {
                    int alpha = 255;
                    if (this.softmask != null && maskIndex < this.softmask.Length)
                    {
                        alpha = this.softmask[maskIndex];
                        maskIndex++;
                    }
                    // dataIndex advances even past the end, so once data runs out the remaining
                    // pixels stay unset while the mask cursor keeps moving.
                    if (dataIndex < this.imageData.Length)
                    {
                        this.image.SetPixel(new LuminanceBrush(this.imageData[dataIndex], this.imageData[dataIndex], this.imageData[dataIndex], (float)alpha / 255f), column, row);
                    }
                    dataIndex++;
                }
            }
        }

        /// <summary>
        /// Returns the image built by the last Decode call.
        /// </summary>
        internal override PixelImage Image
        {
            get
            {
                return this.image;
            }
        }

        internal override ImageDataKind Type
        {
            get
            {
                return ImageDataKind.Raw;
            }
        }

        private PixelImage image;

        /// <summary>
        /// Sample bytes from the source. The predictor 15 path overwrites them with reconstructed
        /// values.
        /// </summary>
        private byte[] imageData;

        /// <summary>
        /// Alpha bytes, one per pixel in row-major order, or null when there is no mask.
        /// </summary>
        private byte[] softmask;

        /// <summary>
        /// Also fixes the predictor 15 row stride of width + 1 bytes.
        /// </summary>
        private int width;

        private int height;

        /// <summary>
        /// Selects the decoding path: 2, 15 or anything else.
        /// </summary>
        private int predictor;
    }
}


namespace ImageCodecs
{
    /// <summary>
    /// Maps one palette index byte per pixel to an RGB colour.
    /// </summary>
    internal class IndexedImageDecoder : ImageDecoderBase
    {
        /// <summary>
        /// Palette entries are read from HashData as consecutive byte triples. An index whose
        /// triple would run past the palette end leaves that pixel unset: index 5 needs bytes 15 to
        /// 17, so a 17-byte palette skips it.
        /// </summary>
        internal override void Decode(PdfImage source)
        {
            this.width = source.Width;
            this.height = source.Height;
            this.imageData = source.ImageData;
            this.palette = source.HashData;
            this.predictor = source.Predictor;
            this.image = new PixelImage(this.height, this.width, FormatCode.Rgb);
            int dataIndex = 0;
            // Same row layout as the raw decoder's predictor 15: a filter byte, then width index
            // bytes, reconstructed in place before each lookup.
            if (this.predictor == 15)
            {
                for (int i = 0; i < this.image.Height; i++)
                {
                    if (dataIndex >= this.imageData.Length)
                    {
                        break;
                    }
                    if (imageData[dataIndex] == 0)
                    {
                        dataIndex++;
                        for (int j = 0; j < image.Width; j++)
                        {
                            if (dataIndex < this.imageData.Length)
                            {
                                // Index times three gives the red byte's offset.
                                var x = this.imageData[dataIndex] * 3;
                                if (x + 2 < this.palette.Length)
                                {
                                    image.SetPixel(new ColorBrush(this.palette[x], this.palette[x + 1], this.palette[x + 2]), j, i);
                                }
                            }
                            dataIndex++;
                        }
                    }
                    else
                    {
                        // Other filter types are reconstructed in place, one byte per sample.
                        byte filter = this.imageData[dataIndex];
                        dataIndex++;
                        for (int j = 0; j < image.Width; j++)
                        {
                            if (dataIndex < this.imageData.Length)
                            {
                                // Neighbours outside the image count as 0. Because rows are
                                // decoded in place, up and upper-left are already reconstructed
                                // bytes of the previous row.
                                byte left = j > 0 ? this.imageData[dataIndex - 1] : (byte)0;
                                byte up = i > 0 ? this.imageData[dataIndex - (this.width + 1)] : (byte)0;
                                byte upLeft = (i > 0 && j > 0) ? this.imageData[dataIndex - (this.width + 1) - 1] : (byte)0;
                                // Filters 1 to 4 add left, up, their int average, or the
                                // PaethPredictor result. Any other filter value leaves the byte
                                // unchanged.
                                if (filter == 1)
                                {
                                    this.imageData[dataIndex] += left;
                                }
                                else if (filter == 2)
                                {
                                    this.imageData[dataIndex] += up;
                                }
                                else if (filter == 3)
                                {
                                    // E.g. left 10 and up 21 add 15.
                                    this.imageData[dataIndex] += (byte)(((int)left + (int)up) / 2);
                                }
                                else if (filter == 4)
                                {
                                    this.imageData[dataIndex] = (byte)(this.imageData[dataIndex] + this.PaethPredictor(left, up, upLeft));
                                }
                                var x = this.imageData[dataIndex] * 3;
                                if (x + 2 < this.palette.Length)
                                {
                                    image.SetPixel(new ColorBrush(this.palette[x], this.palette[x + 1], this.palette[x + 2]), j, i);
                                }
                            }
                            dataIndex++;
                        }
                    }
                }
                return;
            }
            // Other predictors: indices are packed one per pixel with no per-row filter bytes.
            for (int i = 0; i < this.image.Height; i++)
            {
                for (int j = 0; j < this.image.Width; j++)
                {
                    // Once data runs out this ends the current row, and every later row ends at
                    // its first column, so remaining pixels stay unset.
                    if (dataIndex >= this.imageData.Length)
                    {
                        break;
                    }
                    int paletteIndex = (int)this.imageData[dataIndex] * 3;
                    if (paletteIndex + 2 < this.palette.Length)
                    {
                        this.image.SetPixel(new ColorBrush(this.palette[paletteIndex], this.palette[paletteIndex + 1], this.palette[paletteIndex + 2]), j, i);
                    }
                    dataIndex++;
                }
            }
        }

        /// <summary>
        /// Null until Decode has run.
        /// </summary>
        internal override PixelImage Image
        {
            get
            {
                return this.image;
            }
        }

        internal override ImageDataKind Type
        {
            get
            {
                return ImageDataKind.Indexed;
            }
        }

        private PixelImage image;

        private byte[] imageData;

        /// <summary>
        /// RGB triples indexed by sample value times three.
        /// </summary>
        private byte[] palette;

        /// <summary>
        /// Row width in samples; the predictor 15 stride adds one filter byte.
        /// </summary>
        private int width;

        private int height;

        private int predictor;
    }
}
