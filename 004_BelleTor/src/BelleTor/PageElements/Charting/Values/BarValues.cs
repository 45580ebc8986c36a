using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of a date-time bar series (Series.BarSeries2), each placed at a date.
	/// </summary>
	internal class BarValues : BarValueCollection
	{
		internal BarValues(BelleTor.PageElements.Charting.Series.BarSeries2 barSeries) : base(barSeries) { }

		public DateBarValue Add(float value1, DateTime position)
		{
			DateBarValue value = new DateBarValue(value1, position);
			AddValue(value);
			return value;
		}

		public void Add(DateBarValue dateBarValue)
		{
			AddValue(dateBarValue);
		}
	}
}
