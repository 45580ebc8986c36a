/*
 * Plots stacked areas made of StackedAreaSeries2 members over a DateTimeXAxis and a NumericYAxis.
 * Stacking, scaling and drawing all come from StackedAreaPlotBase. This class adds a typed Add, a
 * typed indexer, typed axis accessors and a running MaxDate and MinDate range.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    class IndexedStackedAreaPlot : StackedAreaPlotBase
    {
        /// <summary>
        /// Both fields start at DateTime.MinValue, which the setters treat as "no time recorded
        /// yet".
        /// </summary>
        private DateTime m_MaxTimeStamp = DateTime.MinValue;
        private DateTime m_MinTimeStamp = DateTime.MinValue;

        public IndexedStackedAreaPlot() : base(null, null) { }
        public IndexedStackedAreaPlot(DateTimeXAxis xAxis, NumericYAxis yAxis) : base(xAxis, yAxis) { }
        /// <summary>
        /// The legend is set after construction, because the base constructor takes none.
        /// </summary>
        public IndexedStackedAreaPlot(DateTimeXAxis xAxis, NumericYAxis yAxis, Legend legend) : base(xAxis, yAxis) { this.Legend = legend; }
        public IndexedStackedAreaPlot(NumericYAxis yAxis) : base(null, yAxis)  { }

        public void Add(StackedAreaSeries2 element) { base_Add(element); }

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // The first assignment is always stored. After that, only strictly later times
                // replace it: ticks 70 and then 40 leave 70.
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
                // Once a time is stored, only strictly earlier times replace it: ticks 70 and then
                // 40 leave 40.
                if (m_MinTimeStamp == DateTime.MinValue)
                {
                    m_MinTimeStamp = value;

                    return;
                }

                if (value.CompareTo(m_MinTimeStamp) < 0) // this is lesser than the Min
                {
                    m_MinTimeStamp = value;
                }
            }
        }

        public new DateTimeXAxis XAxis { get { return (DateTimeXAxis)base_GetXAxis; } }
        public new NumericYAxis YAxis { get { return (NumericYAxis)base_GetYAxis; } }
        /// <summary>
        /// The cast holds for members added through Add. A member of another type throws
        /// InvalidCastException here.
        /// </summary>
        public new StackedAreaSeries2 this[int index] { get { return (StackedAreaSeries2)base_Get(index); } }
    }
}
