using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Values
{
     /// <summary>
	/// Represents a single stacked column in a date/time stacked column series
	/// </summary>
	internal class DateTimeStackedColumnValue : IndexedStackedColumnValueBase
    {
		#region private fields
		private DateTime position;
		#endregion

		#region constructors

		/// <summary>
		/// Construct a new stacked column
		/// </summary>
		/// <param name="value1">value of the column</param>
		/// <param name="position">DateTime value at which the column will be positioned</param>
		public DateTimeStackedColumnValue(float value1, System.DateTime position):base(value1)
		{
			this.position = position;
		}
			
		#endregion constructors

		#region public properties
		/// <summary>
		/// Returns the DateTime value at which the column is positioned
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
		/// Maps the date to an index through the owning series on every read.
		/// StackedColumnSeriesElement must be assigned before this is read.
		/// </summary>
		internal override int Indexed
		{
			get
			{
				return StackedColumnSeriesElement.GetIndexedPosition(position);
			}
		}
		#endregion internal properties
	}
}
