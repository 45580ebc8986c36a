namespace Core.BelleTor.Text
{
	internal abstract partial class TextLayout2
	{
		private float baseLine;
		private bool baseLineSet;

		/// <summary>
		/// Places the lines on the given baseline (distance from a line's top) instead of the
		/// font's own, so that runs of a rich-text line share the tallest one's.
		/// </summary>
		internal void SetBaseLine(float value)
		{
			baseLine = value;
			baseLineSet = true;
		}

		/// <summary>
		/// Drops the last count visible lines (and any laid out after them); the text they held is
		/// laid out again by the caller. The lines left stand as the whole layout.
		/// </summary>
		internal void RemoveLastLines(int count)
		{
			SetLines(false);
			int first = System.Math.Max(0, visibleLineCount - count);
			lines.RemoveRange(first, lines.Count - first);
			lineArray = null;
			visibleLineCount = first;
			allLinesCalculated = true;
		}
	}
}
