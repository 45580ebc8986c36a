/*
 * A stacked bar plot of StackedBarSeriesElement members, with a numeric X axis and an indexed Y
 * axis. The typed indexer and axes cast what the base stores, and Add accepts only elements of the
 * member type.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Stacked bars placed at index positions; the indexed counterpart of DateTimeStackedBarPlot.
	/// Its members are StackedBarSeriesElement.
	/// </summary>
	internal class IndexedStackedBarPlot : StackedBarPlotBase
	{
		private float maxPosition = int.MinValue;
		private float minPosition = int.MaxValue;

		public IndexedStackedBarPlot() : base(null, null)
		{
		}

		public IndexedStackedBarPlot(NumericXAxis xAxis, IndexedYAxis yAxis) : base(xAxis, yAxis)
		{
		}

		public IndexedStackedBarPlot(NumericXAxis xAxis, IndexedYAxis yAxis, Legend legend) : base(xAxis, yAxis)
		{
			Legend = legend;
		}

		public new StackedBarSeriesElement this[int index]
		{
			get { return (StackedBarSeriesElement)base_Get(index); }
		}

		public new NumericXAxis XAxis
		{
			get { return (NumericXAxis)base_GetXAxis; }
		}

		public new IndexedYAxis YAxis
		{
			get { return (IndexedYAxis)base_GetYAxis; }
		}

		public void Add(StackedBarSeriesElement element)
		{
			// The base throws ColorException if this element is already in the list, so each
			// member is held once.
			base_Add(element);
		}

		/// <summary>Only widens, starting from int.MinValue.</summary>
		internal override float MaxPosition
		{
			get { return maxPosition; }
			// Until the first set the range is inverted; a value replaces the maximum only if it
			// is higher, so 7 then 3 leaves 7.
			set
			{
				if (value > maxPosition)
				{
					maxPosition = value;
				}
			}
		}

		internal override float MinPosition
		{
			get { return minPosition; }
			set
			{
				// Kept only if lower, starting from int.MaxValue.
				if (value < minPosition)
				{
					minPosition = value;
				}
			}
		}
	}
}
