/*
 * Reads a counted list of 16-bit glyph ids at a GSUB offset into Glyphs; MultipleSubstitution uses
 * it for its sequences.
 */
using Fonts;

namespace OpenTypeLayout {
	internal class GlyphSet {
	
		internal ushort[] Glyphs;
	
		internal GlyphSet(int offset, GsubTable table)
		{
			int count = table.ReadUInt16(offset);
			offset += 2;
			this.Glyphs = new ushort[count];
			for (int i = 0; i < count; i += 1) {
				this.Glyphs[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
		}
	}
}
