using System;
using System.Collections.Generic;
using System.Text;
using Core.BelleTor.IO;

namespace Fonts
{
	/// <summary>
	/// Writes the ToUnicode CMap of an embedded font: for each glyph the subset uses, the
	/// Unicode text it stands for, so that text can be searched and copied. Header ends in one
	/// bfchar block whose count field (five places, its last digit at byte 242)
	/// WriteMappingCount fills in once the mappings are written; Trailer ends the block and the
	/// CMap. ToUnicodeCMap writes the same header and trailer.
	/// </summary>
	internal class CMapWriter
	{
		private const int CountPosition = 242;

		internal static readonly byte[] Header = Encoding.ASCII.GetBytes(
			"/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n" +
			"/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n" +
			"/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n" +
			"1 begincodespacerange\n<0000> <FFFF>\nendcodespacerange\n" +
			"      beginbfchar\n");

		internal static readonly byte[] Trailer = Encoding.ASCII.GetBytes(
			"endbfchar\nendcmap\nCMapName currentdict /CMap defineresource pop\nend\nend\n");

		private static readonly byte[] hexDigits = Encoding.ASCII.GetBytes("0123456789ABCDEF");

		private readonly bool[] glyphsUsed;
		private readonly bool fullUnicode;
		private byte[] data = new byte[1024];
		private int position;
		private int mappingCount;

		internal CMapWriter(bool[] glyphsUsed, bool fullUnicode)
		{
			this.glyphsUsed = glyphsUsed;
			this.fullUnicode = fullUnicode;
		}

		protected byte[] Data
		{
			get { return data; }
		}

		protected int Position
		{
			get { return position; }
			set { position = value; }
		}

		protected int MappingCount
		{
			get { return mappingCount; }
			set { mappingCount = value; }
		}

		/// <summary>
		/// The whole CMap: header, a mapping for each used glyph that has a Unicode value
		/// (glyph 0 never), trailer.
		/// </summary>
		internal virtual void WriteUnicodeMappings(int[] glyphIndexToUnicodes)
		{
			WriteBytes(Header);
			for (int glyph = 1; glyph < glyphsUsed.Length && glyph < glyphIndexToUnicodes.Length; glyph++)
			{
				if (glyphsUsed[glyph] && glyphIndexToUnicodes[glyph] > 0)
				{
					WriteMapping((char)glyph, glyphIndexToUnicodes[glyph]);
				}
			}
			WriteMappingCount();
			WriteBytes(Trailer);
		}

		/// <summary>
		/// Glyph to Unicode value of each used glyph, for merging into a font already written.
		/// </summary>
		internal Dictionary<int, long> BuildUnicodeMap(int[] glyphIndexToUnicodes)
		{
			Dictionary<int, long> map = new Dictionary<int, long>();
			for (int glyph = 1; glyph < glyphsUsed.Length && glyph < glyphIndexToUnicodes.Length; glyph++)
			{
				if (glyphsUsed[glyph] && glyphIndexToUnicodes[glyph] > 0)
				{
					map[glyph] = glyphIndexToUnicodes[glyph];
				}
			}
			return map;
		}

		/// <summary>
		/// Writes the CMap as a stream object and its length as the object after it: the fonts
		/// that write a CMap count two objects for it.
		/// </summary>
		internal void Write(PdfWriter writer)
		{
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthKey);
			writer.WriteReference(writer.GetObjectNumber(1));
			writer.WriteDictionaryClose();
			writer.WriteStream(data, position);
			writer.WriteEndObject();
			writer.WriteBeginObject();
			writer.WriteNumber(position);
			writer.WriteEndObject();
		}

		/// <summary>
		/// One mapping line: the glyph, then its Unicode value (a surrogate pair for values above
		/// U+FFFF when the font maps them).
		/// </summary>
		protected void WriteMapping(char glyph, int unicode)
		{
			MappingCount++;
			Reserve(20);
			WriteGlyphCode(glyph);
			data[position++] = 32;
			data[position++] = 60;
			if (unicode > 0xFFFF && fullUnicode)
			{
				string pair = char.ConvertFromUtf32(unicode);
				WriteHex4(pair[0]);
				WriteHex4(pair[1]);
			}
			else
			{
				WriteHex4(unicode & 0xFFFF);
			}
			data[position++] = 62;
			data[position++] = 10;
		}

		/// <summary>
		/// Writes the glyph code as four hex digits in angle brackets.
		/// </summary>
		protected void WriteGlyphCode(char glyph)
		{
			Reserve(6);
			data[position++] = 60;
			WriteHex4(glyph);
			data[position++] = 62;
		}

		protected void WriteBytes(byte[] bytes)
		{
			Grow(bytes.Length);
			Array.Copy(bytes, 0, data, position, bytes.Length);
			position += bytes.Length;
		}

		/// <summary>
		/// One hex digit of the low four bits.
		/// </summary>
		protected void WriteHexDigit(int value)
		{
			data[position++] = hexDigits[value & 15];
		}

		/// <summary>
		/// Makes room for count more bytes.
		/// </summary>
		protected void Reserve(int count)
		{
			Grow(count);
		}

		/// <summary>
		/// Writes the number of mappings into the count field of the header, last digit at
		/// byte 242, leading places left blank.
		/// </summary>
		protected void WriteMappingCount()
		{
			int number = MappingCount;
			int index = CountPosition;
			do
			{
				data[index--] = (byte)('0' + number % 10);
				number /= 10;
			}
			while (number > 0 && index > CountPosition - 5);
		}

		private void WriteHex4(int value)
		{
			WriteHexDigit(value >> 12);
			WriteHexDigit(value >> 8);
			WriteHexDigit(value >> 4);
			WriteHexDigit(value);
		}

		private void Grow(int count)
		{
			if (position + count > data.Length)
			{
				Array.Resize(ref data, Math.Max(data.Length * 2, position + count));
			}
		}
	}
}
