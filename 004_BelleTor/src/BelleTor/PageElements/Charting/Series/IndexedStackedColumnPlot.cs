/*
 * A stacked column plot of StackedColumnSeriesElement members, placed by index along X and by
 * number along Y. The typed indexer, axes and Add wrap the base's untyped storage by casting.
 */
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Stacked columns placed at index positions; the indexed counterpart of DateTimeStackedColumnPlot.
	/// Its members are StackedColumnSeriesElement.
	/// </summary>
	internal class IndexedStackedColumnPlot : StackedColumnPlotBase
	{
		private float maxPosition = int.MinValue;
		private float minPosition = int.MaxValue;

		public IndexedStackedColumnPlot() : base(null, null)
		{
		}

		public IndexedStackedColumnPlot(IndexedXAxis xAxis, NumericYAxis yAxis) : base(xAxis, yAxis)
		{
		}

		/// <summary>
		/// Set after the base constructor; AssignPlotArea hands this legend to members that have
		/// none of their own.
		/// </summary>
		public IndexedStackedColumnPlot(IndexedXAxis xAxis, NumericYAxis yAxis, Legend legend) : base(xAxis, yAxis)
		{
			Legend = legend;
		}

		public new StackedColumnSeriesElement this[int index]
		{
			get { return (StackedColumnSeriesElement)base_Get(index); }
		}

		public new IndexedXAxis XAxis
		{
			get { return (IndexedXAxis)base_GetXAxis; }
		}

		public new NumericYAxis YAxis
		{
			get { return (NumericYAxis)base_GetYAxis; }
		}

		public void Add(StackedColumnSeriesElement element)
		{
			// Adding the same element twice makes the base throw ColorException.
			base_Add(element);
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

		internal override float MinPosition
		{
			// Kept only if lower, starting at int.MaxValue, so before any set MinPosition exceeds
			// MaxPosition.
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
