using System.Collections.Generic;
using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	/// <summary>
	/// The 'cmap' table: maps Unicode code points to glyph indices. The Windows subtables are
	/// read: full Unicode (platform 3, encoding 10, format 12), Unicode BMP (3, 1, format 4) and
	/// symbol (3, 0, format 4, codes also reached from U+F000 upward), else a Unicode-platform
	/// subtable. GlyphIndexToUnicodes holds, for each glyph, the lowest code point mapped to it
	/// (0 for none).
	/// </summary>
	internal class CharacterMapTable : LayoutTable
	{
		private static readonly byte[] cmapTag = { 99, 109, 97, 112 };

		private readonly Dictionary<int, int> glyphs = new Dictionary<int, int>();
		private int[] glyphIndexToUnicodes;
		private bool fullUnicodeSupport;
		private bool microsoftEncodingIdOnePresent;
		private bool symbolic;

		internal CharacterMapTable(int numberOfGlyphs, Stream stream, byte[] tableEntry, int offset, byte[] cmapData)
			: base(stream, cmapData != null ? null : tableEntry, offset)
		{
			// Data passed in replaces reading from the stream; that is why the base gets a null
			// table entry then.
			if (cmapData != null)
			{
				Data = cmapData;
			}
			Parse(numberOfGlyphs);
		}

		internal CharacterMapTable(int numberOfGlyphs, FontStreamReader reader, byte[] tableEntry, int offset)
			: base(reader, tableEntry, offset)
		{
			Parse(numberOfGlyphs);
		}

		internal CharacterMapTable(int numberOfGlyphs, Stream stream, byte[] tableEntry, int offset, int length)
			: base(stream, tableEntry, offset, length)
		{
			Parse(numberOfGlyphs);
		}

		internal int[] GlyphIndexToUnicodes
		{
			get { return glyphIndexToUnicodes; }
		}

		/// <summary>
		/// True when the font has a format 12 subtable, so code points above U+FFFF map.
		/// </summary>
		internal bool FullUnicodeSupport
		{
			get { return fullUnicodeSupport; }
		}

		internal bool MicrosoftEncodingIdOnePresent
		{
			get { return microsoftEncodingIdOnePresent; }
		}

		/// <summary>
		/// Glyph of a code point, 0 (.notdef) when the font has none.
		/// </summary>
		internal int GetGlyph(int codePoint)
		{
			int glyph;
			if (glyphs.TryGetValue(codePoint, out glyph))
			{
				return glyph;
			}
			// Symbol fonts place their codes at U+F000 and up, so code 0x41 falls back to U+F041.
			if (symbolic && codePoint < 256 && glyphs.TryGetValue(0xF000 + codePoint, out glyph))
			{
				return glyph;
			}
			return 0;
		}

		internal char GetGlyphIndex(char character)
		{
			return (char)GetGlyph(character);
		}

		internal char GetGlyphIndex(int codePoint)
		{
			return (char)GetGlyph(codePoint);
		}

		/// <summary>
		/// Copies the table unchanged into a subset: glyph indices keep their numbers there.
		/// </summary>
		internal void WriteTable(TableBuilder builder, int tableIndex)
		{
			builder.PadToFourBytes();
			builder.WriteTableRecord(tableIndex, Data.Length, cmapTag);
			builder.AppendBytes(Data);
		}

		private void Parse(int numberOfGlyphs)
		{
			// Sized even without data, so GlyphIndexToUnicodes is then all zeros rather than null.
			glyphIndexToUnicodes = new int[numberOfGlyphs];
			if (Data == null)
			{
				return;
			}
			int count = ReadUInt16(2);
			int full = -1, bmp = -1, symbol = -1, unicode = -1;
			for (int i = 0; i < count; i++)
			{
				// Encoding records are 8 bytes each from offset 4: the third record (i = 2) starts
				// at 20.
				int record = 4 + i * 8;
				int platform = ReadUInt16(record);
				int encoding = ReadUInt16(record + 2);
				int offset = ReadInt32(record + 4);
				int format = ReadUInt16(offset);
				if (platform == 3 && encoding == 10 && format == 12)
				{
					full = offset;
				}
				else if (platform == 3 && encoding == 1 && format == 4)
				{
					bmp = offset;
					microsoftEncodingIdOnePresent = true;
				}
				else if (platform == 3 && encoding == 0 && format == 4)
				{
					symbol = offset;
				}
				else if (platform == 0 && (format == 4 || format == 12) && unicode == -1)
				{
					unicode = offset;
				}
			}
			// One subtable is read, in this order of preference: full Unicode, BMP, symbol, then
			// Unicode platform.
			if (full != -1)
			{
				fullUnicodeSupport = true;
				ReadFormat12(full);
			}
			else if (bmp != -1)
			{
				ReadFormat4(bmp);
			}
			else if (symbol != -1)
			{
				symbolic = true;
				ReadFormat4(symbol);
			}
			else if (unicode != -1)
			{
				if (ReadUInt16(unicode) == 12)
				{
					fullUnicodeSupport = true;
					ReadFormat12(unicode);
				}
				else
				{
					ReadFormat4(unicode);
				}
			}
		}

		private void ReadFormat4(int offset)
		{
			// The field holds twice the segment count. With 4 segments, end codes start at
			// offset+14, start codes at +24 (after the 2-byte pad), deltas at +32 and range
			// offsets at +40.
			int segments = ReadUInt16(offset + 6) / 2;
			int ends = offset + 14;
			int starts = ends + segments * 2 + 2;
			int deltas = starts + segments * 2;
			int rangeOffsets = deltas + segments * 2;
			for (int s = 0; s < segments; s++)
			{
				int end = ReadUInt16(ends + s * 2);
				int start = ReadUInt16(starts + s * 2);
				int delta = ReadInt16(deltas + s * 2);
				int rangeOffset = ReadUInt16(rangeOffsets + s * 2);
				// Code 0xFFFF is never mapped, even inside a segment.
				for (int c = start; c <= end && c != 0xFFFF; c++)
				{
					int glyph;
					if (rangeOffset == 0)
					{
						// Modulo 65536: code 0x20 with delta -29 gives glyph 3.
						glyph = (c + delta) & 0xFFFF;
					}
					else
					{
						// The range offset counts in bytes from its own slot in the array;
						// positions past the data are skipped.
						int position = rangeOffsets + s * 2 + rangeOffset + (c - start) * 2;
						if (position + 1 >= Data.Length)
						{
							continue;
						}
						glyph = ReadUInt16(position);
						// A 0 read from the glyph array stays .notdef and does not get the delta.
						if (glyph != 0)
						{
							glyph = (glyph + delta) & 0xFFFF;
						}
					}
					Add(c, glyph);
				}
			}
		}

		private void ReadFormat12(int offset)
		{
			int groups = ReadInt32(offset + 12);
			for (int g = 0; g < groups; g++)
			{
				int group = offset + 16 + g * 12;
				int start = ReadInt32(group);
				int end = ReadInt32(group + 4);
				int glyph = ReadInt32(group + 8);
				for (int c = start; c <= end; c++)
				{
					// Glyphs run consecutively in a group: start 0x10000 with glyph 5 maps 0x10002
					// to 7.
					Add(c, glyph + c - start);
				}
			}
		}

		private void Add(int codePoint, int glyph)
		{
			// Glyph 0 is never stored, and the first glyph seen for a code point wins.
			if (glyph == 0 || glyphs.ContainsKey(codePoint))
			{
				return;
			}
			glyphs.Add(codePoint, glyph);
			// The first code point added for a glyph wins, which is the lowest when ranges ascend.
			// Glyphs beyond the glyph count get no reverse entry.
			if (glyph < glyphIndexToUnicodes.Length && glyphIndexToUnicodes[glyph] == 0)
			{
				glyphIndexToUnicodes[glyph] = codePoint;
			}
		}
	}
}
