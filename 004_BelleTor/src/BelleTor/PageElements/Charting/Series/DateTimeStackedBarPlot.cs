/*
 * Plots stacked bars made of DateTimeStackedBarSeries members against a numeric X axis and a
 * date-time Y axis. StackedBarPlotBase does the stacking, scaling and drawing. This class adds
 * typed access on top: Add stores through base_Add, the indexer reads through base_Get, and XAxis
 * and YAxis recast the axes the base holds. MaxDate and MinDate keep a running range of every time
 * assigned to them.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    class DateTimeStackedBarPlot : StackedBarPlotBase
    {
        /// <summary>
        /// The constructors that omit an axis pass null for it, and XAxis or YAxis then return
        /// null, because casting null always succeeds.
        /// </summary>
        public DateTimeStackedBarPlot() : base(null, null) { }
        public DateTimeStackedBarPlot(NumericXAxis numericXAxis, DateTimeYAxis dateTimeYAxis) : base(numericXAxis, dateTimeYAxis) { }
        /// <summary>
        /// The legend is assigned after the base constructor has run, because that constructor
        /// takes no legend.
        /// </summary>
        public DateTimeStackedBarPlot(NumericXAxis numericXAxis, DateTimeYAxis dateTimeYAxis, Legend legend) : base(numericXAxis, dateTimeYAxis) { this.Legend = legend; }
        public DateTimeStackedBarPlot(NumericXAxis numericXAxis) : base(numericXAxis, null) { }

        public void Add(DateTimeStackedBarSeries dateTimeStackedBarSeriesElement) { base_Add(dateTimeStackedBarSeriesElement); }

        private DateTime m_MaxTimeStamp = DateTime.MinValue;
        private DateTime m_MinTimeStamp = DateTime.MinValue;

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // DateTime.MinValue means that no time has been recorded yet, so the first time
                // assigned is stored as it is. After that, only a strictly later time replaces it:
                // assigning ticks 50, 30 and then 80 leaves 80.
                if (m_MaxTimeStamp == DateTime.MinValue)
                {
                    m_MaxTimeStamp = value;

                    return;
                }

                if (value.CompareTo(m_MaxTimeStamp) > 0) // this is geater than the Max
                {
                    m_MaxTimeStamp = value;
                }
            }
        }

        internal override DateTime MinDate
        {
            get { return m_MinTimeStamp; }
            set
            {
                if (m_MinTimeStamp == DateTime.MinValue)
                {
                    m_MinTimeStamp = value;

                    return;
                }

                // Once a time is stored, only a strictly earlier one replaces it: assigning ticks
                // 50, 80 and then 20 leaves 20.
                if (value.CompareTo(m_MinTimeStamp) < 0) // this is lesser than the Min
                {
                    m_MinTimeStamp = value;
                }
            }
        }

        /// <summary>
        /// The cast holds for members added through Add. Any other type in the base list would
        /// throw InvalidCastException here.
        /// </summary>
        public new DateTimeStackedBarSeries this[int index] { get { return (DateTimeStackedBarSeries)base_Get(index); } }
        public new NumericXAxis XAxis { get { return (NumericXAxis)base_GetXAxis; } }
        public new DateTimeYAxis YAxis { get { return (DateTimeYAxis)base_GetYAxis; } }
    }
}
