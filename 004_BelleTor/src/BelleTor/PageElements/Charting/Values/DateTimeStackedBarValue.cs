using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a single stacked bar in a date/time stacked bar series
	/// </summary>
	internal class DateTimeStackedBarValue : IndexedStackedBarValueBase
    {
		#region private fields
		private DateTime position;
		#endregion

		#region constructors

		/// <summary>
		/// Construct a new stacked Bar
		/// </summary>
		/// <param name="value1">value of the bar</param>
		/// <param name="position">DateTime value at which the bar will be positioned</param>
		public DateTimeStackedBarValue(float value1, System.DateTime position):base(value1)
		{
			this.position = position;
		}
			
		#endregion constructors

		#region public properties
		/// <summary>
		/// Returns the DateTime value at which the bar is positioned
		/// </summary>
		public DateTime Position
		{  
			get
			{
				return position;
			}
		}
			
		#endregion public properties

		#region internal properties
		/// <summary>
		/// Reads the index from the owning series by mapping the date on every access.
		/// StackedBarSeriesElement must be set before this is read, and a value stored through the
		/// base setter is not what this returns.
		/// </summary>
		internal override int Indexed
		{
			get
			{
				return StackedBarSeriesElement.GetIndexedPosition(position);
			}
		}
		#endregion internal properties
	}
}
