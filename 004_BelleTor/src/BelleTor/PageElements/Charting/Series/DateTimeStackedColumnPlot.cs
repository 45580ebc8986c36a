/*
 * Plots stacked columns made of DateTimeStackedColumnSeries members against a date-time X axis and
 * a numeric Y axis. Add stores through base_Add, and the indexer and axis properties recast what
 * StackedColumnPlotBase holds. StackedColumnPlotBase checks for this type in RenderForeground so
 * that it can pass DateTimeStackedColumnsCount to the layout. MaxDate and MinDate keep a running
 * range of the times assigned to them.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    class DateTimeStackedColumnPlot : StackedColumnPlotBase
    {
        /// <summary>
        /// The constructors without an axis pass null, which XAxis and YAxis then return unchanged.
        /// </summary>
        public DateTimeStackedColumnPlot() : base(null, null) { }
        public DateTimeStackedColumnPlot(DateTimeXAxis dateTimeXAxis, NumericYAxis numericYAxis) : base(dateTimeXAxis, numericYAxis) { }
        public DateTimeStackedColumnPlot(DateTimeXAxis dateTimeXAxis, NumericYAxis numericYAxis, Legend legend) : base(dateTimeXAxis, numericYAxis) { this.Legend = legend; }
        public DateTimeStackedColumnPlot(NumericYAxis numericYAxis) : base(null, numericYAxis) { }

        /// <summary>
        /// DateTime.MinValue in these fields means that the setters have not yet recorded a time.
        /// </summary>
        private DateTime m_minTimeStamp = DateTime.MinValue;
        private DateTime m_maxTimeStamp = DateTime.MinValue;

        /// <summary>
        /// The cast assumes that the member is a DateTimeStackedColumnSeries, which holds for
        /// members added through Add.
        /// </summary>
        public new DateTimeStackedColumnSeries this[int index] { get { return (DateTimeStackedColumnSeries)base_Get(index); } }
        public new NumericYAxis YAxis { get { return (NumericYAxis)base_GetYAxis; } }
        public new DateTimeXAxis XAxis { get { return (DateTimeXAxis)base_GetXAxis; } }
        public void Add(DateTimeStackedColumnSeries dateTimeStackedColumnSeriesElement) { base_Add(dateTimeStackedColumnSeriesElement); }

        internal override DateTime MaxDate
        {
            get { return m_maxTimeStamp; }
            set
            {
                // The first assignment is stored unconditionally. After that, CompareTo keeps only
                // strictly later times, so ticks 30 and then 10 leave 30.
                if (m_maxTimeStamp == DateTime.MinValue)
                {
                    m_maxTimeStamp = value;

                    return;
                }

                if (value.CompareTo(m_maxTimeStamp) > 0) // this is geater than the Max
                {
                    m_maxTimeStamp = value;
                }
            }
        }

        internal override DateTime MinDate
        {
            get { return m_minTimeStamp; }
            set
            {
                // Once a time is stored, only a strictly earlier one replaces it: ticks 30 and
                // then 10 leave 10.
                if (m_minTimeStamp == DateTime.MinValue)
                {
                    m_minTimeStamp = value;

                    return;
                }

                if (value.CompareTo(m_minTimeStamp) < 0) // this is lesser than the Min
                {
                    m_minTimeStamp = value;
                }
            }
        }
    }
}
