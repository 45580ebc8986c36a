/*
 * Holds the base logic for stacked column plots. Each member's PositionArray is summed per slot to
 * set the value range, and every member is laid out with the full member array. _SortStackedLists
 * calls _FindStackedPositions on each member and must run before PositionArray is read.
 * ComputeMinValue, ComputeMaxValue and RenderForeground all start with it. A member that is not a
 * StackedColumnSeriesBase throws InvalidCastException on the casts.
 */
using Graphics.BelleTor;
using System;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class StackedColumnPlotBase : global::ChartSeriesCollection
    {
        /// <summary>
        /// This is the axis position passed to each member's layout. It stays 0 until the
        /// write-only Position is set.
        /// </summary>
        private int m_AxisPos;

        internal StackedColumnPlotBase(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis, false) { DrawBehindAxis = true; }
 
        internal int Position { set { m_AxisPos = value; } }

        /// <summary>
        /// Adds only negative values per slot, so values 6, -1 and -4 give -5. MinValue is the most
        /// negative slot sum, or 0 if no value is negative. Members whose PositionArray is shorter
        /// than the current slot are skipped.
        /// </summary>
        internal override void ComputeMinValue()
        {
            StackedColumnSeriesBase[] list = _SortStackedLists();
            int size = _GetMaxSize();
            float[] yVals = new float[size];
            float[] tempArray = new float[1];

            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    tempArray = list[i].StackedColumnValues.PositionArray;

                    if (j < tempArray.Length && tempArray[j] < 0)
                    {
                        yVals[j] += tempArray[j];
                    }
                }
            }

            // With no slots, MinValue is left unchanged. Otherwise index 0 holds the most negative
            // sum after sorting.
            if (size > 0)
            {
                Array.Sort(yVals);
                MinValue = yVals[0];
            }
        }

        /// <summary>
        /// Adds only positive values per slot, so values 6, -1 and -4 give 6. MaxValue is the
        /// largest slot sum.
        /// </summary>
        internal override void ComputeMaxValue()
        {
            StackedColumnSeriesBase[] list = _SortStackedLists();
            int size = _GetMaxSize();
            float[] yVals = new float[size];
            float[] tempArray = new float[1];

            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    tempArray = list[i].StackedColumnValues.PositionArray;

                    if (j < tempArray.Length && tempArray[j] > 0)
                    {
                        yVals[j] += tempArray[j];
                    }
                }
            }

            if (size > 0)
            {
                Array.Sort(yVals);
                MaxValue = yVals[size - 1];
            }
        }

        /// <summary>
        /// Each member gets the full array, its index, the axis position and a column count chosen
        /// by the concrete plot type.
        /// </summary>
        internal override void RenderForeground(ContentWriter state)
        {
            StackedColumnSeriesBase[] list = _SortStackedLists();
            int count = 0;

            // DateTimeStackedColumnPlot takes DateTimeStackedColumnsCount. Every other subclass
            // takes IndexedStackedColumnsCount.
            if (this is DateTimeStackedColumnPlot)
            {
                count = this.PlotArea.Series.DateTimeStackedColumnsCount;
            }
            else
            {
                count = this.PlotArea.Series.IndexedStackedColumnsCount;
            }

            for (int i = 0; i < list.Length; i++)
            {
                list[i].LayoutColumnSeries(state, list, i, m_AxisPos, count);
            }
        }

        /// <summary>
        /// Draws each member through the one-argument _DrawValues, with no stacking arguments.
        /// </summary>
        internal override void RenderBackground(ContentWriter state)
        {
            for (int i = 0; i < SeriesLists.Count; i++)
            {
                ((StackedColumnSeriesBase)SeriesLists[i]).RenderColumnValues(state);
            }
        }

        /// <summary>
        /// Keeps SeriesLists order and sorts nothing: it casts each member and computes its stacked
        /// positions.
        /// </summary>
        private StackedColumnSeriesBase[] _SortStackedLists()
        {
            StackedColumnSeriesBase[] list = new StackedColumnSeriesBase[SeriesLists.Count];

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                list[i] = (StackedColumnSeriesBase)SeriesLists[i];
                list[i].StackedColumnValues._FindStackedPositions();
            }

            return list;
        }

        /// <summary>
        /// Number of slots of the stack: the longest PositionArray among the members, read after
        /// _SortStackedLists has found the positions.
        /// </summary>
        private int _GetMaxSize()
        {
            int size = 0;
            for (int i = 0; i < SeriesLists.Count; i++)
            {
                size = Math.Max(size, ((StackedColumnSeriesBase)SeriesLists[i]).StackedColumnValues.PositionArray.Length);
            }
            return size;
        }
    }
}
