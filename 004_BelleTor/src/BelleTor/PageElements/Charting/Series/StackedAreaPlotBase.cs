/*
 * Holds the base logic for stacked area plots. In each category slot, the member series' values
 * are stacked in list order, and the plot's value range and drawing follow from that stack.
 * PrepareStackedPositions readies every member by finding slopes and clipping, and returns the
 * slot count that ComputeMinValue and ComputeMaxValue walk. RenderBackground draws each non-empty
 * member's own values. RenderForeground lays out each member against the nearest earlier non-empty
 * member, then RenderAreaFills adds the data labels. Members are cast to StackedAreaSeriesBase
 * throughout, so any other type in SeriesLists throws InvalidCastException.
 */
using Graphics.BelleTor;
using System;

using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
    abstract class StackedAreaPlotBase : global::ChartSeriesCollection
    {
        /// <summary>
        /// Every stacked area plot passes false as the third base argument and draws behind the
        /// axis.
        /// </summary>
        internal StackedAreaPlotBase(CategoryAxis xAxis, ValueAxis yAxis) : base(xAxis, yAxis, false) { DrawBehindAxis = true; }

        /// <summary>
        /// In each slot, this adds the members' values in list order and keeps the lowest running
        /// total, starting from 0. For example, values 3, -5 and 1 give totals 3, -2 and -1, so the
        /// slot minimum is -2. MinValue becomes the lowest slot minimum, which is never above 0.
        /// </summary>
        internal override void ComputeMinValue()
        {
            float tempTotal = 0;

            // This runs first so that values are clipped and sloped, and so that MaxPosition is
            // current before _GetValue reads them.
            int stepCount = PrepareStackedPositions();

            float[] yVals = new float[stepCount];

            for (int i = 0; i < stepCount; i++)
            {
                float tempValue = 0;
                tempTotal = 0;

                for (int j = 0; j < SeriesLists.Count; j++)
                {
                    StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[j];

                    tempTotal += element.StackedAreaValues._GetValue(i);

                    if (tempTotal < tempValue)
                        tempValue = tempTotal;
                }

                yVals[i] = tempValue;
            }
        
            // With no slots, MinValue keeps its previous value.
            if (stepCount > 0)
            {
                // An ascending sort puts the smallest slot minimum at index 0.
                Array.Sort(yVals);
                MinValue = yVals[0];
            }
        }

        /// <summary>
        /// This does the same walk as ComputeMinValue but keeps the highest running total, so
        /// values 3, -5 and 1 give 3. Because the walk starts from 0, a slot of only negative
        /// values contributes 0.
        /// </summary>
        internal override void ComputeMaxValue()
        {
            float tempTotal = 0;

            int stepCount = PrepareStackedPositions();

            float[] yVals = new float[stepCount];

            for (int i = 0; i < stepCount; i++)
            {
                float tempValue = 0;
                tempTotal = 0;

                for (int j = 0; j < SeriesLists.Count; j++)
                {
                    StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[j];

                    tempTotal += element.StackedAreaValues._GetValue(i);

                    if (tempTotal > tempValue)
                        tempValue = tempTotal;
                }

                yVals[i] = tempValue;
            }

            // With no slots, MaxValue keeps its previous value. Otherwise the last entry after the
            // ascending sort is the largest slot maximum.
            if (stepCount > 0)
            {
                Array.Sort(yVals);
                MaxValue = yVals[stepCount - 1];
            }
        }

        /// <summary>
        /// Draws each member's values on their own, without stacking context. Null members and
        /// empty members are skipped.
        /// </summary>
        internal override void RenderBackground(ContentWriter state)
        {
            int size = 0;

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];

                if (element.StackedAreaValues.MaxPosition > size)
                {
                    size = element.StackedAreaValues.MaxPosition;
                }
            }

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];

                if (element != null)
                {
                    if (element.StackedAreaValues.Count > 0)
                        element.RenderStackedAreaValues(state);
                }
            }
        }

        /// <summary>
        /// Finds slopes and then clips for each non-empty member, and returns the largest
        /// MaxPosition. It returns 0 when SeriesLists is empty. Empty members still count toward
        /// that maximum.
        /// </summary>
        internal int PrepareStackedPositions()
        {
            int size = 0;

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];

                if (element.StackedAreaValues.Count > 0)
                {
                    element.StackedAreaValues._FindSlopes();
                    element.StackedAreaValues._ClipValues();
                }

                if (element.StackedAreaValues.MaxPosition > size)
                {
                    size = element.StackedAreaValues.MaxPosition;
                }
            }

            return size;
        }

        /// <summary>
        /// Repeats the preparation done in PrepareStackedPositions and then lays out each member on
        /// top of its predecessor.
        /// </summary>
        internal override void RenderForeground(ContentWriter state)
        {
            int size = 0;

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];

                if (element.StackedAreaValues.Count > 0)
                {
                    element.StackedAreaValues._FindSlopes();
                    element.StackedAreaValues._ClipValues();
                }

                if (element.StackedAreaValues.MaxPosition > size)
                {
                    size = element.StackedAreaValues.MaxPosition;
                }
            }

            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];
                StackedAreaSeriesBase prev = null;
                
                // The first member has no predecessor and keeps prev as null.
                if (i != 0)
                {
                    prev = (StackedAreaSeriesBase)SeriesLists[i - 1];

                    // Walks back from i-1 to the nearest member with values. For i = 3 with
                    // members 2 and 1 empty, prev moves from 2 to 1 to 0. If every earlier member
                    // is empty, the loop stops at member 0, which is passed even though it is
                    // empty.
                    int temp = 2;

                    while (prev.StackedAreaValues.Count <= 0)
                    {
                        if (i - temp < 0)
                            break;

                        prev = (StackedAreaSeriesBase)SeriesLists[i - temp];
                        temp++;
                    }
                }

                // No totals are passed here, so LayoutAreaSeries gets its default of null.
                element.LayoutAreaSeries(state, prev, i, SeriesLists);
            }

            // Data labels are drawn only after every member has been laid out.
            RenderAreaFills(state);
        }

        internal void RenderAreaFills(ContentWriter state)
        {
            for (int i = 0; i < SeriesLists.Count; i++)
            {
                StackedAreaSeriesBase element = (StackedAreaSeriesBase)SeriesLists[i];

                if (element.StackedAreaValues.Count > 0)
                {
                    element.StackedAreaValues._DrawDataLabels(element.PlotArea, state);
                }
            }
        }

        /// <summary>
        /// Returns the largest MaxPosition among StackedAreaSeriesBase members after finding their
        /// slopes, or 0 when there are none. Unlike the other members here, it skips entries of
        /// other types instead of casting them, and it does not clip.
        /// </summary>
        internal override float MaxPosition
        {
            get
            {
                float tempSize = 0;
                for (int i = 0; i < SeriesLists.Count; i++)
                {
                    if (SeriesLists[i] is StackedAreaSeriesBase)
                    {
                        ((StackedAreaSeriesBase)SeriesLists[i]).StackedAreaValues._FindSlopes();
                        if (tempSize < ((StackedAreaSeriesBase)SeriesLists[i]).StackedAreaValues.MaxPosition)
                        {
                            tempSize = ((StackedAreaSeriesBase)SeriesLists[i]).StackedAreaValues.MaxPosition;
                        }
                    }
                }

                return tempSize;
            }
        }
    }
}
