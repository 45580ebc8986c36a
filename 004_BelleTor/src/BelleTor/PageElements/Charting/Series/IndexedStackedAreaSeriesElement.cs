/*
 * A stacked area series that keeps its values in an IndexedStackedAreaSeries bound to itself, with
 * a position range that only widens.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    /// <summary>
    /// A stacked area series placed by index; its positions only widen, as in StackedAreaSeries3.
    /// </summary>
    class IndexedStackedAreaSeriesElement : StackedAreaSeriesBase
    {
        /// <summary>
        /// Until the first assignment the range is inverted, with the maximum at int.MinValue below
        /// the minimum at int.MaxValue.
        /// </summary>
        private float maxPosition = int.MinValue;
        private float minPosition = int.MaxValue;

        public IndexedStackedAreaSeriesElement(String name, Color2 color, Marker marker, Legend legend)
            : base(name, color, marker, legend)
        {
            StackedAreaValues = new IndexedStackedAreaSeries(this);
        }

        internal override float MaxPosition
        {
            get { return maxPosition; }
            // A value is kept only if it is higher: setting 4, then 2, leaves 4, while MinPosition
            // keeps the lower of the two.
            set
            {
                if (value > maxPosition)
                {
                    maxPosition = value;
                }
            }
        }

        internal override float MinPosition
        {
            get { return minPosition; }
            set
            {
                if (value < minPosition)
                {
                    minPosition = value;
                }
            }
        }

        public IndexedStackedAreaSeries Values { get { return (IndexedStackedAreaSeries)StackedAreaValues; } }
    }
}
