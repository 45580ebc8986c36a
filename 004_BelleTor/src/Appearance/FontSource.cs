/*
 * Abstract source of a PDF font chosen per layout context, with shared constant Helvetica and
 * ZapfDingbats instances for common use.
 */
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Appearance
{
    internal abstract class FontSource
    {

        /// <summary>
        /// Both shared instances are created once when the type initializes and returned by the
        /// static properties below.
        /// </summary>
        private static FontSource helvetica = new ConstantFontSource(Graphics.BelleTor.PdfFont.Helvetica);
        private static FontSource zapfDingbats = new ConstantFontSource(Graphics.BelleTor.PdfFont.ZapfDingbats);
        internal abstract PdfFont GetFont(BelleTor.LayoutEngine.LayoutContext context);






        internal static FontSource Helvetica
        {
            get
            {
                return helvetica;
            }
        }

        internal static FontSource ZapfDingbats
        {
            get
            {
                return zapfDingbats;
            }
        }
        /// <summary>
        /// Null here means the font is not fixed; ConstantFontSource overrides it, IfFontSource
        /// leaves it null, so GetFont is the reliable way to get a font.
        /// </summary>
        internal virtual PdfFont Font
        {
            get
            {
                return null;
            }
        }

        protected FontSource()
        {
        }

    }


}
