using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using PdfMerging;

namespace FormMerging
{
    /// <summary>
    /// A font of a merged document (a form's default resources, a page's text): its metrics read
    /// from the font dictionary (/Widths, /FontDescriptor), and the standard font of the same
    /// name, which appearances drawn anew use. Written out, it is the source font dictionary.
    /// </summary>
    internal class FontAccessor : PdfFont
    {
        private static readonly int BaseFontKey = NameObjectBase.ComputeKey("BaseFont");
        private static readonly int FirstCharKey = NameObjectBase.ComputeKey("FirstChar");
        private static readonly int WidthsKey = NameObjectBase.ComputeKey("Widths");
        private static readonly int FontDescriptorKey = NameObjectBase.ComputeKey("FontDescriptor");
        private static readonly int AscentKey = NameObjectBase.ComputeKey("Ascent");
        private static readonly int DescentKey = NameObjectBase.ComputeKey("Descent");
        private static readonly int FontBBoxKey = NameObjectBase.ComputeKey("FontBBox");
        private static readonly int MissingWidthKey = NameObjectBase.ComputeKey("MissingWidth");
        private static readonly int[] FontFileKeys =
        {
            NameObjectBase.ComputeKey("FontFile"),
            NameObjectBase.ComputeKey("FontFile2"),
            NameObjectBase.ComputeKey("FontFile3")
        };

        private static readonly string[] StandardNames =
        {
            "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique",
            "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic",
            "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique",
            "Symbol", "ZapfDingbats"
        };

        private readonly PdfDictionary dictionary;
        private readonly PdfDictionary descriptor;
        private readonly string baseFont;
        private readonly string name;
        private readonly PdfFont font;
        private readonly bool includeFont;
        private readonly int firstChar;
        private readonly float[] widths;

        internal FontAccessor(PdfObject2 fontObject)
            : base(new StandardFontEncoder(IsSymbolic(ReadBaseFont(Resolve(fontObject)))))
        {
            dictionary = Resolve(fontObject);
            baseFont = ReadBaseFont(dictionary);
            // A subset tag is dropped, so "ABCDEF+Helvetica" gives the name "Helvetica". A '+' at
            // position 0 leaves the name whole.
            int prefix = baseFont.IndexOf('+');
            name = prefix > 0 ? baseFont.Substring(prefix + 1) : baseFont;
            // The order of StandardNames must match the cases of GetStandardFont. An empty or
            // unknown name gives no standard font, and metrics then come from Helvetica.
            int index = System.Array.IndexOf(StandardNames, name);
            font = index < 0 ? null : GetStandardFont(index);
            if (dictionary != null)
            {
                descriptor = Resolve(dictionary.FindValue(FontDescriptorKey));
                PdfObject2 first = Value(dictionary, FirstCharKey);
                // Without a numeric /FirstChar, entry 0 of /Widths belongs to code 0.
                firstChar = first is NumberObjectBase ? ((NumberObjectBase)first).GetIntValue() : 0;
                PdfArray widthArray = Value(dictionary, WidthsKey) as PdfArray;
                if (widthArray != null)
                {
                    widths = new float[widthArray.Length];
                    for (int i = 0; i < widths.Length; i++)
                    {
                        PdfObject2 width = widthArray[i].Resolve();
                        // Entries that aren't numbers count as width 0, so the array keeps one
                        // slot per code.
                        widths[i] = width is NumberObjectBase ? ((NumberObjectBase)width).GetFloatValue() : 0f;
                    }
                }
            }
            if (descriptor != null)
            {
                // Any of /FontFile, /FontFile2 or /FontFile3 marks the font program as embedded.
                foreach (int key in FontFileKeys)
                {
                    if (descriptor.FindValue(key) != null)
                    {
                        includeFont = true;
                    }
                }
            }
        }

        /// <summary>
        /// The standard font of the same name, or null when the font is none of them.
        /// </summary>
        internal PdfFont Font
        {
            get { return font; }
        }

        /// <summary>
        /// True when the source font carries its font program, so text in it needs the source
        /// font itself.
        /// </summary>
        internal bool IncludeFont
        {
            get { return includeFont; }
        }

        internal override bool IsMergerFont
        {
            get { return true; }
        }

        public override string Name
        {
            get { return name; }
        }

        internal override string BaseFontName
        {
            get { return baseFont; }
        }

        public override short Ascender
        {
            get { return DescriptorMetric(AscentKey, Metrics.Ascender); }
        }

        public override short Descender
        {
            get { return DescriptorMetric(DescentKey, Metrics.Descender); }
        }

        internal override short BoundingBoxTop
        {
            // /FontBBox is [llx lly urx ury], so entry 3 is the top and entry 1 the bottom.
            get { return BoundingBox(3, Metrics.BoundingBoxTop); }
        }

        internal override short BoundingBoxBottom
        {
            get { return BoundingBox(1, Metrics.BoundingBoxBottom); }
        }

        internal override short StrikeOutSize
        {
            get { return Metrics.StrikeOutSize; }
        }

        internal override short StrikeOutPosition
        {
            get { return Metrics.StrikeOutPosition; }
        }

        internal override short UnderlinePosition
        {
            get { return Metrics.UnderlinePosition; }
        }

        internal override short UnderlineThickness
        {
            get { return Metrics.UnderlineThickness; }
        }

        /// <summary>
        /// The width (1/1000 em) that /Widths gives the character's code; without /Widths, the
        /// standard font's width.
        /// </summary>
        public override short GetGlyphWidth(char glyph)
        {
            if (widths == null)
            {
                return Metrics.GetGlyphWidth(glyph);
            }
            // The encoder is always a StandardFontEncoder, since the constructor passes one. For
            // example, with /FirstChar 32 and 'A' encoded as 65, the width is entry 33.
            int index = ((StandardFontEncoder)Encoder).GetCode(glyph) - firstChar;
            if (index >= 0 && index < widths.Length)
            {
                // The cast truncates, so a width of 556.7 gives 556.
                return (short)widths[index];
            }
            // /MissingWidth applies only when /Widths exists but doesn't cover the code. Without a
            // numeric /MissingWidth, the width is 0.
            PdfObject2 missing = descriptor == null ? null : Value(descriptor, MissingWidthKey);
            return missing is NumberObjectBase ? (short)((NumberObjectBase)missing).GetFloatValue() : (short)0;
        }

        internal float GetSpaceWidth()
        {
            return GetGlyphWidth(' ');
        }

        /// <summary>
        /// Writes the source font dictionary as this object.
        /// </summary>
        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            dictionary.WriteTo(writer);
            writer.WriteEndObject();
        }

        /// <summary>
        /// Metrics that the font dictionary doesn't give come from the standard font of the same
        /// name, else from Helvetica.
        /// </summary>
        private PdfFont Metrics
        {
            // A font that isn't standard, or that has no /BaseFont, takes its strike-out,
            // underline and other missing metrics from Helvetica.
            get { return font ?? PdfFont.Helvetica; }
        }

        private short DescriptorMetric(int key, short fallback)
        {
            PdfObject2 value = descriptor == null ? null : Value(descriptor, key);
            return value is NumberObjectBase ? (short)((NumberObjectBase)value).GetFloatValue() : fallback;
        }

        private short BoundingBox(int index, short fallback)
        {
            PdfArray box = descriptor == null ? null : Value(descriptor, FontBBoxKey) as PdfArray;
            // A box with fewer than four entries is ignored as a whole, and the standard metric is
            // used.
            if (box == null || box.Length < 4)
            {
                return fallback;
            }
            PdfObject2 value = box[index].Resolve();
            // An entry that isn't a number falls back to the standard metric, as with the other
            // entries.
            return value is NumberObjectBase ? (short)((NumberObjectBase)value).GetFloatValue() : fallback;
        }

        private static PdfFont GetStandardFont(int index)
        {
            switch (index)
            {
                case 0: return PdfFont.Helvetica;
                case 1: return PdfFont.HelveticaBold;
                case 2: return PdfFont.HelveticaOblique;
                case 3: return PdfFont.HelveticaBoldOblique;
                case 4: return PdfFont.TimesRoman;
                case 5: return PdfFont.TimesBold;
                case 6: return PdfFont.TimesItalic;
                case 7: return PdfFont.TimesBoldItalic;
                case 8: return PdfFont.Courier;
                case 9: return PdfFont.CourierBold;
                case 10: return PdfFont.CourierOblique;
                case 11: return PdfFont.CourierBoldOblique;
                case 12: return PdfFont.Symbol;
                default: return PdfFont.ZapfDingbats;
            }
        }

        private static PdfDictionary Resolve(PdfObject2 value)
        {
            // Anything that doesn't resolve to a dictionary counts as absent.
            return value == null ? null : value.Resolve() as PdfDictionary;
        }

        private static PdfObject2 Value(PdfDictionary dictionary, int key)
        {
            PdfObject2 value = dictionary.FindValue(key);
            return value == null ? null : value.Resolve();
        }

        private static string ReadBaseFont(PdfDictionary dictionary)
        {
            PdfObject2 value = dictionary == null ? null : Value(dictionary, BaseFontKey);
            // Without a dictionary or a /BaseFont name, the base font is empty.
            return value is NameObjectBase ? ((NameObjectBase)value).GetName() : string.Empty;
        }

        private static bool IsSymbolic(string baseFont)
        {
            return baseFont.EndsWith("Symbol") || baseFont.EndsWith("ZapfDingbats");
        }
    }
}
