namespace Fonts;

/// <summary>
/// The font metrics ShapeExecutor's fallback steps ask for (kern-table kerning between two
/// glyphs, vertical advance and origin), in the font's 1000-unit space.
/// </summary>
internal abstract partial class OpenTypeFont
{
	/// <summary>
	/// Fallback kerning of the glyph pair at first and second: the kern-table value is split
	/// between the two advances and the second glyph moves back by its half.
	/// </summary>
	internal void ResetLayout(TextShaping.GlyphBuffer buffer, int first, int second)
	{
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		int kern = GetGlyphKerning(info[first].CodePoint, info[second].CodePoint);
		if (kern == 0)
		{
			return;
		}
		int kern1 = kern >> 1;
		int kern2 = kern - kern1;
		info[first].x_advance += kern1;
		info[second].x_advance += kern2;
		info[second].x_offset += kern2;
		buffer.UnsafeRange(first, second + 1);
	}

	private int GetGlyphKerning(int left, int right)
	{
		if (kernTable == null || kernTable.KernSubTable == null)
		{
			return 0;
		}
		foreach (KernSubTable subTable in kernTable.KernSubTable)
		{
			if (subTable.KernPair == null || subTable.KernPair.Length == 0)
			{
				continue;
			}
			int index = FindKernPairIndex(subTable, left);
			if (index < 0)
			{
				continue;
			}
			while (index > 0 && subTable.KernPair[index - 1].Left == left)
			{
				index--;
			}
			for (; index < subTable.KernPair.Length && subTable.KernPair[index].Left == left; index++)
			{
				if (subTable.KernPair[index].Right == right)
				{
					return (int)subTable.KernPair[index].Uints;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Vertical advance of a glyph: one line (ascent to descent), downwards.
	/// </summary>
	internal int GetLayoutRevision()
	{
		return -(HheaTable.Ascent - HheaTable.Descent);
	}

	/// <summary>
	/// Moves a glyph from its vertical origin (centre of its advance, at the ascent) to the
	/// horizontal one.
	/// </summary>
	internal void FlushLayout(OpenTypeLayout.GlyphInfo glyph)
	{
		glyph.x_offset -= HmtxTable.GetAdvanceWidth(glyph.CodePoint) / 2;
		glyph.y_offset -= HheaTable.Ascent;
	}
}
