/*
 * Holds the font-unit metrics that every font type must supply and turns them into point values
 * for layout. Each size-taking helper multiplies a font-unit figure by fontSize / 1000, and text
 * width is the sum of the per-glyph widths a subclass returns. Line gap, kerning, superscript and
 * subscript offsets have defaults that subclasses may override. The fourteen standard fonts are
 * built on first request from the metrics table entry at the same index and then reused. The
 * byte-array fields hold the ASCII PDF names used in font dictionaries.
 */
using System;
using Core.BelleTor.Text;

namespace Graphics.BelleTor
{
    /// <summary>
    /// A font that text is drawn and measured with. Metrics are in font units (1000 to the em);
    /// the size-taking helpers scale them to points. The standard Type 1 fonts, which every PDF
    /// reader has, are the static properties; embedded fonts derive from this class as well.
    /// The static byte arrays are the PDF names of the font dictionaries.
    /// </summary>
    internal abstract partial class PdfFont : PdfObjectBase
    {
        private readonly IEncoderSource encoder;

        protected PdfFont(IEncoderSource encoder)
        {
            this.encoder = encoder;
        }

        internal IEncoderSource Encoder
        {
            get { return encoder; }
        }

        public abstract string Name { get; }

        internal abstract string BaseFontName { get; }

        public abstract short Ascender { get; }

        public abstract short Descender { get; }

        /// <summary>
        /// Added into GetDefaultLeading and GetLineGap. A font that keeps this 0 default is set
        /// solid, so its leading is just ascender minus descender.
        /// </summary>
        public virtual short LineGap
        {
            get { return 0; }
        }

        internal abstract short BoundingBoxTop { get; }

        internal abstract short BoundingBoxBottom { get; }

        internal abstract short StrikeOutSize { get; }

        internal abstract short StrikeOutPosition { get; }

        internal abstract short UnderlinePosition { get; }

        internal abstract short UnderlineThickness { get; }

        /// <summary>
        /// The offset is in font units and uses integer division, so an ascender of 750 gives 250
        /// and 760 gives 253.
        /// </summary>
        internal virtual short SuperscriptCharYPosition
        {
            get { return (short)(Ascender / 3); }
        }

        /// <summary>
        /// Descender is negative, so negating it gives a positive offset: -210 gives 105. Integer
        /// division truncates, so -215 gives 107.
        /// </summary>
        internal virtual short SubscriptCharYPosition
        {
            get { return (short)(-Descender / 2); }
        }

        internal virtual bool OpentypeBasedFont
        {
            get { return false; }
        }

        internal virtual bool IsOpentypeFontObject
        {
            get { return false; }
        }

        /// <summary>
        /// True for a font taken over from a merged document rather than created here.
        /// </summary>
        internal virtual bool IsMergerFont
        {
            get { return false; }
        }

        public override ResourceKind ResourceType
        {
            get { return ResourceKind.Font; }
        }

        /// <summary>
        /// Width of one character in font units. GetTextWidth adds these up, so this is the only
        /// per-character measurement it uses.
        /// </summary>
        public abstract short GetGlyphWidth(char glyph);

        public virtual bool HasKerning()
        {
            return false;
        }

        /// <summary>
        /// Kerning between two characters in font units; 0 for fonts without kerning.
        /// </summary>
        public virtual float GetKernValue(char left, char right)
        {
            return 0f;
        }

        /// <summary>
        /// A null string measures 0 rather than throwing. Otherwise the characters are copied into
        /// an array and measured over their full length.
        /// </summary>
        public float GetTextWidth(string text, float fontSize)
        {
            return text == null ? 0f : GetTextWidth(text.ToCharArray(), 0, text.Length, fontSize);
        }

        public float GetTextWidth(char[] text, float fontSize)
        {
            return text == null ? 0f : GetTextWidth(text, 0, text.Length, fontSize);
        }

        /// <summary>
        /// Sums the glyph widths of text[start] through text[start + length - 1], then scales once.
        /// Kerning is not applied here. With widths 500 and 600 at size 12: 1100 × 12 / 1000 = 13.2
        /// points. A length of 0 returns 0, and a range past the end of the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float GetTextWidth(char[] text, int start, int length, float fontSize)
        {
            float width = 0f;
            for (int i = start; i < start + length; i++)
            {
                width += GetGlyphWidth(text[i]);
            }
            return width * fontSize / 1000f;
        }

        /// <summary>
        /// Uses the same scaling as the other helpers: 750 units at size 10 is 7.5 points.
        /// </summary>
        public float GetAscender(float fontSize)
        {
            return Ascender * fontSize / 1000f;
        }

        /// <summary>
        /// Negative: the descender lies below the baseline.
        /// </summary>
        public float GetDescender(float fontSize)
        {
            return Descender * fontSize / 1000f;
        }

        public float GetLineGap(float fontSize)
        {
            return LineGap * fontSize / 1000f;
        }

        /// <summary>
        /// Line height from ascender to descender plus the font's line gap.
        /// </summary>
        public float GetDefaultLeading(float fontSize)
        {
            // With ascender 800, descender -200 and no line gap at size 12: (800 + 200 + 0) × 12 /
            // 1000 = 12 points.
            return (Ascender - Descender + LineGap) * fontSize / 1000f;
        }

        /// <summary>
        /// Distance from the top of a line of the given leading to its baseline: the ascender,
        /// with the leading's room beyond ascender and descender shared above and below.
        /// </summary>
        public float GetBaseLine(float fontSize, float leading)
        {
            // height is the line height without any gap. With ascender 800, descender -200, size
            // 10 and leading 12, height is 10 and the baseline lies 8 + (12 - 10) / 2 = 9 points
            // down. A leading below height gives a result smaller than the ascender.
            float height = (Ascender - Descender) * fontSize / 1000f;
            return GetAscender(fontSize) + (leading - height) / 2f;
        }

        private static byte[] Key(string name)
        {
            // Returns the ASCII bytes of the name exactly as given, with no leading slash added.
            return System.Text.Encoding.ASCII.GetBytes(name);
        }

        /// <summary>
        /// Each Key call allocates a new array once, when the class is initialized.
        /// </summary>
        internal static readonly byte[] Type1Name = Key("Type1");
        internal static readonly byte[] Type0Name = Key("Type0");
        /// <summary>
        /// Some fields below are assigned an earlier field, so they refer to the same array object
        /// as that field rather than holding a copy.
        /// </summary>
        internal static readonly byte[] Type0 = Type0Name;
        internal static readonly byte[] BaseFontKey = Key("BaseFont");
        internal static readonly byte[] BaseFont = BaseFontKey;
        internal static readonly byte[] BaseFontLabel = BaseFontKey;
        internal static readonly byte[] FirstCharKey = Key("FirstChar");
        internal static readonly byte[] LastCharKey = Key("LastChar");
        internal static readonly byte[] WidthsKey = Key("Widths");
        internal static readonly byte[] Widths = WidthsKey;
        internal static readonly byte[] EncodingKey = Key("Encoding");
        internal static readonly byte[] Encoding = EncodingKey;
        internal static readonly byte[] EncodingName = EncodingKey;
        internal static readonly byte[] FontDescriptorName = Key("FontDescriptor");
        internal static readonly byte[] FontDescriptor = FontDescriptorName;
        internal static readonly byte[] FontDescriptorLabel = FontDescriptorName;
        internal static readonly byte[] DescendantFontsName = Key("DescendantFonts");
        internal static readonly byte[] DescendantFonts = DescendantFontsName;
        internal static readonly byte[] FlagsKey = Key("Flags");
        internal static readonly byte[] FlagsName = FlagsKey;
        internal static readonly byte[] FontNameKey = Key("FontName");
        internal static readonly byte[] FontBBoxKey = Key("FontBBox");
        internal static readonly byte[] FontBBoxName = FontBBoxKey;
        internal static readonly byte[] ItalicAngleKey = Key("ItalicAngle");
        internal static readonly byte[] ItalicAngleName = ItalicAngleKey;
        internal static readonly byte[] AscentKey = Key("Ascent");
        internal static readonly byte[] AscentName = AscentKey;
        internal static readonly byte[] DescentKey = Key("Descent");
        internal static readonly byte[] DescentName = DescentKey;
        internal static readonly byte[] CapHeightKey = Key("CapHeight");
        internal static readonly byte[] CapHeightName = CapHeightKey;
        internal static readonly byte[] XHeightKey = Key("XHeight");
        internal static readonly byte[] StemVKey = Key("StemV");
        internal static readonly byte[] StemVName = StemVKey;
        internal static readonly byte[] MissingWidthKey = Key("MissingWidth");
        internal static readonly byte[] CIDSetKey = Key("CIDSet");
        internal static readonly byte[] CidSetName = CIDSetKey;
        internal static readonly byte[] CidFontType2Name = Key("CIDFontType2");
        internal static readonly byte[] CIDFontType2Label = CidFontType2Name;
        internal static readonly byte[] CidSystemInfoName = Key("CIDSystemInfo");
        internal static readonly byte[] CIDSystemInfoLabel = CidSystemInfoName;
        internal static readonly byte[] CidToGidMapName = Key("CIDToGIDMap");
        internal static readonly byte[] CIDToGIDMapLabel = CidToGidMapName;
        internal static readonly byte[] DefaultWidthName = Key("DW");
        internal static readonly byte[] DWLabel = DefaultWidthName;
        internal static readonly byte[] RegistryName = Key("Registry");
        internal static readonly byte[] RegistryLabel = RegistryName;
        internal static readonly byte[] OrderingName = Key("Ordering");
        internal static readonly byte[] OrderingLabel = OrderingName;
        internal static readonly byte[] SupplementName = Key("Supplement");
        internal static readonly byte[] SupplementLabel = SupplementName;

        internal static readonly byte[] CidFontType0Name = Key("CIDFontType0");

        // The standard Type 1 fonts: one shared instance each.
        private static readonly PdfFont[] standardFonts = new PdfFont[14];

        /// <summary>
        /// Builds the font from StandardFontMetrics.All[index] on the first request and returns the
        /// same instance afterwards. The order of that table must therefore match the slot indexes
        /// the properties below pass. An index outside 0 to 13 throws IndexOutOfRangeException,
        /// because the cache has 14 slots.
        /// </summary>
        private static PdfFont Standard(int index)
        {
            if (standardFonts[index] == null)
            {
                standardFonts[index] = new Type1Font(StandardFontMetrics.All[index]);
            }
            return standardFonts[index];
        }

        /// <summary>
        /// Each property passes a fixed slot: 0 to 3 are Helvetica, 4 to 7 Times, 8 to 11 Courier,
        /// 12 Symbol and 13 ZapfDingbats, so every caller of one property gets the same shared
        /// object.
        /// </summary>
        public static PdfFont Helvetica { get { return Standard(0); } }
        public static PdfFont HelveticaBold { get { return Standard(1); } }
        public static PdfFont HelveticaOblique { get { return Standard(2); } }
        public static PdfFont HelveticaBoldOblique { get { return Standard(3); } }
        public static PdfFont TimesRoman { get { return Standard(4); } }
        public static PdfFont TimesBold { get { return Standard(5); } }
        public static PdfFont TimesItalic { get { return Standard(6); } }
        public static PdfFont TimesBoldItalic { get { return Standard(7); } }
        public static PdfFont Courier { get { return Standard(8); } }
        public static PdfFont CourierBold { get { return Standard(9); } }
        public static PdfFont CourierOblique { get { return Standard(10); } }
        public static PdfFont CourierBoldOblique { get { return Standard(11); } }
        public static PdfFont Symbol { get { return Standard(12); } }
        public static PdfFont ZapfDingbats { get { return Standard(13); } }
    }
}
