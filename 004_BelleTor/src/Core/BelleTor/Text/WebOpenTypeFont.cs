using System;
using System.IO;
using App.Imaging.Fax;
using Core.BelleTor.IO;
using Core.BelleTor.Text.OpenTypeFontTables;
using Fonts;
using Graphics.BelleTor;
using OpenTypeLayout;
using TextLayout;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// A PDF font backed by a WOFF or WOFF2 file. All metrics, names and glyph data come from the
    /// parsed openTypeFont, so every member except Dispose needs a constructor to have finished
    /// LoadFont.
    /// </summary>
    class WebOpenTypeFont : PdfFont, IDisposable, IFontResource
    {
        WebFontEncoder encoder;
        OpenTypeFont openTypeFont;
        Stream fontStream;
        bool disposed;
        FontEmbedOptions lineBreaker = FontEmbedOptions.Universal;
        FontSubset fontSubset;

        const uint WoffSignature = 0x774F_4646u;
        internal const uint Woff2Signature = 0x774F_4632u;
        const uint CollectionSignature = 0x7474_6366u;

        /// <summary>
        /// Creates a new <see cref="WebOpenTypeFont"/> object.
        /// </summary>
        /// <param name="filePath">The path and filename of the OpenType Web Font (.woff)</param>
        public WebOpenTypeFont(string filePath) : 
            base(new WebFontEncoder())
        {
            // The base constructor receives the encoder. This keeps a typed reference so LoadFont
            // can give it the parsed font and Dispose can release it.
            encoder = (WebFontEncoder)Encoder;

            // A path that does not exist is tried again under
            // PageSettings.PathToFontsResourceDirectory using only its file name: dir/x.woff is
            // looked up as x.woff in that directory.
            if (File.Exists(filePath))
                fontStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            else
            {
                string pathToFontsResourceDirectory = Path.Combine(PageSettings.PathToFontsResourceDirectory, Path.GetFileName(filePath));
                if (File.Exists(pathToFontsResourceDirectory))
                    fontStream = new FileStream(pathToFontsResourceDirectory, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
                
            // Only a file missing from both places reaches this. An existing file that cannot be
            // opened fails in the FileStream constructor instead.
            if(fontStream == null)
                throw new WebFontException("Web open font file could not be found.");
                
                FontStreamReader reader = new FontStreamReader(fontStream);
            // Glyph decoding is always requested here, so WOFF2 glyf data is rebuilt during
            // construction.
            LoadFont(reader, true);
            fontStream.Close();
            // This runs after the stream is closed, so it can only use data already parsed into
            // openTypeFont.
            openTypeFont.GetCustomFontData();
        }

        /// <summary>
        /// Reads the font from a caller-supplied stream. When the signature is recognised, LoadFont
        /// closes that stream, so the caller cannot reuse it afterwards.
        /// </summary>
        public WebOpenTypeFont(System.IO.Stream stream) :
            base(new WebFontEncoder())
        {
            encoder = (WebFontEncoder)Encoder;

            FontStreamReader reader = new FontStreamReader(stream);
            LoadFont(reader, true);
            openTypeFont.GetCustomFontData();
        }

        /// <summary>
        /// Releases the managed and unmanaged resources used by this <c>WebOpenTypeFont</c>.
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed because the encoder has already been released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes the <c>WebOpenTypeFont</c>.
        /// </summary>
        ~WebOpenTypeFont()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the managed and unmanaged resources used by this <c>WebOpenTypeFont</c>.
        /// </summary>
        /// <param name="disposing">If <c>true</c>, dispose managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated calls do nothing. Only the encoder is released;
            // openTypeFont stays referenced.
            if (!disposed)
            {
                if (encoder != null)
                {
                    encoder.Dispose();
                    encoder = null;
                }
                disposed = true;
            }
        }

        /// <summary>
        /// This method is for internal use only.
        /// </summary>
        public override void Draw(PdfWriter writer)
        {
            openTypeFont.WriteFontSubset(writer, this);
        }

        /// <summary>
        /// This method is for internal use only.
        /// </summary>
        public FontSubset GetFontSubsetter()
        {
            // One subset for the font's life: the glyphs its text marks while pages are written
            // are the ones embedded when the font itself is written.
            if (fontSubset == null)
            {
                // Sized from the glyph count in the maxp table, so glyph indices 0 to
                // NumberOfGlyphs - 1 can be marked.
                fontSubset = new FontSubset(openTypeFont.MaxpTable.NumberOfGlyphs);
            }
            return fontSubset;
        }

        /// <summary>
        /// This is for internal use only.
        /// </summary>
        public override short GetGlyphWidth(char character)
        {
            // A two-step lookup: the character maps to a glyph index through the cmap, and that
            // index selects the width in hmtx.
            return openTypeFont.HmtxTable.GlyphWidths[openTypeFont.CmapTable.GetGlyphIndex(character)];
        }

        internal short GetGlyphWidth(GlyphInfo glyph)
        {
            // glyph.CodePoint is used directly as an hmtx index with no cmap lookup, so callers
            // must pass a value that is already a glyph index.
            return openTypeFont.HmtxTable.GlyphWidths[glyph.CodePoint];
        }

        public override float GetKernValue(char left, char right)
        {
            return openTypeFont.GetKerningAdjustment(left, right);
        }

        /// <summary>
        /// This method is for internal use only.
        /// </summary>
        public override bool HasKerning()
        {
            // Returns false when the kern table is absent, has no subtable array, or its subtable
            // array is empty.
            if (openTypeFont.KernTable != null && openTypeFont.KernTable.KernSubTable != null && openTypeFont.KernTable.KernSubTable.Length != 0)
                return true;

            return false;
        }

        /// <summary>
        /// <para>Gets the maximum distance in font units that any of the font's
        /// glyphs' portion above the baseline. This is only available if the font 
        /// contains tables from OpenType specification.</para>
        /// </summary>
        /// <value>An <c>Int16</c> in font units.</value>
        public override short Ascender
        {
            get {
                return openTypeFont.Ascender;
            }
        }

        /// <summary>
        /// <para>Gets the maximum distance in font units that any of the font's
        /// glyphs' portion below the baseline. This is only available if the font 
        /// contains tables from OpenType specification.</para>
        /// </summary>
        /// <value>An <c>Int16</c> in font units.</value>
        public override short Descender
        {
            get {
                return openTypeFont.Descender;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the font will be embedded.
        /// </summary>
        public bool Embed
        {
            get {
                return openTypeFont.Embed;
            }
            set {
                openTypeFont.Embed = value;
            }
        }

        /// <summary>
        /// This method is for internal use only.
        /// </summary>
        public override FontEmbedOptions LineBreaker
        {
            get {

                // Always FontEmbedOptions.Universal, because the field is set only by its
                // initializer.
                return lineBreaker;
            }
        }

        /// <summary>
        /// <para>Gets the recommended distance in font units between the bottom of the 
        /// <see cref="Descender"/> and the top of the next line's <see cref="Ascender"/>. This is only available if the font 
        /// contains tables from OpenType specification.</para>
        /// </summary>
        /// <value>An <c>Int16</c> in font units.</value>
        public override short LineGap
        {
            get {
                return openTypeFont.LineGap;
            }
        }

        /// <summary>
        /// Same source as Name: both read the name table.
        /// </summary>
        internal override string BaseFontName
        {
            get { return openTypeFont.NameTable.Name; }
        }

        /// <summary>
        /// <para>Gets the name of the font. This is only available if the font 
        /// contains tables from OpenType specification.</para>
        /// </summary>
        public override string Name
        {
            get {
                return openTypeFont.NameTable.Name;
            }
        }

        /// <summary>
        /// This is for internal use only.
        /// </summary>
        public OutlineKind OutLineType
        {
            get {
                return openTypeFont.OutLineType;
            }
        }

        /// <summary>
        /// This is for internal use only.
        /// </summary>
        public override int RequiredPdfObjects
        {
            get {
                // Embedding the font adds four PDF objects to the five needed without it.
                if (!openTypeFont.Embed)
                    return 5;

                return 9;
            }
        }

        /// <summary>
        /// This is for internal use only.
        /// </summary>
        public override ResourceKind ResourceType
        {
            get {
                return base.ResourceType;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the font will be subset.  Subsetting
        /// is omitting glyphs that are not used in a document; yielding a smaller
        /// file size.
        /// </summary>
        public bool Subset
        {
            get {
                return openTypeFont.Subset;
            }
            set {
                openTypeFont.Subset = value;
            }
        }

        internal override short BoundingBoxTop
        {
            get {
                return openTypeFont.HeadTable.BoundingBoxTop;
            }
        }

        internal override short BoundingBoxBottom
        {
            get {
                return openTypeFont.HeadTable.BoundingBoxBottom;
            }
        }

        internal override short StrikeOutSize
        {
            get {
                return openTypeFont.StrikeOutSize;
            }
        }

        internal override short StrikeOutPosition
        {
            get {
                return openTypeFont.StrikeOutPosition;
            }
        }

        internal override short UnderlinePosition
        {
            get {
                return openTypeFont.UnderlinePosition;
            }
        }

        internal override short UnderlineThickness
        {
            get {
                return openTypeFont.UnderlineThickness;
            }
        }

        internal override bool OpentypeBasedFont
        {
            get {
                return true;
            }
        }

        void LoadFont(FontStreamReader reader, bool decodeGlyphs)
        {
            // The format is chosen from the first four bytes alone; the file extension is never
            // consulted.
            uint signature = reader.ReadUInt32(0);
            if (signature == WoffSignature)
            {
                // Both recognised formats attach the parsed font to the encoder and then close the
                // stream. An unrecognised signature throws and leaves the stream open.
                openTypeFont = OpenTypeFont.ParseFontFromReader(reader);
                encoder.OutLineData = openTypeFont;
                reader.Stream.Close();
            }
            else if(signature == Woff2Signature)
            {
                // decodeGlyphs is passed on only for WOFF2.
                openTypeFont = OpenTypeFont.ParseWoff2Font(reader, decodeGlyphs);
                encoder.OutLineData = openTypeFont;
                reader.Stream.Close();
            }
            else
                throw new WebFontException("The Web open font file cannot be parsed because it is likely corrupt or invalid..");
        }
    }
}
