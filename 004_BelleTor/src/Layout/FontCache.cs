using System;
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;
using TextLayout;

namespace Layout
{
    /// <summary>
    /// The fonts of the HTML text: each CSS font (family, weight, style) is resolved once to an
    /// embeddable font and kept, process-wide, under its key; a document (StyleContext) counts
    /// the fonts it uses and ReleaseFonts lets them go. Every access to the static dictionaries
    /// happens under syncRoot.
    /// </summary>
    internal class FontCache
    {
        private const string SerifFamily = "LiberationSerif";
        private const string MonospaceFamily = "LiberationMono";
        private const string EntityFamily = "DejaVuSans";

        private static Dictionary<int, FontSet> fonts = new Dictionary<int, FontSet>();
        private static object syncRoot = new object();

        /// <summary>
        /// The font of text with no usable font family: the registry's default family.
        /// </summary>
        internal FontSet DefaultFont
        {
            get { return GetFontSet(FontRegistry.DefaultFontName, (int)FontWeightKind.Normal, FontStyleKind.Normal, null); }
        }

        /// <summary>
        /// A font covering the characters of named entities (symbols, arrows, mathematical
        /// signs); the default font when it is not installed.
        /// </summary>
        internal FontSet DefaultEntityFont
        {
            get { return GetFontSet(EntityFamily, (int)FontWeightKind.Normal, FontStyleKind.Normal, null) ?? DefaultFont; }
        }

        /// <summary>
        /// The font of a text style: the first family of its font-family list that resolves
        /// (generic families map to the registry's fonts), in its weight and style; else the
        /// default font.
        /// </summary>
        internal FontSet GetFont(TextStyle style, StyleContext context)
        {
            string names = style.Font.FontNames;
            if (names != null)
            {
                foreach (string name in names.Split(','))
                {
                    FontSet font = GetFont(name, style, context);
                    if (font != null)
                    {
                        return font;
                    }
                }
            }
            return GetFontSet(FontRegistry.DefaultFontName, (int)style.Font.Weight, style.Font.Style, context) ?? DefaultFont;
        }

        /// <summary>
        /// The font of one family name in the style's weight and style, or null when no such
        /// font is available.
        /// </summary>
        internal FontSet GetFont(string familyName, TextStyle style, StyleContext context)
        {
            string family = familyName.Trim().Trim('"', '\'');
            switch (family.ToLowerInvariant())
            {
                case "":
                    return null;
                case "serif":
                    family = SerifFamily;
                    break;
                case "sans-serif":
                    family = FontRegistry.DefaultFontName;
                    break;
                case "monospace":
                    family = MonospaceFamily;
                    break;
            }
            return GetFontSet(family, (int)style.Font.Weight, style.Font.Style, context);
        }

        private static FontSet GetFontSet(string family, int weight, FontStyleKind style, StyleContext context)
        {
            string styleName = style == FontStyleKind.Italic ? "Italic" : "Normal";
            int key = FontRegistry.GetFontHash(family + "|" + weight + "|" + styleName);
            lock (syncRoot)
            {
                FontSet font;
                if (!fonts.TryGetValue(key, out font))
                {
                    PdfFont pdfFont = FontRegistry.ResolveFont(family, weight, styleName, false);
                    if (pdfFont == null)
                    {
                        return null;
                    }
                    font = new FontSet(key, pdfFont);
                    fonts.Add(key, font);
                }
                // A document counts each font once.
                if (context != null && !context.FilePathHashForFont.Contains(key))
                {
                    context.FilePathHashForFont.Add(key);
                    font.ReferenceCount += 1;
                }
                return font;
            }
        }

        /// <summary>
        /// The document no longer uses its fonts: each loses one use, and a font no document
        /// uses leaves the cache.
        /// </summary>
        internal static void ReleaseFonts(StyleContext context)
        {
            lock (syncRoot)
            {
                foreach (int key in context.FilePathHashForFont)
                {
                    FontSet font;
                    if (fonts.TryGetValue(key, out font))
                    {
                        font.ReferenceCount -= 1;
                        if (font.ReferenceCount <= 0)
                        {
                            fonts.Remove(key);
                        }
                    }
                }
                context.FilePathHashForFont.Clear();
            }
        }
    }
}
