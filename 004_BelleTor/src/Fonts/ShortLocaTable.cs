/*
 * Handles the short loca format, in which each entry is a 16-bit glyph offset stored divided by
 * two. The constructors expand the entries into byte offsets. WriteGlyphLocations either copies
 * the original table or, for a subset, rebuilds it from the glyph locations and end location that
 * the TableBuilder collected while glyph data was written.
 */
using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	internal class ShortLocaTable : LocaTable
	{
		internal ShortLocaTable(ushort glyphCount, Stream stream, byte[] tableEntry, int offset) : base(glyphCount, stream, tableEntry, offset)
		{
			for (ushort i=0; i<glyphCount; i++)
			{
				// Stored values are halved offsets, so a stored 16 becomes byte offset 32.
				GlyphLocations[i] = ReadUInt16(i * 2) * 2;
			}
		}

		internal ShortLocaTable(ushort glyphCount, FontStreamReader reader, byte[] tableEntry, int offset) : base(glyphCount, reader, tableEntry, offset)
		{
			for (ushort i=0; i<glyphCount; i++)
			{
				GlyphLocations[i] = ReadUInt16(i * 2) * 2;
			}
		}

		internal ShortLocaTable(ushort glyphCount, Stream stream, byte[] tableEntry, int offset, int length) : base(glyphCount, stream, tableEntry, offset, length)
		{
			for (ushort i=0; i<glyphCount; i++)
			{
				GlyphLocations[i] = ReadUInt16(i * 2) * 2;
			}
		}
		
		internal override void WriteGlyphLocations(TableBuilder builder, bool subset, int tableIndex)
		{
			if (subset)
			{
				builder.PadToFourBytes();
				// One entry per glyph plus a final end offset, two bytes each.
				int tableLength = (builder.GlyphLocations.Length + 1) * 2;
				builder.WriteTableRecord( tableIndex, tableLength, LocaTag);
				// Space is reserved first and then filled from the end backwards, so an unused
				// glyph (location -1) takes the start of the next used glyph and gets zero length.
				// For example, locations 0, -1, 40 with end 100 give the entries 0, 20, 20, 50.
				builder.AdvancePosition( tableLength);

				int endLoc = builder.GlyphEndLocation;
				// Position now sits just past the reserved table, so the last two bytes take the
				// end location.
				int offset = builder.Position - 2;
				builder.WriteUInt16At( offset, endLoc / 2);
				offset -= 2;
				for (int i=builder.GlyphLocations.Length - 1; i>=0; i--)
				{
					if (endLoc != builder.GlyphLocations[i] && builder.GlyphLocations[i] >= 0)
					{
						endLoc = builder.GlyphLocations[i];
					}
					builder.WriteUInt16At(offset, endLoc / 2);
					offset -= 2;
				}
				builder.PadToFourBytes();
			}
			else
			{
				builder.PadToFourBytes();
				builder.WriteTableRecord(tableIndex, Data.Length, LocaTag);
				builder.AppendBytes(Data);
			}
		}
	}

}
