namespace Graphics.BelleTor
{
    /// <summary>
    /// Licence levels of licensed features (PdfResources.RequireLicense). Tagged output needs
    /// level 4, the level PageMerger requires when it writes a tagged page.
    /// </summary>
    internal static class LicensedFeatures
    {
        internal const int UniversalAccessibility = 4;
    }
}
