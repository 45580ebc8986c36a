/*
 * Carries a resolved font through an event. Font can be read and replaced by any holder, while
 * FontStyle, FontWeight and FontFamily are read-only in public and change only through the
 * internal Set methods, so only code in the same assembly can fill them.
 */
using System;
using BelleTor.PageElements;
using Layout;

namespace Core.BelleTor.PageElements.Html
{
    internal class FontResolveEventArgs : System.EventArgs
    {
        private FontStyleState font;
        public FontStyleState Font
        {
            get { return font; }
            set { font = value; }
        }

        private FontStyleKind fontStyle;

        public FontStyleKind FontStyle
        {
            get { return fontStyle; }
        }

        internal void SetFontStyle(FontStyleKind style)
        {
            fontStyle = style;
        }

        private int fontWeight;

        public int FontWeight
        {
            get { return fontWeight; }
        }

        internal void SetFontWeight(int weight)
        {
            fontWeight = weight;
        }

        /// <summary>
        /// Stays null until SetFontFamily runs.
        /// </summary>
        private string fontFamily;

        public string FontFamily
        {
            get { return fontFamily; }
        }

        internal void SetFontFamily(string family)
        {
            fontFamily = family;
        }

    }

}
