/*
 * Pairs a box layout element with a selected flag and the line count that element had when this
 * object was built, all exposed read-only.
 */
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class LineInfo
	{
		private Layout.BoxLayoutElement element;

		private bool hasSelected;

		private int lineCount = 1;

		internal LineInfo(Layout.BoxLayoutElement element, bool hasSelected)
		{
			this.element = element;
			this.hasSelected = hasSelected;
			// The count is read once here and replaces the default of 1, so later changes to the
			// element's lines are not seen.
			this.lineCount = element.Lines.LineCount;
		}

		internal Layout.BoxLayoutElement Element
		{
			get
			{
				return this.element;
			}
		}

		internal bool HasSelected
		{
			get
			{
				return this.hasSelected;
			}
		}

		internal int LineCount
		{
			get
			{
				return this.lineCount;
			}
		}
	}
}
