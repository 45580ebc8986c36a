using System;
using Imaging.Ico.Options;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// Dates of the slots of a date axis. A series turns each date into a slot number (its count of
	/// date units from the start, divided by BaseInterval); the axis turns slot numbers back into
	/// the dates its labels show.
	/// </summary>
	internal static class DateSlots
	{
		/// <summary>
		/// The date of a slot: the start plus slot × step units. An Undefined unit is worked out
		/// from the span; a span under a second counts in days.
		/// </summary>
		internal static DateTime GetDate(DateTime start, DateTime end, DateTimeUnit unit, float step, int slot)
		{
			if (unit == DateTimeUnit.Undefined)
			{
				unit = DateLabelCalculator.GetInstance().GetUnitForSpan(end, start);
			}
			int count = (int)(slot * (step > 0f ? step : 1f));
			switch (unit)
			{
				case DateTimeUnit.Year:
					return start.AddYears(count);
				case DateTimeUnit.Month:
					return start.AddMonths(count);
				case DateTimeUnit.Hour:
					return start.AddHours(count);
				case DateTimeUnit.Minute:
					return start.AddMinutes(count);
				case DateTimeUnit.Second:
					return start.AddSeconds(count);
				default:
					return start.AddDays(count);
			}
		}

		/// <summary>Dates alone for day units and longer, date and time for shorter ones.</summary>
		internal static string Format(DateTime date, DateTimeUnit unit, string labelFormat)
		{
			if (labelFormat != null)
			{
				return date.ToString(labelFormat);
			}
			return unit == DateTimeUnit.Hour || unit == DateTimeUnit.Minute || unit == DateTimeUnit.Second
				? date.ToString("g")
				: date.ToString("d");
		}
	}

	/// <summary>An X axis of date slots: one tick per slot, labelled with the slot's date.</summary>
	internal class DateTimeXAxis : CategoryAxis
	{
		private DateTimeUnit dateTimeType = DateTimeUnit.Undefined;
		private DateTime min = DateTime.MinValue;
		private DateTime max = DateTime.MinValue;

		/// <summary>The date unit of a slot; Undefined lets the span decide.</summary>
		public DateTimeUnit DateTimeType
		{
			get { return dateTimeType; }
			set { dateTimeType = value; }
		}

		/// <summary>First date of the axis; DateTime.MinValue means the series' first date.</summary>
		public DateTime Min
		{
			get { return min; }
			set { min = value; }
		}

		/// <summary>Last date of the axis; DateTime.MinValue means unset.</summary>
		public DateTime Max
		{
			get { return max; }
			set { max = value; }
		}

		internal DateLabelCalculator AxisLabelData => DateLabelCalculator.GetInstance();

		internal override float ScaleInterval => 1f;

		/// <summary>
		/// A series placed by date widens the range to the slots of its first and last dates, any
		/// other one by its slot positions as on any X axis; the series' dates widen the date span.
		/// </summary>
		internal override void BindSeries(SeriesBase series)
		{
			if (series.MinDate != DateTime.MinValue && series.XAxis == this)
			{
				if (!BoundSeries.Contains(series))
				{
					BoundSeries.Add(series);
				}
				minimumValue = Math.Min(minimumValue, series.CalculateXDateIndex(series.MinDate));
				maximumValue = Math.Max(maximumValue, series.CalculateXDateIndex(series.MaxDate));
			}
			else
			{
				base.BindSeries(series);
			}
			if (series.MinDate != DateTime.MinValue && (minimumDate == DateTime.MinValue || series.MinDate < minimumDate))
			{
				minimumDate = series.MinDate;
			}
			if (series.MaxDate > maximumDate)
			{
				maximumDate = series.MaxDate;
			}
		}

		/// <summary>Whole slots from the first to the last position.</summary>
		internal override void PrepareRange()
		{
			if (minimumValue > maximumValue)
			{
				minimumValue = 0f;
				maximumValue = 0f;
			}
			minimumValue = (float)Math.Floor(minimumValue);
			maximumValue = (float)Math.Ceiling(maximumValue);
		}

		internal override AxisLabel CreateLabel(int index)
		{
			DateTime start = min != DateTime.MinValue ? min : minimumDate;
			DateTime end = max != DateTime.MinValue ? max : maximumDate;
			DateTime date = DateSlots.GetDate(start, end, dateTimeType, baseInterval, (int)minimumValue + index);
			return new DateLabel(DateSlots.Format(date, dateTimeType, labelFormat), date);
		}
	}

	/// <summary>A Y axis of date slots (bar series): one tick per slot, labelled with the slot's date.</summary>
	internal class DateTimeYAxis : ValueAxis
	{
		private DateTimeUnit dateTimeType = DateTimeUnit.Undefined;
		private DateTime min = DateTime.MinValue;
		private DateTime max = DateTime.MinValue;

		/// <summary>The date unit of a slot; Undefined lets the span decide.</summary>
		public DateTimeUnit DateTimeType
		{
			get { return dateTimeType; }
			set { dateTimeType = value; }
		}

		/// <summary>First date of the axis; DateTime.MinValue means the series' first date.</summary>
		public DateTime Min
		{
			get { return min; }
			set { min = value; }
		}

		/// <summary>Last date of the axis; DateTime.MinValue means unset.</summary>
		public DateTime Max
		{
			get { return max; }
			set { max = value; }
		}

		internal DateLabelCalculator AxisLabelData => DateLabelCalculator.GetInstance();

		internal override float ScaleInterval => 1f;

		/// <summary>Slot positions widen the range; the series' dates widen the date span.</summary>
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
			if (series.MinDate != DateTime.MinValue && (minimumDate == DateTime.MinValue || series.MinDate < minimumDate))
			{
				minimumDate = series.MinDate;
			}
			if (series.MaxDate > maximumDate)
			{
				maximumDate = series.MaxDate;
			}
		}

		/// <summary>Whole slots from the first to the last position; not pulled to zero.</summary>
		internal override void PrepareYRange()
		{
			if (minimumValue > maximumValue)
			{
				minimumValue = 0f;
				maximumValue = 0f;
			}
			minimumValue = (float)Math.Floor(minimumValue);
			maximumValue = (float)Math.Ceiling(maximumValue);
		}

		internal override AxisLabel CreateLabel(int index)
		{
			DateTime start = min != DateTime.MinValue ? min : minimumDate;
			DateTime end = max != DateTime.MinValue ? max : maximumDate;
			DateTime date = DateSlots.GetDate(start, end, dateTimeType, baseInterval, (int)minimumValue + index);
			return new DateLabel(DateSlots.Format(date, dateTimeType, labelFormat), date);
		}
	}
}
