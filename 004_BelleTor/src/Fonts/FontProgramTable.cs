using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	/// <summary>
	/// The TrueType font program (the 'fpgm' table), kept as raw bytes
	/// and copied unchanged into an embedded subset, like PrepTable.
	/// </summary>
	internal class FontProgramTable : LayoutTable
	{
		internal FontProgramTable(Stream stream, byte[] tableEntry, int offset) : base(stream, tableEntry, offset)
		{
		}

		internal FontProgramTable(FontStreamReader reader, byte[] tableEntry, int offset) : base(reader, tableEntry, offset)
		{
		}

		internal FontProgramTable(Stream stream, byte[] tableEntry, int offset, int length) : base(stream, tableEntry, offset, length)
		{
		}

		internal void WriteTable(TableBuilder builder, int tableIndex)
		{
			builder.PadToFourBytes();
			builder.WriteTableRecord(tableIndex, Data.Length, tag);
			builder.AppendBytes(Data);
		}

		private static byte[] tag = { 102,112,103,109 };
	}
}
