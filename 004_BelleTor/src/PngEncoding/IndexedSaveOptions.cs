/*
 * Holds the options for indexed-color saving. The custom palette can be read and replaced. The
 * dithering percentage (default 100), the alpha-mask flag (default false) and the palette count
 * (default 256) have only getters, so they always keep those defaults.
 */
using ImageLoading;

namespace PngEncoding
{
    internal class IndexedSaveOptions
    {
        private PaletteStore _CustomPalette;
        private int _DitheringPercentage = 100;
        private bool _AlphaMask;
        private int _PaletteCount = 256;

        internal IndexedSaveOptions()
        {

        }

        internal PaletteStore CustomPalette
        {
            get { return _CustomPalette; }
            set { _CustomPalette = value; }
        }

        /// <summary>
        /// may set to any value between 0 and 100.
        /// </summary>
        internal int DitheringPercentage
        {
            get { return _DitheringPercentage; }
        }

        internal bool AlphaMask
        {
            get { return _AlphaMask; }
        }

        internal int PaletteCount
        {
            get { return _PaletteCount; }
        }

    }
}
