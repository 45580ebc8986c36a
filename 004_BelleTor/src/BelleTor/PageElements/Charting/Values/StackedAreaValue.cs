/*
 * Holds one point of a stacked area series and writes the path that fills it. DateAreaValue adds a
 * date, whose slot the series resolves through GetIndexedPosition. AreaValue2 stores the value,
 * its drawn vertex and height, and up to two points where an edge through it crossed the plot's
 * top or bottom; a zero coordinate means no crossing is stored. DrawAreaPoint builds a fill from
 * plain vertices. DrawAreaSegment draws one clipped segment at a time and closes the fill back
 * along the series below, so that series has to be drawn first.
 */
using Graphics.BelleTor;
using System;
using System.Collections;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using StackedAreaChartSeries = BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase;


namespace BelleTor.PageElements.Charting.Values
{
    class DateAreaValue : AreaValue2
    {
        DateTime position;
        public DateAreaValue(float value1, System.DateTime position)
            : base(value1)
        {
            this.position = position;
        }
        public DateTime Position
        {
            get { return position; }
        }

        /// <summary>
        /// Resolved on every read through the owning series, so StackedAreaSeries must already be
        /// set.
        /// </summary>
        internal int Indexed
        {
            get
            {
                return StackedAreaSeries.GetIndexedPosition(position);
            }
        }

    }
    /// <summary>
    /// State written by one draw call is read by later ones: the next segment, the closing pass,
    /// and the series drawn on top.
    /// </summary>
    class AreaValue2
    {
        private float value;
        private StackedAreaChartSeries stackedAreaSeries;
        private DataLabel dataLabel;
        /// <summary>
        /// Height of the drawn vertex above the zero line in drawing units; DrawAreaPoint of the
        /// next series reads it through prevValue.
        /// </summary>
        private float barHeight;
        private float yPoint;
        private int index;

        private float xPoint;
        /// <summary>
        /// actualX/actualY, exposed as ModifiedXPoint/ModifiedYPoint, hold the first recorded edge
        /// crossing, and actualXPoint1/actualYPoint1 a second one. A value can be crossed both by
        /// the segment ending at it and by the one starting at it.
        /// </summary>
        private float actualY;
        private float actualX;
        private float actualXPoint1;
        private float actualYPoint1;

        internal AreaValue2(float value1)
        {
            this.value = value1;
        }

        public DataLabel DataLabel
        {
            get { return this.dataLabel; }
            set { this.dataLabel = value; }
        }

        internal float ModifiedXPoint
        {
            get { return this.actualX; }
            set { this.actualX = value; }
        }

        internal float ModifiedYPoint
        {
            get { return this.actualY; }
            set { this.actualY = value; }
        }

        internal float ModifiedXPoint1
        {
            get { return this.actualXPoint1; }
            set { this.actualXPoint1 = value; }
        }

        internal float ModifiedYPoint1
        {
            get { return this.actualYPoint1; }
            set { this.actualYPoint1 = value; }
        }

        internal int Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public float Value
        {
            get { return value; }
        }

        internal StackedAreaChartSeries StackedAreaSeries
        {
            get { return stackedAreaSeries; }
            set { stackedAreaSeries = value; }
        }

        internal float YPoint
        {
            get { return this.yPoint; }
            set { this.yPoint = value; }
        }

        internal float XPoint
        {
            get { return this.xPoint; }
            set { this.xPoint = value; }
        }

        /// <summary>
        /// Returns the x where the line through (xValue1, yValue1) and (xValue2, yValue2) reaches y
        /// = minY; the incoming x1 is ignored. Example: points (0, 100) and (60, 40) with minY 70
        /// give slope −1 and x = 30. Equal y values make the slope zero, so the float result is
        /// infinite or NaN rather than an exception.
        /// </summary>
        private float Creating_X1_Y1_Value(float xValue1, float yValue1, float xValue2, float yValue2, float x1, float minY)
        {
            float slope = (yValue2 - yValue1) / (xValue2 - xValue1);
            x1 = ((minY - yValue1) / slope) + xValue1;
            return x1;
        }


        /// <summary>
        /// seriesIndexNumber is the point's place along the X axis and k the number of points.
        /// prevValue, when given, supplies the starting vertex and the height of the layer below.
        /// </summary>
        internal void DrawAreaPoint(ContentWriter graphicsState, PlotArea plotArea, int seriesIndexNumber, int k, AreaValue2 prevValue, StackedAreaChartSeries prevStackedAreaSeries, float yMin, float yMax)
        {
            float currentX = 0;
            float currentY = 0;
            float barHeight = 0f;
            CategoryAxis xAxis = stackedAreaSeries.XAxis;
            ValueAxis yAxis = stackedAreaSeries.YAxis;
            float xPartition = xAxis.Partition;
            float yPartition = yAxis.Partition;
            // The ratio yMax / yMin is scaled to 100 axis units and converted by Partition /
            // BaseInterval. Example: yMax 30, yMin 120, Partition 40, BaseInterval 10 give 0.25 ×
            // 100 × 4 = 100.
            barHeight = ((yPartition * 100) / yAxis.BaseInterval) * (yMax / yMin);
            currentX = plotArea.X + xPartition * xAxis.BaseAxisPaddingInterval + (xPartition * seriesIndexNumber);
            // The vertex sits that height above the zero line, which is ZeroPosition partitions up
            // from the plot's bottom. An axis starting above zero moves it back down by Minimum.
            currentY = plotArea.Height + plotArea.Y - barHeight - (this.stackedAreaSeries.YAxis.Partition * this.stackedAreaSeries.YAxis.ZeroPosition);

            if (yAxis.Minimum > 0)
            {
                float shiftValue = (yAxis.Minimum * yPartition) / yAxis.BaseInterval;
                currentY += shiftValue;
            }
            // Stored so the next series and the closing walk can trace this edge backwards.
            this.barHeight = barHeight;
            this.XPoint = currentX;
            this.YPoint = currentY;
            // The first point opens the path: at the zero line below it for the bottom series, or
            // at prevValue's vertex otherwise.
            if (seriesIndexNumber == 0)
            {
                if (prevValue == null)
                {
                    graphicsState.Write_m_(plotArea.X + xPartition * xAxis.BaseAxisPaddingInterval, currentY + barHeight);
                    graphicsState.Write_l_((float)currentX, (float)currentY);
                }
                else
                {
                    graphicsState.Write_m_(prevValue.XPoint, prevValue.YPoint);
                    graphicsState.Write_l_((float)currentX, (float)currentY);
                }
            }
            else
            {
                graphicsState.Write_l_((float)currentX, (float)currentY);
            }

            // The last point closes the shape. The bottom series drops to the zero line and runs
            // back to the first x. A stacked series drops to the top of the layer below and walks
            // the previous series' vertices backwards from the second-last one, because the line
            // just drawn already reached the last.
            if (seriesIndexNumber == k - 1)
            {
                if (prevValue == null)
                {

                    graphicsState.Write_l_((float)currentX, (float)(currentY + barHeight));
                    graphicsState.Write_l_((float)(currentX - seriesIndexNumber * xPartition), (float)(currentY + barHeight));

                }
                else
                {
                    graphicsState.Write_l_((float)currentX, (float)currentY + (barHeight - prevValue.barHeight));
                    ArrayList reverseList = prevStackedAreaSeries.StackedAreaValues.AreaValueArrayList;
                    for (int j = reverseList.Count - 1; j > 0; j--)
                    {
                        AreaValue2 prevPassedAreaValue = (AreaValue2)reverseList[j - 1];
                        currentY = prevPassedAreaValue.yPoint;
                        currentX = prevPassedAreaValue.xPoint;

                        if (j != 1)
                        {
                            graphicsState.Write_l_((float)currentX, (float)currentY);
                        }
                        else
                            graphicsState.Write_l_((float)currentX, (float)currentY);
                    }


                }

                // Only the last point reaches Write_f; earlier points only add line segments.
                graphicsState.Write_f();
            }

        }
        /// <summary>
        /// Draws the segment from position index to index + 1, clipped to the Y axis range. this is
        /// the start value and currentAreaValue the end value. areaValueIncluded and
        /// prevStackedAreaSeries describe the series below and are null for the bottom series.
        /// prevPassedAreaValue and tempYvalue feed one extra check at the very end.
        /// </summary>
        internal void DrawAreaSegment(ContentWriter graphicsState, int index, float prevValue, float prevValueBarHeight, float currentValue, float currentValueBarHeight, int maxSeriesCount, AreaValue2 currentAreaValue, AreaValue2 areaValueIncluded, StackedAreaChartSeries prevStackedAreaSeries, AreaValue2 prevPassedAreaValue, float tempYvalue)
        {
            float currentX = 0;
            float currentY = 0;
            float prevX = 0;
            float prevY = 0;
            float newX = 0;
            float newX1 = 0;
            int lineX_stateFor_To = 0;

            PlotArea plotArea = stackedAreaSeries.PlotArea;
            CategoryAxis xAxis = stackedAreaSeries.XAxis;
            ValueAxis yAxis = stackedAreaSeries.YAxis;
            float yMin = yAxis.Minimum;
            float yMax = yAxis.Maximum;
            float xPartition = xAxis.Partition;
            float yPartition = yAxis.Partition;
            float barHeightForAreaMinimum = ((yPartition * yMin) / yAxis.BaseInterval);
            float axisCombineXDiff = index * xPartition;
            float axisCombineXDiff1 = (index + 1) * xPartition;

            // Both heights are ratios taken as percentages in drawing units, less the part below
            // Minimum when the axis starts above zero. Example: ratio 0.4, Partition 40,
            // BaseInterval 10 gives 40 × 4 = 160.
            float barHeight = ((yPartition * 100) / yAxis.BaseInterval) * (currentValue / prevValue);
            float barHeight1 = ((yPartition * 100) / yAxis.BaseInterval) * (currentValueBarHeight / prevValueBarHeight);

            if (yAxis.Minimum > 0)
            {
                barHeight -= barHeightForAreaMinimum;
                barHeight1 -= barHeightForAreaMinimum;
            }
            // From here on currentValue and currentValueBarHeight are percentages, compared
            // directly with the axis Minimum and Maximum.
            currentValue = (currentValue / prevValue) * 100;
            currentValueBarHeight = (currentValueBarHeight / prevValueBarHeight) * 100;

            // currentX/currentY is the start vertex at index and prevX/prevY the end vertex at
            // index + 1. The end is stored on currentAreaValue and the start on this.
            currentY = plotArea.Height + plotArea.Y - barHeight - yPartition * yAxis.ZeroPosition;
            currentX = plotArea.X + xPartition * xAxis.BaseAxisPaddingInterval + axisCombineXDiff;

            prevY = plotArea.Height + plotArea.Y - barHeight1 - yPartition * yAxis.ZeroPosition;
            prevX = plotArea.X + xPartition * xAxis.BaseAxisPaddingInterval + axisCombineXDiff1;

            currentAreaValue.XPoint = prevX;
            currentAreaValue.YPoint = prevY;

            this.XPoint = currentX;
            this.YPoint = currentY;

            float bottomY = plotArea.Height + plotArea.Y;
            float topY = plotArea.Y;

            // newX is where the segment's line meets the plot's bottom edge. newX1, computed only
            // in the states that cross the top, is where it meets the top edge.
            newX = this.Creating_X1_Y1_Value(currentX, currentY, prevX, prevY, newX, bottomY);

            // The state follows from where the start and end fall: 1 enters from below, 2 lies
            // inside, 3 leaves through the bottom, 4 crosses the bottom then the top, 7 the top
            // then the bottom, 5 leaves through the top, and 6 enters from above. 0 means both
            // ends are outside on the same side, and the state switch adds nothing. The conditions
            // never overlap. Example: Minimum 0, Maximum 100, start 80 and end 120 give 5.
            if (currentValue < yMin && currentValueBarHeight >= yMin && currentValueBarHeight <= yMax)
            {
                lineX_stateFor_To = 1;
            }

            if (currentValue >= yMin && currentValue <= yMax && currentValueBarHeight >= yMin && currentValueBarHeight <= yMax)
            {
                lineX_stateFor_To = 2;
            }

            if (currentValue >= yMin && currentValue <= yMax && currentValueBarHeight < yMin)
            {
                lineX_stateFor_To = 3;
            }

            if (currentValue < yMin && currentValueBarHeight > yMax)
            {
                lineX_stateFor_To = 4;
                newX1 = this.Creating_X1_Y1_Value(currentX, currentY, prevX, prevY, newX1, topY);

            }

            if (currentValue > yMax && currentValueBarHeight < yMin)
            {
                lineX_stateFor_To = 7;
                newX1 = this.Creating_X1_Y1_Value(currentX, currentY, prevX, prevY, newX1, topY);
            }

            if (currentValue >= yMin && currentValue <= yMax && currentValueBarHeight > yMax)
            {
                newX1 = this.Creating_X1_Y1_Value(currentX, currentY, prevX, prevY, newX1, topY);
                lineX_stateFor_To = 5;
            }

            if (currentValue > yMax && currentValueBarHeight >= yMin && currentValueBarHeight <= yMax)
            {
                newX1 = this.Creating_X1_Y1_Value(currentX, currentY, prevX, prevY, newX1, topY);
                lineX_stateFor_To = 6;
            }
            // The first segment opens the path with a move, chosen by whether the start lies
            // above, inside or below the range and whether there is a series below. Inside with a
            // series below and no recorded crossing, areaValueIncluded's vertex is clamped to the
            // plot's top or bottom edge.
            if (index == 0)
            {


                if (currentValue > yMax)
                {
                    if (prevStackedAreaSeries == null)
                    {
                        if (yMin < 0 && yMax >= 0)
                        {
                            // Down from the top by Maximum in drawing units, which is the zero
                            // line when the range spans zero.
                            graphicsState.Write_m_(plotArea.X, plotArea.Y + (yPartition * System.Math.Abs(yMax)) / yAxis.BaseInterval);
                            graphicsState.Write_l_(plotArea.X, plotArea.Y);
                        }
                        else
                        {
                            if (yMin < 0 && yMax < 0)
                                graphicsState.Write_m_(plotArea.X, plotArea.Y);

                        }

                    }
                    else if (areaValueIncluded.ModifiedXPoint != 0 && areaValueIncluded.ModifiedYPoint != 0)
                    {

                        graphicsState.Write_m_(areaValueIncluded.ModifiedXPoint, areaValueIncluded.ModifiedYPoint);
                    }
                    else
                    {
                        graphicsState.Write_m_(areaValueIncluded.XPoint, areaValueIncluded.YPoint);
                        graphicsState.Write_m_(plotArea.X, plotArea.Y);

                    }
                }
                else if (currentValue <= yMax && currentValue >= yMin)
                {
                    if (prevStackedAreaSeries == null)
                    {
                        if (yMax < 0)
                        {

                            graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yPartition * yAxis.ZeroPosition + (yPartition * System.Math.Abs(yMax)) / yAxis.BaseInterval);
                        }
                        else
                        {
                            graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - (yPartition * yAxis.ZeroPosition));
                        }

                    }
                    else if (areaValueIncluded.ModifiedXPoint != 0 && areaValueIncluded.ModifiedYPoint != 0)
                    {
                        if (yMax < 0)
                        {
                            graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yPartition * yAxis.ZeroPosition + (yPartition * System.Math.Abs(yMax)) / yAxis.BaseInterval);
                        }
                        else
                        {

                            graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height);
                        }
                    }
                    else
                    {
                        if (areaValueIncluded.YPoint < plotArea.Y)
                        {
                            graphicsState.Write_m_(plotArea.X, plotArea.Y);
                        }

                        else if (areaValueIncluded.YPoint > plotArea.Y + plotArea.Height)
                        {
                            graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height);
                        }

                        else
                            graphicsState.Write_m_(areaValueIncluded.XPoint, areaValueIncluded.YPoint);
                    }
                }
                else
                {
                    graphicsState.Write_m_(plotArea.X, plotArea.Y + plotArea.Height - yPartition * yAxis.ZeroPosition);
                    graphicsState.Write_l_(plotArea.X, plotArea.Y + plotArea.Height);
                }

            }

            // Each crossing is stored on the end that lies outside the range: on this for the
            // start (1, 4, 6, 7) and on currentAreaValue for the end (3, 4, 5, 7). The second slot
            // is used when the first is taken, except that 4 and 7 always overwrite this value's
            // first slot.
            if (lineX_stateFor_To == 1)
            {
                // An end exactly on Minimum is the crossing itself, so one line is enough.
                if (currentValueBarHeight == yMin)
                    graphicsState.Write_l_(newX, bottomY);
                else
                {
                    graphicsState.Write_l_(newX, bottomY);
                    graphicsState.Write_l_(prevX, prevY);

                }
                if (this.actualX == 0)
                {
                    this.actualX = newX;
                    this.actualY = bottomY;
                }
                else
                {
                    this.actualXPoint1 = newX;
                    this.actualYPoint1 = bottomY;

                }

            }

            else if (lineX_stateFor_To == 2)
            {

                // Only the first segment draws its start vertex; later segments begin where the
                // previous one ended.
                if (index == 0)
                {
                    graphicsState.Write_l_(currentX, currentY);
                    graphicsState.Write_l_(prevX, prevY);
                }
                else
                {
                    graphicsState.Write_l_(prevX, prevY);
                }
            }

            else if (lineX_stateFor_To == 3)
            {
                if (index == 0)
                {
                    graphicsState.Write_l_(currentX, currentY);
                    graphicsState.Write_l_(newX, bottomY);
                }
                else
                {
                    graphicsState.Write_l_(newX, bottomY);
                }

                if (currentAreaValue.ModifiedXPoint == 0)
                {
                    currentAreaValue.ModifiedXPoint = newX;
                    currentAreaValue.ModifiedYPoint = bottomY;
                }
                else
                {
                    currentAreaValue.ModifiedXPoint1 = newX;
                    currentAreaValue.ModifiedYPoint1 = bottomY;
                }
            }

            else if (lineX_stateFor_To == 4)
            {
                graphicsState.Write_l_(newX, bottomY);
                graphicsState.Write_l_(newX1, topY);

                this.actualX = newX;
                this.actualY = bottomY;

                if (currentAreaValue.ModifiedXPoint == 0 && currentAreaValue.ModifiedYPoint == 0)
                {
                    currentAreaValue.ModifiedXPoint = newX1;
                    currentAreaValue.ModifiedYPoint = topY;
                }
                else
                {
                    currentAreaValue.ModifiedXPoint1 = newX1;
                    currentAreaValue.ModifiedYPoint1 = topY;
                }

            }

            else if (lineX_stateFor_To == 7)
            {

                graphicsState.Write_l_(newX1, topY);
                graphicsState.Write_l_(newX, bottomY);

                this.actualX = newX1;
                this.actualY = topY;

                if (currentAreaValue.ModifiedXPoint == 0 && currentAreaValue.ModifiedYPoint == 0)
                {
                    currentAreaValue.ModifiedXPoint = newX;
                    currentAreaValue.ModifiedYPoint = bottomY;
                }

                else
                {
                    currentAreaValue.ModifiedXPoint1 = newX;
                    currentAreaValue.ModifiedYPoint1 = bottomY;
                }

            }
            else if (lineX_stateFor_To == 5)
            {
                if (index == 0)
                {
                    graphicsState.Write_l_(currentX, currentY);
                    graphicsState.Write_l_(newX1, topY);
                }
                else
                {
                    graphicsState.Write_l_(newX1, topY);
                }

                if (currentAreaValue.ModifiedXPoint == 0 && currentAreaValue.ModifiedYPoint == 0)
                {
                    currentAreaValue.ModifiedXPoint = newX1;
                    currentAreaValue.ModifiedYPoint = topY;
                }
                else
                {
                    currentAreaValue.ModifiedXPoint1 = newX1;
                    currentAreaValue.ModifiedYPoint1 = topY;
                }

            }

            else if (lineX_stateFor_To == 6)
            {
                // An end exactly on Maximum is the crossing itself, so one line is enough.
                if (currentValueBarHeight == yMax)
                    graphicsState.Write_l_(newX1, topY);
                else
                {
                    graphicsState.Write_l_(newX1, topY);
                    graphicsState.Write_l_(prevX, prevY);
                }

                if (this.actualX == 0 && this.actualY == 0)
                {
                    this.actualX = newX1;
                    this.actualY = topY;
                }
                else
                {
                    this.actualXPoint1 = newX1;
                    this.actualYPoint1 = topY;
                }
            }

            // The segment with index maxSeriesCount − 2 closes the shape, first along the right
            // edge where needed and then back along the series below.
            if (index == maxSeriesCount - 2)
            {
                // A range reaching below zero with the end below Minimum goes to the bottom-right
                // corner.
                if (yMin < 0)
                {
                    if (yMax <= 0 || yMax > 0)
                    {
                        if (currentValueBarHeight < yMin)
                            graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);

                    }
                }

                // With both ends above the plot, the path runs along the top to the right corner.
                if (currentY < plotArea.Y && prevY < plotArea.Y)
                    graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);

                // When the end has a recorded crossing, the bottom series goes to a right-edge
                // corner and then to the zero line there. A stacked series heads for the lower
                // series' last crossing, a top corner, or the bottom corner.
                if (currentAreaValue.ModifiedXPoint != 0 && currentAreaValue.ModifiedYPoint != 0)
                {
                    if (prevStackedAreaSeries == null)
                    {
                        if (currentValueBarHeight > yMax)
                        {
                            if (yMin < 0 && yMax >= 0)
                            {
                                graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                                graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + (yPartition * System.Math.Abs(yMax)) / yAxis.BaseInterval);
                            }
                            else
                            {
                                if (yMin < 0 && yMax < 0)
                                    graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                            }
                        }
                        else if (currentValueBarHeight < yMin)
                        {
                            graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
                            graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height - yPartition * yAxis.ZeroPosition);
                        }
                    }
                    else
                    {
                        ArrayList prevList = prevStackedAreaSeries.StackedAreaValues.AreaValueArrayList;
                        areaValueIncluded = (AreaValue2)prevList[prevList.Count - 1];
                        if (currentValueBarHeight > yMax)
                        {
                            if (areaValueIncluded.ModifiedXPoint == 0 && areaValueIncluded.ModifiedYPoint == 0)
                            {
                                graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);

                            }
                            else
                                graphicsState.Write_l_(areaValueIncluded.ModifiedXPoint, areaValueIncluded.ModifiedYPoint);
                        }
                        else if (currentValueBarHeight < yMin)
                        {
                            graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
                        }

                    }
                }
                else
                {
                    if (prevStackedAreaSeries == null)
                    {
                        // Without a crossing, the bottom series drops from the end vertex by
                        // barHeight1, which lands on the zero line, or goes to the plot's top when
                        // the whole range is negative.
                        if (yMin < 0 && yMax < 0)
                            graphicsState.Write_l_((float)prevX, (float)plotArea.Y);
                        else
                            graphicsState.Write_l_((float)prevX, (float)prevY + barHeight1);
                    }

                    else
                    {
                        ArrayList prevList = prevStackedAreaSeries.StackedAreaValues.AreaValueArrayList;
                        areaValueIncluded = (AreaValue2)prevList[prevList.Count - 1];
                        // When the lower series' last value was clipped or lies above the plot,
                        // the end percentage less currentAreaValue.Value picks the bottom-right or
                        // top-right corner.
                        if (currentValueBarHeight <= yMax && currentValueBarHeight >= yMin)
                        {
                            if ((areaValueIncluded.ModifiedXPoint != 0 && areaValueIncluded.ModifiedYPoint != 0) || areaValueIncluded.YPoint < plotArea.Y)
                            {

                                if ((currentValueBarHeight - currentAreaValue.Value) < yMin)
                                {
                                    graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);
                                }
                                else if ((currentValueBarHeight - currentAreaValue.Value) > yMax)
                                {
                                    graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y);
                                }
                            }
                        }
                    }
                }


                // Walks the series below from its last value to its first, so the fill is bounded
                // by that series' top edge. A recorded crossing replaces the stored vertex, a
                // second crossing is written first, and points outside the plot's vertical range
                // are skipped.
                if (prevStackedAreaSeries != null)
                {
                    ArrayList reverseList1 = prevStackedAreaSeries.StackedAreaValues.AreaValueArrayList;
                    for (int j = reverseList1.Count - 1; j >= 0; j--)
                    {

                        AreaValue2 prevStackedValue = (AreaValue2)reverseList1[j];

                        if (prevStackedValue.ModifiedXPoint == 0 && prevStackedValue.ModifiedYPoint == 0)
                        {
                            prevX = prevStackedValue.XPoint;
                            prevY = prevStackedValue.YPoint;
                        }
                        else
                        {
                            prevX = prevStackedValue.ModifiedXPoint;
                            prevY = prevStackedValue.ModifiedYPoint;
                        }

                        if (prevStackedValue.ModifiedXPoint1 != 0 && prevStackedValue.ModifiedYPoint1 != 0)
                        {
                            graphicsState.Write_l_(prevStackedValue.ModifiedXPoint1, prevStackedValue.ModifiedYPoint1);
                        }
                        // If the lower series ends below the plot while this end is inside the
                        // range, the path takes the bottom-right corner first.
                        if (j == reverseList1.Count - 1 && prevStackedValue.YPoint > (plotArea.Y + plotArea.Height))
                        {
                            if (currentValueBarHeight <= yMax && currentValueBarHeight >= yMin)
                                graphicsState.Write_l_(plotArea.X + plotArea.Width, plotArea.Y + plotArea.Height);


                        }
                        if (prevY <= (plotArea.Y + plotArea.Height) && prevY >= plotArea.Y)
                        {
                            graphicsState.Write_l_((float)prevX, (float)prevY);
                            if (j == 0)
                            {
                                // At the first lower value, tempYvalue less
                                // prevPassedAreaValue.Value is tested. When it is above Maximum
                                // while tempYvalue is inside the range and a crossing is recorded,
                                // the path goes to the top-left corner and on to
                                // prevPassedAreaValue's vertex.
                                float currentValue1 = (tempYvalue - prevPassedAreaValue.Value);
                                if ((tempYvalue < currentValue1) && currentValue1 > yMax && tempYvalue <= yMax && tempYvalue >= yMin && prevStackedValue.ModifiedXPoint != 0 && prevStackedValue.ModifiedYPoint != 0)
                                {
                                    graphicsState.Write_l_(plotArea.X, plotArea.Y);
                                    graphicsState.Write_l_((float)prevPassedAreaValue.XPoint, (float)prevPassedAreaValue.YPoint);

                                }
                            }

                        }
                    }
                }
            }


        }
    }
}
