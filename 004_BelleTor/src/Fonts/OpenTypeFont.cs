/*
 * Parses an OpenType font from raw bytes into an object that holds its decoded tables, then
 * answers metric, glyph-lookup and kerning queries and builds glyph bitmaps for a PdfWriter. Three
 * static parsers handle three input layouts: a directory of 16-byte entries at a given font
 * offset, a directory of 20-byte entries read through a FontStreamReader, and a compressed layout
 * whose tables are first inflated into memory. Each parser scans the directory once to record
 * where tables sit. It then builds the tables that need head, maxp or hhea values, and picks the
 * concrete subclass from whether glyf or CFF outlines exist. The instance members only read the
 * tables stored by a parser, so a font is usable only after one has filled them.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using App.Imaging.Fax;
using Core.BelleTor.IO;
using Core.BelleTor.Text;
using Core.BelleTor.Text.OpenTypeFontTables;
using OpenTypeLayout;
using TextLayout;
using TextShaping;
namespace Fonts
{
	internal abstract partial class OpenTypeFont
	{
		/// <summary>
		/// Ascent in font units, copied from hhea. It is replaced by 900 when ascent and descent
		/// are both zero.
		/// </summary>
		private short ascender;

		/// <summary>
		/// This flag and subset below both start true and are only stored here; the properties
		/// expose them to callers.
		/// </summary>
		private bool embed = true;

		private bool subset = true;

		private short descender;

		private short lineGap;

		/// <summary>
		/// Taken from PCLT when that table is present, otherwise derived from the hhea ascent; see
		/// the parsers.
		/// </summary>
		private int capHeight;

		private NameTable nameTable;

		private PostTable postTable;

		private CharacterMapTable cmapTable;

		private HmtxTable hmtxTable;

		private HeadTable headTable;

		private HheaTable hheaTable;

		private MaxpTable maxpTable;

		private KernTable kernTable;

		private Os2Table os2Table;

		/// <summary>
		/// Every byte of the input stream as the parser read it, kept whole whichever tables were
		/// decoded.
		/// </summary>
		private byte[] fontContents;

		internal int glyphCountFromHead;

		/// <summary>
		/// Set only by ParseFontFromStream, from head.GetValidUnitsPerEm.
		/// </summary>
		internal int unitsPerEmFromHead;

		private GlyphDefinitionTable gdefTable;

		private GsubTable gsubTable;

		private GposTable gposTable;

		/// <summary>
		/// Number of tables decoded by ParseFontFromReader and ParseWoff2Font; ParseFontFromStream
		/// leaves it at zero.
		/// </summary>
		private int requiredTableCount;
		internal OpenTypeFont()
		{
		}
		/// <summary>
		/// Static arrays are shared by every instance and every subclass, so callers must not
		/// modify their contents.
		/// </summary>
		internal static byte[] IdentityHEncodingName = new byte[]
		{
			73,
			100,
			101,
			110,
			116,
			105,
			116,
			121,
			45,
			72
		};
		internal static byte[] UnicodeEncodingName = new byte[]
		{
			84,
			111,
			85,
			110,
			105,
			99,
			111,
			100,
			101
		};
		internal static byte[] FontFile2Name = new byte[]
		{
			70,
			111,
			110,
			116,
			70,
			105,
			108,
			101,
			50
		};
		internal static byte[] FontFile3Name = new byte[]
		{
			70,
			111,
			110,
			116,
			70,
			105,
			108,
			101,
			51
		};

		/// <summary>
		/// Each outline kind writes its own subset. The parsers create a TrueTypeCidFont when a
		/// glyf entry exists and an OpenTypeCffFontWriter otherwise.
		/// </summary>
		internal abstract void WriteFontSubset(PdfWriter writer, IFontResource fontResource);

		/// <summary>
		/// The parsers branch on this value to cast the font: TrueType outlines receive loca, glyf
		/// and the hinting tables, while PostScript outlines receive a CFF program.
		/// </summary>
		internal abstract OutlineKind OutLineType
		{
			get;
		}

		internal abstract byte[] RandomName
		{
			get;
		}

		/// <summary>
		/// Assigned at the end of ParseFontFromReader and ParseWoff2Font from their running table
		/// counts.
		/// </summary>
		internal int RequiredTableCount
		{
			get
			{
				return this.requiredTableCount;
			}
			set
			{
				this.requiredTableCount = value;
			}
		}

		/// <summary>
		/// Parses the font at fontOffset and returns a TrueTypeCidFont or OpenTypeCffFontWriter
		/// with its tables filled. When systemVersion is given and below 10.16, name and cmap are
		/// read from byte ranges located relative to other tables. glyphUnicodes supplies
		/// glyph-to-Unicode values when no cmap entry is listed. It throws when neither glyf nor
		/// CFF is listed, or when a derived range lies outside the stream.
		/// </summary>
		internal static OpenTypeFont ParseFontFromStream(Stream stream, Dictionary<int, long> glyphUnicodes, Version systemVersion, int fontOffset)
		{
			// Copies the stream into contents. Every later read seeks to an absolute position, so
			// it does not depend on where this read left the stream.
			byte[] contents = null;
			contents = new byte[stream.Length];
			stream.Read(contents, 0, (int)stream.Length);
			// The table count is a big-endian 16-bit value four bytes into the font header; bytes
			// 00 11 give 17 tables.
			stream.Seek((long)(fontOffset + 4), SeekOrigin.Begin);
			int numTables = stream.ReadByte() << 8 | stream.ReadByte();
			// Entries are 16 bytes each and start 12 bytes into the header, so 17 tables read 272
			// bytes.
			byte[] tableDirectory = new byte[numTables * 16];
			stream.Seek((long)(fontOffset + 12), SeekOrigin.Begin);
			stream.Read(tableDirectory, 0, numTables * 16);
			// These hold an entry's index within tableDirectory, not a file position; -1 means the
			// table was not listed.
			int hheaOffset = -1;
			int pcltOffset = -1;
			int hmtxOffset = -1;
			int cmapOffset = -1;
			int locaOffset = -1;
			int glyfOffset = -1;
			int kernOffset = -1;
			int cffOffset = -1;
			int os2Offset = -1;
			int postOffset = -1;
			int prepOffset = -1;
			int gdefOffset = -1;
			int gsubOffset = -1;
			int gposOffset = -1;
			HeadTable head = null;
			MaxpTable maxp = null;
			ControlValueTable cvt = null;
			PrepTable prep = null;
			FontProgramTable fpgm = null;
			NameTable name = null;
			PostTable post = null;
			Os2Table os2 = null;
			GsubTable gsub = null;
			GlyphDefinitionTable gdef = null;
			GposTable gpos = null;
			// Each case compares an entry's first four bytes, read as an int by BitConverter, with
			// a fixed tag value. Small standalone tables are built at once. The others only have
			// their entry recorded, because they need head, maxp or hhea values that may appear
			// later in the directory.
			for (int i = 0; i < tableDirectory.Length; i += 16)
			{
				switch (BitConverter.ToInt32(tableDirectory, i))
				{
				case 1178944583:
					gdefOffset = i;
					break;
				case 1112888135:
					gsubOffset = i;
					break;
				case 1397706823:
					gposOffset = i;
					break;
				case 1414284112:
					pcltOffset = i;
					break;
				case 1633906540:
					locaOffset = i;
					break;
				case 1634035816:
					hheaOffset = i;
					break;
				case 1684104552:
					head = new HeadTable(stream, tableDirectory, i);
					break;
				case 1701667182:
					name = new NameTable(stream, tableDirectory, i, null);
					break;
				case 1719233639:
					glyfOffset = i;
					break;
				case 1835495526:
					fpgm = new FontProgramTable(stream, tableDirectory, i);
					break;
				case 1852990827:
					kernOffset = i;
					break;
				case 1885433187:
					cmapOffset = i;
					break;
				case 1885696624:
					prep = new PrepTable(stream, tableDirectory, i);
					prepOffset = i;
					break;
				case 1886937453:
					maxp = new MaxpTable(stream, tableDirectory, i);
					break;
				case 1953722224:
					postOffset = i;
					break;
				case 2020896104:
					hmtxOffset = i;
					break;
				case 541476419:
					cffOffset = i;
					break;
				case 544503395:
					cvt = new ControlValueTable(stream, tableDirectory, i);
					break;
				case 841962319:
					os2Offset = i;
					break;
				}
			}
			// OS/2 and post scale by UnitsPerEm, so they are built after the scan and only when
			// head was found.
			if (head != null)
			{
				if (os2Offset != -1)
				{
					os2 = new Os2Table(stream, tableDirectory, os2Offset, (int)head.UnitsPerEm);
				}
				if (postOffset != -1)
				{
					post = new PostTable(stream, tableDirectory, postOffset, (int)head.UnitsPerEm);
				}
			}
			// Under this version condition the name table is not read from its own entry. Its
			// bytes are taken from the end of loca, rounded up to a 4-byte boundary, through to
			// the end of the stream.
			if (systemVersion != null && (systemVersion.Major < 10 || (systemVersion.Major == 10 && systemVersion.Minor < 16)))
			{
				// Bytes 8 and 12 of a directory entry are used here as the table's start and
				// length.
				int locaStart = OpenTypeFont.ReadUInt32BigEndian(tableDirectory, locaOffset + 8);
				int locaLength = OpenTypeFont.ReadUInt32BigEndian(tableDirectory, locaOffset + 12);
				int nameStart = locaStart + locaLength;
				// Rounds up to the next multiple of four: a start of 1002 gets padding 2 and
				// becomes 1004, while 1000 gets padding 4 and stays unchanged.
				int padding = 4 - nameStart % 4;
				if (padding < 4)
				{
					nameStart += padding;
				}
				long nameLength = stream.Length - (long)nameStart;
				// A negative start or a start beyond the stream end means the derived range is
				// invalid, so parsing stops.
				if (nameStart < 0 || nameLength < 0L)
				{
					throw new Exception("Opentype font not recogonized");
				}
				byte[] nameData = new byte[nameLength];
				stream.Seek((long)nameStart, SeekOrigin.Begin);
				stream.Read(nameData, 0, (int)nameLength);
				name = new NameTable(stream, null, -1, nameData);
			}
			OpenTypeFont font = null;
			// glyf is tested first, so a font listing both glyf and CFF is treated as TrueType.
			if (glyfOffset != -1)
			{
				font = new TrueTypeCidFont();
			}
			else if (cffOffset != -1)
			{
				font = new OpenTypeCffFontWriter();
			}
			else
			{
				throw new Exception("Opentype font not recogonized");
			}
			font.headTable = head;
			font.maxpTable = maxp;
			font.nameTable = name;
			font.postTable = post;
			font.os2Table = os2;
			font.fontContents = contents;
			// hhea is built unconditionally from head's UnitsPerEm, so this path needs a head
			// entry.
			font.hheaTable = new HheaTable(font.headTable.UnitsPerEm, stream, tableDirectory, hheaOffset);
			if (pcltOffset >= 0)
			{
				PcltTable pclt = new PcltTable(font.headTable.UnitsPerEm, stream, tableDirectory, pcltOffset);
				font.capHeight = (int)pclt.CapHeight;
			}
			else
			{
				// Without PCLT the cap height is 73% of the ascent, truncated to short: an ascent
				// of 1000 gives 730.
				font.capHeight = (short)((float)font.hheaTable.Ascent * 0.73f);
			}
			// hmtx needs the glyph count, units per em and the hhea metric count, so it waits for
			// all three tables.
			if (maxp != null && head != null && font.hheaTable != null)
			{
				font.hmtxTable = new HmtxTable(font.maxpTable.NumberOfGlyphs, font.headTable.UnitsPerEm, font.hheaTable.NumberOfHMetrics, stream, tableDirectory, hmtxOffset);
			}
			// Under the same version condition, cmap is located relative to prep. Its range starts
			// where prep ends, rounded up to 4 bytes, and its length is the distance to the start
			// of glyf.
			if (systemVersion != null && prepOffset != -1 && (systemVersion.Major < 10 || (systemVersion.Major == 10 && systemVersion.Minor < 16)))
			{
				int prepStart = OpenTypeFont.ReadUInt32BigEndian(tableDirectory, prepOffset + 8);
				int prepLength = OpenTypeFont.ReadUInt32BigEndian(tableDirectory, prepOffset + 12);
				int cmapStart = prepStart + prepLength;
				int glyfStart = OpenTypeFont.ReadUInt32BigEndian(tableDirectory, glyfOffset + 8);
				int padding = 4 - cmapStart % 4;
				if (padding < 4)
				{
					cmapStart += padding;
				}
				int cmapLength = 0;
				// The length is the absolute difference between the two starts, and stays zero
				// unless both are positive. For example, a cmap start of 2000 and a glyf start of
				// 2600 give 600 bytes.
				if (cmapStart > 0 && glyfStart > 0)
				{
					if (cmapStart > glyfStart)
					{
						cmapLength = cmapStart - glyfStart;
					}
					else
					{
						cmapLength = glyfStart - cmapStart;
					}
				}
				if (cmapStart < 0 || (long)cmapStart > stream.Length)
				{
					throw new Exception("Opentype font not recogonized");
				}
				// Clipped so the read never runs past the end of the stream.
				cmapLength = (int)Math.Min((long)cmapLength, stream.Length - (long)cmapStart);
				byte[] cmapData = new byte[cmapLength];
				stream.Seek((long)cmapStart, SeekOrigin.Begin);
				stream.Read(cmapData, 0, cmapLength);
				font.cmapTable = new CharacterMapTable(font.maxpTable.NumberOfGlyphs, stream, null, -1, cmapData);
			}
			else if (cmapOffset != -1 && font.maxpTable != null)
			{
				// Otherwise cmap is read from its own entry, which needs maxp for the glyph count.
				font.cmapTable = new CharacterMapTable(font.maxpTable.NumberOfGlyphs, stream, tableDirectory, cmapOffset, null);
			}
			// TrueType fonts also receive the hinting tables and a loca table whose entry width
			// follows head's LongIndexOffsets flag. loca gets one entry more than the glyph count,
			// so the last glyph's end offset is present.
			if (font.OutLineType == OutlineKind.TrueTypeOutLine)
			{
				((TrueTypeCidFont)font).CvtTable = cvt;
				((TrueTypeCidFont)font).PrepTable = prep;
				((TrueTypeCidFont)font).FpgmTable = fpgm;
				if (font.headTable.LongIndexOffsets)
				{
					if (font.maxpTable != null)
					{
						((TrueTypeCidFont)font).LocaTable = new LongLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), stream, tableDirectory, locaOffset);
					}
				}
				else
				{
					((TrueTypeCidFont)font).LocaTable = new ShortLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), stream, tableDirectory, locaOffset);
				}
				// glyf needs a glyph-to-Unicode array. It comes from cmap when a cmap entry was
				// listed, otherwise from the caller's glyphUnicodes.
				if (cmapOffset != -1 && font.cmapTable != null)
				{
					((TrueTypeCidFont)font).GlyfTable = new GlyfTable(((TrueTypeCidFont)font).LocaTable.GlyphLocations, font.cmapTable.GlyphIndexToUnicodes, stream, tableDirectory, glyfOffset, font);
				}
				else if (glyphUnicodes != null && maxp != null)
				{
					// Keys outside 0..NumberOfGlyphs-1 are skipped, and values are truncated to 16
					// bits: 0x1F600 becomes 0xF600 (62976).
					int[] glyphIndexToUnicodes = new int[maxp.NumberOfGlyphs];
					foreach (KeyValuePair<int, long> current in glyphUnicodes)
					{
						if (current.Key >= 0 && current.Key < glyphIndexToUnicodes.Length)
						{
							glyphIndexToUnicodes[current.Key] = (int)((ushort)current.Value);
						}
					}
					((TrueTypeCidFont)font).GlyfTable = new GlyfTable(((TrueTypeCidFont)font).LocaTable.GlyphLocations, glyphIndexToUnicodes, stream, tableDirectory, glyfOffset, font);
				}
			}
			else if (font.OutLineType == OutlineKind.PostScriptOutLine)
			{
				((OpenTypeCffFontWriter)font).Cff = new CffFontProgram(stream, tableDirectory, cffOffset);
			}
			// Ascent, descent and line gap come from hhea. When ascent and descent are both zero
			// they become 900 and -220, and a zero cap height then becomes 657.
			font.ascender = font.HheaTable.Ascent;
			font.descender = font.HheaTable.Descent;
			font.lineGap = font.HheaTable.LineGap;
			if (font.ascender == 0 && font.descender == 0)
			{
				font.ascender = 900;
				font.descender = -220;
				if (font.capHeight == 0)
				{
					font.capHeight = 657;
				}
			}
			if (kernOffset >= 0)
			{
				font.kernTable = new KernTable(stream, tableDirectory, kernOffset, (int)font.headTable.UnitsPerEm);
			}
			// Layout tables are parsed only when native shaping is off. An exception is swallowed,
			// so the font is still returned and keeps whichever of gdef, gsub or gpos were built
			// before the failure.
			if (!TextLayout.NativeSettings.DoPInvokeToNativeDll)
			{
				try
				{
					if (gdefOffset != -1)
					{
						gdef = new GlyphDefinitionTable(stream, tableDirectory, gdefOffset);
					}
					if (gsubOffset != -1)
					{
						gsub = new GsubTable(stream, tableDirectory, gsubOffset);
					}
					if (gposOffset != -1)
					{
						gpos = new GposTable(stream, tableDirectory, gposOffset);
					}
				}
				catch (Exception)
				{
				}
			}
			font.gsubTable = gsub;
			font.gdefTable = gdef;
			font.gposTable = gpos;
			if (head != null)
			{
				int unitsPerEm;
				// unitsPerEmFromHead receives head.GetValidUnitsPerEm, and only when a head entry
				// was found.
				font.unitsPerEmFromHead = (unitsPerEm = head.GetValidUnitsPerEm());
				font.glyphCountFromHead = unitsPerEm;
			}
			return font;
		}

		/// <summary>
		/// Returns the Name of each font's name table, using the same 16-byte directory layout as
		/// ParseFontFromStream. A font without a name entry leaves null at its index, and if
		/// several name entries exist the last one wins.
		/// </summary>
		internal static string[] ReadFontNames(Stream stream, int[] fontOffsets)
		{
			string[] names = new string[fontOffsets.Length];
			byte[] contents = null;
			contents = new byte[stream.Length];
			stream.Read(contents, 0, (int)stream.Length);
			int fontOffset = 0;
			for (int i = 0; i < fontOffsets.Length; i++)
			{
				fontOffset = fontOffsets[i];
				stream.Seek((long)(fontOffset + 4), SeekOrigin.Begin);
				int numTables = stream.ReadByte() << 8 | stream.ReadByte();
				byte[] tableDirectory = new byte[numTables * 16];
				stream.Seek((long)(fontOffset + 12), SeekOrigin.Begin);
				stream.Read(tableDirectory, 0, numTables * 16);
				NameTable name = null;
				for (int j = 0; j < tableDirectory.Length; j += 16)
				{
					if (BitConverter.ToInt32(tableDirectory, j) == 1701667182)
					{
						name = new NameTable(stream, tableDirectory, j, null);
						names[i] = name.Name;
					}
				}
			}
			return names;
		}

		/// <summary>
		/// Subclasses may override this; the base returns null.
		/// </summary>
		internal virtual byte[] GetCustomFontData()
		{
			return null;
		}

		/// <summary>
		/// Parses a font read through a FontStreamReader whose header gives the table count at byte
		/// 12, with 20-byte directory entries starting at byte 44. The flow follows
		/// ParseFontFromStream without the version-based name and cmap handling, and it records how
		/// many tables were decoded in RequiredTableCount.
		/// </summary>
		internal static OpenTypeFont ParseFontFromReader(FontStreamReader reader)
		{
			byte[] contents = null;
			contents = new byte[reader.Stream.Length];
			reader.Stream.Read(contents, 0, (int)reader.Stream.Length);
			int numTables = reader.ReadUInt16(12u);
			byte[] tableDirectory = new byte[numTables * 20];
			reader.Stream.Seek(44L, SeekOrigin.Begin);
			reader.Stream.Read(tableDirectory, 0, numTables * 20);
			int hheaOffset = -1;
			int pcltOffset = -1;
			int hmtxOffset = -1;
			int cmapOffset = -1;
			int locaOffset = -1;
			int glyfOffset = -1;
			int kernOffset = -1;
			int cffOffset = -1;
			int os2Offset = -1;
			int postOffset = -1;
			int gdefOffset = -1;
			int gsubOffset = -1;
			int gposOffset = -1;
			// Counts decoded tables for RequiredTableCount; fpgm, cvt, pclt, kern and the CFF
			// program are never counted.
			int tableCount = 0;
			HeadTable head = null;
			MaxpTable maxp = null;
			ControlValueTable cvt = null;
			PrepTable prep = null;
			FontProgramTable fpgm = null;
			NameTable name = null;
			PostTable post = null;
			Os2Table os2 = null;
			GlyphDefinitionTable gdef = null;
			GposTable gpos = null;
			GsubTable gsub = null;
			for (int i = 0; i < tableDirectory.Length; i += 20)
			{
				switch (BitConverter.ToInt32(tableDirectory, i))
				{
				case 1178944583:
					gdefOffset = i;
					break;
				case 1112888135:
					gsubOffset = i;
					break;
				case 1397706823:
					gposOffset = i;
					break;
				case 1414284112:
					pcltOffset = i;
					break;
				case 1633906540:
					locaOffset = i;
					break;
				case 1634035816:
					hheaOffset = i;
					break;
				case 1684104552:
					head = new HeadTable(reader, tableDirectory, i);
					tableCount++;
					break;
				case 1701667182:
					name = new NameTable(reader, tableDirectory, i);
					tableCount++;
					break;
				case 1719233639:
					glyfOffset = i;
					break;
				case 1835495526:
					fpgm = new FontProgramTable(reader, tableDirectory, i);
					break;
				case 1852990827:
					kernOffset = i;
					break;
				case 1885433187:
					cmapOffset = i;
					break;
				case 1885696624:
					prep = new PrepTable(reader, tableDirectory, i);
					tableCount++;
					break;
				case 1886937453:
					maxp = new MaxpTable(reader, tableDirectory, i);
					tableCount++;
					break;
				case 1953722224:
					postOffset = i;
					break;
				case 2020896104:
					hmtxOffset = i;
					break;
				case 541476419:
					cffOffset = i;
					break;
				case 544503395:
					cvt = new ControlValueTable(reader, tableDirectory, i);
					break;
				case 841962319:
					os2Offset = i;
					break;
				}
			}
			// Unlike ParseFontFromStream, OS/2 and post are built without checking head, so this
			// path needs a head entry whenever either of them is listed.
			if (os2Offset != -1)
			{
				os2 = new Os2Table(reader, tableDirectory, os2Offset, (int)head.UnitsPerEm);
				tableCount++;
			}
			if (postOffset != -1)
			{
				post = new PostTable(reader, tableDirectory, postOffset, (int)head.UnitsPerEm);
				tableCount++;
			}
			OpenTypeFont font = null;
			if (glyfOffset != -1)
			{
				font = new TrueTypeCidFont();
				tableCount++;
			}
			else if (cffOffset != -1)
			{
				font = new OpenTypeCffFontWriter();
			}
			else
			{
				throw new Exception("Opentype font not recogonized");
			}
			font.headTable = head;
			font.maxpTable = maxp;
			font.nameTable = name;
			font.postTable = post;
			font.os2Table = os2;
			// These are still null at this point; the decoded layout tables are assigned again at
			// the end.
			font.gdefTable = gdef;
			font.gposTable = gpos;
			font.gsubTable = gsub;
			font.fontContents = contents;
			if (hheaOffset != -1)
			{
				font.hheaTable = new HheaTable(font.headTable.UnitsPerEm, reader, tableDirectory, hheaOffset);
				tableCount++;
			}
			if (pcltOffset >= 0)
			{
				PcltTable pclt = new PcltTable(font.headTable.UnitsPerEm, reader, tableDirectory, pcltOffset);
				font.capHeight = (int)pclt.CapHeight;
			}
			else
			{
				font.capHeight = (short)((float)font.hheaTable.Ascent * 0.73f);
			}
			if (hmtxOffset != -1)
			{
				font.hmtxTable = new HmtxTable(font.maxpTable.NumberOfGlyphs, font.headTable.UnitsPerEm, font.hheaTable.NumberOfHMetrics, reader, tableDirectory, hmtxOffset);
				tableCount++;
			}
			if (cmapOffset != -1)
			{
				font.cmapTable = new CharacterMapTable(font.maxpTable.NumberOfGlyphs, reader, tableDirectory, cmapOffset);
				tableCount++;
			}
			if (font.OutLineType == OutlineKind.TrueTypeOutLine)
			{
				((TrueTypeCidFont)font).CvtTable = cvt;
				((TrueTypeCidFont)font).PrepTable = prep;
				((TrueTypeCidFont)font).FpgmTable = fpgm;
				// loca is built only when listed, but glyf below reads LocaTable and cmapTable, so
				// a TrueType font here needs both loca and cmap entries.
				if (locaOffset != -1)
				{
					if (font.headTable.LongIndexOffsets)
					{
						((TrueTypeCidFont)font).LocaTable = new LongLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), reader, tableDirectory, locaOffset);
					}
					else
					{
						((TrueTypeCidFont)font).LocaTable = new ShortLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), reader, tableDirectory, locaOffset);
					}
					tableCount++;
				}
				((TrueTypeCidFont)font).GlyfTable = new GlyfTable(((TrueTypeCidFont)font).LocaTable.GlyphLocations, font.cmapTable.GlyphIndexToUnicodes, reader, tableDirectory, glyfOffset);
			}
			else if (font.OutLineType == OutlineKind.PostScriptOutLine)
			{
				((OpenTypeCffFontWriter)font).Cff = new CffFontProgram(reader, tableDirectory, cffOffset);
			}
			font.ascender = font.HheaTable.Ascent;
			font.descender = font.HheaTable.Descent;
			font.lineGap = font.HheaTable.LineGap;
			if (font.ascender == 0 && font.descender == 0)
			{
				font.ascender = 900;
				font.descender = -220;
				if (font.capHeight == 0)
				{
					font.capHeight = 657;
				}
			}
			if (kernOffset >= 0)
			{
				font.kernTable = new KernTable(reader, tableDirectory, kernOffset, (int)font.headTable.UnitsPerEm);
			}
			// Same guarded parse as ParseFontFromStream; tableCount rises only for the tables
			// built before an exception.
			if (!TextLayout.NativeSettings.DoPInvokeToNativeDll)
			{
				try
				{
					if (gdefOffset != -1)
					{
						gdef = new GlyphDefinitionTable(reader, tableDirectory, gdefOffset);
						tableCount++;
					}
					if (gsubOffset != -1)
					{
						gsub = new GsubTable(reader, tableDirectory, gsubOffset);
						tableCount++;
					}
					if (gposOffset != -1)
					{
						gpos = new GposTable(reader, tableDirectory, gposOffset);
						tableCount++;
					}
				}
				catch (Exception)
				{
				}
			}
			font.gsubTable = gsub;
			font.gdefTable = gdef;
			font.gposTable = gpos;
			font.RequiredTableCount = tableCount;
			return font;
		}

		/// <summary>
		/// Parses a font whose tables are stored in one compressed block. It reads the directory,
		/// computes each table's start in the decompressed data, inflates the block into memory and
		/// builds every table from that buffer with an explicit length. Layout tables are built
		/// only when loadLayoutTables is true, and RequiredTableCount receives the number of tables
		/// decoded.
		/// </summary>
		internal static OpenTypeFont ParseWoff2Font(FontStreamReader reader, bool loadLayoutTables)
		{
			byte[] contents = null;
			contents = new byte[reader.Stream.Length];
			reader.Stream.Read(contents, 0, (int)reader.Stream.Length);
			// The table count is at byte 12 and the total compressed size at byte 20; directory
			// entries are read from byte 48.
			int numTables = reader.ReadUInt16(12u);
			uint compressedSize = reader.ReadUInt32(20u);
			// tableData first holds raw directory bytes, and is later replaced by the decompressed
			// table data.
			byte[] tableData = new byte[numTables * 20];
			reader.Stream.Seek(48L, SeekOrigin.Begin);
			reader.Stream.Read(tableData, 0, numTables * 20);
			int hheaOffset = -1;
			int pcltOffset = -1;
			int hmtxOffset = -1;
			int cmapOffset = -1;
			int locaOffset = -1;
			int glyfOffset = -1;
			int kernOffset = -1;
			int cffOffset = -1;
			int os2Offset = -1;
			int postOffset = -1;
			int gdefOffset = -1;
			int gsubOffset = -1;
			int gposOffset = -1;
			int os2Length = 0;
			int postLength = 0;
			int hheaLength = 0;
			int pcltLength = 0;
			int hmtxLength = 0;
			int cmapLength = 0;
			int locaLength = 0;
			int glyfLength = 0;
			int kernLength = 0;
			int cffLength = 0;
			int gdefLength = 0;
			int gsubLength = 0;
			int gposLength = 0;
			int tableCount = 0;
			HeadTable head = null;
			MaxpTable maxp = null;
			ControlValueTable cvt = null;
			PrepTable prep = null;
			FontProgramTable fpgm = null;
			NameTable name = null;
			PostTable post = null;
			Os2Table os2 = null;
			GlyphDefinitionTable gdef = null;
			GposTable gpos = null;
			GsubTable gsub = null;
			byte[] tag = null;
			reader.Stream.Position = 48L;
			TableDirectoryEntry[] entries = new TableDirectoryEntry[numTables];
			uint position = 0u;
			// Start is each table's offset in the decompressed data, kept as a running sum. glyf
			// and loca advance it by TransformLength and other tables by OrigLength, and only
			// entries whose PreprocessingTransformation is 0 advance it at all. For a 100-byte
			// table followed by glyf with transform length 500, the starts are 0, 100 and 600.
			for (int i = 0; i < numTables; i++)
			{
				TableDirectoryEntry entry = new TableDirectoryEntry(reader);
				entry.Start = position;
				entries[i] = entry;
				if (entry.PreprocessingTransformation == 0)
				{
					if (entry.Name == "glyf" || entry.Name == "loca")
					{
						position += entry.TransformLength;
					}
					else
					{
						position += entry.OrigLength;
					}
				}
			}
			// The compressed block follows the directory directly, so it starts wherever entry
			// reading stopped.
			uint dataStart = (uint)reader.Stream.Position;
			byte[] compressedData = reader.ReadBytes(dataStart, compressedSize);
			MemoryStream memoryStream = null;
			using (Stream stream = new MemoryStream(compressedData))
			{
				DecompressionStream decompressor = new DecompressionStream(stream);
				int bufferSize = 1024;
				byte[] buffer = new byte[bufferSize];
				memoryStream = new MemoryStream(bufferSize);
				int read = 0;
				// Decompresses in 1024-byte chunks until a read returns zero. memoryStream
				// collects the output and stays open as the source for every table built below.
				do
				{
					read = decompressor.ReadDecompressed(buffer, 0, bufferSize);
					if (read > 0)
					{
						memoryStream.Write(buffer, 0, read);
					}
				}
				while (read > 0);
				tableData = memoryStream.ToArray();
				decompressor.Finish();
			}
			// Each entry's name is copied into a four-byte tag so it can be compared with the same
			// tag constants the other parsers use. Offsets recorded here are positions in
			// tableData and are paired with explicit lengths.
			foreach (TableDirectoryEntry entry in entries)
			{
				tag = new byte[4];
				Array.Copy(Encoding.Default.GetBytes(entry.Name), tag, entry.Name.Length);
				// A three-character name leaves tag[3] at zero, so it is set to 32 to match the
				// four-byte constant.
				if (entry.Name.Contains("cvt"))
				{
					tag[3] = 32;
				}
				switch (BitConverter.ToInt32(tag, 0))
				{
				case 1178944583:
					gdefOffset = (int)entry.Start;
					gdefLength = (int)entry.OrigLength;
					break;
				case 1112888135:
					gsubOffset = (int)entry.Start;
					gsubLength = (int)entry.OrigLength;
					break;
				case 1397706823:
					gposOffset = (int)entry.Start;
					gposLength = (int)entry.OrigLength;
					break;
				case 1414284112:
					pcltOffset = (int)entry.Start;
					pcltLength = (int)entry.OrigLength;
					break;
				case 1633906540:
					locaOffset = (int)entry.Start;
					locaLength = (int)entry.OrigLength;
					break;
				case 1634035816:
					hheaOffset = (int)entry.Start;
					hheaLength = (int)entry.OrigLength;
					break;
				case 1684104552:
					head = new HeadTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					tableCount++;
					break;
				case 1701667182:
					name = new NameTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					tableCount++;
					break;
				case 1719233639:
					glyfOffset = (int)entry.Start;
					glyfLength = (int)entry.OrigLength;
					break;
				case 1835495526:
					fpgm = new FontProgramTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					break;
				case 1852990827:
					kernOffset = (int)entry.Start;
					kernLength = (int)entry.OrigLength;
					break;
				case 1885433187:
					cmapOffset = (int)entry.Start;
					cmapLength = (int)entry.OrigLength;
					break;
				case 1885696624:
					prep = new PrepTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					tableCount++;
					break;
				case 1886937453:
					maxp = new MaxpTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					tableCount++;
					break;
				case 1953722224:
					postOffset = (int)entry.Start;
					postLength = (int)entry.OrigLength;
					break;
				case 2020896104:
					hmtxOffset = (int)entry.Start;
					hmtxLength = (int)entry.OrigLength;
					break;
				case 541476419:
					cffOffset = (int)entry.Start;
					cffLength = (int)entry.OrigLength;
					break;
				case 544503395:
					cvt = new ControlValueTable(memoryStream, tableData, (int)entry.Start, (int)entry.OrigLength);
					break;
				case 841962319:
					os2Offset = (int)entry.Start;
					os2Length = (int)entry.OrigLength;
					break;
				}
			}
			if (os2Offset != -1)
			{
				os2 = new Os2Table(memoryStream, tableData, os2Offset, (int)head.UnitsPerEm, os2Length);
				tableCount++;
			}
			if (postOffset != -1)
			{
				post = new PostTable(memoryStream, tableData, postOffset, (int)head.UnitsPerEm, postLength);
				tableCount++;
			}
			OpenTypeFont font = null;
			if (glyfOffset != -1)
			{
				font = new TrueTypeCidFont();
				tableCount++;
			}
			else if (cffOffset != -1)
			{
				font = new OpenTypeCffFontWriter();
			}
			else
			{
				throw new Exception("Opentype font not recogonized");
			}
			font.headTable = head;
			font.maxpTable = maxp;
			font.nameTable = name;
			font.postTable = post;
			font.os2Table = os2;
			font.gdefTable = gdef;
			font.gposTable = gpos;
			font.gsubTable = gsub;
			font.fontContents = contents;
			if (hheaOffset != -1)
			{
				font.hheaTable = new HheaTable(font.headTable.UnitsPerEm, memoryStream, tableData, hheaOffset, hheaLength);
				tableCount++;
			}
			if (pcltOffset != -1)
			{
				PcltTable pclt = new PcltTable(font.headTable.UnitsPerEm, memoryStream, tableData, pcltOffset, pcltLength);
				font.capHeight = (int)pclt.CapHeight;
			}
			else
			{
				font.capHeight = (short)((float)font.hheaTable.Ascent * 0.73f);
			}
			if (hmtxOffset != -1)
			{
				font.hmtxTable = new HmtxTable(font.maxpTable.NumberOfGlyphs, font.headTable.UnitsPerEm, font.hheaTable.NumberOfHMetrics, memoryStream, tableData, hmtxOffset, hmtxLength);
				tableCount++;
			}
			if (cmapOffset != -1)
			{
				font.cmapTable = new CharacterMapTable(font.maxpTable.NumberOfGlyphs, memoryStream, tableData, cmapOffset, cmapLength);
				tableCount++;
			}
			if (font.OutLineType == OutlineKind.TrueTypeOutLine)
			{
				((TrueTypeCidFont)font).CvtTable = cvt;
				((TrueTypeCidFont)font).PrepTable = prep;
				((TrueTypeCidFont)font).FpgmTable = fpgm;
				if (locaOffset != -1)
				{
					if (font.headTable.LongIndexOffsets)
					{
						((TrueTypeCidFont)font).LocaTable = new LongLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), memoryStream, tableData, locaOffset, locaLength);
					}
					else
					{
						((TrueTypeCidFont)font).LocaTable = new ShortLocaTable((ushort)(font.maxpTable.NumberOfGlyphs + 1), memoryStream, tableData, locaOffset, locaLength);
					}
					tableCount++;
				}
				((TrueTypeCidFont)font).GlyfTable = new GlyfTable(((TrueTypeCidFont)font).LocaTable.GlyphLocations, font.cmapTable.GlyphIndexToUnicodes, memoryStream, tableData, glyfOffset, glyfLength);
			}
			else if (font.OutLineType == OutlineKind.PostScriptOutLine)
			{
				((OpenTypeCffFontWriter)font).Cff = new CffFontProgram(memoryStream, tableData, cffOffset, cffLength);
			}
			font.ascender = font.HheaTable.Ascent;
			font.descender = font.HheaTable.Descent;
			font.lineGap = font.HheaTable.LineGap;
			if (font.ascender == 0 && font.descender == 0)
			{
				font.ascender = 900;
				font.descender = -220;
				if (font.capHeight == 0)
				{
					font.capHeight = 657;
				}
			}
			if (kernOffset != -1)
			{
				font.kernTable = new KernTable(memoryStream, tableData, kernOffset, (int)font.headTable.UnitsPerEm, kernLength);
			}
			// Parsed only on request and without the try/catch used by the other parsers, so an
			// exception here reaches the caller.
			if (loadLayoutTables)
			{
				if (gdefOffset != -1)
				{
					gdef = new GlyphDefinitionTable(memoryStream, tableData, gdefOffset, gdefLength);
					tableCount++;
				}
				if (gsubOffset != -1)
				{
					gsub = new GsubTable(memoryStream, tableData, gsubOffset, gsubLength);
					tableCount++;
				}
				if (gposOffset != -1)
				{
					gpos = new GposTable(memoryStream, tableData, gposOffset, gposLength);
					tableCount++;
				}
				font.gsubTable = gsub;
				font.gdefTable = gdef;
				font.gposTable = gpos;
			}
			font.RequiredTableCount = tableCount;
			// Closed only after every table has been built from it.
			memoryStream.Close();
			return font;
		}

		/// <summary>
		/// Combines four bytes, most significant first: bytes 00 00 01 2C give 300. A first byte of
		/// 0x80 or more produces a negative int, since the arithmetic is unchecked by default.
		/// </summary>
		internal static int ReadUInt32BigEndian(byte[] data, int offset)
		{
			return (((int)data[offset++] * 256 + (int)data[offset++]) * 256 + (int)data[offset++]) * 256 + (int)data[offset];
		}

		/// <summary>
		/// Subclasses may override this; the base returns null.
		/// </summary>
		internal virtual SortedDictionary<int, int> GetGlyphIndexMap(bool[] glyphsUsed)
		{
			return null;
		}

		/// <summary>
		/// Returns seven bytes: six random values in 65..89 (Next excludes its upper bound)
		/// followed by 43.
		/// </summary>
		internal byte[] CreateRandomSubsetName()
		{
			Random random = new Random();
			byte[] array = new byte[7];
			for (int i = 0; i < 6; i++)
			{
				array[i] = (byte)random.Next(65, 90);
			}
			array[6] = 43;
			return array;
		}

		/// <summary>
		/// Returns the kern value for a character pair, or 0 when there is no kern data, no
		/// subtable covers the left glyph, or the pair is not listed. Both characters are first
		/// mapped to glyph indexes through cmap.
		/// </summary>
		internal float GetKerningAdjustment(char left, char right)
		{
			if (this.kernTable == null || this.kernTable.KernSubTable == null || this.kernTable.KernSubTable.Length == 0)
			{
				return 0f;
			}
			ushort leftGlyph = this.cmapTable.GetGlyphIndex(left);
			ushort rightGlyph = this.cmapTable.GetGlyphIndex(right);
			KernSubTable subTable = null;
			int found = -1;
			// Picks the first subtable whose last pair has a Left of at least leftGlyph; this
			// relies on pairs being sorted by Left.
			for (int i = 0; i < this.kernTable.KernSubTable.Length; i++)
			{
				subTable = this.kernTable.KernSubTable[i];
				if (subTable.KernPair[subTable.KernPair.Length - 1].Left >= (int)leftGlyph)
				{
					found = i;
					break;
				}
			}
			if (found == -1)
			{
				return 0f;
			}
			int index = this.FindKernPairIndex(subTable, (int)leftGlyph);
			if (index == -1)
			{
				return 0f;
			}
			// The binary search can land on any pair with a matching Left, so the walk goes
			// forward when that pair's Right is below the target and backward otherwise. With
			// pairs (5,2),(5,7),(5,9),(6,1), left 5 and right 9, the search hits index 1; Right 7
			// is below 9, and one step forward finds (5,9).
			int step = (subTable.KernPair[index].Right < (int)rightGlyph) ? 1 : -1;
			while (subTable.KernPair[index].Left == (int)leftGlyph)
			{
				if (subTable.KernPair[index].Right == (int)rightGlyph)
				{
					return subTable.KernPair[index].Uints;
				}
				index += step;
				// Stops at either end of the array instead of reading out of range.
				if (index < 0 || index >= subTable.KernPair.Length)
				{
					break;
				}
			}
			return 0f;
		}

		/// <summary>
		/// Binary search on Left only. It returns the first midpoint whose Left equals leftGlyph,
		/// or -1 when none does.
		/// </summary>
		private int FindKernPairIndex(KernSubTable subTable, int leftGlyph)
		{
			int low = 0;
			int high = subTable.KernPair.Length - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				if (subTable.KernPair[middle].Left < leftGlyph)
				{
					low = middle + 1;
				}
				else
				{
					if (subTable.KernPair[middle].Left <= leftGlyph)
					{
						return middle;
					}
					high = middle - 1;
				}
			}
			return -1;
		}

		/// <summary>
		/// Packs the subsetter's used-glyph flags into a bitmap of eight glyphs per byte, with the
		/// highest bit for the lowest index. For example, glyph 10 sets 128&gt;&gt;2 = 32 in byte
		/// 1.
		/// </summary>
		internal byte[] BuildGlyphUsageMap(PdfWriter writer)
		{
			bool[] glyphsUsed = writer.FontSubsetter.GlyphsUsed;
			// Rounds up, so 10 glyphs need 2 bytes.
			byte[] array = new byte[glyphsUsed.Length / 8 + ((glyphsUsed.Length % 8 > 0) ? 1 : 0)];
			// Glyph 0 is marked whenever the map has more than one byte; with eight or fewer
			// glyphs it stays clear.
			if (array.Length > 1)
			{
				array[0] = 128;
			}
			// Starts at 1 because glyph 0 was handled above.
			for (int i = 1; i < glyphsUsed.Length; i++)
			{
				if (glyphsUsed[i])
				{
					int num = i / 8;
					int num2 = i % 8;
					array[num] |= (byte)(128 >> num2);
				}
			}
			return array;
		}

		/// <summary>
		/// Uses the same layout as BuildGlyphUsageMap, but marks every index from 1 up; it reads
		/// only the length of GlyphsUsed.
		/// </summary>
		internal byte[] BuildGlyphUsageMapLegacy(PdfWriter writer)
		{
			bool[] glyphsUsed = writer.FontSubsetter.GlyphsUsed;
			byte[] array = new byte[glyphsUsed.Length / 8 + ((glyphsUsed.Length % 8 > 0) ? 1 : 0)];
			if (array.Length > 1)
			{
				array[0] = 128;
			}
			for (int i = 1; i < glyphsUsed.Length; i++)
			{
				int num = i / 8;
				int num2 = i % 8;
				array[num] |= (byte)(128 >> num2);
			}
			return array;
		}

		/// <summary>
		/// Glyph 0 counts as not found. The method then returns false, while still writing 0 to
		/// glyphIndex.
		/// </summary>
		internal bool TryGetGlyphIndex(int codePoint, ref int glyphIndex)
		{
			glyphIndex = (int)this.cmapTable.GetGlyphIndex(codePoint);
			return glyphIndex != 0;
		}

		/// <summary>
		/// Maps count glyphs from start in order and stops at the first code point without a glyph,
		/// leaving that entry unchanged. The return value is how many were mapped, for example 3
		/// when the fourth of five fails.
		/// </summary>
		internal int MapGlyphIndexes(int count, GlyphInfo[] glyphs, int start)
		{
			int i;
			for (i = 0; i < count; i++)
			{
				int num = 0;
				if (!this.TryGetGlyphIndex(glyphs[start].CodePoint, ref num))
				{
					break;
				}
				glyphs[start].Glyph_index = num;
				start++;
			}
			return i;
		}

		/// <summary>
		/// Looks up hmtx with the CodePoint value stored at that buffer position.
		/// </summary>
		internal int GetAdvanceWidth(ShapeContext context, int index)
		{
			return this.HmtxTable.GetAdvanceWidth(context.Buffer.Info[index].CodePoint);
		}

		/// <summary>
		/// Returns true for every font, independent of the Embed flag.
		/// </summary>
		internal bool IsEmbeddable()
		{
			return true;
		}

		internal void ApplyOffset(ref int x, ref int y)
		{
			int num = 0;
			int num2 = 0;
			this.GetOffset(ref num, ref num2);
			x += num;
			y += num2;
		}

		internal void RemoveOffset(ref int x, ref int y)
		{
			int num = 0;
			int num2 = 0;
			this.GetOffset(ref num, ref num2);
			x -= num;
			y -= num2;
		}

		private void GetOffset(ref int x, ref int y)
		{
			if (!this.IsOffsetResolved() && this.HasOffset())
			{
				int num = 0;
				int num2 = 0;
				x -= num;
				y -= num2;
			}
		}

		private bool HasOffset()
		{
			return true;
		}

		private bool IsOffsetResolved()
		{
			return true;
		}

		internal bool Embed
		{
			get
			{
				return this.embed;
			}
			set
			{
				this.embed = value;
			}
		}

		internal bool Subset
		{
			get
			{
				return this.subset;
			}
			set
			{
				this.subset = value;
			}
		}

		internal int CapHeight
		{
			get
			{
				return (int)this.capHeight;
			}
		}

		internal short Ascender
		{
			get
			{
				return this.ascender;
			}
		}

		internal short Descender
		{
			get
			{
				return this.descender;
			}
		}

		/// <summary>
		/// The OS/2 getters read os2Table, which stays null when no OS/2 table was parsed, so they
		/// need a font that has one.
		/// </summary>
		internal short StrikeOutPosition
		{
			get
			{
				return this.os2Table.StrikeOutPosition;
			}
		}

		internal short StrikeOutSize
		{
			get
			{
				return this.os2Table.StrikeOutSize;
			}
		}

		internal short SubscriptCharWidth
		{
			get
			{
				return this.os2Table.SubscriptCharWidth;
			}
		}

		internal short SuperscriptCharWidth
		{
			get
			{
				return this.os2Table.SuperscriptCharWidth;
			}
		}

		internal short SubscriptCharHeight
		{
			get
			{
				return this.os2Table.SubscriptCharHeight;
			}
		}

		internal short SuperscriptCharHeight
		{
			get
			{
				return this.os2Table.SuperscriptCharHeight;
			}
		}

		internal short SubscriptCharXPosition
		{
			get
			{
				return this.os2Table.SubscriptCharXPosition;
			}
		}

		internal short SuperscriptCharXPosition
		{
			get
			{
				return this.os2Table.SuperscriptCharXPosition;
			}
		}

		internal short SubscriptCharYPosition
		{
			get
			{
				return this.os2Table.SubscriptCharYPosition;
			}
		}

		internal short SuperscriptCharYPosition
		{
			get
			{
				return this.os2Table.SuperscriptCharYPosition;
			}
		}

		/// <summary>
		/// postTable likewise stays null without a post table, so both underline getters need one.
		/// </summary>
		internal short UnderlinePosition
		{
			get
			{
				return this.postTable.UnderlinePosition;
			}
		}

		internal short UnderlineThickness
		{
			get
			{
				return this.postTable.UnderlineThickness;
			}
		}

		internal short LineGap
		{
			get
			{
				return this.lineGap;
			}
		}

		internal NameTable NameTable
		{
			get
			{
				return this.nameTable;
			}
		}

		internal PostTable PostTable
		{
			get
			{
				return this.postTable;
			}
		}

		internal CharacterMapTable CmapTable
		{
			get
			{
				return this.cmapTable;
			}
		}

		internal HmtxTable HmtxTable
		{
			get
			{
				return this.hmtxTable;
			}
		}

		internal HheaTable HheaTable
		{
			get
			{
				return this.hheaTable;
			}
		}

		internal HeadTable HeadTable
		{
			get
			{
				return this.headTable;
			}
		}

		internal MaxpTable MaxpTable
		{
			get
			{
				return this.maxpTable;
			}
		}

		internal KernTable KernTable
		{
			get
			{
				return this.kernTable;
			}
		}

		internal Os2Table OS2Table
		{
			get
			{
				return this.os2Table;
			}
		}

		internal GsubTable GsubTable
		{
			get
			{
				return this.gsubTable;
			}
		}

		internal GlyphDefinitionTable GdefTable
		{
			get
			{
				return this.gdefTable;
			}
		}

		internal GposTable GposTable
		{
			get
			{
				return this.gposTable;
			}
		}

		/// <summary>
		/// The whole input as read at parse time, not a subset.
		/// </summary>
		internal byte[] FontContents
		{
			get
			{
				return this.fontContents;
			}
		}
	}
}
