/*
 * Adds date-positioned values to a stacked area series through the base class's AddValue. Each
 * date except DateTime.MinValue is passed to the series element's MaxDate and MinDate setters.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    class DateAreaValueCollection : StackedAreaSeriesBase
    {
        internal DateAreaValueCollection(AreaChartSeries areaSeries)
            : base(areaSeries)
        {

        }

        /// <summary>
        /// Creates the value from the number and date, adds it and returns it.
        /// </summary>
        public DateAreaValue Add(float value1, DateTime obj)
        {
            DateAreaValue columnValue = new DateAreaValue(value1, obj);

            this.AddValue(columnValue);

            this.UpdateDateRange(obj);
            return columnValue;
        }

        public void Add(DateAreaValue areaValue)
        {
            this.AddValue(areaValue);
            this.UpdateDateRange(areaValue.Position);
        }

        internal void UpdateDateRange(DateTime position)
        {
            // DateTime.MinValue is kept out of the date range.
            if (position != DateTime.MinValue)
            {
                this.StackedAreaSeriesElement.MaxDate = position;
                this.StackedAreaSeriesElement.MinDate = position;
            }
        }



    }
}
