/*
 * Keeps the column values of one series in insertion order and draws them. Add2 links each value
 * to the series and hands its position and number to the series' range setters. BuildValueArray
 * lays the numbers into a float array by position, leaving zeros in empty slots. Draw, DrawLabels
 * and RedrawColumnsOutline walk that array and use GetColumnValue to find the object behind each
 * slot. BuildValueArray has to run after the last Add2 and before Draw, and DrawLabels relies on
 * the BarHeight that Draw computes.
 */
using System;
using System.Collections;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    abstract class ColumnValueCollection
    {
        private ArrayList columnValueArrayList;

        ColumnSeries columnSeries;      //columnSeries of onwhich instance of columnValueArray is created.

        /// <summary>
        /// Has length 1 until BuildValueArray sizes it to the value count; after that it only
        /// grows, through ExtendValueArray.
        /// </summary>
        float[] valueArray = new float[1];
        
        internal ColumnValueCollection(ColumnSeries columnSeries)
        {
            this.columnSeries = columnSeries;
            this.columnValueArrayList = new ArrayList();
        }

        public int Count
        {
            get
            {
                return this.columnValueArrayList.Count;
            }
        }

        public ColumnValue this[int index]
        {
            get
            {
                return (ColumnValue)this.columnValueArrayList[index];
            }
        }

        /// <summary>
        /// A value already present by ArrayList.Contains throws a ChartException. Otherwise the
        /// value gets this series, dates and indexed positions go to the series' max and min
        /// setters, and plain values widen the position range by count.
        /// </summary>
        internal void Add2(ColumnValue columnValue)
        {
            if (!this.columnValueArrayList.Contains(columnValue))
            {
                this.columnValueArrayList.Add(columnValue);
                columnValue.ColumnSeries = this.columnSeries;

                if (columnValue is DateColumnValue)
                {
                    columnSeries.MaxDate = ((DateColumnValue)columnValue).Position;
                    columnSeries.MinDate = ((DateColumnValue)columnValue).Position;
                }
                else if (columnValue is IndexedColumnValue)
                {
                    columnSeries.MaxPosition = ((IndexedColumnValue)columnValue).Position;
                    if (this.columnValueArrayList.Count == 1)
                    {
                        columnSeries.MinPosition = 0;
                    }
                    columnSeries.MinPosition = ((IndexedColumnValue)columnValue).Position;
                }
                else
                {
                    this.IncreaseZoomRangeOfXAxis();
                }
                // Every value, whatever its kind, is passed to both Y range setters.
                this.SetZoomRangeOfYAxis(columnValue.Value);
            }
            else
                throw new ChartException("Same ColumnValue object can't be added more than once.");
        }

        /// <summary>
        /// Indexed values go to their Position and date values to Indexed, where a negative slot
        /// throws. Plain values go to their list index i, which is also stored in Indexed so
        /// GetColumnValue can match them. Plain values always fit because the array starts with one
        /// slot per list entry, while other positions past the end grow the array first. When two
        /// values share a slot, the later one's number stays.
        /// </summary>
        internal void BuildValueArray()
        {
            valueArray = new float[this.columnValueArrayList.Count];

            ColumnValue columnvalue = null;
            DateColumnValue profColumnValue = null;
            IndexedColumnValue scaterPlotColumnValue = null;

            int n = 0;

            for (int i = 0; i < this.columnValueArrayList.Count; i++)
            {
                columnvalue = (ColumnValue)this.columnValueArrayList[i];
                if (columnvalue is IndexedColumnValue)
                {
                    scaterPlotColumnValue = (IndexedColumnValue)columnvalue;
                    if (scaterPlotColumnValue.Position < valueArray.Length)
                    {
                        this.valueArray[scaterPlotColumnValue.Position] = columnvalue.Value;
                    }
                    else
                    {
                        this.ExtendValueArray(scaterPlotColumnValue.Position);
                        this.valueArray[scaterPlotColumnValue.Position] = columnvalue.Value;
                    }
                }
                else if (columnvalue is DateColumnValue)
                {
                    profColumnValue = (DateColumnValue)columnvalue;
                    n = profColumnValue.Indexed;
                    if (n < 0)
                    {
                        throw new ChartException("position should not be less than minDate.");
                    }
                    if (n < valueArray.Length)
                    {
                        valueArray[n] = profColumnValue.Value;
                    }
                    else
                    {
                        this.ExtendValueArray(n);
                        valueArray[n] = profColumnValue.Value;
                    }
                }
                else
                {
                    valueArray[i] = columnvalue.Value;
                    columnvalue.Indexed = i;
                }
            }
        }

        /// <summary>
        /// Draws nothing for an empty collection; with clipping on, only slots below the X axis
        /// Tick are drawn.
        /// </summary>
        internal void Draw(ContentWriter graphicsState, int series_Index_No, int seriesCount)
        {
            ColumnValue columnValue = null;
            int seriesRank = -1;

            if (this.columnValueArrayList.Count > 0)
            {
                graphicsState.SetGraphicsMode();
                for (seriesRank = 0; seriesRank < valueArray.Length; seriesRank++)
                {

                    if (!(this.columnSeries.PlotArea.ClipToPlotArea) || ((this.columnSeries.PlotArea.ClipToPlotArea) && (seriesRank < this.columnSeries.base_GetXAxis.Tick)))
                    {
                        columnValue = this.GetColumnValue(valueArray[seriesRank], seriesRank);
                        if (columnValue != null)
                        {
                            // The slot index goes in as the first index, which ColumnValue.Draw
                            // uses for the category position. This series' index goes in as the
                            // second, which shifts the column inside the slot.
                            columnValue.Draw(graphicsState, seriesRank, series_Index_No, seriesCount);
                        }
                    }
                }
                // Outlines follow all fills of this series, so they are painted over them.
                this.RedrawColumnsOutline(graphicsState);
            }
        }

        /// <summary>
        /// Uses the same Tick limit as Draw and skips slots with no value object or a zero
        /// BarHeight, which includes columns Draw trimmed away.
        /// </summary>
        internal void DrawLabels(ContentWriter graphicsState)
        {
            ColumnValue columnValue = null;

            for (int i = 0; i < valueArray.Length; i++)
            {

                if (!(this.columnSeries.PlotArea.ClipToPlotArea) || ((this.columnSeries.PlotArea.ClipToPlotArea) && (i < this.columnSeries.base_GetXAxis.Tick)))
                {
                    columnValue = this.GetColumnValue(valueArray[i], i);
                    if ((columnValue != null) && (columnValue.BarHeight != 0))
                    {
                        columnValue.DrawLabel(graphicsState, i);
                    }
                }
            }
        }
        /// <summary>
        /// Runs only when the series has a BorderColor. Line width, solid dash and stroke colour
        /// are set once for all outlines.
        /// </summary>
        private void RedrawColumnsOutline(ContentWriter graphicsState)
        {
            ColumnValue columnValue = null;

            int i = -1;
            if (this.columnValueArrayList.Count > 0)
            {
                if (this.columnSeries.BorderColor != null)
                {
                    graphicsState.SetLineWidth(this.columnSeries.BorderWidth);
                    graphicsState.SetLineStyle(DashPattern.Solid);
                    graphicsState.SetStrokeColor(this.columnSeries.BorderColor);

                    i = 0;
                    for (; i < valueArray.Length; i++)
                    {
                        if (!(this.columnSeries.PlotArea.ClipToPlotArea) || ((this.columnSeries.PlotArea.ClipToPlotArea) && (i < this.columnSeries.base_GetXAxis.Tick)))
                        {
                            columnValue = this.GetColumnValue(valueArray[i], i);
                            if ((columnValue != null) && (columnValue.BarHeight != 0))
                            {
                                columnValue.DrawBorder(graphicsState);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for the first value whose number equals the slot's number and whose
        /// position equals the slot index: Position for indexed values, Indexed for the rest. It
        /// returns null for an empty slot, unless a stored zero sits at that index. A value whose
        /// slot was overwritten by a different number is not found either. Each pass compares slots
        /// × values pairs.
        /// </summary>
        private ColumnValue GetColumnValue(float value, int indexOfArray)
        {
            for (int i = 0; i < this.columnValueArrayList.Count; i++)
            {
                ColumnValue columnValue = (ColumnValue)this.columnValueArrayList[i];
                if (columnValue is IndexedColumnValue)
                {
                    IndexedColumnValue scatter = (IndexedColumnValue)columnValue;
                    if ((value == scatter.Value) && indexOfArray == scatter.Position)
                    {
                        return columnValue;
                    }
                }
                else if (columnValue is DateColumnValue)
                {
                    DateColumnValue scatter = (DateColumnValue)columnValue;
                    if ((value == scatter.Value) && indexOfArray == scatter.Indexed)
                    {
                        return columnValue;
                    }
                }
                else if ((value == columnValue.Value) && indexOfArray == columnValue.Indexed)
                {
                    return columnValue;
                }
            }
            return null;
        }

        private void SetZoomRangeOfYAxis(float value)
        {
            this.columnSeries.MaxValue = value;
            this.columnSeries.MinValue = value;
        }

        /// <summary>
        /// The first plain value sets both position bounds to 0; each later one raises MaxPosition
        /// by one whenever the count exceeds it.
        /// </summary>
        private void IncreaseZoomRangeOfXAxis()
        {
            if (this.columnValueArrayList.Count == 1)
            {
                this.columnSeries.MinPosition = 0;
                this.columnSeries.MaxPosition = 0;
            }
            else
            {
                if (this.columnValueArrayList.Count > this.columnSeries.MaxPosition)
                {
                    this.columnSeries.MaxPosition = this.columnSeries.MaxPosition + 1;
                }
            }
        }

        /// <summary>
        /// Grows the array to laterIndex + 1 entries and copies the old ones, leaving new slots at
        /// 0. Example: length 3 and index 5 give length 6 with slots 3 and 4 at zero.
        /// </summary>
        private void ExtendValueArray(int laterIndex)
        {
            float[] temp = new float[laterIndex + 1];

            Array.Copy(this.valueArray, 0, temp, 0, valueArray.Length);

            this.valueArray = temp;
        }
    }
}
