/*
 * Keeps one stacked column series whose values live in a DateTimeStackedColumnValueCollection
 * built at construction and exposed through Values. The shorter constructors chain to the
 * five-argument one, filling in null color, border color and legend and a 0f border width when
 * these are not given. MaxDate and MinDate keep the latest and earliest time assigned.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    class DateTimeStackedColumnSeries : StackedColumnSeriesBase
    {
        /// <summary>
        /// A name-only series has no fill color, no border color, a border width of 0 and no
        /// legend.
        /// </summary>
        public DateTimeStackedColumnSeries(String name) : this(name, null, 0f, null, null) { }
        public DateTimeStackedColumnSeries(String name, Color2 color) : this(name, color, 0f, null, null) { }
        public DateTimeStackedColumnSeries(String name, Color2 color, Legend legend) : this(name, color, 0f, null, legend) { }
        public DateTimeStackedColumnSeries(String name, Color2 color, float borderWidth) : this(name, color, borderWidth, null, null) { }
        public DateTimeStackedColumnSeries(String name, float borderWidth, Color2 borderColor) : this(name, null, borderWidth, borderColor, null) { }
        public DateTimeStackedColumnSeries(String name, Color2 color, float borderWidth, Color2 borderColor) : this(name, color, borderWidth, borderColor, null) { }
        public DateTimeStackedColumnSeries(String name, Color2 color, float borderWidth, Color2 borderColor, Legend legend)
            : base(name, color, borderWidth, borderColor, legend)
        {
            // The collection gets this series as its owner. It is assigned here because
            // RenderColumnValues and LayoutColumnSeries dereference StackedColumnValues.
            StackedColumnValues = new DateTimeStackedColumnValueCollection(this);
        }

        /// <summary>
        /// DateTime.MinValue serves as the "empty" marker for both setters.
        /// </summary>
        private DateTime m_MaxTimeStamp = DateTime.MinValue;
        private DateTime m_MinTimeStamp = DateTime.MinValue;

        /// <summary>
        /// The cast succeeds as long as StackedColumnValues still holds the collection created in
        /// the constructor.
        /// </summary>
        public new DateTimeStackedColumnValueCollection Values { get { return (DateTimeStackedColumnValueCollection)StackedColumnValues; } }

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // With nothing recorded, the value is stored as it is. After that, a value
                // replaces it only when it is strictly later, so ticks 60, 20 and then 90 leave
                // 90.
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
                // A stored time is replaced only by a strictly earlier one: ticks 60, 20 and then
                // 90 leave 20.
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
    }
}
