/*
 * Holds the shared state for one stacked bar series: border width and color, a column data label,
 * and the value collection that does the drawing. Both render methods forward to that collection.
 * LayoutBarSeries passes on the sibling array, this series' index, the axis offset and the bar
 * count that StackedBarPlotBase supplies.
 */
using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class StackedBarSeriesBase : ChartSeriesBase
    {
        private Values.StackedBarSeriesBase m_StackedBarValues;
        private Color2 m_BorderColor;
        private ColumnDataLabel m_DataLabel;
        /// <summary>
        /// The 1.0f initializer is always replaced by the constructor's borderWidth.
        /// </summary>
        private float m_BorderWidth = 1.0f;

        //Constructors
        internal StackedBarSeriesBase(String name, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, color, legend)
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

        /// <summary>
        /// This stays null until a subclass assigns it, as DateTimeStackedBarSeries does in its
        /// constructor. Both render methods dereference it.
        /// </summary>
        internal Values.StackedBarSeriesBase StackedBarValues
        {
            get { return m_StackedBarValues; }
            set { m_StackedBarValues = value; }
        }

        internal void RenderBarValues(ContentWriter state)
        {
            m_StackedBarValues._DrawValues(state);
        }

        /// <summary>
        /// Here i is this series' position in series, which lets the collection read the members
        /// stacked before it.
        /// </summary>
        internal void LayoutBarSeries(ContentWriter state, StackedBarSeriesBase[] series, int i, int offset, int count)
        {
            m_StackedBarValues._DrawValues(state, series, i, offset, count);
        }
    }
}
