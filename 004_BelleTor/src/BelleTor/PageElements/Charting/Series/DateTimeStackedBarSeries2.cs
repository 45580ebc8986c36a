using System;
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A member of a DateTimeStackedBarLineSeries: bars placed by date, whose values are a
	/// DateTimeStackedBarValueCollection.
	/// </summary>
	internal class DateTimeStackedBarSeries2 : StackedBarSeriesBase
	{
		private DateTime maxDate = DateTime.MinValue;
		private DateTime minDate = DateTime.MinValue;

		public DateTimeStackedBarSeries2(string name) : this(name, null, 0f, null, null)
		{
		}

		public DateTimeStackedBarSeries2(string name, Color2 color) : this(name, color, 0f, null, null)
		{
		}

		public DateTimeStackedBarSeries2(string name, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
			: base(name, color, borderWidth, borderColor, legend)
		{
			StackedBarValues = new DateTimeStackedBarValueCollection(this);
		}

		public DateTimeStackedBarValueCollection Values
		{
			get { return (DateTimeStackedBarValueCollection)StackedBarValues; }
		}

		/// <summary>The latest date of the values; only moves later once set.</summary>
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
