using Graphics.BelleTor;
using System;

namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// Provides internal members to the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedBarValueCollection2"/> class.
    /// </summary>
    internal class DateTimeStackedBarValueCollection2 : StackedBarSeriesBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BelleTor.PageElements.Charting.Values.DateTimeStackedBarValueCollection2">DateTimeStackedBarValueCollection2</see> class.
        /// </summary>
        /// <param name="dateTimeStackedBarSeriesElement">The dateTime stacked bar series element.</param>
        internal DateTimeStackedBarValueCollection2(BelleTor.PageElements.Charting.Series.DateTimeStackedBarSeries dateTimeStackedBarSeriesElement)
            : base(dateTimeStackedBarSeriesElement)
        { }

        /// <summary>
        /// Adds a value to a collection of values, and returns the <see cref="BelleTor.PageElements.Charting.Values.DatedAreaValue">DatedAreaValue</see> object.
        /// </summary>
        /// <param name="value1">The stacked bar value.</param>
        /// <param name="position">The value <see cref="System.DateTime">DateTime</see> of the series.</param>
        /// <returns>Returns the <see cref="BelleTor.PageElements.Charting.Values.DatedAreaValue">DatedAreaValue</see> object.</returns>
        public DatedAreaValue Add(float value1, DateTime position)
        {
            // A new value object is created on every call, so adding the same number and date
            // twice gives two separate entries.
            DatedAreaValue dateTimeStackedBarValue = new DatedAreaValue(value1, position);
            // The value is stored through the shared base collection with the rest of this series.
            // This method adds no ordering or duplicate check of its own.
            this.AddValue(dateTimeStackedBarValue);
            // The stored instance itself is returned, so a color or label the caller sets on it
            // applies to the value in the collection.
            return dateTimeStackedBarValue;
        }
        /// <summary>
        /// Adds a value into an existing collection of values.
        /// </summary>
        /// <param name="dateTimeStackedBarValue">The <see cref="BelleTor.PageElements.Charting.Values.DatedAreaValue">DatedAreaValue</see> object to add.</param>
        public void Add(DatedAreaValue dateTimeStackedBarValue)
        { this.AddValue(dateTimeStackedBarValue); }

    }
}
