using System;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of an AreaSeries, placed by date along its DateTimeXAxis. Each add widens the
	/// series' date and value ranges.
	/// </summary>
	internal class AreaValues : AreaValueCollection
	{
		internal AreaValues(AreaSeries areaSeries) : base(areaSeries) { }

		public DateTimeAreaValue Add(float value1, DateTime position)
		{
			DateTimeAreaValue areaValue = new DateTimeAreaValue(value1, position);
			Add(areaValue);
			return areaValue;
		}

		public void Add(DateTimeAreaValue areaValue)
		{
			AddValue(areaValue);
			Series.MaxDate = areaValue.Position;
			Series.MinDate = areaValue.Position;
			Series.MaxValue = areaValue.Value;
			Series.MinValue = areaValue.Value;
		}
	}

	/// <summary>
	/// An area value placed by date: its slot is the date's index along the series' X axis.
	/// </summary>
	internal class DateTimeAreaValue : AreaValue
	{
		private DateTime position;

		public DateTimeAreaValue(float value1, DateTime position) : base(value1)
		{
			this.position = position;
		}

		public DateTime Position
		{
			get { return position; }
		}

		internal int Indexed
		{
			get { return AreaSeries.CalculateXDateIndex(position); }
		}
	}
}
