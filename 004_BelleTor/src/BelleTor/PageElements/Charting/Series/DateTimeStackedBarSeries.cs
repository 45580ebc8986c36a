/*
 * Keeps one stacked bar series whose values live in a DateTimeStackedBarValueCollection2 created
 * at construction and exposed through Values. Every convenience constructor chains into the
 * five-argument one. When an argument is not given, color, border color and legend are null and
 * the border width is 0f. MaxDate and MinDate fold each assigned time into a running latest and
 * earliest value.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    class DateTimeStackedBarSeries : StackedBarSeriesBase
    {
        /// <summary>
        /// Here the border width defaults to 0f rather than to the 1.0f field initializer in
        /// StackedBarSeriesBase, because that base constructor overwrites the field.
        /// </summary>
        public DateTimeStackedBarSeries(String name) : this(name, null, 0f, null, null) { }
        public DateTimeStackedBarSeries(String name, Color2 color) : this(name, color, 0f, null, null) { }
        public DateTimeStackedBarSeries(String name, Color2 color, Legend legend) : this(name, color, 0f, null, legend) { }
        public DateTimeStackedBarSeries(String name, Color2 color, float borderWidth) : this(name, color, borderWidth, null, null) { }
        public DateTimeStackedBarSeries(String name, float borderWidth, Color2 borderColor) : this(name, null, borderWidth, borderColor, null) { }
        public DateTimeStackedBarSeries(String name, Color2 color, float borderWidth, Color2 borderColor) : this(name, color, borderWidth, borderColor, null) { }
        public DateTimeStackedBarSeries(String name, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
            : base(name, color, borderWidth, borderColor, legend)
        {
            // The collection gets this series as its owner. It is assigned here because
            // RenderBarValues and LayoutBarSeries in StackedBarSeriesBase dereference
            // StackedBarValues.
            StackedBarValues = new DateTimeStackedBarValueCollection2(this);
        }

        /// <summary>
        /// Both fields start at DateTime.MinValue, which the setters read as "nothing recorded".
        /// </summary>
        private DateTime m_MaxTimeStamp = DateTime.MinValue;
        private DateTime m_MinTimeStamp = DateTime.MinValue;

        /// <summary>
        /// The cast succeeds as long as StackedBarValues still holds the collection assigned in the
        /// constructor.
        /// </summary>
        public new DateTimeStackedBarValueCollection2 Values { get { return (DateTimeStackedBarValueCollection2)StackedBarValues; } }
        
        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // The first assignment is taken as it is. After that, only a strictly later time
                // wins, so ticks 40 and then 10 leave 40.
                if (m_MaxTimeStamp == DateTime.MinValue)
                {
                    m_MaxTimeStamp = value;

                    return;
                }

                if (value > m_MaxTimeStamp)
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
                // This mirrors MaxDate: a stored time is replaced only by a strictly earlier one,
                // so ticks 40 and then 10 leave 10.
                if (m_MinTimeStamp == DateTime.MinValue)
                {
                    m_MinTimeStamp = value;

                    return;
                }

                if (value < m_MinTimeStamp)
                {
                    m_MinTimeStamp = value;
                }
            }
        }        
    }
}
