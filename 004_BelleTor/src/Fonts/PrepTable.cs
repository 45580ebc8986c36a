/*
 * Holds a font's prep table as raw bytes and copies it unchanged into a font being rebuilt by
 * TableBuilder. It never calls ReleaseData, and WriteTable reads Data directly.
 */
using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	internal class PrepTable : LayoutTable
	{
		internal PrepTable(Stream stream, byte[] tableEntry, int offset) : base(stream, tableEntry, offset)
		{
		}

		internal PrepTable(FontStreamReader reader, byte[] tableEntry, int offset) : base(reader, tableEntry, offset)
		{
		}

		internal PrepTable(Stream stream, byte[] tableEntry, int offset, int length) : base(stream, tableEntry, offset, length)
		{
		}

		internal void WriteTable(TableBuilder builder, int tableIndex)
		{
			// Padding must come first, because WriteTableRecord records the current position as
			// the table's offset.
			builder.PadToFourBytes();
			builder.WriteTableRecord( tableIndex, Data.Length, prepTag);
			builder.AppendBytes(Data);
		}

		private static byte[] prepTag =
		{
			112,
			114,
			101,
			112
		};
	}
}
