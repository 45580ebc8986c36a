/*
 * Writes a TrueType-outline font into a PDF as a Type0 composite font with a CIDFontType2
 * descendant, and can also reassemble its parsed tables into standalone font bytes.
 * WriteFontSubset sets the output order: the Type0 dictionary, a Unicode CMap built from the
 * writer's font subset, the CID font dictionary with its widths array, and the font descriptor.
 * When embedding, it then writes the font program stream and a glyph-usage stream. The glyf and
 * loca tables are held in fields that callers set through the properties, and the writing paths
 * read them without null checks. One subset name prefix, made by CreateRandomSubsetName at
 * construction, is shared by every name written for this font.
 */
using System.Collections.Generic;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Core.BelleTor.Text.OpenTypeFontTables;
using TextShaping;
using Fonts;

namespace Fonts {
	internal class TrueTypeCidFont : OpenTypeFont {
	
		private ControlValueTable cvtTable;
		private FontProgramTable fpgmTable;
		private PrepTable prepTable;
		private GlyfTable glyfTable;
		private LocaTable locaTable;
		/// <summary>
		/// Created once per instance, so the BaseFont and FontName entries of all three
		/// dictionaries carry the same prefix whenever the font is embedded and subset.
		/// </summary>
		private byte[] randomName;
	
		internal TrueTypeCidFont()
		{
			this.randomName = this.CreateRandomSubsetName();
		}
		
		internal override void WriteFontSubset(PdfWriter writer, IFontResource fontResource)
		{
			this.WriteType0Font(writer, this.randomName);
			CMapWriter cmap;
			// The embedded tables below read glyph usage through writer.FontSubsetter rather than
			// through this local subset.
			FontSubset subset = writer.SetFontSubsetter(fontResource);
			// When the subset carries custom Unicode mappings, the whole subset goes to
			// FullUnicodeCMapWriter; otherwise the plain writer gets only the used-glyph flags,
			// and either writer then receives the cmap table's glyph-to-Unicode list.
			if (subset.CustomUnicodeMappings.Count > 0) {
				cmap = new FullUnicodeCMapWriter(subset, this.CmapTable.FullUnicodeSupport);
			} else {
				cmap = new CMapWriter(subset.GlyphsUsed, this.CmapTable.FullUnicodeSupport);
			}
			cmap.WriteUnicodeMappings(this.CmapTable.GlyphIndexToUnicodes);
			cmap.Write(writer);
			this.WriteCidFont(writer, this.randomName);
			this.WriteFontDescriptor(writer, this.randomName);
			// Without embedding, only the dictionaries above are written, and the descriptor
			// leaves out its font file and CID set references.
			if (base.Embed) {
				// Tables go into numbered builder slots: head, hhea and hmtx at 0 to 2, then cvt
				// 3, fpgm 4, maxp 5, prep 6, glyf 7, loca 8, name 9 and cmap 10.
				TableBuilder builder = new TableBuilder(writer.FontSubsetter.GlyphsUsed);
				this.HeadTable.WriteTable(builder, 0);
				this.HheaTable.WriteTable(builder, 1);
				this.HmtxTable.WriteTable(builder, 2);
				// A font without a cvt table still fills slot 3: the builder is aligned to four
				// bytes and only a four-byte array is written there, with no table body.
				if (this.cvtTable != null) {
					this.cvtTable.WriteTable(builder, 3);
				} else {
					builder.PadToFourBytes();
					byte[] cvtTag = new byte[] {99, 118, 116, 32};
					builder.WriteTableData(3, cvtTag);
				}
				// A missing fpgm table gets the same four-byte placeholder in slot 4.
				if (this.fpgmTable != null) {
					this.fpgmTable.WriteTable(builder, 4);
				} else {
					builder.PadToFourBytes();
					byte[] fpgmTag = new byte[] {102, 112, 103, 109};
					builder.WriteTableData(4, fpgmTag);
				}
				this.MaxpTable.WriteTable(builder, 5);
				// Unlike cvt and fpgm, a missing prep table leaves slot 6 empty, and slot 10 is
				// likewise skipped when there is no cmap table.
				if (this.prepTable != null) {
					this.prepTable.WriteTable(builder, 6);
				}
				if (this.CmapTable != null) {
					this.CmapTable.WriteTable(builder, 10);
				}
				// MarkComposites runs before glyf and loca are written, so both writers see the
				// used-glyph flags after composites have been processed.
				if (base.Subset) {
					this.glyfTable.MarkComposites(writer.FontSubsetter.GlyphsUsed);
				}
				this.glyfTable.WriteSubsetGlyfTable(builder, base.Subset, 7);
				this.locaTable.WriteGlyphLocations(builder, base.Subset, 8);
				this.NameTable.WriteTable(builder, 9);
				// The font program becomes its own stream object, and a second stream follows;
				// that stream's Length entry is an indirect reference, resolved by the number
				// object written last with the compressed size.
				builder.WriteStreamObject(writer);
				writer.WriteBeginObject();
				writer.WriteDictionaryOpen();
				writer.WriteName(PdfObjectBase.LengthName);
				writer.WriteReference(writer.GetObjectNumber(1));
				writer.WriteName(PdfObjectBase.FilterName);
				writer.WriteName(PdfObjectBase.FlateDecodeName);
				writer.WriteDictionaryClose();
				byte[] glyphUsage = null;
				// PDF/A-2 and PDF/A-3 conformance levels combined with subsetting use
				// BuildGlyphUsageMapLegacy; any other case, including no PDF/A setting, uses
				// BuildGlyphUsageMap.
				PdfAConformance? conformance = writer.Document.PDFAStandard;
				if (conformance != null
					&& (conformance == PdfAConformance.PdfA3a
						|| conformance == PdfAConformance.PdfA3b
						|| conformance == PdfAConformance.PdfA3u
						|| conformance == PdfAConformance.PdfA2a
						|| conformance == PdfAConformance.PdfA2b
						|| conformance == PdfAConformance.PdfA2u)
					&& base.Subset) {
					glyphUsage = this.BuildGlyphUsageMapLegacy(writer);
				} else {
					glyphUsage = this.BuildGlyphUsageMap(writer);
				}
				// The compressed length is kept because the Length entry written above points
				// forward to the next object, which carries this number.
				int length = writer.WriteStreamWithCompression(glyphUsage, glyphUsage.Length);
				writer.WriteEndObject();
				writer.WriteBeginObject();
				writer.WriteNumber(length);
				writer.WriteEndObject();
			}
		}
		
		internal override OutlineKind OutLineType {
			get {
				return OutlineKind.TrueTypeOutline;
			}
		}

		/// <summary>
		/// Collects, in glyph order, the widths of used glyphs that differ from 1000. These are the
		/// same glyphs WriteCidFont leaves out under its default width of 1000. For example, used
		/// glyphs 3 (width 1000) and 5 (width 600) give {5: 600}. glyphsUsed must have at least
		/// NumberOfGlyphs entries.
		/// </summary>
		internal override SortedDictionary<int, int> GetGlyphIndexMap(bool[] glyphsUsed)
		{
			SortedDictionary<int, int> widths = new System.Collections.Generic.SortedDictionary<int, int>();
			for (ushort glyph = 0; glyph < this.MaxpTable.NumberOfGlyphs; glyph += 1) {
				if (glyphsUsed[(int)glyph] && this.HmtxTable.GlyphWidths[(int)glyph] != 1000) {
					widths.Add((int)glyph, (int)this.HmtxTable.GlyphWidths[(int)glyph]);
				}
			}
			return widths;
		}
		
		/// <summary>
		/// Writes the top-level dictionary: the font name, the Identity-H encoding, a reference
		/// under the UnicodeEncodingName key and a one-element descendant fonts array.
		/// </summary>
		private void WriteType0Font(PdfWriter writer, byte[] subsetName)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeName);
			writer.WriteName(PdfObjectBase.FontName);
			writer.WriteName(PdfObjectBase.SubtypeName);
			writer.WriteName(PdfFont.Type0Name);
			writer.WriteName(PdfFont.BaseFontKey);
			// The subset prefix is added only when the font is both embedded and subset;
			// WriteCidFont and WriteFontDescriptor repeat the same test so all three names match.
			if (base.Embed && base.Subset) {
				writer.WriteName(subsetName, this.NameTable.Name);
			} else {
				writer.WriteName(this.NameTable.Name);
			}
			writer.WriteName(PdfFont.EncodingName);
			writer.WriteName(OpenTypeFont.IdentityHEncodingName);
			writer.WriteName(OpenTypeFont.UnicodeEncodingName);
			writer.WriteReference(writer.GetObjectNumber(1));
			writer.WriteName(PdfFont.DescendantFontsName);
			writer.WriteArrayOpen();
			writer.WriteReference(writer.GetObjectNumber(3));
			writer.WriteArrayClose();
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}
		
		private void WriteCidFont(PdfWriter writer, byte[] subsetName)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeName);
			writer.WriteName(PdfObjectBase.FontName);
			writer.WriteName(PdfObjectBase.SubtypeName);
			writer.WriteName(PdfFont.CidFontType2Name);
			writer.WriteName(PdfFont.BaseFontKey);
			if (base.Embed && base.Subset) {
				writer.WriteName(subsetName, this.NameTable.Name);
			} else {
				writer.WriteName(this.NameTable.Name);
			}
			// The CID system info is fixed: Identity ordering, Adobe registry and supplement 0.
			writer.WriteName(PdfFont.CidSystemInfoName);
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfFont.OrderingName);
			writer.WriteText("Identity");
			writer.WriteName(PdfFont.RegistryName);
			writer.WriteText("Adobe");
			writer.WriteName(PdfFont.SupplementName);
			writer.WriteNumber0();
			writer.WriteDictionaryClose();
			writer.WriteName(PdfFont.FontDescriptorName);
			writer.WriteReference(writer.GetObjectNumber(1));
			// With a default width of 1000, only used glyphs of another width start entries in the
			// widths array that follows.
			writer.WriteName(PdfFont.DefaultWidthName);
			writer.WriteNumber(1000);
			writer.WriteName((byte)87);
			writer.WriteArrayOpen();
			// Widths are written in runs. A used glyph whose width is not 1000 opens "gid [w
			// ...]", and each following used glyph is appended to that run whatever its width,
			// until an unused glyph ends it. For example, used glyphs 4 (500), 5 (1000) and 6
			// (700), with 7 unused, give "4 [500 1000 700]". The outer increment then steps past
			// the last glyph appended.
			int glyph = 0;
			while (glyph < this.MaxpTable.NumberOfGlyphs) {
				if (writer.FontSubsetter.GlyphsUsed[glyph] && this.HmtxTable.GlyphWidths[glyph] != 1000) {
					writer.WriteNumber(glyph);
					writer.WriteArrayOpen();
					writer.WriteNumber(this.HmtxTable.GlyphWidths[glyph]);
					while (glyph + 1 < (int)this.MaxpTable.NumberOfGlyphs && writer.FontSubsetter.GlyphsUsed[glyph + 1]) {
						writer.WriteNumber(this.HmtxTable.GlyphWidths[++glyph]);
					}
					writer.WriteArrayClose();
				}
				glyph++;
			}
			writer.WriteArrayClose();
			// The CID-to-GID map entry is written only for embedded fonts, using the name bytes in
			// IdentityMapName.
			if (base.Embed) {
				writer.WriteName(PdfFont.CidToGidMapName);
				writer.WriteName(IdentityMapName);
			}
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		/// <summary>
		/// Ascent and descent reuse the head table's bounding box top and bottom, and StemV is
		/// written as 0.
		/// </summary>
		private void WriteFontDescriptor(PdfWriter writer, byte[] subsetName)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeName);
			writer.WriteName(PdfFont.FontDescriptorName);
			writer.WriteName(PdfFont.FlagsName);
			writer.WriteNumber(32);
			writer.WriteName(PdfFont.FontNameKey);
			if (base.Embed && base.Subset) {
				writer.WriteName(subsetName, this.NameTable.Name);
			} else {
				writer.WriteName(this.NameTable.Name);
			}
			writer.WriteName(PdfFont.FontBBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber(this.HeadTable.BoundingBoxLeft);
			writer.WriteNumber(this.HeadTable.BoundingBoxBottom);
			writer.WriteNumber(this.HeadTable.BoundingBoxRight);
			writer.WriteNumber(this.HeadTable.BoundingBoxTop);
			writer.WriteArrayClose();
			writer.WriteName(PdfFont.ItalicAngleName);
			writer.WriteNumber(this.PostTable.ItalicAngle);
			writer.WriteName(PdfFont.AscentName);
			writer.WriteNumber(this.HeadTable.BoundingBoxTop);
			writer.WriteName(PdfFont.DescentName);
			writer.WriteNumber(this.HeadTable.BoundingBoxBottom);
			writer.WriteName(PdfFont.CapHeightName);
			writer.WriteNumber(this.CapHeight);
			writer.WriteName(PdfFont.StemVName);
			writer.WriteNumber0();
			// Only embedded fonts reference the font file stream and the CID set stream.
			if (base.Embed) {
				writer.WriteName(OpenTypeFont.FontFile2Name);
				writer.WriteReference(writer.GetObjectNumber(1));
				writer.WriteName(PdfFont.CidSetName);
				writer.WriteReference(writer.GetObjectNumber(3));
			}
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}
		
		/// <summary>
		/// Builds standalone font bytes from the parsed tables. Slot indices are handed out
		/// consecutively, so absent GDEF, GPOS, GSUB or prep tables take no slot. The builder is
		/// sized by RequiredTableCount.
		/// </summary>
		internal override byte[] GetCustomFontData()
		{
			int tableIndex = 0;
			TableBuilder builder = new TableBuilder(this.RequiredTableCount);
			this.CmapTable.WriteTable(builder, tableIndex++);
			if (this.GdefTable != null) {
				this.GdefTable.WriteTable(builder, tableIndex++);
			}
			// Here the glyf table is written without subsetting, and loca uses WriteLocaTable
			// rather than the subset-aware WriteGlyphLocations.
			this.glyfTable.WriteSubsetGlyfTable(builder, false, tableIndex++);
			if (this.GposTable != null) {
				this.GposTable.Write(builder, tableIndex++);
			}
			if (this.GsubTable != null) {
				this.GsubTable.Write(builder, tableIndex++);
			}
			this.HeadTable.WriteTable(builder, tableIndex++);
			this.HheaTable.WriteTable(builder, tableIndex++);
			this.HmtxTable.WriteTable(builder, tableIndex++);
			this.locaTable.WriteLocaTable(builder, tableIndex++);
			this.MaxpTable.WriteTable(builder, tableIndex++);
			this.NameTable.WriteTable(builder, tableIndex++);
			this.OS2Table.WriteTable(builder, tableIndex++);
			this.PostTable.WriteTable(builder, tableIndex++);
			if (this.prepTable != null) {
				this.prepTable.WriteTable(builder, tableIndex++);
			}
			return builder.Data;
		}

		/// <summary>
		/// Delegates to the glyf table and passes this font along with it; the bounds come back
		/// through the ref parameter, and the return value is the glyf table's result.
		/// </summary>
		internal bool TryGetGlyph(int glyph, ref Quad bounds)
		{
			return this.glyfTable.TryGetMetrics(glyph, this, ref bounds);
		}
		
		internal ControlValueTable CvtTable {
			get {
				return this.cvtTable;
			}
			set {
				this.cvtTable = value;
			}
		}
		
		internal FontProgramTable FpgmTable {
			get {
				return this.fpgmTable;
			}
			set {
				this.fpgmTable = value;
			}
		}
		
		internal PrepTable PrepTable {
			get {
				return this.prepTable;
			}
			set {
				this.prepTable = value;
			}
		}
		
		internal GlyfTable GlyfTable {
			get {
				return this.glyfTable;
			}
			set {
				this.glyfTable = value;
			}
		}
		
		internal LocaTable LocaTable {
			get {
				return this.locaTable;
			}
			set {
				this.locaTable = value;
			}
		}
		
		internal override byte[] RandomName {
			get {
				return this.randomName;
			}
		}
		
		/// <summary>
		/// Name bytes written as the CID-to-GID map value when the font is embedded.
		/// </summary>
		private static byte[] IdentityMapName = new byte[] {
			73,
			100,
			101,
			110,
			116,
			105,
			116,
			121
		};
	}
}
