using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Series
{
    /// <summary>
    /// Common base for stacked area series; its values collection does the drawing, and the plot
    /// supplies the series below it.
    /// </summary>
    abstract class StackedAreaSeriesBase : ChartSeriesBase
    {
        private Values.StackedAreaSeriesBase m_StackedAreaValues;
        private Marker m_Marker;
        private DataLabel m_DataLabel;

        internal StackedAreaSeriesBase(String name, Color2 color, Marker marker, Legend legend) 
            : base(name, color, legend)
        {
            m_Marker = marker;
        }

        public Marker Marker
        {
            get { return m_Marker; }
            set { m_Marker = value; }
        }

        public DataLabel DataLabel
        {
            get { return m_DataLabel; }
            set { m_DataLabel = value; }
        }

        internal Values.StackedAreaSeriesBase StackedAreaValues
        {
            get { return m_StackedAreaValues; }
            set { m_StackedAreaValues = value; }
        }

        internal void RenderStackedAreaValues(ContentWriter state)
        {
            m_StackedAreaValues._DrawValues(state);
        }

        /// <summary>
        /// The previous non-empty series and the full list are passed down so that this area can be
        /// stacked on top of the ones below it; the percent layouts also pass each slot's total.
        /// </summary>
        internal void LayoutAreaSeries(ContentWriter state, StackedAreaSeriesBase prev, int index, System.Collections.ArrayList list, float[] totals = null)
        {
            m_StackedAreaValues._DrawValues(state, PlotArea, prev, index, list, totals);
        }
    }
}
