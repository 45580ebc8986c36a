/*
 * Turns BMP data into a PixelImage and supplies the brushes that write single pixels into it.
 * ImageLoader parses the input with BmpFile and picks a decoder by bit depth; when the caller asks
 * for FormatCode.Default, it also chooses the output format from that depth. The decoders write
 * through ColorBrush, and the other PixelWriter subclasses follow the same pattern, with one Apply
 * method per pixel layout that converts the brush's stored 16-bit channel values to that layout.
 * LevelBrush and LuminanceBrush either blend by their alpha or, when isCustomA is true, overwrite
 * the pixel including its alpha. SolidBrush and ColorBrush always overwrite and set alpha to 1
 * where a layout has one.
 */
using System.Linq;
using Bmp;
using Drawing;
using Graphics;


namespace ImageLoading
{
    /// <summary>
    /// All static members and functions exposed by this class can be used to create a PixelImage 
    /// from a BMP image source.
    /// </summary>
    internal abstract class ImageLoader
    {
        /// <summary>
        /// Returns a bitmap created from the specified file. This method checks the image type and ensures that 
        /// the image type is supported by PixelImage.
        /// </summary> 
        internal static PixelImage Load(string fileName, FormatCode imgFormatToSave)
        {
            // File access errors and BmpFile's header validation errors surface here as
            // exceptions, before any decoding starts.
            return Load(new BmpFile(fileName), imgFormatToSave);
        }

        /// <summary>
        /// The array is handed to BmpFile without copying, so it must stay unchanged until Load
        /// returns.
        /// </summary>
        internal static PixelImage Load(byte[] imageData, FormatCode imgFormatToSave)
        {
            return Load(new BmpFile(imageData), imgFormatToSave);
        }
        /// <summary>
        /// Returns a bitmap created from the parsed BMP data. This method checks the image type and 
        /// ensures that the image type is supported by PixelImage.
        /// </summary>
        internal static PixelImage Load(BmpFile bmpDataInfo, FormatCode imgFormatToSave)
        {
            // BmpFile rejects every bit count other than 1, 4, 8, 24 and 32. Every BmpFile
            // reaching this method therefore gets a decoder from the branches below.
            BitmapDecoder bmpInfo = null;
            // Sets the output format that goes with each depth: Bmp for 24 and 32 bits, Gif for 8,
            // G4Tiff for 4 and G3Tiff for 1. It is used only when the caller passes
            // FormatCode.Default.
            FormatCode actualImageFormat = FormatCode.Bmp;
            if (bmpDataInfo.BitCount == 24 || bmpDataInfo.BitCount == 32)
            {
                bmpInfo = new RgbDecoder(bmpDataInfo);
            }
            else if (bmpDataInfo.BitCount <= 8)
            {
                if (bmpDataInfo.BitCount == 8)
                {
                    bmpInfo = new Indexed8Decoder(bmpDataInfo);
                    actualImageFormat = FormatCode.Gif;
                }
                else if (bmpDataInfo.BitCount == 4)
                {
                    bmpInfo = new Nibble4Decoder(bmpDataInfo);
                    actualImageFormat = FormatCode.G4Tiff;
                }
                else if (bmpDataInfo.BitCount == 1)
                {
                    bmpInfo = new MonochromeDecoder(bmpDataInfo);
                    actualImageFormat = FormatCode.G3Tiff;
                }
            }
            // Any format other than Default is passed to the decoder unchanged, even when it
            // differs from the depth's own format.
            if (imgFormatToSave == FormatCode.Default)
                imgFormatToSave = actualImageFormat;
            return bmpInfo.Decode(imgFormatToSave);
        }
    }
} //ImageLoading

namespace ImageLoading
{
    /// <summary>
    /// A gray level with an alpha, stored as a 16-bit value. Eight-bit layouts use its high byte,
    /// while 16-bit layouts use the full value.
    /// </summary>
    internal class LevelBrush : PixelWriter
    {
        private UShortFloatPair clr;
        /// <summary>
        /// The value is taken as a 16-bit level directly; the ushort cast keeps only its low 16
        /// bits.
        /// </summary>
        internal LevelBrush(int redGreenBlue, float alpha)
        {
            clr.Value = (ushort)redGreenBlue;
            clr.Alpha = alpha;
        }
        internal LevelBrush(byte redGreenBlue, float alpha)
        {
            // Spreads the byte into both halves so that >> 8 returns it exactly. Example: 200
            // becomes 200 * 257 = 51400, and 51400 >> 8 is 200.
            clr.Value = (ushort)((redGreenBlue << 8) + redGreenBlue);
            clr.Alpha = alpha;
        }
        /// <summary>
        /// When isCustomA is false, the pixel moves toward the level by alpha: new = (level - old)
        /// * alpha + old, truncated to a byte. Example: level 200, old 100 and alpha 0.5 give 150;
        /// alpha 0 leaves 100 and alpha 1 gives 200. When isCustomA is true, the level replaces the
        /// pixel outright.
        /// </summary>
        internal override void ApplyGray8(GrayPixel[][] imgData, int x, int y, bool isCustomA)
        {
            GrayPixel imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Gray = (byte)(((byte)(clr.Value >> 8) - imgClr.Gray) * clr.Alpha + imgClr.Gray);
            }
            else
            {
                imgClr.Gray = (byte)(clr.Value >> 8);
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGray16(PackedShort[][] imgData, int x, int y, bool isCustomA)
        {
            PackedShort imgClr = imgData[y][x];

            if (!isCustomA)
            {
                // Same blend as the 8-bit case, but on the full 16-bit value with no shift.
                imgClr.Value = (ushort)(((ushort)(clr.Value) - imgClr.Value) * clr.Alpha + imgClr.Value);
            }
            else
            {
                imgClr.Value = (ushort)clr.Value;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGrayAlpha8(ByteFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            ByteFloatPair imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Flag = (byte)(((byte)(clr.Value >> 8) - imgClr.Flag) * clr.Alpha + imgClr.Flag);
                // Coverage combines as painting over: new weight = alpha + old * (1 - alpha). So
                // 0.5 over 0.5 gives 0.75, and a pixel already at 1 stays at 1.
                imgClr.Weight = clr.Alpha + imgClr.Weight * (1f - clr.Alpha);
            }
            else
            {
                imgClr.Flag = (byte)(clr.Value >> 8);
                // With isCustomA, the pixel takes the brush's own alpha rather than a combined
                // one.
                imgClr.Weight = clr.Alpha;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGray16Alpha(UShortFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            UShortFloatPair imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Value = (ushort)((clr.Value - imgClr.Value) * clr.Alpha + imgClr.Value);
                imgClr.Alpha = clr.Alpha + imgClr.Alpha * (1f - clr.Alpha);
            }
            else
            {
                imgClr.Value = clr.Value;
                imgClr.Alpha = clr.Alpha;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgb24(ByteTriple[][] imgData, int x, int y, bool isCustomA)
        {
            ByteTriple imgClr = imgData[y][x];
            // The one gray level is written to all three colour channels, so the result is neutral
            // gray.
            byte level = (byte)(clr.Value >> 8);
            if (!isCustomA)
            {
                imgClr.First = (byte)((level - imgClr.First) * clr.Alpha + imgClr.First);
                imgClr.Second = (byte)((level - imgClr.Second) * clr.Alpha + imgClr.Second);
                imgClr.Third = (byte)((level - imgClr.Third) * clr.Alpha + imgClr.Third);
            }
            else
            {
                imgClr.First = level;
                imgClr.Second = level;
                imgClr.Third = level;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgba32(RgbaPixel[][] imgData, int x, int y, bool isCustomA)
        {
            RgbaPixel imgClr = imgData[y][x];
            byte level = (byte)(clr.Value >> 8);
            if (!isCustomA)
            {
                imgClr.RedChannel = (byte)((level - imgClr.RedChannel) * clr.Alpha + imgClr.RedChannel);
                imgClr.GreenChannel = (byte)((level - imgClr.GreenChannel) * clr.Alpha + imgClr.GreenChannel);
                imgClr.BlueChannel = (byte)((level - imgClr.BlueChannel) * clr.Alpha + imgClr.BlueChannel);
                imgClr.Alpha = clr.Alpha + imgClr.Alpha * (1f - clr.Alpha);
            }
            else
            {
                imgClr.RedChannel = level;
                imgClr.GreenChannel = level;
                imgClr.BlueChannel = level;
                imgClr.Alpha = clr.Alpha;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgb48(UShortTriple[][] imgData, int x, int y, bool isCustomA)
        {
            UShortTriple imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.X = (ushort)((clr.Value - imgClr.X) * clr.Alpha + imgClr.X);
                imgClr.Y = (ushort)((clr.Value - imgClr.Y) * clr.Alpha + imgClr.Y);
                imgClr.Z = (ushort)((clr.Value - imgClr.Z) * clr.Alpha + imgClr.Z);
            }
            else
            {
                imgClr.X = clr.Value;
                imgClr.Y = clr.Value;
                imgClr.Z = clr.Value;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgba64(QuadPacket[][] imgData, int x, int y, bool isCustomA)
        {
            QuadPacket imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Left = (ushort)((clr.Value - imgClr.Left) * clr.Alpha + imgClr.Left);
                imgClr.Top = (ushort)((clr.Value - imgClr.Top) * clr.Alpha + imgClr.Top);
                imgClr.Right = (ushort)((clr.Value - imgClr.Right) * clr.Alpha + imgClr.Right);
                imgClr.Ratio = clr.Alpha + imgClr.Ratio * (1f - clr.Alpha);
            }
            else
            {
                imgClr.Left = clr.Value;
                imgClr.Top = clr.Value;
                imgClr.Right = clr.Value;
                imgClr.Ratio = clr.Alpha;
            }
            imgData[y][x] = imgClr;
        }

        /// <summary>
        /// Only the level is compared, so two LevelBrushes that differ only in alpha count as the
        /// same.
        /// </summary>
        internal override bool IsSameAs(PixelWriter other)
        {
            return other is LevelBrush && ((LevelBrush)other).clr.Value == clr.Value;
        }
    }

    /// <summary>
    /// Writes an opaque gray level and ignores isCustomA; layouts with alpha get alpha 1. The
    /// constructors store the value the same way LevelBrush's do.
    /// </summary>
    internal class SolidBrush : PixelWriter
    {
        private PackedShort clr;

        internal SolidBrush(byte redGreenBlue)
        {
            clr.Value = (ushort)((redGreenBlue << 8) + redGreenBlue);
        }
        internal SolidBrush(int redGreenBlue)
        {
            clr.Value = (ushort)redGreenBlue;
        }

        internal override void ApplyGray8(GrayPixel[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].Gray = (byte)(clr.Value >> 8);
        }

        internal override void ApplyGray16(PackedShort[][] imgData, int x, int y, bool isCustomA)
        {
            // The stored PackedShort is assigned whole rather than field by field.
            imgData[y][x] = clr;
        }

        internal override void ApplyGrayAlpha8(ByteFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].Flag = (byte)(clr.Value >> 8);
            imgData[y][x].Weight = 1f;
        }

        internal override void ApplyGray16Alpha(UShortFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].Value = clr.Value;
            imgData[y][x].Alpha = 1f;
        }

        internal override void ApplyRgb24(ByteTriple[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].First = (byte)(clr.Value >> 8);
            imgData[y][x].Second = (byte)(clr.Value >> 8);
            imgData[y][x].Third = (byte)(clr.Value >> 8);
        }

        internal override void ApplyRgba32(RgbaPixel[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].RedChannel = (byte)(clr.Value >> 8);
            imgData[y][x].GreenChannel = (byte)(clr.Value >> 8);
            imgData[y][x].BlueChannel = (byte)(clr.Value >> 8);
            imgData[y][x].Alpha = 1f;
        }

        internal override void ApplyRgb48(UShortTriple[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].X = clr.Value;
            imgData[y][x].Y = clr.Value;
            imgData[y][x].Z = clr.Value;
        }

        internal override void ApplyRgba64(QuadPacket[][] imgData, int x, int y, bool isCustomA)
        {
            imgData[y][x].Left = clr.Value;
            imgData[y][x].Top = clr.Value;
            imgData[y][x].Right = clr.Value;
            imgData[y][x].Ratio = 1f;
        }

        internal override bool IsSameAs(PixelWriter other)
        {
            return other is SolidBrush && ((SolidBrush)other).clr.Value == clr.Value;
        }
    }



    /// <summary>
    /// Wraps a 256-entry RgbaPixel array. The parameterless constructor allocates a fresh one,
    /// while the other keeps the passed array itself, so edits made through _Palette reach the
    /// caller's array.
    /// </summary>
    internal class PaletteStore
    {
        private RgbaPixel[] palette256;
        internal PaletteStore()
        {
            palette256 = new RgbaPixel[256];
        }
        internal PaletteStore(RgbaPixel[] refPalette)
        {
            palette256 = refPalette;
        }
        internal RgbaPixel[] _Palette
        {
            get
            {
                return palette256;
            }
        }
    }

    internal class LuminanceBrush : PixelWriter
    {
        /// <summary>
        /// Red, green and blue are held as 16-bit values in Left, Top and Right, and the alpha in
        /// Ratio.
        /// </summary>
        private QuadPacket clr;
        internal LuminanceBrush(int red, int green, int blue, float alpha)
        {
            clr.Left = (ushort)red;
            clr.Top = (ushort)green;
            clr.Right = (ushort)blue;
            clr.Ratio = alpha;
        }
        internal LuminanceBrush(byte red, byte green, byte blue, float alpha)
        {
            // Each byte is replicated into both halves as in LevelBrush, so >> 8 recovers it
            // exactly.
            clr.Left = (ushort)((red << 8) + red);
            clr.Top = (ushort)((green << 8) + green);
            clr.Right = (ushort)((blue << 8) + blue);
            clr.Ratio = alpha;
        }
        internal override void ApplyGray8(GrayPixel[][] imgData, int x, int y, bool isCustomA)
        {
            // Gray layouts get the weighted sum 0.3 R + 0.59 G + 0.11 B, computed from the
            // channels' high bytes for 8-bit targets. Example: pure red 255 gives 76.5, truncated
            // to 76. The result is then blended or overwritten as in LevelBrush.
            byte grayValue = (byte)(0.3 * (clr.Left >> 8) +
                                    0.59 * (clr.Top >> 8) +
                                    0.11 * (clr.Right >> 8));
            GrayPixel imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Gray = (byte)((grayValue - imgClr.Gray) * clr.Ratio + imgClr.Gray);
            }
            else
            {
                imgClr.Gray = grayValue;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGray16(PackedShort[][] imgData, int x, int y, bool isCustomA)
        {
            // The 16-bit gray variants weight the full 16-bit channels instead of their high
            // bytes.
            ushort grayValue = (ushort)(0.3 * clr.Left + 0.59 * clr.Top + 0.11 * clr.Right);
            PackedShort imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Value = (ushort)((grayValue - imgClr.Value) * clr.Ratio + imgClr.Value);
            }
            else
            {
                imgClr.Value = grayValue;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGrayAlpha8(ByteFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            byte grayValue = (byte)(0.3 * (clr.Left >> 8) +
                                    0.59 * (clr.Top >> 8) +
                                    0.11 * (clr.Right >> 8));
            ByteFloatPair imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Flag = (byte)((grayValue - imgClr.Flag) * clr.Ratio + imgClr.Flag);
                imgClr.Weight = clr.Ratio + imgClr.Weight * (1f - clr.Ratio);
            }
            else
            {
                imgClr.Flag = grayValue;
                imgClr.Weight = clr.Ratio;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyGray16Alpha(UShortFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            ushort grayValue = (ushort)(0.3 * clr.Left + 0.59 * clr.Top + 0.11 * clr.Right);
            UShortFloatPair imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Value = (ushort)((grayValue - imgClr.Value) * clr.Ratio + imgClr.Value);
                imgClr.Alpha = clr.Ratio + imgClr.Alpha * (1f - clr.Ratio);
            }
            else
            {
                imgClr.Value = grayValue;
                imgClr.Alpha = clr.Ratio;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgb24(ByteTriple[][] imgData, int x, int y, bool isCustomA)
        {
            ByteTriple imgClr = imgData[y][x];
            if (!isCustomA)
            {
                // Each colour channel is blended separately toward the high byte of the matching
                // stored channel, using the same formula as the gray cases.
                imgClr.First = (byte)(((byte)(clr.Left >> 8) - imgClr.First) * clr.Ratio + imgClr.First);
                imgClr.Second = (byte)(((byte)(clr.Top >> 8) - imgClr.Second) * clr.Ratio + imgClr.Second);
                imgClr.Third = (byte)(((byte)(clr.Right >> 8) - imgClr.Third) * clr.Ratio + imgClr.Third);
            }
            else
            {
                imgClr.First = (byte)(clr.Left >> 8);
                imgClr.Second = (byte)(clr.Top >> 8);
                imgClr.Third = (byte)(clr.Right >> 8);
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgba32(RgbaPixel[][] imgData, int x, int y, bool isCustomA)
        {
            RgbaPixel imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.RedChannel = (byte)(((byte)(clr.Left >> 8) - imgClr.RedChannel) * clr.Ratio + imgClr.RedChannel);
                imgClr.GreenChannel = (byte)(((byte)(clr.Top >> 8) - imgClr.GreenChannel) * clr.Ratio + imgClr.GreenChannel);
                imgClr.BlueChannel = (byte)(((byte)(clr.Right >> 8) - imgClr.BlueChannel) * clr.Ratio + imgClr.BlueChannel);
                imgClr.Alpha = clr.Ratio + imgClr.Alpha * (1f - clr.Ratio);
            }
            else
            {
                imgClr.RedChannel = (byte)(clr.Left >> 8);
                imgClr.GreenChannel = (byte)(clr.Top >> 8);
                imgClr.BlueChannel = (byte)(clr.Right >> 8);
                imgClr.Alpha = clr.Ratio;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgb48(UShortTriple[][] imgData, int x, int y, bool isCustomA)
        {
            UShortTriple imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.X = (ushort)((clr.Left - imgClr.X) * clr.Ratio + imgClr.X);
                imgClr.Y = (ushort)((clr.Top - imgClr.Y) * clr.Ratio + imgClr.Y);
                imgClr.Z = (ushort)((clr.Right - imgClr.Z) * clr.Ratio + imgClr.Z);
            }
            else
            {
                imgClr.X = clr.Left;
                imgClr.Y = clr.Top;
                imgClr.Z = clr.Right;
            }
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgba64(QuadPacket[][] imgData, int x, int y, bool isCustomA)
        {
            QuadPacket imgClr = imgData[y][x];
            if (!isCustomA)
            {
                imgClr.Left = (ushort)((clr.Left - imgClr.Left) * clr.Ratio + imgClr.Left);
                imgClr.Top = (ushort)((clr.Top - imgClr.Top) * clr.Ratio + imgClr.Top);
                imgClr.Right = (ushort)((clr.Right - imgClr.Right) * clr.Ratio + imgClr.Right);
                imgClr.Ratio = clr.Ratio + imgClr.Ratio * (1f - clr.Ratio);
            }
            else
            {
                imgClr.Left = clr.Left;
                imgClr.Top = clr.Top;
                imgClr.Right = clr.Right;
                imgClr.Ratio = clr.Ratio;
            }
            imgData[y][x] = imgClr;
        }

        /// <summary>
        /// Compares the three colour channels only; alpha is not considered.
        /// </summary>
        internal override bool IsSameAs(PixelWriter other)
        {
            if (!(other is LuminanceBrush))
            {
                return false;
            }
            LuminanceBrush brush = (LuminanceBrush)other;
            return brush.clr.Left == clr.Left && brush.clr.Top == clr.Top && brush.clr.Right == clr.Right;
        }
    }

    /// <summary>
    /// An opaque RGB colour; isCustomA is ignored by every method here. The decoders create one per
    /// pixel with the byte constructor, so each channel holds its byte in both halves.
    /// </summary>
    internal class ColorBrush : PixelWriter
    {
        private UShortTriple clr;
        internal ColorBrush(int red, int green, int blue)
        {
            clr.X = (ushort)red;
            clr.Y = (ushort)green;
            clr.Z = (ushort)blue;
        }
        internal ColorBrush(byte red, byte green, byte blue)
        {
            clr.X = (ushort)((red << 8) + red);
            clr.Y = (ushort)((green << 8) + green);
            clr.Z = (ushort)((blue << 8) + blue);
        }
        internal override void ApplyGray8(GrayPixel[][] imgData, int x, int y, bool isCustomA)
        {
            // Uses the same 0.3, 0.59 and 0.11 weighting as LuminanceBrush, but without blending.
            // Example: blue 255 with red and green 0 gives 28.05, stored as 28.
            byte grayValue = (byte)(0.3 * (clr.X>>8) +
                                    0.59 * (clr.Y>>8) +
                                    0.11 * (clr.Z>>8));
            imgData[y][x].Gray = grayValue;
        }

        internal override void ApplyGray16(PackedShort[][] imgData, int x, int y, bool isCustomA)
        {
            ushort grayValue = (ushort)(0.3 * clr.X +
                                    0.59 * clr.Y +
                                    0.11 * clr.Z);
            imgData[y][x].Value = grayValue;
        }

        internal override void ApplyGrayAlpha8(ByteFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            byte grayValue = (byte)(0.3 * (clr.X>>8) +
                                    0.59 * (clr.Y>>8) +
                                    0.11 * (clr.Z>>8));
            imgData[y][x].Flag = grayValue;
            imgData[y][x].Weight = 1f;
        }

        internal override void ApplyGray16Alpha(UShortFloatPair[][] imgData, int x, int y, bool isCustomA)
        {
            ushort grayValue = (ushort)(0.3 * clr.X +
                                    0.59 * clr.Y +
                                    0.11 * clr.Z);
            imgData[y][x].Value = grayValue;
            imgData[y][x].Alpha = 1f;
        }

        internal override void ApplyRgb24(ByteTriple[][] imgData, int x, int y, bool isCustomA)
        {
            ByteTriple imgClr = imgData[y][x];
            imgClr.First = (byte)(clr.X >> 8);
            imgClr.Second = (byte)(clr.Y >> 8);
            imgClr.Third = (byte)(clr.Z >> 8);
            imgData[y][x] = imgClr;
        }

        /// <summary>
        /// Alpha is set to 1, so decoded images are fully opaque in layouts that carry alpha.
        /// </summary>
        internal override void ApplyRgba32(RgbaPixel[][] imgData, int x, int y, bool isCustomA)
        {
            RgbaPixel imgClr = imgData[y][x];
            imgClr.RedChannel = (byte)(clr.X >> 8);
            imgClr.GreenChannel = (byte)(clr.Y >> 8);
            imgClr.BlueChannel = (byte)(clr.Z >> 8);
            imgClr.Alpha = 1f;
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgb48(UShortTriple[][] imgData, int x, int y, bool isCustomA)
        {
            UShortTriple imgClr = imgData[y][x];
            imgClr.X = clr.X;
            imgClr.Y = clr.Y;
            imgClr.Z = clr.Z;
            imgData[y][x] = imgClr;
        }

        internal override void ApplyRgba64(QuadPacket[][] imgData, int x, int y, bool isCustomA)
        {
            QuadPacket imgClr = imgData[y][x];
            imgClr.Left = clr.X;
            imgClr.Top = clr.Y;
            imgClr.Right = clr.Z;
            imgClr.Ratio = 1f;
            imgData[y][x] = imgClr;
        }

        internal override bool IsSameAs(PixelWriter other)
        {
            if (!(other is ColorBrush))
            {
                return false;
            }
            ColorBrush brush = (ColorBrush)other;
            // Equal only when all three 16-bit channels match exactly.
            return brush.clr.X == clr.X && brush.clr.Y == clr.Y && brush.clr.Z == clr.Z;
        }
    }


}
