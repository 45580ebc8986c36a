using System.IO;
using Core.BelleTor.IO;
using Core.BelleTor.Text.OpenTypeFontTables;
using Fonts;
using Graphics.BelleTor;
using ImageCodecs;
using TextLayout;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// A TrueType or OpenType font read from a file, a stream or bytes (also one font of a
    /// collection, at its offset). Text is encoded as glyph indices (Identity-H) and the font is
    /// embedded, as a subset of the glyphs the document uses unless Subset is turned off, in
    /// the form its outlines call for (TrueType or CFF).
    /// </summary>
    internal partial class TrueTypeFont : PdfFont, IFontResource
    {
        private readonly WebFontEncoder encoder;
        private readonly OpenTypeFont openTypeFont;
        private readonly bool kerning;
        private readonly FontEmbedOptions lineBreaker = FontEmbedOptions.Universal;
        private FontSubset fontSubset;

        internal TrueTypeFont(string filePath)
            : this(filePath, false)
        {
        }

        internal TrueTypeFont(string filePath, bool kerning)
            : this(ReadFile(filePath), 0, kerning)
        {
        }

        internal TrueTypeFont(byte[] bytes)
            : this(new MemoryStream(bytes), 0, false)
        {
        }

        internal TrueTypeFont(Stream stream, int fontOffset)
            : this(stream, fontOffset, false)
        {
        }

        internal TrueTypeFont(Stream stream, FontEmbedOptions lineBreaker, bool kerning)
            : this(stream, 0, kerning)
        {
            this.lineBreaker = lineBreaker;
        }

        private TrueTypeFont(Stream stream, int fontOffset, bool kerning)
            : base(new WebFontEncoder())
        {
            encoder = (WebFontEncoder)Encoder;
            this.kerning = kerning;
            openTypeFont = OpenTypeFont.ParseFontFromStream(stream, null, null, fontOffset);
            encoder.OutLineData = openTypeFont;
        }

        /// <summary>
        /// A file that is not found as given is looked for in the font resource folder (as
        /// FontRegistry names its folder fonts by file name).
        /// </summary>
        private static Stream ReadFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                filePath = Path.Combine(PageSettings.PathToFontsResourceDirectory, Path.GetFileName(filePath));
            }
            if (!File.Exists(filePath))
            {
                throw new WebFontException("True type font file could not be found.");
            }
            return new MemoryStream(File.ReadAllBytes(filePath));
        }

        /// <summary>
        /// Whether text set in this font is laid out with its glyphs shaped (ligatures, joining
        /// forms) when a list item takes the font.
        /// </summary>
        internal bool UseCharacterShaping { get; set; }

        public override FontEmbedOptions LineBreaker
        {
            get { return lineBreaker; }
        }

        internal OpenTypeFont OutLineData
        {
            get { return openTypeFont; }
        }

        internal OutlineKind OutLineType
        {
            get { return openTypeFont.OutLineType; }
        }

        public bool Embed
        {
            get { return openTypeFont.Embed; }
            set { openTypeFont.Embed = value; }
        }

        public bool Subset
        {
            get { return openTypeFont.Subset; }
            set { openTypeFont.Subset = value; }
        }

        public override string Name
        {
            get { return openTypeFont.NameTable.Name; }
        }

        internal override string BaseFontName
        {
            get { return openTypeFont.NameTable.Name; }
        }

        public override short Ascender
        {
            get { return openTypeFont.Ascender; }
        }

        public override short Descender
        {
            get { return openTypeFont.Descender; }
        }

        public override short LineGap
        {
            get { return openTypeFont.LineGap; }
        }

        internal override short BoundingBoxTop
        {
            get { return openTypeFont.HeadTable.BoundingBoxTop; }
        }

        internal override short BoundingBoxBottom
        {
            get { return openTypeFont.HeadTable.BoundingBoxBottom; }
        }

        internal override short StrikeOutSize
        {
            get { return openTypeFont.StrikeOutSize; }
        }

        internal override short StrikeOutPosition
        {
            get { return openTypeFont.StrikeOutPosition; }
        }

        internal override short UnderlinePosition
        {
            get { return openTypeFont.UnderlinePosition; }
        }

        internal override short UnderlineThickness
        {
            get { return openTypeFont.UnderlineThickness; }
        }

        internal override short SuperscriptCharYPosition
        {
            get { return openTypeFont.SuperscriptCharYPosition; }
        }

        internal override short SubscriptCharYPosition
        {
            get { return openTypeFont.SubscriptCharYPosition; }
        }

        internal override bool OpentypeBasedFont
        {
            get { return true; }
        }

        /// <summary>
        /// Font dictionary, ToUnicode map, CID font and descriptor; with the font embedded also
        /// the font program, the CID set and their lengths.
        /// </summary>
        public override int RequiredPdfObjects
        {
            get { return openTypeFont.Embed ? 9 : 5; }
        }

        internal override FontResourceKind? FontType
        {
            get { return FontResourceKind.OpenType; }
        }

        internal override OutlineKind? GetOutlineType()
        {
            return openTypeFont.OutLineType;
        }

        public override short GetGlyphWidth(char glyph)
        {
            return openTypeFont.HmtxTable.GlyphWidths[openTypeFont.CmapTable.GetGlyphIndex(glyph)];
        }

        public override bool HasKerning()
        {
            return kerning && openTypeFont.KernTable != null && openTypeFont.KernTable.KernSubTable != null && openTypeFont.KernTable.KernSubTable.Length != 0;
        }

        public override float GetKernValue(char left, char right)
        {
            return openTypeFont.GetKerningAdjustment(left, right);
        }

        public FontSubset GetFontSubsetter()
        {
            // One subset for the font's life: the glyphs its text marks while pages are written
            // are the ones embedded when the font itself is written.
            if (fontSubset == null)
            {
                fontSubset = new FontSubset(openTypeFont.MaxpTable.NumberOfGlyphs);
            }
            return fontSubset;
        }

        /// <summary>
        /// Adds the glyphs that another copy of this font used to the glyphs this one embeds.
        /// </summary>
        internal void MergeUsedGlyphs(bool[] glyphsUsed, PdfWriter writer)
        {
            bool[] own = writer.SetFontSubsetter(this).GlyphsUsed;
            for (int i = 0; i < glyphsUsed.Length && i < own.Length; i++)
            {
                own[i] |= glyphsUsed[i];
            }
        }

        public override void Draw(PdfWriter writer)
        {
            openTypeFont.WriteFontSubset(writer, this);
        }
    }
}
