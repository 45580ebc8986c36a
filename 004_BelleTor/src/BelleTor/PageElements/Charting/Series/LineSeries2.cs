/*
 * Keeps one line series over a DateTimeXAxis and a NumericYAxis whose points are held in a
 * LineValues collection created at construction. The shorter constructors take width and dash
 * style from LineSeriesBase2.DefaultLineWidth and DefaultLineStyle, which are 1 and solid, and
 * leave color, marker and legend null unless given. LineSeriesBase2 does the drawing through that
 * collection. MaxDate and MinDate keep the running range of the times assigned to them.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    class LineSeries2 : LineSeriesBase2
    {
        /// <summary>
        /// With only a name, both axes and the color are null.
        /// </summary>
        public LineSeries2(String name) : this(name, null, null, LineSeriesBase2.DefaultLineWidth, LineSeriesBase2.DefaultLineStyle, null, null, null) { }
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis) : this(name, xAxis, yAxis, LineSeriesBase2.DefaultLineWidth, LineSeriesBase2.DefaultLineStyle, null, null, null) { }
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, Color2 color) : this(name, xAxis, yAxis, LineSeriesBase2.DefaultLineWidth, LineSeriesBase2.DefaultLineStyle, color, null, null) { }
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, Color2 color, float lineWidth) : this(name, xAxis, yAxis, lineWidth, LineSeriesBase2.DefaultLineStyle, color, null, null) { }
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, Color2 color, float lineWidth, DashPattern style) : this(name, xAxis, yAxis, lineWidth, style, color, null, null) { }
        /// <summary>
        /// The legend and marker overloads are separate. Only the eight-argument constructor sets
        /// both a marker and a legend.
        /// </summary>
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, Color2 color, float lineWidth, DashPattern style, Legend legend) : this(name, xAxis, yAxis, lineWidth, style, color, null, legend) { }
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, Color2 color, float lineWidth, DashPattern style, Marker marker) : this(name, xAxis, yAxis, lineWidth, style, color, marker, null) { }

        /// <summary>
        /// DateTime.MinValue in these fields means that the setters have not stored a time yet.
        /// </summary>
        private DateTime m_MinTimeStamp = DateTime.MinValue;
        private DateTime m_MaxTimeStamp = DateTime.MinValue;

        /// <summary>
        /// This parameter order differs from the shorter overloads, where width and style come
        /// before color here, and from the base call, which takes color, style and then width. Keep
        /// the mapping straight when adding overloads.
        /// </summary>
        public LineSeries2(String name, DateTimeXAxis xAxis, NumericYAxis yAxis, float lineWidth, DashPattern style, Color2 color, Marker marker, Legend legend)
            : base(name, xAxis, yAxis, color, style, lineWidth, marker, legend)
        {
            // It is assigned here because LineSeriesBase2 dereferences LineValues in both render
            // passes. Values later casts it back to LineValues.
            LineValues = new LineValues(this);
        }

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // The first time assigned is stored as it is. After that, DateTime.Compare keeps
                // only strictly later times, so ticks 15 and then 5 leave 15.
                if (m_MaxTimeStamp == DateTime.MinValue)
                {
                    m_MaxTimeStamp = value;

                    return;
                }

                if (DateTime.Compare(value, m_MaxTimeStamp) > 0)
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
                // Once a time is stored, only strictly earlier times replace it: ticks 15 and then
                // 5 leave 5.
                if (m_MinTimeStamp == DateTime.MinValue)
                {
                    m_MinTimeStamp = value;

                    return;
                }

                if (System.DateTime.Compare(value, m_MinTimeStamp) < 0)
                {
                    m_MinTimeStamp = value;
                }
            }
        }

        public new DateTimeXAxis XAxis { get { return (DateTimeXAxis) base_GetXAxis; } }
        public new NumericYAxis YAxis { get { return (NumericYAxis) base_GetYAxis; } }
        /// <summary>
        /// The cast succeeds as long as the internal LineValues property still holds the collection
        /// built in the constructor.
        /// </summary>
        public new LineValues Values { get { return (LineValues) LineValues; } }
    }
}
