/*
 * A stacked column member series whose values live in a StackedColumnSeries bound to itself.
 * Values casts the base's stored value set back to that type, and the position range only widens.
 */
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A member of an IndexedStackedColumnPlot: columns at index positions, whose values are a
	/// Values.StackedColumnSeries.
	/// </summary>
	internal class StackedColumnSeriesElement : StackedColumnSeriesBase
	{
		private float maxPosition = int.MinValue;
		private float minPosition = int.MaxValue;

		/// <summary>
		/// Delegates with a null colour, border colour and legend and a zero border width.
		/// </summary>
		public StackedColumnSeriesElement(string name) : this(name, null, 0f, null, null)
		{
		}

		public StackedColumnSeriesElement(string name, Color2 color) : this(name, color, 0f, null, null)
		{
		}

		public StackedColumnSeriesElement(string name, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
			: base(name, color, borderWidth, borderColor, legend)
		{
			StackedColumnValues = new BelleTor.PageElements.Charting.Values.StackedColumnSeries(this);
		}

		public BelleTor.PageElements.Charting.Values.StackedColumnSeries Values
		{
			get { return (BelleTor.PageElements.Charting.Values.StackedColumnSeries)StackedColumnValues; }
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
		/// Starts at int.MaxValue and only falls, so after setting 2 then 5 it reads 2 while
		/// MaxPosition reads 5.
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
