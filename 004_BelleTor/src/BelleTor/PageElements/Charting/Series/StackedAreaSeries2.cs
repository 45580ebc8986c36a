/*
 * Keeps one stacked area series whose values live in a StackedAreaValueCollection created at
 * construction and exposed through Values. The shorter constructors chain to the four-argument
 * one, with null for any color, marker or legend not given. MaxDate and MinDate keep a running
 * latest and earliest time.
 */
using Graphics.BelleTor;
using System;

using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    class StackedAreaSeries2 : StackedAreaSeriesBase
    {
        /// <summary>
        /// A name-only series has no color, no marker and no legend.
        /// </summary>
        public StackedAreaSeries2(String name) : this(name, null, null, null) { }
        public StackedAreaSeries2(String name, Color2 color) : this(name, color, null, null) { }
        public StackedAreaSeries2(String name, Color2 color, Legend legend) : this(name, color, null, legend) { }
        public StackedAreaSeries2(String name, Color2 color, Marker marker) : this(name, color, marker, null) { }
        
        /// <summary>
        /// DateTime.MinValue in these fields means that no time has been recorded.
        /// </summary>
        private DateTime m_MinTimeStamp = DateTime.MinValue;
        private DateTime m_MaxTimeStamp = DateTime.MinValue;
        
        public StackedAreaSeries2(String name, Color2 color, Marker marker, Legend legend) 
            : base(name, color, marker, legend)
        {
            // The collection is assigned here because StackedAreaPlotBase reads StackedAreaValues
            // on every member during scaling and rendering.
            StackedAreaValues = new StackedAreaValueCollection(this);
        }

        internal override DateTime MaxDate
        {
            get { return m_MaxTimeStamp; }
            set
            {
                // The first assignment is stored as it is. After that, only strictly later times
                // replace it: ticks 25 and then 12 leave 25.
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
                // Once a time is stored, only strictly earlier times replace it: ticks 25 and then
                // 12 leave 12.
                if (m_MinTimeStamp == DateTime.MinValue)
                {
                    m_MinTimeStamp = value;

                    return;
                }

                if (DateTime.Compare(value, m_MinTimeStamp) < 0)
                {
                    m_MinTimeStamp = value;
                }
            }
        }

        /// <summary>
        /// The cast succeeds while StackedAreaValues still holds the constructor's collection.
        /// </summary>
        public new StackedAreaValueCollection Values { get { return (StackedAreaValueCollection)StackedAreaValues; } }
    }
}
