/*
 * Computes value ranges for, and draws, a group of stacked area series held in SeriesLists; each
 * entry is cast to StackedAreaSeriesBase. Each non-empty series first finds slopes and clips its
 * values. The methods then walk positions 0 up to the largest MaxPosition and combine every
 * series' value at each position. The foreground pass lays out each series against the nearest
 * earlier non-empty one and then draws data labels, and the background pass renders each non-empty
 * series' stacked values.
 */
using Graphics.BelleTor;
using System;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	internal abstract class StackedSeriesBase : StackedSeriesLayout
	{
		internal StackedSeriesBase(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis)
		{
			base.DrawBehindAxis = true;
		}

		/// <summary>
		/// At each position, adds the series values in list order and keeps the lowest running
		/// total, starting from 0 so it is never positive. Example: values 3, -5, 1 give running
		/// totals 3, -2, -1, so -2. The smallest of these per-position lows goes to MinValue, which
		/// only lowers; with no positions nothing changes.
		/// </summary>
		internal override void ComputeMinValue()
		{
			int iMax = PrepareStackedValues();

			float[] lNegativeArray = new float[iMax];
			for (int i = 0; i < iMax; i++)
			{
				float lNegativeTotal = 0;
				float lNegativeIncrementTotal = 0;
				for (int j = 0; j < base.SeriesLists.Count; j++)
				{
					StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[j];
					lNegativeIncrementTotal = lNegativeIncrementTotal + lAreaSeries.StackedAreaValues._GetValue(i);
					if (lNegativeIncrementTotal < lNegativeTotal)
					{
						lNegativeTotal = lNegativeIncrementTotal;
					}
				}
				lNegativeArray[i] = lNegativeTotal;
			}

			if (iMax > 0)
			{
				System.Array.Sort(lNegativeArray);
				MinValue = lNegativeArray[0];
			}
		}

		/// <summary>
		/// Uses the same running sums but keeps the highest total, which is never below 0; for 3,
		/// -5, 1 that is 3. The largest per-position high goes to MaxValue.
		/// </summary>
		internal override void ComputeMaxValue()
		{
			int iMax = PrepareStackedValues();

			float[] lPositiveArray = new float[iMax];
			for (int i = 0; i < iMax; i++)
			{
				float lPositiveTotal = 0;
				float lPositiveIncrementTotal = 0;
				for (int j = 0; j < base.SeriesLists.Count; j++)
				{
					StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[j];
					lPositiveIncrementTotal = lPositiveIncrementTotal + lAreaSeries.StackedAreaValues._GetValue(i);
					if (lPositiveIncrementTotal > lPositiveTotal)
					{
						lPositiveTotal = lPositiveIncrementTotal;
					}
				}
				lPositiveArray[i] = lPositiveTotal;
			}

			if (iMax > 0)
			{
				System.Array.Sort(lPositiveArray);
				MaxValue = lPositiveArray[iMax - 1];
			}
		}

		/// <summary>
		/// Adds absolute values at each position, keeping the smallest and largest running totals,
		/// and lowers MinValue to 100 times their ratio. When every value at a position is 0 the
		/// ratio is NaN, which fails the comparison and leaves MinValue unchanged.
		/// </summary>
		internal override void ComputeMinPercentValue()
		{
			int iMax = PrepareStackedValues();

			float[] lNegativeArray = new float[iMax];
			float[] lPositiveArray = new float[iMax];

			for (int i = 0; i < iMax; i++)
			{
				float lPositiveTotal = 0,
					lPositiveSubTotal = 0,
					lNegativeSubTotal = 0;

				for (int j = 0; j < base.SeriesLists.Count; j++)
				{
					StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)SeriesLists[j];
					if (lAreaSeries.StackedAreaValues._GetValue(i) < 0)
					{
						lNegativeSubTotal = lNegativeSubTotal + lAreaSeries.StackedAreaValues._GetValue(i) * -1;
					}
					else
					{
						lNegativeSubTotal = lNegativeSubTotal + lAreaSeries.StackedAreaValues._GetValue(i);
					}
					if (lNegativeSubTotal < lPositiveTotal)
					{
						lPositiveTotal = lNegativeSubTotal;
					}
					if (lNegativeSubTotal > lPositiveSubTotal)
					{
						lPositiveSubTotal = lNegativeSubTotal;
					}
				}
				lNegativeArray[i] = lPositiveTotal;
				lPositiveArray[i] = lPositiveSubTotal;

				if ((100 * (lNegativeArray[i] / lPositiveArray[i])) < MinValue)
				{
					MinValue = 100 * (lNegativeArray[i] / lPositiveArray[i]);
				}
			}
		}

		internal override void RenderBackground(ContentWriter writer)
		{
			int lPosMax = 0;

			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				if (lAreaSeries.StackedAreaValues.MaxPosition > lPosMax)
				{
					lPosMax = lAreaSeries.StackedAreaValues.MaxPosition;
				}
			}

			float[] lPositionPositiveArray = SumAbsoluteValues(lPosMax);

			// Null entries are skipped here, and empty series render nothing.
			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				if (lSeries != null)
				{
					if (lSeries.StackedAreaValues.Count > 0)
					{
						lSeries.RenderStackedAreaValues(writer);
					}
				}
			}
		}

		/// <summary>
		/// Runs _FindSlopes and _ClipValues on each non-empty series and returns the largest
		/// MaxPosition, which callers use as the number of positions to visit. Every entry must
		/// cast to StackedAreaSeriesBase, or the cast throws.
		/// </summary>
		internal int PrepareStackedValues()
		{
			int iMax = 0;

			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				if (lAreaSeries.StackedAreaValues.Count > 0)
				{
					lAreaSeries.StackedAreaValues._FindSlopes();
					lAreaSeries.StackedAreaValues._ClipValues();
				}

				if (lAreaSeries.StackedAreaValues.MaxPosition > iMax)
				{
					iMax = lAreaSeries.StackedAreaValues.MaxPosition;
				}
			}

			return iMax;
		}

		internal override void RenderForeground(ContentWriter writer)
		{
			int lPosMax = 0;
			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				if (lAreaSeries.StackedAreaValues.Count > 0)
				{
					lAreaSeries.StackedAreaValues._FindSlopes();
					lAreaSeries.StackedAreaValues._ClipValues();
				}

				if (lAreaSeries.StackedAreaValues.MaxPosition > lPosMax)
				{
					lPosMax = lAreaSeries.StackedAreaValues.MaxPosition;
				}
			}

			// Per-position totals of absolute values, passed to every series' layout call.
			float[] lPositionArray = SumAbsoluteValues(lPosMax);

			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				// The first series gets null. Each later series steps back to the nearest earlier
				// non-empty series; if there is none, the search stops at index 0 even though that
				// series is empty. Example: with series 0 filled and series 1 empty, series 2
				// stacks on series 0.
				StackedAreaSeriesBase lBackSeries = null;
				if (iLoop != 0)
				{
					lBackSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop - 1];

					int iSubCounter = 2;
					while (lBackSeries.StackedAreaValues.Count <= 0)
					{
						if (iLoop - iSubCounter < 0)
						{
							break;
						}
						lBackSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop - iSubCounter];
						iSubCounter++;
					}
				}
				lSeries.LayoutAreaSeries(writer, lBackSeries, iLoop, base.SeriesLists, lPositionArray);
			}

			RenderStackedValues(writer);
		}

		/// <summary>
		/// Runs after every area has been laid out, so the labels are drawn over all the areas.
		/// </summary>
		internal void RenderStackedValues(ContentWriter writer)
		{
			for (int iLoop = 0; iLoop < base.SeriesLists.Count; iLoop++)
			{
				StackedAreaSeriesBase lSeries = (StackedAreaSeriesBase)base.SeriesLists[iLoop];
				if (lSeries.StackedAreaValues.Count > 0)
				{
					lSeries.StackedAreaValues._DrawDataLabels(lSeries.PlotArea, writer);
				}
			}
		}

		/// <summary>
		/// Entry i is the sum of absolute values at position i over the non-empty series, so values
		/// 3 and -5 give 8; empty series add nothing.
		/// </summary>
		internal float[] SumAbsoluteValues(int count)
		{
			float[] lCombinedArray = new float[count];

			for (int i = 0; i < count; i++)
			{
				float lTotal = 0;

				for (int j = 0; j < base.SeriesLists.Count; j++)
				{
					StackedAreaSeriesBase lAreaSeries = (StackedAreaSeriesBase)base.SeriesLists[j];
					if (lAreaSeries.StackedAreaValues.Count > 0)
					{
						float lVal;
						if (lAreaSeries.StackedAreaValues._GetValue(i) < 0)
						{
							lVal = lAreaSeries.StackedAreaValues._GetValue(i) * -1;
						}
						else
						{
							lVal = lAreaSeries.StackedAreaValues._GetValue(i);
						}
						lTotal += lVal;
					}
				}
				lCombinedArray[i] = lTotal;
			}

			return lCombinedArray;
		}

		internal override float MaxPosition
		{
			get
			{
				float lMax = 0;
				for (int i = 0; i < base.SeriesLists.Count; i++)
				{
					// Entries that are not StackedAreaSeriesBase are skipped, and the result is 0
					// when none qualify. _FindSlopes runs on each entry before its MaxPosition is
					// read.
					if (base.SeriesLists[i] is StackedAreaSeriesBase)
					{
						((StackedAreaSeriesBase)base.SeriesLists[i]).StackedAreaValues._FindSlopes();
						if (lMax < ((StackedAreaSeriesBase)base.SeriesLists[i]).StackedAreaValues.MaxPosition)
						{
							lMax = ((StackedAreaSeriesBase)base.SeriesLists[i]).StackedAreaValues.MaxPosition;
						}
					}
				}

				return lMax;
			}
		}
	}
}
