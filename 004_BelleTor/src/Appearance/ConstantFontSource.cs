/*
 * A font source that returns the font given at construction for every layout context, and also
 * exposes it directly through Font.
 */
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Appearance
{
    internal class ConstantFontSource:FontSource
    {

        private PdfFont font;


        internal ConstantFontSource (PdfFont value)
           
        {
            font = value;

        }

        internal override PdfFont GetFont(LayoutContext context)
        {
            return font;
        }

        internal override PdfFont Font
        {
            get
            {
                return font;
            }
        }
    }
}
