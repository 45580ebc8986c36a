namespace ImageCodecs;

/// <summary>
/// Kind of data an ImageDecoderBase decodes (its Type).
/// </summary>
internal enum ImageDataKind : int
{
    Monochrome = 0,
    GrayScaleRaw = 1,
    Raw = 2,
    Indexed = 3,
    BlackWhite = 4,
    BlackWhite4Bit = 5,
    RGBRaw = 6,
    RGB2Bit = 7,
    RGBA = 8,
    RGBA2Bit = 9,
    CMYK = 10,
    CMYK2Bit = 11,
    PimgFromAdobePDF = 12,
    CcittFax = 13,
    CcittGroup4 = 14,
    RunLength = 15,
}
