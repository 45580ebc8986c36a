/*
 * Collects date-positioned line values for a series and reports each added value's position to the
 * series element through SetDateRange. The same date is passed to both MaxDate and MinDate.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Series;
using BelleTor.PageElements.Charting.Values;
namespace BelleTor.PageElements.Charting.Values
{
    internal class StackedLineValues : Stacked100PercentLineSeriesBase
    {
        internal StackedLineValues(BelleTor.PageElements.Charting.Series.LineSeries lineSeries)
            : base(lineSeries)
        {
        }


        public void Add(DateTimeLineValue lineValue)
        {

            this.AddValue(lineValue);
            this.SetDateRange(lineValue.Position);
        }

        public DateTimeLineValue Add(float value1, DateTime obj)
        {
            DateTimeLineValue datetimeStackedValue = new DateTimeLineValue(value1, obj);
            this.AddValue(datetimeStackedValue);
            this.SetDateRange(obj);
            return datetimeStackedValue;
        }

        /// <summary>
        /// DateTime.MinValue is skipped, so a value without a set date leaves MaxDate and MinDate
        /// untouched.
        /// </summary>
        internal void SetDateRange(DateTime value)
        {

            if (value != DateTime.MinValue)
            {
                this.Stacked100PercentLineSeriesElement.MaxDate = value;
                this.Stacked100PercentLineSeriesElement.MinDate = value;
            }
        }
    }
}
