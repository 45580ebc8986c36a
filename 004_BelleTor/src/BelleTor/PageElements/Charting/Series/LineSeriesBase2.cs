/*
 * Holds the shared state and rendering for line series. The state covers width, dash style,
 * marker, cap and join styles, a data label, a value format, and the LineValueCollection that
 * holds the points. Rendering happens in two passes. RenderBackground draws the values.
 * RenderForeground, which runs only for a non-empty collection, clips the values, finds slopes and
 * draws the legend sample. A subclass must assign LineValues before either pass runs, as
 * LineSeries2 does.
 */
using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class LineSeriesBase2 : NamedSeries
    {
        private LineValueCollection m_LineValues;
        private DataLabel m_DataLabel;
        private float m_Width;
        private DashPattern m_Style;
        private Marker m_Marker;
        private LineCapStyle m_LineCap;
        private LineJoinStyle m_LineJoin;
        /// <summary>
        /// "#.##" is a .NET custom numeric pattern that shows at most two decimals: 3.14159 gives
        /// "3.14" and 2.5 gives "2.5".
        /// </summary>
        private String m_ValueFormat = "#.##";

        internal LineSeriesBase2(String name, CategoryAxis xAxis, NumericYAxis yAxis, Color2 color, DashPattern style, float lineWidth, Marker marker, Legend legend)
            : base(name, xAxis, yAxis, color)
        {
            // Every line series draws with DrawBehindAxis set to false.
            DrawBehindAxis = false;

            // A null legend leaves whatever the base set untouched.
            if (legend != null)
            {
                base.Legend = legend;
            }
            // Set members
            m_Style = style;
            m_Width = lineWidth;
            m_Marker = marker;
        }

        /// <summary>
        /// These static defaults feed the shorter LineSeries2 constructors: a width of 1 and
        /// DashPattern.Solid.
        /// </summary>
        internal static float DefaultLineWidth { get { return m_DefaultLineWidth; } }
        internal static DashPattern DefaultLineStyle { get { return m_DefaultLineStyle; } }

        public String ValueFormat
        {
            get { return m_ValueFormat; }
            set
            {
                m_ValueFormat = value;
            }
        }

        public DataLabel DataLabel
        {
            get { return m_DataLabel; }
            set { m_DataLabel = value; }
        }

        public Marker Marker
        {
            get { return m_Marker; }
            set { m_Marker = value; }
        }

        public LineCapStyle LineCapStyle
        {
            get { return m_LineCap; }
            set { m_LineCap = value; }
        }

        public LineJoinStyle LineJoinStyle
        {
            get { return m_LineJoin; }
            set { m_LineJoin = value; }
        }

        public float Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public DashPattern LineStyle
        {
            get { return m_Style; }
            set { m_Style = value; }
        }

        internal LineValueCollection LineValues
        {
            get { return m_LineValues; }
            set { m_LineValues = value; }
        }

        internal override void RenderBackground(ContentWriter state)
        {
            // Unlike RenderForeground, this pass has no empty check; it only needs the collection
            // to be non-null.
            m_LineValues._DrawValues(state);
        }

        internal override void RenderForeground(ContentWriter state)
        {
            if (m_LineValues.Count > 0)
            {
                // In this pass, clipping runs before slope finding. StackedAreaPlotBase calls the
                // two in the opposite order for its area values.
                m_LineValues._ClipValues();
                m_LineValues._FindSlopes();

                m_LineValues._DrawLegendSample(state);
            }
        }

        /// <summary>
        /// The static initializers run before either default is first read through the properties
        /// above.
        /// </summary>
        private static float m_DefaultLineWidth = 1f;
        private static DashPattern m_DefaultLineStyle = DashPattern.Solid;
    }
}
