namespace Core.BelleTor.Merger;

/// <summary>
/// Pixel format of an image found in a PDF (PdfImage.PixelFormat).
/// </summary>
internal enum ImagePixelFormat
{
    Rgb,
    Mono,
    Indexed,
    Cmyk,
    GrayScale,
}
