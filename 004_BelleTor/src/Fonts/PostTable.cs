/*
 * Parses the italic angle and the underline metrics from a font's post table, scaling the
 * underline values to 1000 units per em. It can also copy the table unchanged into a rebuilt font
 * through TableBuilder, using the raw bytes saved in tableData before ReleaseData.
 */
using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	internal class PostTable : LayoutTable
	{
		private float italicAngle;
		private short underlinePosition;
		private short underlineThickness;
		private byte[] tableData;

		internal PostTable(Stream stream, byte[] tableEntry, int offset, int unitsPerEm) : base(stream, tableEntry, offset)
		{
			// Offset 4 is read as a fixed-point angle; offsets 8 and 10 are read as signed
			// underline position and thickness in font units.
			italicAngle = ReadFixed(4);
			underlinePosition = (short)((ReadInt16(8) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			// Rounded the same way as the position: a thickness of 100 in a 2048-unit font gives
			// (102400 + 1024) / 2048 = 50.5, truncated to 50.
			underlineThickness = (short)((ReadInt16(10) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			ReleaseData();
		}

		internal PostTable(FontStreamReader reader, byte[] tableEntry, int offset, int unitsPerEm) : base(reader, tableEntry, offset)
		{
			italicAngle = ReadFixed(4);
			underlinePosition = (short)((ReadInt16(8) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			underlineThickness = (short)((ReadInt16(10) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			// Captured before ReleaseData, so WriteTable still has the bytes.
			tableData = Data;
			ReleaseData();
		}

		internal PostTable(Stream stream, byte[] tableEntry, int offset, int unitsPerEm, int length) : base(stream, tableEntry, offset, length)
		{
			italicAngle = ReadFixed(4);
			underlinePosition = (short)((ReadInt16(8) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			underlineThickness = (short)((ReadInt16(10) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			tableData = Data;
			ReleaseData();
		}

		internal float ItalicAngle
		{
			get
			{
				return italicAngle;
			}
		}

		internal short UnderlinePosition
		{
			get
			{
				return underlinePosition;
			}
		}

		internal short UnderlineThickness
		{
			get
			{
				return underlineThickness;
			}
		}

		internal void WriteTable(TableBuilder builder, int tableIndex)
		{
			// Aligns the table start to four bytes first, because WriteTableRecord takes the
			// offset from the builder's current position.
			builder.PadToFourBytes();
			builder.WriteTableRecord( tableIndex, tableData.Length, postTag);
			builder.AppendBytes(tableData);
		}

		private static byte[] postTag =
		{
			112,
			111,
			115,
			116
		};
	}
}
