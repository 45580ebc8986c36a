/*
 * Parses a GPOS anchor array: a row count, then that many rows of classCount anchor offsets, each
 * row read by AnchorRow with offsets relative to the array start.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	internal class AnchorMatrix {
	
		private AnchorRow[] baseRecords;
	
		internal AnchorMatrix(int offset, int classCount, GposTable table)
		{
			int start = offset;
			int count = table.ReadUInt16(offset);
			offset += 2;
			this.baseRecords = new AnchorRow[count];
			for (int i = 0; i < count; i++) {
				this.baseRecords[i] = new AnchorRow(ref offset, start, table, classCount);
			}
		}
		
		internal AnchorRow[] BaseRecords {
			get {
				return this.baseRecords;
			}
		}
	}
}
