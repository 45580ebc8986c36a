/*
 * Carries the settings ToBytes reads: the interlace flag, the deflate level, and an
 * IndexedSaveOptions instance created fresh for each SaveOptions.
 */
namespace PngEncoding
{
    internal class SaveOptions
    {
        private bool _ProgressiveDisplay;
        private int _CompressionLevel;
        private IndexedSaveOptions _IndexedSaveOption;

        internal SaveOptions(bool progressiveDisplay, int compressionLevel)
        {
            _ProgressiveDisplay = progressiveDisplay;

            // Out-of-range levels are clamped, not rejected: 12 becomes 9 and -3 becomes 0, so the
            // byte cast in ToBytes always sees a value from 0 to 9.
            if (compressionLevel > 9)
                _CompressionLevel = 9;
            else if (compressionLevel < 0)
                _CompressionLevel = 0;
            else
                _CompressionLevel = compressionLevel;

            _IndexedSaveOption = new IndexedSaveOptions();
        }

        internal bool ProgressiveDisplay
        {
            get { return _ProgressiveDisplay; }
        }
        internal int CompressionLevel
        {
            get { return _CompressionLevel; }
        }
        internal IndexedSaveOptions IndexedSaveOption
        {
            get { return _IndexedSaveOption; }
        }
    }
}
