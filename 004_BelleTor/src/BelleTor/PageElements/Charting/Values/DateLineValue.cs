using Graphics.BelleTor;
using System;


namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// Provides internal members to the <see cref="BelleTor.PageElements.Charting.Values.DateLineValue">DateLineValue</see> class.
    /// </summary>
    internal class DateLineValue : StackedLineValue
    {
        private DateTime dateTime;
        public DateLineValue(float value1, DateTime position)
            : base(value1)
        { dateTime = position; }

        /// <summary>
        /// Gets the value <see cref="System.DateTime">DateTime</see>.
        /// </summary>
        public DateTime Position
        { get { return dateTime; } }

        internal int Indexed
        {
            // Looked up by date from the line series on each read. No index is stored on the
            // value.
            get { return this.StackedLineSeries.GetIndexedPosition(dateTime); }
        }

    }
}
