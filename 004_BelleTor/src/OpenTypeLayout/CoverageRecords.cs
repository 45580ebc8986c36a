using Fonts;

namespace OpenTypeLayout
{
	/// <summary>
	/// One range of a format 2 coverage table: first and last glyph, and the coverage index of the
	/// first glyph (6 bytes).
	/// </summary>
	internal class RangeRecord
	{
		internal RangeRecord(int offset, LayoutTable table)
		{
			Start = table.ReadUInt16(offset);
			End = table.ReadUInt16(offset + 2);
			StartCoverageIndex = table.ReadUInt16(offset + 4);
		}

		internal int Start { get; }

		internal int End { get; }

		internal int StartCoverageIndex { get; }
	}

	/// <summary>
	/// One record of a GPOS mark array: the mark class and its anchor, whose offset is relative to
	/// the start of the mark array (4 bytes).
	/// </summary>
	internal class MarkRecord
	{
		internal MarkRecord(int offset, int arrayStart, GposTable table)
		{
			ClassIndex = table.ReadUInt16(offset);
			MarkAnchor = LookupSubtableFactory.CreateAnchor(arrayStart + table.ReadUInt16(offset + 2), table);
		}

		internal int ClassIndex { get; }

		internal IGlyphPoint MarkAnchor { get; }
	}
}
