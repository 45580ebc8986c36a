namespace Core.BelleTor.Merger;

/// <summary>
/// File format of the bytes of an ExtractedImage.
/// </summary>
internal enum ImageKind
{
    Jpeg,
    Png,
}
