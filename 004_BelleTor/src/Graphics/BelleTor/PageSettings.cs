namespace Graphics.BelleTor
{
    /// <summary>
    /// Process-wide settings of the library: the folder of the font resource files, whether
    /// imported pages fill unset page boxes the old way (copies of their fallback box), and whether
    /// list items are measured the old way (no line gap after an item), and whether fonts loaded
    /// from the embedded font resources shape their text.
    /// </summary>
    internal static class PageSettings
    {
        internal static bool UseLegacyPageDimensions { get; set; }

        internal static bool UseLegacyTextHeightCalculations { get; set; }

        internal static bool UseCharacterShaping { get; set; }

        internal static string PathToFontsResourceDirectory { get; set; } = string.Empty;
    }

    /// <summary>
    /// The page boxes of an imported page in legacy mode: every box is given; the fallback box is
    /// the art box's copy the legacy mode fills in.
    /// </summary>
    internal class FullPageBoxSet : AutoPageDimensions
    {
        internal FullPageBoxSet(Dimensions2 mediaBox, Dimensions2 cropBox, Dimensions2 bleedBox, Dimensions2 trimBox, Dimensions2 artBox, Dimensions2 fallbackBox)
            : base(mediaBox, cropBox, trimBox, bleedBox, artBox)
        {
        }
    }
}
