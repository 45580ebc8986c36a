using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// A bar value placed at a date; bars run across, so its slot is taken along the series'
	/// DateTimeYAxis, worked out from the date on each read.
	/// </summary>
	internal class DateBarValue : BarValue
	{
		private readonly DateTime position;

		public DateBarValue(float value1, DateTime position) : base(value1)
		{
			this.position = position;
		}

		public DateTime Position
		{
			get { return position; }
		}

		internal override int Indexed
		{
			get { return BarSeries.CalculateYDateIndex(position); }
			set { base.Indexed = value; }
		}
	}
}
