using System;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Stacked columns placed by date along a DateTimeXAxis and measured in percent on a
	/// CategoryYAxis; the date-time counterpart of IndexedStackedColumnSeriesCollection. Its
	/// members are StackedColumnSeries.
	/// </summary>
	internal class DateTimeStackedColumnLineSeries : StackedColumnContainer
	{
		private DateTime minDate = DateTime.MinValue;
		private DateTime maxDate = DateTime.MinValue;

		public DateTimeStackedColumnLineSeries() : base(null, null)
		{
		}

		public DateTimeStackedColumnLineSeries(DateTimeXAxis dateTimeXAxis, CategoryYAxis percentageYAxis) : base(dateTimeXAxis, percentageYAxis)
		{
		}

		public DateTimeStackedColumnLineSeries(DateTimeXAxis dateTimeXAxis, CategoryYAxis percentageYAxis, Legend legend) : base(dateTimeXAxis, percentageYAxis)
		{
			Legend = legend;
		}

		public new StackedColumnSeries this[int index]
		{
			get { return (StackedColumnSeries)base_Get(index); }
		}

		public new DateTimeXAxis XAxis
		{
			get { return (DateTimeXAxis)base_GetXAxis; }
		}

		public new CategoryYAxis YAxis
		{
			get { return (CategoryYAxis)base_GetYAxis; }
		}

		public void Add(StackedColumnSeries stackedColumnSeries)
		{
			base_Add(stackedColumnSeries);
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
				if (minDate == DateTime.MinValue || value < minDate)
				{
					minDate = value;
				}
			}
		}
	}
}
