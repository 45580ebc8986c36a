namespace TextShaping;

/// <summary>
/// ShapeExecutor's fallbacks for fonts without GPOS mark positioning, and for spaces the font
/// has no glyph of its own for.
/// </summary>
internal static class PostProcessor
{
	private const int AttachedBelow = 220;

	private const int AttachedAbove = 230;

	/// <summary>
	/// Reduces the combining class of each mark to below (220) or above (230), the two placements
	/// the fallback positioning makes.
	/// </summary>
	internal static void RecategorizeMarks(ShapeContext context)
	{
		OpenTypeLayout.GlyphInfo[] info = context.Buffer.Info;
		for (int i = 0; i < context.Buffer.Len; i++)
		{
			int combiningClass = GlyphInfoHelper.GetExtraProps(info[i]);
			if (combiningClass == 0)
			{
				continue;
			}
			bool below = combiningClass == 202 || combiningClass == 214 || combiningClass == 218 || combiningClass == 220 || combiningClass == 222;
			GlyphInfoHelper.SetSyllableValue(info[i], below ? AttachedBelow : AttachedAbove);
		}
	}

	/// <summary>
	/// Centres each mark horizontally on the base glyph before it; with adjustOffsets the mark's
	/// own advance is taken back too.
	/// </summary>
	internal static void PositionMarks(ShapeContext context, bool adjustOffsets)
	{
		GlyphBuffer buffer = context.Buffer;
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		int baseIndex = -1;
		for (int i = 0; i < buffer.Len; i++)
		{
			if (!GlyphInfoHelper.IsMarkCategory(info[i]) || baseIndex < 0)
			{
				baseIndex = i;
				continue;
			}
			int baseAdvance = info[baseIndex].x_advance;
			int markWidth = context.OutlineData.HmtxTable.GetAdvanceWidth(info[i].CodePoint);
			int shift = -(baseAdvance + markWidth) / 2;
			for (int j = baseIndex + 1; j < i; j++)
			{
				shift -= info[j].x_advance;
			}
			if (adjustOffsets)
			{
				shift -= info[i].x_advance;
			}
			info[i].x_offset += shift;
			info[i].x_advance = 0;
		}
	}

	/// <summary>
	/// Space characters drawn with a fallback glyph of no width take the width of the space glyph.
	/// </summary>
	internal static void AdjustSpaces(ShapeContext context, GlyphBuffer buffer)
	{
		int space = 0;
		if (!context.OutlineData.TryGetGlyphIndex(0x20, ref space))
		{
			return;
		}
		int width = context.OutlineData.HmtxTable.GetAdvanceWidth(space);
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		for (int i = 0; i < buffer.Len; i++)
		{
			if (GlyphInfoHelper.GetUnicodeType(info[i]) == (GeneralCategory)29 && info[i].x_advance == 0)
			{
				info[i].x_advance = width;
			}
		}
	}
}
