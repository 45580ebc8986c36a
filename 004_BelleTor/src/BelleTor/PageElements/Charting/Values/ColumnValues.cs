using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of a date-time column series (Series.ColumnSeries2), each placed at a date.
	/// </summary>
	internal class ColumnValues : ColumnValueCollection
	{
		internal ColumnValues(BelleTor.PageElements.Charting.Series.ColumnSeries2 columnSeries) : base(columnSeries) { }

		public DateColumnValue Add(float value1, DateTime position)
		{
			DateColumnValue value = new DateColumnValue(value1, position);
			Add2(value);
			return value;
		}

		public void Add(DateColumnValue dateColumnValue)
		{
			Add2(dateColumnValue);
		}
	}
}
