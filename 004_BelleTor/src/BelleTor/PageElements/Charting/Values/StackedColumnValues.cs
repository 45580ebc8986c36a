using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// Holds date-positioned values of a stacked column series. Both Add overloads pass the value
    /// to AddColumn.
    /// </summary>
    internal class StackedColumnValues : IndexedStackedColumnSeriesBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StackedColumnValues"/> class.
        /// </summary>
        /// <param name="dateTimeStackedColumnSeriesElement"></param>
        internal StackedColumnValues(BelleTor.PageElements.Charting.Series.StackedColumnSeries dateTimeStackedColumnSeriesElement)
            : base(dateTimeStackedColumnSeriesElement)
        {
           
        }
 
        /// <summary>
        /// Adds a <see cref="DateTimeStackedColumnValue"/> instance.
        /// </summary>
        /// <param name="value1">The value of an element in a <see cref="DateTimeStackedColumnValue"/> plot area.
        ///</param>
        /// <param name="position">The position of the element.
        ///</param>
        ///<returns>
        /// A <see cref="DateTimeStackedColumnValue"/> instance.
        /// </returns>
        public DateTimeStackedColumnValue Add(float value1, DateTime position)
        {
            // Returned so the caller can configure the value just added.
            DateTimeStackedColumnValue temp = new DateTimeStackedColumnValue(value1, position);

            this.AddValue(temp);

            return temp;
        }
         /// <summary>
        /// Adds an existing <see cref="DateTimeStackedColumnValue"/> instance.
        /// </summary>
        /// <param name="dateTimeStackedColumnValue">
        /// A <see cref="DateTimeStackedColumnValue"/> instance.
        /// </param>
        public void Add(DateTimeStackedColumnValue dateTimeStackedColumnValue)
        {
            this.AddValue(dateTimeStackedColumnValue);
        }
    }
}
