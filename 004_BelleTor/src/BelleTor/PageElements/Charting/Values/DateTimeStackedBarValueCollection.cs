using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents DateTimeStackedBarValues in a date/time stacked bar series.
	/// </summary>
	internal class DateTimeStackedBarValueCollection : StackedBarSeriesBase
    {
		#region constructors

		/// <summary>
        /// Instatiates an instance of  DateTimeStackedBarValueCollection collection
		/// </summary>
        /// <param name="dateTimeStackedBarSeriesElement"></param>
		internal DateTimeStackedBarValueCollection(BelleTor.PageElements.Charting.Series.DateTimeStackedBarSeries2 dateTimeStackedBarSeriesElement) 
			: base(dateTimeStackedBarSeriesElement)
		{
		}
		#endregion constructors

		#region public methods
		/// <summary>
		/// Add a value to the  DateTimeStackedBarValueCollection
		/// </summary>
		/// <param name="value1">value on the y-axis</param>
		/// <param name="position">DateTime value on the x-axis</param>
		/// <returns>DateTimeStackedBarValue</returns>
		public DateTimeStackedBarValue Add(float value1, DateTime position)
		{
			// The new value is returned so the caller can set its color or data label.
			DateTimeStackedBarValue barValue = new DateTimeStackedBarValue(value1,position);
			this.AddValue(barValue);
			return barValue;
		}

		/// <summary>
		///	Adds a DateTimeStackedBarValue instance to the DateTimeStackedBarValueCollection
		/// </summary>
		/// <param name="dateTimeStackedBarValue">DateTimeStackedBarValue</param>
		public void Add(DateTimeStackedBarValue dateTimeStackedBarValue)
		{
			// Registers the caller's instance as it is, so the caller can still change it after
			// adding.
			this.AddValue(dateTimeStackedBarValue);
		}
		#endregion public methods
	}
}
