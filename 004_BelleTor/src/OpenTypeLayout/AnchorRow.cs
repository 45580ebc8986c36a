/*
 * Reads classCount anchor offsets from the shared position and advances it two bytes per entry, so
 * the next row starts where this one ends; a zero offset leaves that class's anchor null.
 */
using Fonts;

namespace OpenTypeLayout {
	internal class AnchorRow {
	
		private IGlyphPoint[] baseAnchors;
	
		internal AnchorRow(ref int position, int start, GposTable table, int classCount)
		{
			this.baseAnchors = new IGlyphPoint[classCount];
			for (int i = 0; i < classCount; i++) {
				int anchorOffset = table.ReadUInt16(position);
				position += 2;
				if (anchorOffset != 0) {
					this.baseAnchors[i] = LookupSubtableFactory.CreateAnchor(start + anchorOffset, table);
				}
			}
		}
		
		internal IGlyphPoint[] BaseAnchors {
			get {
				return this.baseAnchors;
			}
		}
	}
}
