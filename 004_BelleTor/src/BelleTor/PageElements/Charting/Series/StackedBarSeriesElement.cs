/*
 * A stacked bar member series whose values live in a StackedBarSeries bound to itself. Values
 * casts the base's stored value set back to that type, and the position range only widens.
 */
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A member of an IndexedStackedBarPlot: bars at index positions, whose values are a
	/// Values.StackedBarSeries.
	/// </summary>
	internal class StackedBarSeriesElement : StackedBarSeriesBase
	{
		private float maxPosition = int.MinValue;
		private float minPosition = int.MaxValue;

		/// <summary>
		/// Colour, border colour and legend are null, and the border width is 0.
		/// </summary>
		public StackedBarSeriesElement(string name) : this(name, null, 0f, null, null)
		{
		}

		public StackedBarSeriesElement(string name, Color2 color) : this(name, color, 0f, null, null)
		{
		}

		public StackedBarSeriesElement(string name, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
			: base(name, color, borderWidth, borderColor, legend)
		{
			StackedBarValues = new BelleTor.PageElements.Charting.Values.StackedBarSeries(this);
		}

		public BelleTor.PageElements.Charting.Values.StackedBarSeries Values
		{
			get { return (BelleTor.PageElements.Charting.Values.StackedBarSeries)StackedBarValues; }
		}

		/// <summary>Only widens, starting from int.MinValue.</summary>
		internal override float MaxPosition
		{
			get { return maxPosition; }
			set
			{
				if (value > maxPosition)
				{
					maxPosition = value;
				}
			}
		}

		/// <summary>
		/// Mirrors MaxPosition: it starts at int.MaxValue and keeps only lower values, so 6 then 9
		/// leaves 6.
		/// </summary>
		internal override float MinPosition
		{
			get { return minPosition; }
			set
			{
				if (value < minPosition)
				{
					minPosition = value;
				}
			}
		}
	}
}
