/*
 * Holds the shared state for one stacked column series: border width and color, a column data
 * label, and the value collection that does the drawing. RenderColumnValues and LayoutColumnSeries
 * both forward to that collection. The layout call passes on the sibling array, this series'
 * index, the axis offset and the column count that StackedColumnPlotBase supplies.
 */
using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class StackedColumnSeriesBase : ChartSeriesBase
    {
        /// <summary>
        /// This stays null until a subclass assigns it, as DateTimeStackedColumnSeries does in its
        /// constructor. Both render methods dereference it.
        /// </summary>
        private Values.StackedColumnSeriesBase m_StackedColumnValue;
        private Color2 m_BorderColor;
        private ColumnDataLabel m_DataLabel;
        /// <summary>
        /// The 1.0f initializer is always overwritten by the constructor's borderWidth.
        /// </summary>
        private float m_BorderWidth = 1.0f;
        
        internal StackedColumnSeriesBase(String name, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, color, legend)
        {
            m_BorderWidth = borderWidth;
            m_BorderColor = borderColor;
        }

        public float BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; }
        }

        public ColumnDataLabel DataLabel
        {
            get { return m_DataLabel; }
            set { m_DataLabel = value; }
        }

        public Color2 BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; }
        }

        internal Values.StackedColumnSeriesBase StackedColumnValues
        {
            get { return m_StackedColumnValue; }
            set { m_StackedColumnValue = value; }
        }

        internal void RenderColumnValues(ContentWriter state)
        {
            m_StackedColumnValue._DrawValues(state);
        }

        /// <summary>
        /// Here i is this series' index in series, so the collection can read the members stacked
        /// before it.
        /// </summary>
        internal void LayoutColumnSeries(ContentWriter state, StackedColumnSeriesBase[] series, int i, int offset, int count)
        {
            m_StackedColumnValue._DrawValues(state, series, i, offset, count);
        }
    }
}
