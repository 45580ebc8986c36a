using System;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Base of the percent-stacked bar layouts, the bar counterpart of StackedColumnContainer:
	/// each member (a StackedBarSeriesBase) contributes a PositionArray, values in the same slot
	/// stack into one bar, and each segment takes its share of the slot's total.
	/// </summary>
	internal abstract class IndexedBarSeriesCollectionBase : StackedSeriesLayout
	{
		private int position;

		internal IndexedBarSeriesCollectionBase(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis)
		{
			DrawBehindAxis = true;
		}

		/// <summary>The place of this stack among the plot area's stacked bar series.</summary>
		internal int Position
		{
			set { position = value; }
		}

		/// <summary>Sum of the negative values of each slot; the lowest is the minimum.</summary>
		internal override void ComputeMinValue()
		{
			StackedBarSeriesBase[] list = GetBarSeries();
			float[] sums = new float[GetPositionCount()];
			for (int i = 0; i < sums.Length; i++)
			{
				for (int j = 0; j < list.Length; j++)
				{
					float[] positions = list[j].StackedBarValues.PositionArray;
					if (i < positions.Length && positions[i] < 0)
					{
						sums[i] += positions[i];
					}
				}
			}
			if (sums.Length > 0)
			{
				Array.Sort(sums);
				MinValue = sums[0];
			}
		}

		/// <summary>Sum of the positive values of each slot; the highest is the maximum.</summary>
		internal override void ComputeMaxValue()
		{
			StackedBarSeriesBase[] list = GetBarSeries();
			float[] sums = new float[GetPositionCount()];
			for (int i = 0; i < sums.Length; i++)
			{
				for (int j = 0; j < list.Length; j++)
				{
					float[] positions = list[j].StackedBarValues.PositionArray;
					if (i < positions.Length && positions[i] > 0)
					{
						sums[i] += positions[i];
					}
				}
			}
			if (sums.Length > 0)
			{
				Array.Sort(sums);
				MaxValue = sums[sums.Length - 1];
			}
		}

		/// <summary>The negative share of a slot in percent: 100 times its negative sum over its absolute sum.</summary>
		internal override void ComputeMinPercentValue()
		{
			StackedBarSeriesBase[] list = GetBarSeries();
			float[] totals = GetTotals(list);
			for (int i = 0; i < totals.Length; i++)
			{
				float negative = 0;
				for (int j = 0; j < list.Length; j++)
				{
					float[] positions = list[j].StackedBarValues.PositionArray;
					if (i < positions.Length && positions[i] < 0)
					{
						negative += positions[i];
					}
				}
				if (100f * (negative / totals[i]) < MinValue)
				{
					MinValue = 100f * (negative / totals[i]);
				}
			}
		}

		/// <summary>Draws the stacks; date-time and indexed layouts are counted apart.</summary>
		internal override void Draw(ContentWriter stream)
		{
			StackedBarSeriesBase[] list = GetBarSeries();
			int numberOfSeries = this is DateTimeStackedBarLineSeries ? PlotArea.Series.DateTimeStackedBarsCount : PlotArea.Series.IndexedStackedBarsCount;
			float[] totals = GetTotals(list);
			for (int i = 0; i < list.Length; i++)
			{
				list[i].StackedBarValues.DrawStacked(stream, list, i, position, numberOfSeries, totals);
			}
		}

		internal override void Render(ContentWriter stream)
		{
			for (int i = 0; i < SeriesLists.Count; i++)
			{
				((StackedBarSeriesBase)SeriesLists[i]).RenderBarValues(stream);
			}
		}

		/// <summary>The members with their slots freshly found, so PositionArray can be read.</summary>
		private StackedBarSeriesBase[] GetBarSeries()
		{
			StackedBarSeriesBase[] list = new StackedBarSeriesBase[SeriesLists.Count];
			for (int i = 0; i < list.Length; i++)
			{
				list[i] = (StackedBarSeriesBase)SeriesLists[i];
				list[i].StackedBarValues._FindStackedPositions();
			}
			return list;
		}

		private int GetPositionCount()
		{
			int count = 0;
			for (int i = 0; i < SeriesLists.Count; i++)
			{
				count = Math.Max(count, ((StackedBarSeriesBase)SeriesLists[i]).StackedBarValues.PositionArray.Length);
			}
			return count;
		}

		/// <summary>Sum of absolute values per slot.</summary>
		private float[] GetTotals(StackedBarSeriesBase[] list)
		{
			float[] totals = new float[GetPositionCount()];
			for (int i = 0; i < totals.Length; i++)
			{
				for (int j = 0; j < list.Length; j++)
				{
					float[] positions = list[j].StackedBarValues.PositionArray;
					if (i < positions.Length)
					{
						totals[i] += Math.Abs(positions[i]);
					}
				}
			}
			return totals;
		}
	}
}
