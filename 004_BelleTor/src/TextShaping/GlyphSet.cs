using System.Collections.Generic;
using OpenTypeLayout;

namespace TextShaping
{
	/// <summary>
	/// The glyphs that a lookup or subtable can act on, held as the coverage tables it was given:
	/// a glyph is in the set when one of them covers it.
	/// </summary>
	internal class GlyphSet
	{
		private readonly List<ICoverageTable> coverages = new List<ICoverageTable>();

		internal void Add(ICoverageTable coverage)
		{
			if (coverage != null)
			{
				coverages.Add(coverage);
			}
		}

		internal bool Contains(int glyph)
		{
			for (int i = 0; i < coverages.Count; i++)
			{
				if (coverages[i].GetCoverageIndex(glyph) >= 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
