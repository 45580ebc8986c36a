/*
 * Builds a new PixelImage in the given target format by copying a source image pixel by pixel.
 * Each method checks the source's format code and casts its PixelData to the matching storage
 * type. It then wraps each pixel's stored values in one brush kind (colour, luminance, level or
 * solid) and writes it with SetPixel. The walk runs from the last row and column back to the
 * first. A source format matching none of a method's cases yields a new image with no pixels
 * written.
 */
namespace Quantization
{
    using Drawing;
    using ImageModels;
    using ImageLoading;
    using Graphics;

    internal class ImageConverter
    {
        private ImageConverter()
        {
        }

        private PixelImage ConvertToColor(PixelImage source, FormatCode format)
        {
            // The constructor takes height before width.
            PixelImage result = new PixelImage(source.Height, source.Width, format);
            if (source.PixelFormat == FormatCode.Format32bppArgb)
            {
                // The cast relies on the format code matching PixelData's runtime type; a mismatch
                // throws InvalidCastException.
                ByteTriple[][] imageData = ((IndexedImage)source.PixelData).ImageData;
                for (int i = source.Height - 1; i >= 0; i--)
                {
                    for (int j = source.Width - 1; j >= 0; j--)
                    {
                        // SetPixel takes the column first, then the row, while the arrays index
                        // [row][column].
                        result.SetPixel(new ColorBrush(imageData[i][j].First, imageData[i][j].Second, imageData[i][j].Third), j, i);
                    }
                }
            }
            else if (source.PixelFormat == FormatCode.Format24bppColor)
            {
                UShortTriple[][] imageData2 = ((RgbImage)source.PixelData).ImageData;
                for (int k = source.Height - 1; k >= 0; k--)
                {
                    for (int l = source.Width - 1; l >= 0; l--)
                    {
                        // The 24bpp case passes UShortTriple X, Y and Z to ColorBrush in that
                        // order.
                        result.SetPixel(new ColorBrush(imageData2[k][l].X, imageData2[k][l].Y, imageData2[k][l].Z), l, k);
                    }
                }
            }
            return result;
        }

        private PixelImage ConvertToLuminance(PixelImage source, FormatCode format)
        {
            PixelImage result = new PixelImage(source.Height, source.Width, format);
            // Five 32bpp codes share the RgbaImage path, passing red, green, blue and alpha to
            // LuminanceBrush.
            if (source.PixelFormat == FormatCode.Format32bppRgb || source.PixelFormat == FormatCode.Format32bppPArgb || source.PixelFormat == FormatCode.Format32bppAlphaBlender || source.PixelFormat == FormatCode.Format32bppAlphaBleneder || source.PixelFormat == FormatCode.Format32bppPlainArgb)
            {
                RgbaPixel[][] imageData = ((RgbaImage)source.PixelData).ImageData;
                for (int i = source.Height - 1; i >= 0; i--)
                {
                    for (int j = source.Width - 1; j >= 0; j--)
                    {
                        result.SetPixel(new LuminanceBrush(imageData[i][j].RedChannel, imageData[i][j].GreenChannel, imageData[i][j].BlueChannel, imageData[i][j].Alpha), j, i);
                    }
                }
            }
            else if (source.PixelFormat == FormatCode.Format128bppRgba)
            {
                QuadPacket[][] imageData2 = ((TrueColorAlphaImage)source.PixelData).ImageData;
                for (int k = source.Height - 1; k >= 0; k--)
                {
                    for (int l = source.Width - 1; l >= 0; l--)
                    {
                        // For 128bpp, QuadPacket's Left, Top, Right and Ratio fill the same four
                        // brush arguments.
                        result.SetPixel(new LuminanceBrush(imageData2[k][l].Left, imageData2[k][l].Top, imageData2[k][l].Right, imageData2[k][l].Ratio), l, k);
                    }
                }
            }
            return result;
        }

        private PixelImage ConvertToLevel(PixelImage source, FormatCode format)
        {
            PixelImage result = new PixelImage(source.Height, source.Width, format);
            // LevelBrush takes two values: Flag and Weight from ByteFloatPair here, or Value and
            // Weight from UShortFloatPair below.
            if (source.PixelFormat == FormatCode.Format16bppArgb1555)
            {
                ByteFloatPair[][] imageData = ((Gray16Image)source.PixelData).ImageData;
                for (int i = source.Height - 1; i >= 0; i--)
                {
                    for (int j = source.Width - 1; j >= 0; j--)
                    {
                        result.SetPixel(new LevelBrush(imageData[i][j].Flag, imageData[i][j].Weight), j, i);
                    }
                }
            }
            else if (source.PixelFormat == FormatCode.Format16bppGrayScale)
            {
                UShortFloatPair[][] imageData2 = ((GrayAlphaImage)source.PixelData).ImageData;
                for (int k = source.Height - 1; k >= 0; k--)
                {
                    for (int l = source.Width - 1; l >= 0; l--)
                    {
                        result.SetPixel(new LevelBrush(imageData2[k][l].Value, imageData2[k][l].Weight), l, k);
                    }
                }
            }
            return result;
        }

        private PixelImage ConvertToSolid(PixelImage source, FormatCode format)
        {
            PixelImage result = new PixelImage(source.Height, source.Width, format);
            // The four indexed codes share GrayImage storage and pass one grey value per pixel to
            // SolidBrush.
            if (source.PixelFormat == FormatCode.Format8bppIndexed || source.PixelFormat == FormatCode.Format4bppIndexed || source.PixelFormat == FormatCode.Format1bppIndexed || source.PixelFormat == FormatCode.Format2bppIndexed)
            {
                GrayPixel[][] imageData = ((GrayImage)source.PixelData).ImageData;
                for (int i = source.Height - 1; i >= 0; i--)
                {
                    for (int j = source.Width - 1; j >= 0; j--)
                    {
                        result.SetPixel(new SolidBrush(imageData[i][j].Gray), j, i);
                    }
                }
            }
            else if (source.PixelFormat == FormatCode.AlphaIndexed)
            {
                // AlphaIndexed reads PackedShort.Value instead.
                PackedShort[][] imageData2 = ((PaletteImage)source.PixelData).ImageData;
                for (int k = source.Height - 1; k >= 0; k--)
                {
                    for (int l = source.Width - 1; l >= 0; l--)
                    {
                        result.SetPixel(new SolidBrush(imageData2[k][l].Value), l, k);
                    }
                }
            }
            return result;
        }
    }
}
