/*
 * Reads the cap height from a font's PCLT table, scales it to 1000 units per em, keeps only that
 * value and releases the table's raw bytes.
 */
using System.IO;

using App.Imaging.Fax;

namespace Fonts
{
	internal class PcltTable : LayoutTable
	{
		private short capHeight;

		internal PcltTable(short unitsPerEm, Stream stream, byte[] tableEntry, int offset) : base(stream, tableEntry, offset)
		{
			// Adding half of unitsPerEm before dividing rounds to the nearest unit: a raw 1434 in
			// a 2048-unit font gives (1434000 + 1024) / 2048 = 700.7, truncated to 700.
			capHeight = (short)((ReadUInt16(16) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			ReleaseData();
		}

		internal PcltTable(short unitsPerEm, FontStreamReader reader, byte[] tableEntry, int offset) : base(reader, tableEntry, offset)
		{
			capHeight = (short)((ReadUInt16(16) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			ReleaseData();
		}

		internal PcltTable(short unitsPerEm, Stream stream, byte[] tableEntry, int offset, int length) : base(stream, tableEntry, offset, length)
		{
			capHeight = (short)((ReadUInt16(16) * 1000.0F + unitsPerEm / 2) / unitsPerEm);
			ReleaseData();
		}

		internal short CapHeight
		{
			get
			{
				return capHeight;
			}
		}
	}
}
