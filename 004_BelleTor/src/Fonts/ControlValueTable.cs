using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	/// <summary>
	/// The TrueType control values (the 'cvt ' table), kept as raw bytes
	/// and copied unchanged into an embedded subset, like PrepTable.
	/// </summary>
	internal class ControlValueTable : LayoutTable
	{
		internal ControlValueTable(Stream stream, byte[] tableEntry, int offset) : base(stream, tableEntry, offset)
		{
		}

		internal ControlValueTable(FontStreamReader reader, byte[] tableEntry, int offset) : base(reader, tableEntry, offset)
		{
		}

		internal ControlValueTable(Stream stream, byte[] tableEntry, int offset, int length) : base(stream, tableEntry, offset, length)
		{
		}

		internal void WriteTable(TableBuilder builder, int tableIndex)
		{
			builder.PadToFourBytes();
			builder.WriteTableRecord(tableIndex, Data.Length, tag);
			builder.AppendBytes(Data);
		}

		private static byte[] tag = { 99,118,116,32 };
	}
}
