/*
 * Writes a CFF-outline OpenType font into a PDF as a composite font: a Type0 font object, its
 * Unicode CMap, a CIDFontType0 descendant and a font descriptor. When the font is embedded, it
 * then writes the font program stream, a compressed glyph-usage stream and that stream's length
 * object. One random subset name is made per instance. It is put before the font name in all three
 * name entries when the font is both embedded and subset. Widths, bounding box, italic angle and
 * cap height come from the parsed tables inherited from OpenTypeFont, and the glyph set comes from
 * the writer's font subset.
 */
using System;

using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Graphics.BelleTor;
using Core.BelleTor.Text.OpenTypeFontTables;

namespace Fonts
{
	internal class OpenTypeCffFontWriter : OpenTypeFont
	{
		private CffFontProgram cffProgram;
		private byte[] randomName;

		// The font descriptor key of a CFF font program: "FontFile3".
		private static readonly byte[] akry = new byte[] { 70, 111, 110, 116, 70, 105, 108, 101, 51 };

		internal OpenTypeCffFontWriter() : base()
		{
			randomName = CreateRandomSubsetName();
		}

		/// <summary>
		/// Object references below come from writer.GetObjectNumber with fixed arguments, so they
		/// depend on the order in which these objects are written; reordering the calls here would
		/// break them.
		/// </summary>
		internal override void WriteFontSubset(PdfWriter writer, IFontResource font)
		{
			WriteType0Font( writer, randomName);
			CMapWriter cmap;
			// The CMap is built from the subset returned here, while the widths and font file
			// below read writer.FontSubsetter.
			FontSubset fontSubset = writer.SetFontSubsetter(font);
			// Custom multi-character mappings need the full Unicode writer; otherwise the base
			// writer covers the one-to-one mappings.
			if (fontSubset.CustomUnicodeMappings.Count > 0)
			{
				cmap = new FullUnicodeCMapWriter(fontSubset, CmapTable.FullUnicodeSupport);
			}
			else
			{
				cmap = new CMapWriter(fontSubset.GlyphsUsed, CmapTable.FullUnicodeSupport);
			}
			cmap.WriteUnicodeMappings(CmapTable.GlyphIndexToUnicodes);
			cmap.Write(writer);
			WriteCidFont( writer, randomName);
			WriteFontDescriptor( writer, randomName);
			if (Embed)
			{
				FontFileStream fontFile;
				if (Subset)
				{
					// Both branches build the stream from the same used-glyph table; Subset only
					// matters in the WriteProgram call.
					fontFile = new FontFileStream(writer.FontSubsetter.GlyphsUsed);
				}
				else
				{
					fontFile = new FontFileStream(writer.FontSubsetter.GlyphsUsed);
				}
				// Cff must have been assigned before an embedded font reaches this call.
				cffProgram.WriteProgram(fontFile, Subset);
				fontFile.WriteFontFileStream(writer);
				// Length is an indirect reference because the compressed size is known only after
				// WriteStreamWithCompression; that size is then written as its own object right
				// after the stream.
				writer.WriteBeginObject();
				writer.WriteDictionaryOpen();
				writer.WriteName(PdfObjectBase.LengthKey);
				writer.WriteReference(writer.GetObjectNumber(1));
				writer.WriteName(PdfObjectBase.FilterKey);
				writer.WriteName(PdfObjectBase.FlateDecodeName);
				writer.WriteDictionaryClose();
				byte[] data = null;
				System.Nullable<PdfAConformance> standard = writer.Document.PDFAStandard;
				// Under PDF/A-2 or PDF/A-3, a subset font uses BuildGlyphUsageMapLegacy; every
				// other case, including no PDF/A setting, uses BuildGlyphUsageMap.
				if (
					standard.HasValue &&
					(
						standard == PdfAConformance.PdfA3a ||
						standard == PdfAConformance.PdfA3b ||
						standard == PdfAConformance.PdfA3u ||
						standard == PdfAConformance.PdfA2a ||
						standard == PdfAConformance.PdfA2b ||
						standard == PdfAConformance.PdfA2u
					)
				)
				{
					if (Subset)
					{
						data = BuildGlyphUsageMapLegacy( writer);
					}
					else
					{
						data = BuildGlyphUsageMap( writer);
					}
				}
				else
				{
					data = BuildGlyphUsageMap( writer);
				}
				int lengthObject = writer.WriteStreamWithCompression(data, data.Length);
				writer.WriteEndObject();
				writer.WriteBeginObject();
				writer.WriteNumber(lengthObject);
				writer.WriteEndObject();
			}
		}

		internal override OutlineKind OutLineType
		{
			get
			{
				return OutlineKind.PostScriptOutLine;
			}
		}

		private void WriteType0Font(PdfWriter writer, byte[] subsetName)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeKey);
			writer.WriteName(PdfObjectBase.Font);
			writer.WriteName(PdfObjectBase.SubtypeKey);
			writer.WriteName(PdfFont.Type0Name);
			writer.WriteName(PdfFont.BaseFontKey);
			// The subset prefix is added only when the program is both embedded and subset;
			// WriteCidFont and WriteFontDescriptor repeat the same test, so the three names agree.
			if (Embed && Subset)
			{
				writer.WriteName(subsetName, NameTable.Name);
			}
			else
			{
				writer.WriteName(NameTable.Name);
			}
			writer.WriteName(PdfFont.EncodingKey);
			writer.WriteName(IdentityHEncodingName);
			writer.WriteName(UnicodeEncodingName);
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
			writer.WriteName(PdfObjectBase.TypeKey);
			writer.WriteName(PdfObjectBase.Font);
			writer.WriteName(PdfObjectBase.SubtypeKey);
			writer.WriteName(PdfFont.CidFontType0Name);
			writer.WriteName(PdfFont.BaseFontKey);
			if (Embed && Subset)
			{
				writer.WriteName(subsetName, NameTable.Name);
			}
			else
			{
				writer.WriteName(NameTable.Name);
			}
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
			// With a default width of 1000, the W array needs only runs that start at a used glyph
			// of some other width.
			writer.WriteName(PdfFont.DefaultWidthName);
			writer.WriteNumber(1000);
			writer.WriteName((byte)'W');
			writer.WriteArrayOpen();
			// Each run starts at a used glyph whose width is not 1000 and then takes in every
			// following used glyph, whatever its width. For example, used glyphs 5, 6 and 7 with
			// glyph 5 at 500 give 5 [500 w6 w7], and i ends on 7, so the outer loop resumes at 8.
			for (ushort i = 0; i < MaxpTable.NumberOfGlyphs; i++)
			{
				if (writer.FontSubsetter.GlyphsUsed[i] &&
					HmtxTable.GlyphWidths[i] != 1000)
				{
					writer.WriteNumber(i);
					writer.WriteArrayOpen();
					writer.WriteNumber(HmtxTable.GlyphWidths[i]);
					// The i + 1 bound stops a run at the last glyph in the font.
					while (i + 1 < MaxpTable.NumberOfGlyphs && writer.FontSubsetter.GlyphsUsed[(ushort)(i + 1)])
					{
						writer.WriteNumber(HmtxTable.GlyphWidths[(ushort)++i]);
					}
					writer.WriteArrayClose();
				}
			}
			writer.WriteArrayClose();
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		private void WriteFontDescriptor(PdfWriter writer, byte[] subsetName)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(PdfObjectBase.TypeKey);
			writer.WriteName(PdfFont.FontDescriptorName);
			writer.WriteName(PdfFont.FlagsKey);
			writer.WriteNumber(32);
			writer.WriteName(PdfFont.FontNameKey);
			if (Embed && Subset)
			{
				writer.WriteName(subsetName, NameTable.Name);
			}
			else
			{
				writer.WriteName(NameTable.Name);
			}
			writer.WriteName(PdfFont.FontBBoxKey);
			writer.WriteArrayOpen();
			writer.WriteNumber(HeadTable.BoundingBoxLeft);
			writer.WriteNumber(HeadTable.BoundingBoxBottom);
			writer.WriteNumber(HeadTable.BoundingBoxRight);
			writer.WriteNumber(HeadTable.BoundingBoxTop);
			writer.WriteArrayClose();
			writer.WriteName(PdfFont.ItalicAngleKey);
			writer.WriteNumber(PostTable.ItalicAngle);
			writer.WriteName(PdfFont.AscentKey);
			// Ascent and descent reuse the head bounding box top and bottom.
			writer.WriteNumber(HeadTable.BoundingBoxTop);
			writer.WriteName(PdfFont.DescentKey);
			writer.WriteNumber(HeadTable.BoundingBoxBottom);
			writer.WriteName(PdfFont.CapHeightKey);
			writer.WriteNumber(CapHeight);
			writer.WriteName(PdfFont.StemVKey);
			writer.WriteNumber0();
			// The font file and CIDSet entries are written only for an embedded font, the only
			// case in which WriteFontSubset emits the matching streams.
			if (Embed)
			{
				writer.WriteName(akry);
				writer.WriteReference(writer.GetObjectNumber(1));
				writer.WriteName(PdfFont.CIDSetKey);
				writer.WriteReference(writer.GetObjectNumber(3));
			}
			writer.WriteDictionaryClose();
			writer.WriteEndObject();

		}

		internal CffFontProgram Cff
		{
			set
			{
				cffProgram = value;
			}
			get
			{
				return cffProgram;
			}
		}

		internal override byte[] RandomName
		{
			get
			{
				return randomName;
			}
		}
	}
}
