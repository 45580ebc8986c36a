/*
 * Extends the CMap writer so that a glyph can map to a string of several characters.
 * WriteUnicodeMappings writes the header, then one-to-one mappings for used glyphs, then each
 * custom glyph-to-text pair from the font subset, and closes with the mapping count and trailer.
 */
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace Fonts
{
	internal class FullUnicodeCMapWriter : CMapWriter
	{
		private FontSubset fontSubset;

		internal FullUnicodeCMapWriter(FontSubset used, bool fullUnicode) : base(used.GlyphsUsed, fullUnicode)
		{
			fontSubset = used;
		}

		internal override void WriteUnicodeMappings(int[] glyphIndexToUnicodes)
		{
			WriteBytes(Header);
			// Starts at 1, so glyph 0 never gets a mapping, and a Unicode value of zero also means
			// no mapping is written.
			for(char i = '\u0001'; i < fontSubset.GlyphsUsed.Length; i++)
			{
				if(fontSubset.GlyphsUsed[i] && glyphIndexToUnicodes[i] > 0)
				{
					WriteMapping(i, glyphIndexToUnicodes[i]);
				}

			}
			// Multi-character mappings come after the single-character ones, inside the same block
			// that WriteMappingCount closes.
			for(int i = 0; i < fontSubset.CustomUnicodeMappings.Count; i++)
			{
				// CustomUnicodeMappings and MultiCharTexts are parallel lists: entry i of each
				// describes the same glyph.
				WriteMultiCharMapping((ushort)fontSubset.CustomUnicodeMappings[i],(char[])fontSubset.MultiCharTexts[i]);
			}
			WriteMappingCount();
			WriteBytes(Trailer);
		}

		private void WriteMultiCharMapping(ushort glyph, char[] characters)
		{
			// Counted like the single mappings, so the total written by WriteMappingCount includes
			// these.
			MappingCount++;
			Reserve(8 + characters.Length * 6);
			WriteGlyphCode((char)glyph);
			Data[Position++] = 32;
			WriteHexString( characters);
			Data[Position++] = 10;
		}

		private void WriteHexString(char[] characters)
		{
			Data[Position++] = 60;
			
			for(int i = 0; i < characters.Length; i++)
			{
				// Shifts of 12, 8, 4 and 0 bring each nibble to the bottom, highest first; the
				// char 0x00E9 gives the digits 0, 0, E, 9.
				WriteHexDigit(characters[i] >> 12);
				WriteHexDigit(characters[i] >> 8);
				WriteHexDigit(characters[i] >> 4);
				WriteHexDigit(characters[i]);
			}
			Data[Position++] = 62;
		}
	}
}
