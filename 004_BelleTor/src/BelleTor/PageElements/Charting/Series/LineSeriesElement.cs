using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    /// <summary>
    /// A line series placed by index along an IndexedXAxis and by value along a NumericYAxis.
    /// Its values (Values.LineSeries) widen its position range as they are added.
    /// </summary>
    class LineSeriesElement : LineSeriesBase2
    {
        public LineSeriesElement(string name, IndexedXAxis xAxis, NumericYAxis yAxis, float lineWidth, DashPattern style, Color2 color, Marker marker, Legend legend)
            : base(name, xAxis, yAxis, color, style, lineWidth, marker, legend)
        {
            LineValues = new Values.LineSeries(this);
        }

        /// <summary>Assignments can only raise it; int.MinValue until a position is set.</summary>
        private float maxPosition = int.MinValue;
        internal override float MaxPosition
        {
            get { return maxPosition; }
            set
            {
                if (value > maxPosition)
                {
                    maxPosition = value;
                }
            }
        }

        /// <summary>Assignments can only lower it; int.MaxValue until a position is set.</summary>
        private float minPosition = int.MaxValue;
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

        public Values.LineSeries Values { get { return (Values.LineSeries) LineValues; } }
    }
}
