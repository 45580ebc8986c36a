using System.Collections.Generic;
using Graphics.BelleTor;

namespace BelleTor.Forms
{
    /// <summary>
    /// The fonts of a form's default resources (/DR): the fonts that field default appearances
    /// name, each registered once under its font name and written as /F1, /F2 ….
    /// </summary>
    internal class FormResources
    {
        private readonly List<PdfFont> fonts = new List<PdfFont>();

        internal int Count
        {
            get { return fonts.Count; }
        }

        internal PdfFont this[int index]
        {
            get { return fonts[index]; }
        }

        /// <summary>
        /// Registers font unless a font of that name is registered already.
        /// </summary>
        internal void AddFont(PdfFont font)
        {
            if (font != null && IndexOf(font) < 0)
            {
                fonts.Add(font);
            }
        }

        /// <summary>
        /// The registered font with the name of font, or null.
        /// </summary>
        internal PdfFont FindFont(PdfFont font)
        {
            int index = IndexOf(font);
            return index < 0 ? null : fonts[index];
        }

        /// <summary>
        /// The resource name of a registered font (F1 for the first).
        /// </summary>
        internal string GetResourceName(PdfFont font)
        {
            return "F" + (IndexOf(font) + 1);
        }

        private int IndexOf(PdfFont font)
        {
            for (int i = 0; i < fonts.Count; i++)
            {
                if (fonts[i] == font || fonts[i].Name == font.Name)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
