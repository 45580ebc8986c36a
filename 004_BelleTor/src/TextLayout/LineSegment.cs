namespace TextLayout
{
	/// <summary>
	/// A piece of a laid-out line: the run of glyphs Start..End (inclusive) of the paragraph's
	/// shaped buffer, and whether they run right to left (then they are shown in reverse order).
	/// </summary>
	internal class LineSegment : OpenTypeLayout.BidiRun
	{
		internal LineSegment(int start, int end, bool rightToLeft) : base(start, end)
		{
			RightToLeft = rightToLeft;
		}

		internal bool RightToLeft { get; }
	}
}
