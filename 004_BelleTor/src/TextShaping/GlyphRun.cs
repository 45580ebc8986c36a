namespace TextShaping
{
	/// <summary>
	/// A glyph sequence handed to a lookup as a whole (GlyphInfoHelper.ApplyLookup): the glyph
	/// array, where the run starts in it, and how many glyphs it holds.
	/// </summary>
	internal class GlyphRun
	{
		internal int[] Glyphs;

		internal int GlyphsStartIndex;

		internal int Glyphs_length;

		internal GlyphRun(int[] glyphs, int start, int length)
		{
			Glyphs = glyphs;
			GlyphsStartIndex = start;
			Glyphs_length = length;
		}
	}
}
