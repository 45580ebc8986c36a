/*
 * Holds a font's OS/2 weight and fsSelection value together with its index in the registry's font
 * file list. Style lookups test the first two and then build the font from that index. The values
 * are set once in the constructor and are read-only after that.
 */
namespace TextLayout
{
    internal struct FontSubFamily
    {

        #region Fields
        private int fontWeight;
        private int fsSelection;
        private int index;
        #endregion

        #region Constructors

        internal FontSubFamily(int fontWeight, int fsSelection, int index)
        {
            this.fontWeight = fontWeight;
            this.fsSelection = fsSelection;
            this.index = index;

        }
        #endregion

        #region Properties (internal)

        internal int FontWeight
        {
            get
            {
                return fontWeight;
            }
        }
        internal int FSSelection
        {
            get
            {
                return fsSelection;
            }
        }

        internal int Index
        {
            get
            {
                return index;
            }
        }

        #endregion
    }
}
