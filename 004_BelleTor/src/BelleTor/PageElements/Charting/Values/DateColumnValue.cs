using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// A column value placed at a date; its slot along the series' DateTimeXAxis is worked out
	/// from the date on each read.
	/// </summary>
	internal class DateColumnValue : ColumnValue
	{
		private readonly DateTime position;

		public DateColumnValue(float value1, DateTime position) : base(value1)
		{
			this.position = position;
		}

		public DateTime Position
		{
			get { return position; }
		}

		internal override int Indexed
		{
			get { return ColumnSeries.CalculateXDateIndex(position); }
			set { base.Indexed = value; }
		}
	}
}
