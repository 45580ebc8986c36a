/*
 * Groups area series that share a date-time X axis and a category Y axis, on top of the
 * stacked-series base, and tracks the earliest and latest dates assigned to it. Both date setters
 * treat DateTime.MinValue as "nothing recorded yet", so the first assignment is taken as is and
 * later ones can only widen the range.
 */
using Graphics.BelleTor;
using System;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	internal class DateTimeSeriesGroup : StackedSeriesBase
	{
		private DateTime minDate = System.DateTime.MinValue;

		private DateTime maxDate = System.DateTime.MinValue;

		public DateTimeSeriesGroup() : base(null, null)
		{
		}

		public DateTimeSeriesGroup(DateTimeXAxis xAxis, CategoryYAxis yAxis) : base(xAxis, yAxis)
		{
		}

		public DateTimeSeriesGroup(DateTimeXAxis xAxis, CategoryYAxis yAxis, Legend legend) : base(xAxis, yAxis)
		{
			this.Legend = legend;
		}

		public DateTimeSeriesGroup(CategoryYAxis yAxis) : base(null, yAxis)
		{
		}

		public void Add(AreaChartSeries element)
		{
			base_Add(element);
		}

		public AreaChartSeries this[int index]
		{
			get
			{
				return (AreaChartSeries)(base_Get(index));
			}
		}

		/// <summary>
		/// Gets the XAxis for the Series.
		/// </summary>
		public DateTimeXAxis XAxis
		{
			get
			{
				return (DateTimeXAxis) base_GetXAxis;
			}
		}
		/// <summary>
		/// Gets the YAxis for the Series.
		/// </summary>
		public CategoryYAxis YAxis
		{
			get
			{
				return (CategoryYAxis) base_GetYAxis;
			}
		}


		internal override System.DateTime MaxDate
		{
			get
			{
				return maxDate;
			}
			set
			{
				// Keeps the latest date assigned. Once a date is recorded, a new value replaces it
				// only if it is later, so assigning day 10 and then day 5 leaves day 10.
				if (maxDate == System.DateTime.MinValue)
				{
					maxDate = value;
				}
				else if (value > maxDate)
				{
					maxDate = value;
				}
			}
		}

		internal override System.DateTime MinDate
		{
			get
			{
				return minDate;
			}
			set
			{
				// Mirrors MaxDate: once a date is recorded, only an earlier value replaces the
				// stored minimum.
				if (minDate == System.DateTime.MinValue)
				{
					minDate = value;
				}
				else if (value < minDate)
				{
					minDate = value;
				}
			}
		}
	}
}
