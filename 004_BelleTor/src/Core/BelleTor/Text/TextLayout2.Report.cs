using System;

namespace Core.BelleTor.Text
{
	/// <summary>
	/// What the report's text blocks need to split their lines over pages.
	/// </summary>
	internal abstract partial class TextLayout2
	{
		/// <summary>
		/// The lines that start at offset y or below: the text that does not fit into height y,
		/// laid out in the rest of this box's height. Null when all the text fits above y.
		/// </summary>
		internal TextLayout2 SplitFrom(float y)
		{
			TextLayout2 above = Clone();
			above.Height = y;
			return above.GetOverflow(Width, Math.Max(Height - y, 0f));
		}

		/// <summary>
		/// The first line after which the text may be divided: one line stays on the page.
		/// </summary>
		internal int GetFirstBreakLine()
		{
			return Math.Min(1, VisibleLineCount);
		}

		/// <summary>
		/// The last line after which the text may be divided: one line goes to the next page.
		/// </summary>
		internal int GetLastBreakLine()
		{
			return Math.Max(VisibleLineCount - 1, 0);
		}
	}
}
