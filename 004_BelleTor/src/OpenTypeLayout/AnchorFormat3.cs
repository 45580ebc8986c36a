/*
 * Reads the signed x and y coordinates that follow a format 3 GPOS anchor's format word, and
 * reports format 3 through IGlyphPoint.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	internal class AnchorFormat3 : IGlyphPoint {
	
		private short x;
	
		private short y;
	
		internal AnchorFormat3(int offset, GposTable table)
		{
			offset += 2;
			this.x = (short)table.ReadUInt16Raw(offset);
			offset += 2;
			this.y = (short)table.ReadUInt16Raw(offset);
		}
		
		short IGlyphPoint.XCoordinate {
			get {
				return this.x;
			}
		}
		
		short IGlyphPoint.YCoordinate {
			get {
				return this.y;
			}
		}
		
		int IGlyphPoint.Format {
			get {
				return 3;
			}
		}
	}
}
