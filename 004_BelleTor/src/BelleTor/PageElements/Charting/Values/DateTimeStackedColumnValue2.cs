using Graphics.BelleTor;
using System;


namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// Provides internal members to the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedColumnValue2">DateTimeStackedColumnValue2</see> class.
    /// </summary>
    internal class DateTimeStackedColumnValue2 : StackedColumnValueBase
    {
        private DateTime dateTime;
        public DateTimeStackedColumnValue2(float value1, DateTime position)
            : base(value1)
        { dateTime = position; }

        /// <summary>
        /// Gets the value <see cref="System.DateTime">DateTime</see>.
        /// </summary>
        public DateTime Position
        { get { return dateTime; } }

        internal override int Indexed
        {
            // The index is looked up by date from the series on every read, so it follows the
            // series' current date positions rather than a stored number.
            get { return this.StackedColumnSeriesElement.GetIndexedPosition(dateTime); }
        }
    }
}
