namespace Graphics.BelleTor
{
    /// <summary>
    /// PDF/A conformance level of the output (none when the document's PDFAStandard is null).
    /// </summary>
    internal enum PdfAConformance
    {
        PdfA2a,
        PdfA2b,
        PdfA2u,
        PdfA3a,
        PdfA3b,
        PdfA3u
    }
}
