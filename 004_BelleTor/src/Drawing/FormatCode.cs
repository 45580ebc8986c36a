namespace Drawing;

/// <summary>
/// Sixteen consecutive codes from 0 to 15. They fit in four bits.
/// The pixel formats of a PixelImage, in the order PngEncoder.ConvertImage tries them, then the
/// other names the code gives the same values. Which pixel storage a value gets is set by
/// ImageModels.ImageBase.Create, and read back by PngEncoder.ToBytes and ImageConverter:
/// Rgb24 is stored as IndexedImage (8-bit RGB), Rgb48 as RgbImage, Rgba32 and the indexed
/// formats as RgbaImage, Rgba64 as TrueColorAlphaImage, Gray1 to Gray8 as GrayImage, Gray16 as
/// PaletteImage, GrayAlpha16 as Gray16Image and GrayAlpha32 as GrayAlphaImage. Given as the
/// source of ScanlineDecoderBase.GetTransparencyPalette, the values 0, 2 and 3 are the PNG
/// colour types grey, truecolour and palette.
/// </summary>
internal enum FormatCode : int
{
    Default = 0,
    Rgb24 = 1,
    Rgb48 = 2,
    Rgba32 = 3,
    Rgba64 = 4,
    Gray1 = 5,
    Gray2 = 6,
    Gray4 = 7,
    Gray8 = 8,
    Gray16 = 9,
    GrayAlpha16 = 10,
    GrayAlpha32 = 11,
    Indexed1 = 12,
    Indexed2 = 13,
    Indexed4 = 14,
    Indexed8 = 15,

    // Storage names used by ImageBase.Create.
    Indexed = Rgb24,
    Rgb = Rgb48,
    Rgba = Rgba32,
    TrueColorAlpha = Rgba64,
    Palette = Gray16,
    GrayAlpha = GrayAlpha32,
    RgbaVariant1 = Indexed1,
    RgbaVariant2 = Indexed2,
    RgbaVariant3 = Indexed4,
    RgbaVariant4 = Indexed8,
    Gray = Gray8,
    Monochrome = Gray1,

    // Names used by ImageConverter.
    Format32bppArgb = Rgb24,
    Format24bppColor = Rgb48,
    Format32bppRgb = Rgba32,
    Format32bppPArgb = Indexed1,
    Format32bppAlphaBlender = Indexed2,
    Format32bppAlphaBleneder = Indexed4,
    Format32bppPlainArgb = Indexed8,
    Format128bppRgba = Rgba64,
    Format16bppArgb1555 = GrayAlpha16,
    Format16bppGrayScale = GrayAlpha32,
    Format1bppIndexed = Gray1,
    Format2bppIndexed = Gray2,
    Format4bppIndexed = Gray4,
    Format8bppIndexed = Gray8,
    AlphaIndexed = Gray16,

    // Output formats that ImageLoader picks by BMP bit depth.
    Bmp = Rgb24,
    Gif = Indexed8,
    G4Tiff = Indexed4,
    G3Tiff = Indexed1,

    // PNG colour types, as the source of GetTransparencyPalette.
    ImageTypeGray = 0,
    ImageTypeColor = 2,
    ImageTypePaleted = 3,
    ARGB = ImageTypePaleted,
    a4444 = ImageTypePaleted,
    Z15 = ImageTypePaleted,
}
