namespace Graphics.BelleTor
{
    /// <summary>
    /// Licence levels that document features require (PdfResources.RequireLicense). A launch action
    /// needs the same level as the other interactive actions (JavaScript, import data, hide field).
    /// </summary>
    internal static class DocumentFeature
    {
        internal const int Launch = 3;
    }
}
