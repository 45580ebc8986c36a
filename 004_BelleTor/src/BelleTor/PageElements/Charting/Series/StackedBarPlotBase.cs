/*
 * Holds the base logic for stacked bar plots. Each member series holds a PositionArray of per-slot
 * values. The plot sums these per slot to get its value range, and hands the whole member array to
 * each member for layout. _SortStackedLists must run before PositionArray is read, because it
 * calls _FindStackedPositions on every member. ComputeMinValue, ComputeMaxValue and
 * RenderForeground each call it first. Members are cast to StackedBarSeriesBase, so any other type
 * in SeriesLists throws InvalidCastException.
 */
using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class StackedBarPlotBase : global::ChartSeriesCollection
    {
        /// <summary>
        /// This is the axis position handed to each member's layout. It is 0 until Position is set,
        /// and it can only be written.
        /// </summary>
        private int m_AxisPos;

        internal StackedBarPlotBase(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis, false) { DrawBehindAxis = true; }
        
        internal int Position { set { m_AxisPos = value; } }

        /// <summary>
        /// Sums only the negative values in each slot, so values 4, -2 and -3 give -5. MinValue
        /// becomes the most negative slot sum, or 0 when no slot has a negative value. For a member
        /// with a shorter PositionArray, slots past its end are skipped.
        /// </summary>
        internal override void ComputeMinValue()
        {
            StackedBarSeriesBase[] list = _SortStackedLists();
            int size = _GetMaxSize();
            float[] yVals = new float[size];
            float[] tempArray = new float[1];

            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    tempArray = list[i].StackedBarValues.PositionArray;

                    if (j < tempArray.Length && tempArray[j] < 0)
                    {
                        yVals[j] += tempArray[j];
                    }
                }
            }

            // With no slots, MinValue is left unchanged. Otherwise the ascending sort puts the
            // most negative sum first.
            if (size > 0)
            {
                Array.Sort(yVals);
                MinValue = yVals[0];
            }
        }

        /// <summary>
        /// This mirrors ComputeMinValue over positive values: 4, -2 and -3 give 4, and MaxValue is
        /// the largest slot sum.
        /// </summary>
        internal override void ComputeMaxValue()
        {
            StackedBarSeriesBase[] list = _SortStackedLists();
            int size = _GetMaxSize();
            float[] yVals = new float[size];
            float[] tempArray = new float[1];

            for (int j = 0; j < size; j++)
            {
                for (int i = 0; i < list.Length; i++)
                {
                    tempArray = list[i].StackedBarValues.PositionArray;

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
        /// Each member gets the full member array, its own index, the axis position and a bar count
        /// taken from the plot area for the concrete plot type.
        /// </summary>
        internal override void RenderForeground(ContentWriter state)
        {
            StackedBarSeriesBase[] list = _SortStackedLists();
            int count = 0;

            // DateTimeStackedBarPlot takes DateTimeStackedBarsCount. Every other subclass takes
            // IndexedStackedBarsCount.
            if (this is DateTimeStackedBarPlot)
            {
                count = this.PlotArea.Series.DateTimeStackedBarsCount;
            }
            else
            {
                count = this.PlotArea.Series.IndexedStackedBarsCount;
            }

            for (int i = 0; i < list.Length; i++)
            {
                list[i].LayoutBarSeries(state, list, i, m_AxisPos, count);
            }
        }

        /// <summary>
        /// Draws each member's values through the one-argument _DrawValues, without the stacking
        /// arguments.
        /// </summary>
        internal override void RenderBackground(ContentWriter state)
        {
            for (int i = 0; i < SeriesLists.Count; i++)
            {
                ((StackedBarSeriesBase)SeriesLists[i]).RenderBarValues(state);
            }
        }

        /// <summary>
        /// Keeps SeriesLists order and reorders nothing: it casts each member and computes its
        /// stacked positions.
        /// </summary>
        private StackedBarSeriesBase[] _SortStackedLists()
        {
            StackedBarSeriesBase[] list = new StackedBarSeriesBase[SeriesLists.Count];

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                list[i] = (StackedBarSeriesBase)SeriesLists[i];
                list[i].StackedBarValues._FindStackedPositions();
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
                size = Math.Max(size, ((StackedBarSeriesBase)SeriesLists[i]).StackedBarValues.PositionArray.Length);
            }
            return size;
        }
    }
}
