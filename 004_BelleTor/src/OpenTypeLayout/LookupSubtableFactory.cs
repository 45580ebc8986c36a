/*
 * Builds coverage, class definition and anchor readers from the format word at an offset. Coverage
 * and class definitions return null for any format other than 1 or 2. Anchors fall back to format
 * 3 for every other format, so this method never returns a null anchor.
 */
using Fonts;

namespace OpenTypeLayout {
	internal class LookupSubtableFactory {
	
		internal static ICoverageTable CreateCoverage(int offset, LayoutTable table)
		{
			ushort format = (ushort)table.ReadUInt16(offset);
			if (format == 1) {
				return new CoverageFormat1(offset, table);
			}
			if (format == 2) {
				return new CoverageFormat2(offset, table);
			}
			return null;
		}
		
		internal static IClassDefinition CreateClassDefinition(int offset, LayoutTable table)
		{
			ushort format = (ushort)table.ReadUInt16(offset);
			if (format == 1) {
				return new ClassFormat1Table(offset, table);
			}
			if (format == 2) {
				return new ClassFormat2Table(offset, table);
			}
			return null;
		}
		
		internal static IGlyphPoint CreateAnchor(int offset, GposTable table)
		{
			int format = table.ReadUInt16(offset);
			if (format == 1) {
				return new AnchorFormat1(offset, table);
			}
			if (format == 2) {
				return new AnchorFormat2(offset, table);
			}
			return new AnchorFormat3(offset, table);
		}
		
		public LookupSubtableFactory()
		{
		}
	}
}
