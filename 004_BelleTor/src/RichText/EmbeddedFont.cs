/*
 * Exposes an embedded TrueType or OpenType font to the PDF layer. Its metrics come from the
 * wrapped font's tables, and Draw writes the font as four consecutive PDF objects. First comes the
 * font dictionary with a 256-entry widths array, then the font descriptor, then the compressed
 * font program stream, then a number object holding that stream's compressed length. The outline
 * kind chooses the subtype and font-file keys written in the first three. The base receives the
 * wrapped font's encoder, and the line breaker is stored and handed back unchanged.
 */
using System;

namespace RichText {
    internal class EmbeddedFont:Graphics.BelleTor.PdfFont{
        private Core.BelleTor.Text.TrueTypeFont font;
        private Core.BelleTor.Text.FontEmbedOptions lineBreaker;
        /// <summary>
        /// Raw name bytes handed to WriteName. Each of these six arrays is used only by Draw,
        /// DrawFontDictionary or DrawFontDescriptor in this class.
        /// </summary>
        private static byte[] length1Key=new byte[]{76,101,110,103,116,104,49};
        private static byte[] fontFile2Key=new byte[]{70,111,110,116,70,105,108,101,50};
        private static byte[] fontFile3Key=new byte[]{70,111,110,116,70,105,108,101,51};
        private static byte[] trueTypeName=new byte[]{84,114,117,101,84,121,112,101};
        private static byte[] openTypeName=new byte[]{79,112,101,110,84,121,112,101};
        private static byte[] winAnsiEncodingName=new byte[]{87,105,110,65,110,115,105,69,110,99,111,100,105,110,103};
        internal EmbeddedFont(Core.BelleTor.Text.TrueTypeFont font,Core.BelleTor.Text.FontEmbedOptions lineBreaker):base(font.Encoder){
            this.font=font;
            this.lineBreaker=lineBreaker;
        }
        override public short Descender{
            get {
                return font.Descender;
            }
        }
        override public short Ascender{
            get {
                return font.Ascender;
            }
        }
        /// <summary>
        /// The strike-out and underline metrics are all reported as 0 rather than read from the
        /// font.
        /// </summary>
        internal override short StrikeOutSize {
            get{
                return 0;
            }
        }
        internal override short StrikeOutPosition {
            get{
                return 0;
            }
        }
        internal override short UnderlinePosition {
            get{
                return 0;
            }
        }
        internal override short UnderlineThickness {
            get{
                return 0;
            }
        }
        override public Core.BelleTor.Text.FontEmbedOptions LineBreaker{
            get {
                return lineBreaker;
            }
        }
        /// <summary>
        /// Read from the font's name table. BaseFontName returns this, and the font dictionary and
        /// descriptor write the same name-table value.
        /// </summary>
        override public string Name{
            get {
                return font.OutLineData.NameTable.Name;
            }
        }
        /// <summary>
        /// Maps the character through the cmap table to a glyph index, then reads that glyph's
        /// advance from the hmtx widths. No fallback applies here, unlike the widths array built in
        /// DrawFontDictionary.
        /// </summary>
        override public short GetGlyphWidth(char glyph)
        {
            return font.OutLineData.HmtxTable.GlyphWidths[(int)font.OutLineData.CmapTable.GetGlyphIndex(glyph)];
        }
        /// <summary>
        /// Matches the four objects Draw writes: font dictionary, descriptor, font program stream
        /// and its length.
        /// </summary>
        override public int RequiredPdfObjects{
            get {
                return 4;
            }
        }
        internal override string BaseFontName {
            get{
                return Name;
            }
        }
        internal override short BoundingBoxTop {
            get{
                return font.BoundingBoxTop;
            }
        }
        internal override short BoundingBoxBottom {
            get{
                return font.BoundingBoxBottom;
            }
        }
        override public void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            // The four objects are written back to back, and each of the first three writes a
            // reference from GetObjectNumber(1), so reorder them only together.
            DrawFontDictionary(writer);
            DrawFontDescriptor(writer);
            // The font program stream's Length entry is a reference to the number object written
            // after the stream, because the compressed size is only known once
            // WriteStreamWithCompression returns.
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthKey);
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterKey);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FlateDecodeName);
            // length1Key carries the uncompressed size of the font program in bytes.
            writer.WriteName(length1Key);
            writer.WriteInteger(font.OutLineData.FontContents.Length);
            // Only PostScript-outline fonts get a subtype entry on the stream, using openTypeName;
            // TrueType outlines leave it out.
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
            {
                writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
                writer.WriteName(openTypeName);
            }
            writer.WriteDictionaryClose();
            int streamLength=writer.WriteStreamWithCompression(font.OutLineData.FontContents,font.OutLineData.FontContents.Length);
            writer.WriteEndObject();
            // This trailing object holds only the compressed stream length, the target of the
            // Length reference above.
            writer.WriteBeginObject();
            writer.WriteNumber(streamLength);
            writer.WriteEndObject();
        }
        private void DrawFontDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.FontTypeName);
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.SubtypeKey);
            // TrueType outlines take trueTypeName as subtype, and PostScript outlines take
            // Type1Name.
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.TrueTypeOutLine)
                writer.WriteName(trueTypeName);
            else if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
                writer.WriteName(Graphics.BelleTor.PdfFont.Type1Name);
            writer.WriteName(Graphics.BelleTor.PdfFont.BaseFontKey);
            writer.WriteName(font.OutLineData.NameTable.Name);
            // FirstChar 0 and LastChar 255 bound the 256 widths written below, so the three must
            // agree.
            writer.WriteName(Graphics.BelleTor.PdfFont.FirstCharKey);
            writer.WriteNumber0();
            writer.WriteName(Graphics.BelleTor.PdfFont.LastCharKey);
            writer.WriteNumber(255);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontDescriptorName);
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(Graphics.BelleTor.PdfFont.EncodingKey);
            writer.WriteName(winAnsiEncodingName);
            writer.WriteName(Graphics.BelleTor.PdfFont.WidthsKey);
            writer.WriteArrayOpen();
            // For each code, scans the glyph-to-Unicode table for the first glyph whose value
            // equals the code and takes that glyph's hmtx width, so the work is 256 times the
            // glyph count. Example: if glyph 36 is the first entry equal to 65, code 65 gets
            // GlyphWidths[36].
            short[] widths=new short[256];
            for(int code=0;code < 256;code++)
            {
                for(int glyph=0;glyph < font.OutLineData.CmapTable.GlyphIndexToUnicodes.Length;glyph++)
                    if(font.OutLineData.CmapTable.GlyphIndexToUnicodes[glyph]==code)
                {
                    widths[code]=font.OutLineData.HmtxTable.GlyphWidths[glyph];
                    break;
                }
                // A code with no matching glyph, or whose glyph has width 0, takes the width found
                // for code 0. Code 0 itself keeps 0 when nothing maps to it.
                if(code > 0 && widths[code]==0)
                    widths[code]=widths[0];
                writer.WriteNumber(widths[code]);
            }
            writer.WriteArrayClose();
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the descriptor with a fixed flags value and a StemV of 0.
        /// </summary>
        private void DrawFontDescriptor(Core.BelleTor.IO.PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeKey);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontDescriptorName);
            writer.WriteName(Graphics.BelleTor.PdfFont.FlagsKey);
            writer.WriteNumber(32);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontNameKey);
            writer.WriteName(font.OutLineData.NameTable.Name);
            writer.WriteName(Graphics.BelleTor.PdfFont.FontBBoxKey);
            writer.WriteArrayOpen();
            // The bounding box comes from the head table in left, bottom, right, top order.
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxLeft);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxBottom);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxRight);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxTop);
            writer.WriteArrayClose();
            writer.WriteName(Graphics.BelleTor.PdfFont.ItalicAngleKey);
            writer.WriteNumber(font.OutLineData.PostTable.ItalicAngle);
            // Ascent and Descent reuse the head table's box top and bottom, not the Ascender and
            // Descender properties above.
            writer.WriteName(Graphics.BelleTor.PdfFont.AscentKey);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxTop);
            writer.WriteName(Graphics.BelleTor.PdfFont.DescentKey);
            writer.WriteNumber(font.OutLineData.HeadTable.BoundingBoxBottom);
            writer.WriteName(Graphics.BelleTor.PdfFont.CapHeightKey);
            writer.WriteNumber(font.OutLineData.CapHeight);
            writer.WriteName(Graphics.BelleTor.PdfFont.StemVKey);
            writer.WriteNumber0();
            // The font-file key follows the outline kind, fontFile2Key for TrueType and
            // fontFile3Key for PostScript, and its value is a reference from GetObjectNumber(1).
            if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.TrueTypeOutLine)
                writer.WriteName(fontFile2Key);
            else if(font.OutLineType==Core.BelleTor.Text.OpenTypeFontTables.OutlineKind.PostScriptOutLine)
                writer.WriteName(fontFile3Key);
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
    }
}
