/*
 * Bars stacked by date: the constructors hand their axes to the base collection, and the indexer,
 * axis properties and Add narrow the base's members to the bar and date-time Y axis types. MinDate
 * and MaxDate keep the widest date span assigned to the collection.
 */
using System;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Percent-stacked bars placed by date along a DateTimeYAxis; the date-time counterpart of
	/// IndexedStackedBarSeriesCollection. Its members are DateTimeStackedBarSeries2.
	/// </summary>
	internal class DateTimeStackedBarLineSeries : IndexedBarSeriesCollectionBase
	{
		/// <summary>
		/// DateTime.MinValue stands for "not set yet", so the first date assigned is taken whatever
		/// it is.
		/// </summary>
		private DateTime minDate = DateTime.MinValue;
		private DateTime maxDate = DateTime.MinValue;

		public DateTimeStackedBarLineSeries() : base(null, null)
		{
		}

		public DateTimeStackedBarLineSeries(IndexedXAxis percentageXAxis, DateTimeYAxis dateTimeYAxis) : base(percentageXAxis, dateTimeYAxis)
		{
		}

		public DateTimeStackedBarLineSeries(IndexedXAxis percentageXAxis, DateTimeYAxis dateTimeYAxis, Legend legend) : base(percentageXAxis, dateTimeYAxis)
		{
			Legend = legend;
		}

		public new DateTimeStackedBarSeries2 this[int index]
		{
			// Add takes only DateTimeStackedBarSeries2, the type this cast expects.
			get { return (DateTimeStackedBarSeries2)base_Get(index); }
		}

		public new IndexedXAxis XAxis
		{
			get { return (IndexedXAxis)base_GetXAxis; }
		}

		public new DateTimeYAxis YAxis
		{
			get { return (DateTimeYAxis)base_GetYAxis; }
		}

		public void Add(DateTimeStackedBarSeries2 dateTimeStackedBarSeries)
		{
			base_Add(dateTimeStackedBarSeries);
		}

		/// <summary>The latest date of the members; only moves later once set.</summary>
		internal override DateTime MaxDate
		{
			get { return maxDate; }
			set
			{
				if (maxDate == DateTime.MinValue || value > maxDate)
				{
					maxDate = value;
				}
			}
		}

		internal override DateTime MinDate
		{
			get { return minDate; }
			set
			{
				// Assigning day 5 and then day 2 keeps day 2; a later day 9 leaves it unchanged.
				if (minDate == DateTime.MinValue || value < minDate)
				{
					minDate = value;
				}
			}
		}
	}
}
