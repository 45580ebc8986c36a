/*
 * Holds one point of a stacked line series and writes the path segment from it to the next point.
 * Each draw call converts this point's and the next point's cumulative share of their stack totals
 * into plot coordinates. It stores both positions, setting the next point's fields directly, and
 * then writes the segment. DrawStraightLine writes the whole segment. DrawClippedLine cuts it
 * where it crosses the plot area's bottom or top edge and uses caller flags to choose between move
 * and line at its ends. StackedLineSeries must be set before either draw method runs.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements;
using BelleTor.PageElements.Charting.Axes;
using Core.BelleTor.IO;

using BelleTor.PageElements.Charting.Series;
namespace BelleTor.PageElements.Charting.Values
{
    #region Stacked100PercentLineValue Class
    /// <summary>
    /// Represents a <see cref="Stacked100PercentLineValueBase"/> instance.
    /// </summary>
    internal class Stacked100PercentLineValueBase
    {

        #region private vars
        /// <summary>
        /// Fixed at construction.
        /// </summary>
        private readonly float _value;

        private LineSeriesBase _stackedLineSeries;
        private DataLabel _dataLabel;

        /// <summary>
        /// Set by this point's own draw call or, when it is the successor, by the previous point's
        /// call. YPos and XPos expose these values.
        /// </summary>
        private float _y;							// y point
        private float _x;							//x point
        private int _indexed;
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="Stacked100PercentLineValueBase"/> class with the specified value.
        /// </summary>
        ///  <param name="value">The value of an element in a <see cref="LineSeriesBase"/> plot area.
        ///</param>
        internal Stacked100PercentLineValueBase(float value)
        {
            this._value = value;
        }
        /// <summary>
        /// Gets the value of an element in a <see cref="LineSeriesBase"/> plot area.
        /// </summary>
        /// 
        public float Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// Gets or sets the <see cref="DataLabel"/> instance to add to the <see cref="LineSeriesBase"/> instance.
        /// </summary>
        ///<seealso cref="DataLabel"/>
        public DataLabel DataLabel
        {
            get
            {
                return _dataLabel;
            }
            set
            {
                _dataLabel = value;
            }
        }
        internal float YPos
        {
            get
            {
                return this._y;
            }
        }
        internal float XPos
        {
            get
            {
                return this._x;
            }
        }

        /// <summary>
        /// Returns null until assigned. Both draw methods read axes and the plot area from it.
        /// </summary>
        internal LineSeriesBase StackedLineSeries
        {
            get
            {
                if (_stackedLineSeries != null)
                {
                    return _stackedLineSeries;
                }

                return null;
            }
            set
            {
                this._stackedLineSeries = value;
            }
        }

        /// <summary>
        /// Solves the line through (x1, y1) and (x2, y2) for the x at which it reaches the vertical
        /// value xRequired; the y argument is overwritten and its input ignored. For (0, 100) to
        /// (10, 50) with xRequired 75, the slope is -5 and x = -25 / -5 + 0 = 5.
        /// </summary>
        private float CalculateYWithGivenX(float x1, float y1, float x2, float y2, float y, float xRequired)
        {
            float slope = (y2 - y1) / (x2 - x1);
            y = (xRequired - y1) / slope + x1;
            return y;
        }

        /// <summary>
        /// index is the point's category. totalYValue and SumOfYAxisMaximumValue2 are this point's
        /// stack total and cumulative value, and totalValue and leftOver are those of nsvl2, the
        /// next point. Without a next point only this point's position is stored.
        /// </summary>
        internal void DrawStraightLine(ContentWriter graphicsState, int index, Stacked100PercentLineValueBase nsvl2, float totalYValue, float totalValue, float SumOfYAxisMaximumValue2, float leftOver)
        {
            float ys = 0;
            float xs = 0;
            float ye = 0;
            float xe = 0;
            ValueAxis yaxis = this._stackedLineSeries.YAxis;
            float current = index * _stackedLineSeries.XAxis.Partition;

            // Height of the cumulative share in points, where a 100% share spans 100 /
            // BaseInterval partitions. With Partition 20 and BaseInterval 10, a cumulative 30 of a
            // total of 120 is 200 * 0.25 = 50 points. A zero total puts the point on the baseline.
            float graphWidth = totalYValue == 0 ? 0 : yaxis.Partition * 100 / yaxis.BaseInterval * (SumOfYAxisMaximumValue2 / totalYValue);
            ys = this._stackedLineSeries.PlotArea.Height + this._stackedLineSeries.PlotArea.Y;
            ys -= graphWidth;
            // Moves the point down by the axis minimum in points, so a minimum of 10 with
            // Partition 20 and BaseInterval 10 lowers it 20 points.
            ys += yaxis.Partition * yaxis.Minimum / yaxis.BaseInterval;

            // x steps one XAxis.Partition per index, after a left padding of
            // BaseAxisPaddingInterval partitions.
            xs = this._stackedLineSeries.PlotArea.X + this._stackedLineSeries.XAxis.Partition * this._stackedLineSeries.XAxis.BaseAxisPaddingInterval + current;

            this._y = ys;
            this._x = xs;

            if (nsvl2 != null)
            {
                float next = (index + 1) * _stackedLineSeries.XAxis.Partition;

                float width = totalValue == 0 ? 0 : yaxis.Partition * 100 / yaxis.BaseInterval * (leftOver / totalValue);
                ye = this._stackedLineSeries.PlotArea.Height + this._stackedLineSeries.PlotArea.Y;
                ye -= width;
                ye += yaxis.Partition * yaxis.Minimum / yaxis.BaseInterval;

                xe = this._stackedLineSeries.PlotArea.X + this._stackedLineSeries.XAxis.Partition * this._stackedLineSeries.XAxis.BaseAxisPaddingInterval + next;


                // Stores the next point's position here too, so both ends of every drawn segment
                // hold their coordinates.
                nsvl2._y = ye;
                nsvl2._x = xe;


                // With DashPattern.None, positions are still stored but nothing is written. Only
                // path operators are written here, no stroke.
                if ((this._stackedLineSeries.LineStyle != DashPattern.None))
                {
                    // draw line
                    graphicsState.Write_m_(xs, ys);
                    graphicsState.Write_l_(xe, ye);
                }
            }
        }

        /// <summary>
        /// Computes the same positions as DrawStraightLine but clips the segment to the plot area.
        /// prevPointInRange controls whether the start point is written. yMintersection and
        /// yMaxIntersection choose the operator for the start and end points: 'm' writes a move and
        /// any other character writes a line.
        /// </summary>
        internal void DrawClippedLine(ContentWriter graphicsState, int index, Stacked100PercentLineValueBase nsvl2, float totalYValue, float totalValue, float SumOfYAxisMaximumValue2, float leftOver, bool prevPointInRange, char yMintersection, char yMaxIntersection)
        {
            float ys = 0;
            float xs = 0;
            float ye = 0;
            float xe = 0;
            float xForMaxYintersection = 0;
            float yForMintersection = 0;
            float PlotAreayMinPosition=0;
            float PlotAreayMaxPosition = 0;

            int intersection = 0;

            ValueAxis yaxis = this._stackedLineSeries.YAxis;
            // Axis bounds converted to points so they can be compared with graphWidth and width.
            float YaxisMaximum = yaxis.Partition * yaxis.Maximum / yaxis.BaseInterval;
            float YaxisMinimum = yaxis.Partition * yaxis.Minimum / yaxis.BaseInterval;

            float current = index * _stackedLineSeries.XAxis.Partition;

            float graphWidth = totalYValue == 0 ? 0 : yaxis.Partition * 100 / yaxis.BaseInterval * (SumOfYAxisMaximumValue2 / totalYValue);

            #region Calculate Graph Points
            ys = this._stackedLineSeries.PlotArea.Height + this._stackedLineSeries.PlotArea.Y;
            ys -= graphWidth;
            ys += yaxis.Partition * yaxis.Minimum / yaxis.BaseInterval;

            xs = this._stackedLineSeries.PlotArea.X + this._stackedLineSeries.XAxis.Partition * this._stackedLineSeries.XAxis.BaseAxisPaddingInterval + current;

            this._y = ys;
            this._x = xs;

            if (nsvl2 != null)
            {
                float next = (index + 1) * _stackedLineSeries.XAxis.Partition;

                float width = totalValue == 0 ? 0 : yaxis.Partition * 100 / yaxis.BaseInterval * (leftOver / totalValue);
                ye = this._stackedLineSeries.PlotArea.Height + this._stackedLineSeries.PlotArea.Y;
                ye -= width;
                ye += yaxis.Partition * yaxis.Minimum / yaxis.BaseInterval;

                xe = this._stackedLineSeries.PlotArea.X + this._stackedLineSeries.XAxis.Partition * this._stackedLineSeries.XAxis.BaseAxisPaddingInterval + next;


                nsvl2._y = ye;
                nsvl2._x = xe;

                // PlotAreayMaxPosition is the bottom edge (larger y) and PlotAreayMinPosition is
                // the top edge.
                PlotAreayMaxPosition = this._stackedLineSeries.PlotArea.Height + this._stackedLineSeries.PlotArea.Y;
                PlotAreayMinPosition = this._stackedLineSeries.PlotArea.Y;

                // yForMintersection holds the x where the segment's line meets the bottom edge.
                yForMintersection = CalculateYWithGivenX(xs, ys, xe, ye, yForMintersection, PlotAreayMaxPosition);


                // Classifies the segment by where its start height (graphWidth) and end height
                // (width) lie against the axis range. 1 enters from below, 2 stays inside, 3
                // leaves downward, 4 crosses from below to above, 7 crosses from above to below, 5
                // leaves upward and 6 enters from above. Both ends below or both above leave 0,
                // and nothing is written.
                if (graphWidth < YaxisMinimum && width >= YaxisMinimum && width <= YaxisMaximum)
                    intersection = 1;
                if (graphWidth >= YaxisMinimum && graphWidth <= YaxisMaximum && width >= YaxisMinimum && width <= YaxisMaximum)
                    intersection = 2;
                if (graphWidth >= YaxisMinimum && graphWidth <= YaxisMaximum && width < YaxisMinimum)
                    intersection = 3;


                if (graphWidth < YaxisMinimum && width > YaxisMaximum)
                {
                    intersection = 4;
                    // xForMaxYintersection, the x where the line meets the top edge, is computed
                    // only for the cases that reach above the range.
                    xForMaxYintersection = CalculateYWithGivenX(xs, ys, xe, ye, xForMaxYintersection, PlotAreayMinPosition);

                }
                if (graphWidth > YaxisMaximum && width < YaxisMinimum)
                {
                    intersection = 7;
                    xForMaxYintersection = CalculateYWithGivenX(xs, ys, xe, ye, xForMaxYintersection, PlotAreayMinPosition); 
                }

                if (graphWidth >= YaxisMinimum && graphWidth <= YaxisMaximum && width > YaxisMaximum)
                {
                    xForMaxYintersection = CalculateYWithGivenX(xs, ys, xe, ye, xForMaxYintersection, PlotAreayMinPosition);

                    intersection = 5;
                }
                if (graphWidth > YaxisMaximum && width >= YaxisMinimum && width <= YaxisMaximum)
                {
                    xForMaxYintersection = CalculateYWithGivenX(xs, ys, xe, ye, xForMaxYintersection, PlotAreayMinPosition);

                    intersection = 6;
                }


                #endregion
                #region Write Graph
                if ((this._stackedLineSeries.LineStyle != DashPattern.None))
                {
                    #region Y min THAN PREVIOUS VALUE

                    // Entering from below: move to the bottom crossing, then draw to the end,
                    // unless leftOver equals the axis minimum in points, in which case only the
                    // move is written.
                    if (intersection == 1)
                    {
                        if (leftOver == YaxisMinimum)
                        {
                            graphicsState.Write_m_(yForMintersection, PlotAreayMaxPosition);
                            return;
                        }
                        else
                        {
                            graphicsState.Write_m_(yForMintersection, PlotAreayMaxPosition);
                            graphicsState.Write_l_(xe, ye);
                            return;
                        }
                    }
                    #endregion
                    #region  In Root

                    // Both ends inside: the start is written only when the caller reports the
                    // previous point in range; otherwise only the end point is written.
                    if (intersection == 2)
                    {
                        if (prevPointInRange == true)
                        {
                            if (yMintersection == 'm')
                                graphicsState.Write_m_(xs, ys);
                            else
                                graphicsState.Write_l_(xs, ys);
                        }
                        if (yMaxIntersection == 'm')
                            graphicsState.Write_m_(xe, ye);
                        else
                            graphicsState.Write_l_(xe, ye);
                        return;
                    }

                    // Leaving downward: after the optional start, the end is the bottom crossing
                    // instead of the real end point.
                    if (intersection == 3)
                    {
                        if (prevPointInRange == true)
                        {
                            if (yMintersection == 'm')
                                graphicsState.Write_m_(xs, ys);
                            else
                                graphicsState.Write_l_(xs, ys);
                        }
                        
                        if (yMaxIntersection == 'm')
                            graphicsState.Write_m_(yForMintersection, PlotAreayMaxPosition);
                        else
                            graphicsState.Write_l_(yForMintersection, PlotAreayMaxPosition);
                        return;

                    }

                    #endregion
                    #region Y max
                    // Crossing the whole range: a move to one edge crossing and a line to the
                    // other. There is no return here, but no later case can match.
                    if (intersection == 4)
                    {
                        graphicsState.Write_m_(yForMintersection, PlotAreayMaxPosition);
                        graphicsState.Write_l_(xForMaxYintersection, PlotAreayMinPosition);
                    }


                    if (intersection == 7)
                    {
                        graphicsState.Write_m_(xForMaxYintersection, PlotAreayMinPosition);
                        graphicsState.Write_l_(yForMintersection, PlotAreayMaxPosition);
                    }

                    // Leaving upward: after the optional start, the end is the top crossing.
                    if (intersection == 5)
                    {
                        if (prevPointInRange)
                        {
                            if (yMintersection == 'm')
                                graphicsState.Write_m_(xs, ys);
                            else
                                graphicsState.Write_l_(xs, ys);
                        }
                        if (yMaxIntersection == 'm')
                            graphicsState.Write_m_(xForMaxYintersection, PlotAreayMinPosition);
                        else
                            graphicsState.Write_l_(xForMaxYintersection, PlotAreayMinPosition);
                        return;
                    }

                    // Entering from above: move to the top crossing, then draw to the end, unless
                    // leftOver equals the axis maximum in points.
                    if (intersection == 6)
                    {
                        if (leftOver == YaxisMaximum)
                        {
                            graphicsState.Write_m_(xForMaxYintersection, PlotAreayMinPosition);
                            return;
                        }
                        else
                        {
                            graphicsState.Write_m_(xForMaxYintersection, PlotAreayMinPosition);
                            graphicsState.Write_l_(xe, ye);
                            return;
                        }


                    }
                    #endregion

                }
                #endregion
            }
        }

        internal int Index
        {
            get { return this._indexed; }
            set { this._indexed = value; }
        }

    } 
    #endregion


}
