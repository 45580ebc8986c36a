using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents collection of <see cref="StackedLineValue"/> objects
	/// </summary>
	internal class DateStackedLineSeries : StackedLineSeriesBase
	{
		#region Methods
		
		internal DateStackedLineSeries(LineSeries3 lineSeries) : base(lineSeries) {}
		
		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list with defined value
		/// </summary>
		public void Add(DateLineValue lineValue)
		{
			AddValue(lineValue);
			this.MinMaxDate = lineValue.Position;
		}

		/// <summary>
		/// Adds <see cref="StackedLineValue"/> object to list with specified value and DateTime object
		/// </summary>
		public DateLineValue Add(float value1, DateTime obj)
		{
			DateLineValue lineValue;
			
			lineValue = new DateLineValue(value1, obj);
			AddValue(lineValue);
			
			this.MinMaxDate = obj;
			
			return lineValue;
		}
		
		#endregion

		#region Properties
		
		internal DateTime MinMaxDate
		{
			// Setting both MaxDate and MinDate with the same date lets the series element widen
			// its range. DateTime.MinValue is treated as no date and ignored.
			set 
			{
				if (value != DateTime.MinValue)
				{
					StackedLineSeriesElement.MaxDate = value;
					StackedLineSeriesElement.MinDate = value;
				}
			}
		}

		#endregion

	}

}
