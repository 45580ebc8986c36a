namespace ImageCodecs
{
    using System;
    using System.Collections.Generic;
    using Graphics.BelleTor;
    using Core.BelleTor.IO;
    using Core.BelleTor.Text.OpenTypeFontTables;
    using PdfObject2 = PdfMerging.PdfObject2;

    /// <summary>
    /// Represents a font that belongs to merged documents.
    /// </summary>
    internal class FontBase : PdfObjectBase
    {
        string baseFontName;
        string fontName;
        /// <summary>
        /// Holds whatever hash is assigned through FontNameHash. This class never computes it.
        /// </summary>
        int fontNameHash;
        FontDescriptor fontDescriptor;
        ToUnicodeCMap toUnicode;
        Type2CidFont descendantFont;
        SortedDictionary<int, int> glyphWidths;
        bool fontParsed;
        PdfObject2 pdfObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontBase">FontBase</see> class.
        /// </summary>
        internal FontBase():base()
        {
        }

        /// <summary>
        /// Gets or sets <see cref="ImageCodecs.FontDescriptor">FontDescriptor</see> related to this font.
        /// </summary>
        internal virtual FontDescriptor FontDescriptor
        {
            get
            {
                // The base class exposes no descriptor. Subclasses override this property. The
                // private fontDescriptor field is only read by GetOutlineType.
                return null;
            }

            set
            {
                
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="PdfObject2">PdfObject2</see> for this instance.
        /// </summary>
        internal PdfObject2 PDFObject
        {
            get
            {
                return this.pdfObject;
            }

            set
            {
                this.pdfObject = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the font is parsed.
        /// </summary>
        internal override bool FontParsed
        {
            get
            {
                return this.fontParsed;
            }

            set
            {
                this.fontParsed = value;
            }
        }

        /// <summary>
        /// Gets the outline type of the font.
        /// </summary>
        /// <returns>The outline type.</returns>
        internal override OutlineKind? GetOutlineType()
        {
            if (this.descendantFont != null)
                return this.descendantFont.OutLineType;

            // The private descriptor field is never assigned by this class, so without a
            // descendant font no outline type is known.
            if (this.fontDescriptor == null)
                return null;

            return this.fontDescriptor.OutLineType;
        }

        /// <summary>
        /// Represents the embedding font name to be write out into the document.
        /// </summary>
        /// <returns>The embedding font name.</returns>
        internal override string GetFontName()
        {
            return this.fontName;
        }

        /// <summary>
        /// Gets or sets the glyph widths.
        /// </summary>
        internal SortedDictionary<int, int> GlyfWidths
        {
            get
            {
                return this.glyphWidths;
            }

            set
            {
                this.glyphWidths = value;
            }
        }

        /// <summary>
        /// Adds the glyf widths.
        /// </summary>
        /// <param name="glyfWidths">The glyf widths.</param>
        /// <param name="index">The index.</param>
        /// <param name="width">The width.</param>
        internal virtual void AddGlyphWidths(SortedDictionary<int, int> glyfWidths, int index, int width)
        {
        }

        /// <summary>
        /// Gets a value describing the type of font.
        /// </summary>
        internal override FontResourceKind? FontType
        {
            get
            {
                return FontResourceKind.TrueType;
            }
        }

        /// <summary>
        /// Gets the to unicode content.
        /// </summary>
        internal virtual ToUnicodeCMap ToUnicodeContent
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the decendant font.
        /// </summary>
        internal virtual Type2CidFont DecendantFont
        {
            get
            {
                return this.descendantFont;
            }
        }

        /// <summary>
        /// Gets or sets the font name hash code.
        /// </summary>
        internal override int FontNameHash
        {
            get
            {
                return this.fontNameHash;
            }

            set
            {
                this.fontNameHash = value;
            }
        }

        /// <summary>
        /// Gets the IsSubsettedFont flag.
        /// </summary>
        internal virtual bool IsSubsettedFont
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the type of the resource.
        /// </summary>
        public override ResourceKind ResourceType
        {
            get
            {
                return ResourceKind.Font;
            }
        }

        /// <summary>
        /// Emit PDF syntax of this font to the underlying document.
        /// </summary>
        /// <param name="writer">The writer used to emit PDF syntax.</param>
        public virtual void WriteFontDictionary(PdfWriter writer)
        {
            // Writes the stored source object, which is assumed to be set. The FontCollection
            // constructor sets it for every font it creates.
            this.PDFObject.WriteTo(writer);
        }
        /// <summary>
        /// Draws the PDF syntax for this object.
        /// </summary>
        /// <param name="writer">Object used to stream the PDF syntax for this object.</param>
        public override void Draw(PdfWriter writer)
        {
            // Nothing is emitted unless the font is marked as parsed, so an unparsed font writes
            // no object here.
            if (this.fontParsed)
            {
                writer.WriteBeginObject();
                writer.WriteDictionaryOpen();

                writer.WriteName(PdfObjectBase.TypeKey);
                writer.WriteName(PdfObjectBase.Font);
                writer.WriteName(PdfObjectBase.SubtypeKey);
                writer.WriteName(PdfFont.Type0Name);

                // Optional entries are written only when they are present. Each is written as a
                // name followed by its value.
                if (this.baseFontName != null)
                {
                    writer.WriteName(PdfFont.BaseFontKey);
                    writer.WriteName(this.baseFontName);
                }

                // The encoding is always the Identity-H name, which matches the single descendant
                // font written below.
                writer.WriteName(PdfFont.EncodingKey);
                writer.WriteName(Fonts.OpenTypeFont.IdentityHEncodingName);
                if (this.toUnicode != null)
                {
                    writer.WriteName(Fonts.OpenTypeFont.UnicodeEncodingName);
                    writer.WriteReference(this.toUnicode);
                }
                
                if (this.descendantFont != null)
                {
                    writer.WriteName(PdfFont.DescendantFontsName);

                    writer.WriteArrayOpen();
                    writer.WriteReference(this.descendantFont);
                    writer.WriteArrayClose();
                }
                
                writer.WriteDictionaryClose();
                writer.WriteEndObject();
            }
        }
        
        /// <summary>
        /// This function determines if the string passed in is all uppercase.
        /// </summary>
        /// <param name="checkEntry">string to check</param>
        /// <returns>true if string is all uppercase, false otherwise.</returns>
        internal bool IsAllUpper(string checkEntry)
        {
            // An empty string returns true. Characters without case, such as digits, make the
            // result false.
            for (int i = 0; i < checkEntry.Length; i += 1)
            {
                if (!char.IsUpper(checkEntry[i]))
                    return false;
            }

            return true;
        }
    }
}
