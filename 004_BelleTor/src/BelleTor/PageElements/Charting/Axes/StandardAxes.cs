using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// A numeric X axis: over the values of bar series (which run along X) and the X positions of
	/// XY scatter series.
	/// </summary>
	internal class NumericXAxis : CategoryAxis
	{
		internal override void BindSeries(SeriesBase series)
		{
			if (series is XYScatterSeries)
			{
				base.BindSeries(series);
				return;
			}
			if (!BoundSeries.Contains(series))
			{
				BoundSeries.Add(series);
			}
			if (series.MinValue < minimumValue)
			{
				minimumValue = series.MinValue;
			}
			if (series.MaxValue > maximumValue)
			{
				maximumValue = series.MaxValue;
			}
		}

		/// <summary>Like a value axis, the range takes in zero.</summary>
		internal override void PrepareRange()
		{
			if (minimumValue <= maximumValue)
			{
				if (minimumValue > 0f)
				{
					minimumValue = 0f;
				}
				if (maximumValue < 0f)
				{
					maximumValue = 0f;
				}
			}
			RoundRange();
		}
	}

	/// <summary>
	/// An X axis of category slots: one tick per position of its series, one interval apart,
	/// labelled with the position.
	/// </summary>
	internal class IndexedXAxis : CategoryAxis
	{
		internal IndexedXAxis()
		{
			baseInterval = 1f;
			intervalSet = true;
		}

		internal override AxisLabel CreateLabel(int index)
		{
			int value = (int)minimumValue + index;
			return new IndexLabel(value.ToString(), value);
		}
	}

	/// <summary>A Y axis over the values of its series.</summary>
	internal class NumericYAxis : ValueAxis
	{
	}

	/// <summary>
	/// A Y axis of category slots (bar series): one tick per position of its series, one interval
	/// apart, labelled with the position.
	/// </summary>
	internal class IndexedYAxis : ValueAxis
	{
		internal IndexedYAxis()
		{
			baseInterval = 1f;
			intervalSet = true;
		}

		internal override void BindSeries(SeriesBase series)
		{
			if (!BoundSeries.Contains(series))
			{
				BoundSeries.Add(series);
			}
			if (series.MinPosition < minimumValue)
			{
				minimumValue = series.MinPosition;
			}
			if (series.MaxPosition > maximumValue)
			{
				maximumValue = series.MaxPosition;
			}
		}

		/// <summary>Positions are not pulled to zero.</summary>
		internal override void PrepareYRange()
		{
			RoundRange();
		}

		internal override AxisLabel CreateLabel(int index)
		{
			int value = (int)minimumValue + index;
			return new IndexLabel(value.ToString(), value);
		}
	}

	/// <summary>
	/// The percentage Y axis of 100% stacked series: 0 to 100 in steps of 10 unless an interval is
	/// set, labelled with a percent sign.
	/// </summary>
	internal class CategoryYAxis : ValueAxis
	{
		internal override void PrepareYRange()
		{
			minimumValue = 0f;
			maximumValue = 100f;
			if (!intervalSet)
			{
				baseInterval = 10f;
			}
		}

		internal override AxisLabel CreateLabel(int index)
		{
			float value = minimumValue + index * baseInterval;
			return new NumberLabel((labelFormat == null ? value.ToString() : value.ToString(labelFormat)) + "%", value);
		}
	}
}
