using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    /// <summary>
    /// A member of a DateTimeSeriesGroup: an area placed by date and stacked as a share of each
    /// slot's total. It keeps its own earliest and latest dates, as StackedAreaSeries2 does.
    /// </summary>
    class AreaChartSeries : StackedAreaSeriesBase
    {
        private DateTime m_MinTimeStamp = DateTime.MinValue;
        private DateTime m_MaxTimeStamp = DateTime.MinValue;

        public AreaChartSeries(String name, Color2 color, Marker marker, Legend legend)
            : base(name, color, marker, legend)
        {
            StackedAreaValues = new DateAreaValueCollection(this);
        }

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                if (m_MaxTimeStamp == DateTime.MinValue || DateTime.Compare(value, m_MaxTimeStamp) > 0)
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
                if (m_MinTimeStamp == DateTime.MinValue || DateTime.Compare(value, m_MinTimeStamp) < 0)
                {
                    m_MinTimeStamp = value;
                }
            }
        }

        public DateAreaValueCollection Values { get { return (DateAreaValueCollection)StackedAreaValues; } }
    }
}
