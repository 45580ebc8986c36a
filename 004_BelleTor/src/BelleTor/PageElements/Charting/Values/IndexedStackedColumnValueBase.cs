/*
 * Lays out and paints one segment of a stacked column, storing the geometry it computes in its own
 * fields. Layout must run first, and StackedColumnSeriesElement must be set before it, because
 * every step reads axis and plot-area settings from that series. Layout derives the segment's
 * height from the value's share of the stack total, trims that height against a positive axis
 * minimum, places the bar inside its category slot and then stacks the segment on the one passed
 * in and fills it. DrawBorder and DrawDataLabel only read the stored _x, _y, _barWidth and
 * _barHeight. Each segment passes its cumulative stack height and running top value to the next
 * through SeriesColumnsHeight and PreviousValue.
 */
using Graphics.BelleTor;
using System;
using System.Linq;
using System.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using BelleTor.PageElements.Charting.Values;
namespace BelleTor.PageElements.Charting.Values
{
    #region IndexedStackedColumnValueBase Class
    /// <summary>
    /// Represents a value of a <see cref="ColumnSeriesBase"/> chart series element that is drawn as a stacked column.
    /// </summary>
    /// <seealso cref="ColumnSeriesBase"/>
	internal class IndexedStackedColumnValueBase
    {

        #region private vars

        /// <summary>
        /// Raw data value. Its sign decides which way the border is inset, which clipping branch
        /// trims the segment and whether the label is flagged negative.
        /// </summary>
        private float  _value;

        private Color2 _color;
        private ColumnDataLabel _dataLabel;
        private ColumnSeriesBase _stackedColumnSeriesElement;
        private int _indexed;

        /// <summary>
        /// Starts as the category slot width minus its gaps, then DrawColumn divides it by the
        /// number of bars that share the slot.
        /// </summary>
        private float _barWidth;
        private float _x;
        /// <summary>
        /// After Layout this is the segment's top edge. Smaller y is higher on the plot, which
        /// spans from PlotArea.Y at the top to PlotArea.Y + Height at the bottom.
        /// </summary>
        private float _y;			//y position of columns
        private float _barHeight;	//bar height of columns
        /// <summary>
        /// Running, unclipped height of the stack up to and including this segment, in axis points.
        /// It is only updated when a positive minimum is clipped or when both axis bounds are
        /// negative.
        /// </summary>
        private float _previousValue;
        /// <summary>
        /// Cumulative unclipped stack height at this segment's top. The next segment subtracts it
        /// from its starting y.
        /// </summary>
        private float _seriesColumnsHeight;
        /// <summary>
        /// Absolute value divided by the stack total, used for percentage labels.
        /// </summary>
        private float _percentageValue;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexedStackedColumnValueBase"/> class with the specified value.
        /// </summary>
        ///<param name="value1">The value of an element in a <see cref="ColumnSeriesBase"/> plot area.
        ///</param>
        internal IndexedStackedColumnValueBase(float value1)
        {
            this._value = value1;
        }

        /// <summary>
        /// Gets the value of an element in a <see cref="ColumnSeriesBase"/> plot area.
        /// </summary>
        public  float Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// Gets or sets the color to fill the bar.
        /// </summary>
        public  Color2 Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }


        /// <summary>
        /// Gets or sets the <see cref="ColumnDataLabel"/> instance to add to the <see cref="ColumnSeriesBase"/> instance.		
        /// </summary>
        /// <seealso cref="ColumnDataLabel"/>
        public  ColumnDataLabel DataLabel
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

        /// <summary>
        /// Series that supplies axes, plot area, color and formats. It must be assigned before
        /// Layout or any draw call.
        /// </summary>
        internal ColumnSeriesBase StackedColumnSeriesElement
        {
            get
            {
                return _stackedColumnSeriesElement;
            }
            set
            {
                _stackedColumnSeriesElement = value;
            }
        }



        internal virtual int Indexed
        {
            get
            {
                return this._indexed;
            }
            set
            {
                this._indexed = value;
            }
        }



        internal float BarHeight
        {
            get
            {
                return this._barHeight;
            }
        }

        internal float PreviousValue
        {
            get
            {
                return this._previousValue;
            }
        }

        internal float SeriesColumnsHeight
        {
            get
            {
                return this._seriesColumnsHeight;
            }
        }
        /// <summary>
        /// Top edge after Layout. SetYPosWithNegativeGraph compares the top of the segment below
        /// with the plot's bottom edge.
        /// </summary>
        internal float BarTop
        {
            get
            {
                return this._y;
            }
        }
        /// <summary>
        /// Runs the three steps in a fixed order. Height comes first because DrawColumn moves _y by
        /// it, x comes next because DrawColumn divides the width SetXPos leaves, and drawing comes
        /// last. nsvl2 is the segment below in the same stack, or null. index places the category
        /// slot, index1 places the bar among count bars, and stackIndex 0 marks the bottom segment
        /// for clipping.
        /// </summary>
        internal void Layout(ContentWriter graphicsState, IndexedStackedColumnValueBase nsvl2, int index, int index1, int count, int stackIndex, float totalValue)
        {
            this.SetYBaseHeightAndPreviousValue(nsvl2, stackIndex, totalValue);
            this.SetXPos(index, count);
            this.DrawColumn(graphicsState, nsvl2, index1, count, stackIndex);
        }
        private void DrawColumn(ContentWriter graphicsState, IndexedStackedColumnValueBase nsvl, int index, int count, int stackIndex)
        {
            // Splits the width left by SetXPos among count side-by-side bars, and index picks this
            // bar's share. With a 20-point width and count 2, each bar is 10 points wide and bar 1
            // starts 10 points to the right.
            this._barWidth /= count;
            this._x += index * this._barWidth;
            // Lifts the start to the top of the stack below. SeriesColumnsHeight is unclipped, so
            // the segment starts where it would sit without any trimming.
            if (nsvl != null)
            {
                this._y -= nsvl.SeriesColumnsHeight;
            }
            // Bottom edge of this segment, which the positive-graph clip uses to spot a collapsed
            // bar.
            float previousY = this._y;
            this._y -= this._barHeight;
            // Recorded before clipping, so the stack height passed on ignores any trimming done
            // below.
            this._seriesColumnsHeight = this._barHeight;
            // Clipping applies only with ClipToPlotArea. An axis whose minimum and maximum are
            // both negative takes the negative path; every other axis takes the positive one.
            if (this._stackedColumnSeriesElement.YAxis.Minimum < 0 && this._stackedColumnSeriesElement.YAxis.Maximum < 0 && this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
            { this.SetYPosWithNegativeGraph(nsvl, stackIndex); }
            else if (this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
            { this.SetYPosWithPositiveGraph(previousY); }
            #region draw column
            // Zero-height segments, including those clipped away, paint nothing. The color
            // fallback stores the series color in _color for later calls.
            if (this._barHeight != 0)
            {
                if (this._color == null)
                {
                    this._color = this._stackedColumnSeriesElement.Color;
                }
                graphicsState.SetFillColor(this._color);
                graphicsState.Write_re(this._x, this._y, this._barWidth, this._barHeight);
                graphicsState.Write_f();
            }
            // Turns SeriesColumnsHeight into the cumulative height for the next segment.
            if (nsvl != null)
            {
                this._seriesColumnsHeight += nsvl.SeriesColumnsHeight;
            }
            #endregion
        }

        /// <summary>
        /// Strokes the outline inset by half the border width so the stroke stays inside the
        /// rectangle. A non-negative value has a positive height, which shrinks by the full border
        /// width. A negative value has a negative height, so y moves the other way and the border
        /// width is added to the height.
        /// </summary>
        internal void DrawBorder(ContentWriter graphicsState)
        {
            if (this._value >= 0)
            {
                graphicsState.Write_re((this._x + this._stackedColumnSeriesElement.BorderWidth / 2), (this._y + this._stackedColumnSeriesElement.BorderWidth / 2), (this._barWidth - this._stackedColumnSeriesElement.BorderWidth), (this._barHeight - this._stackedColumnSeriesElement.BorderWidth));
            }
            else
            {
                graphicsState.Write_re((this._x + this._stackedColumnSeriesElement.BorderWidth / 2), (this._y - this._stackedColumnSeriesElement.BorderWidth / 2), (this._barWidth - this._stackedColumnSeriesElement.BorderWidth), (this._barHeight + this._stackedColumnSeriesElement.BorderWidth));
            }
            graphicsState.Write_S();
        }

        /// <summary>
        /// Builds the label text from the parts the label enables, in this order: prefix, value,
        /// percentage, x-axis text at index, series name, suffix. Separator goes before each part
        /// that follows an enabled earlier part. When no label is set, the series label is used and
        /// kept on this value.
        /// </summary>
        internal void DrawDataLabel(ContentWriter graphicsState, int index)
        {
            if (this._dataLabel == null && this._stackedColumnSeriesElement.DataLabel != null)
            {
                this._dataLabel = this._stackedColumnSeriesElement.DataLabel;
            }
            if (this._dataLabel != null)
            {
                StringBuilder label = new StringBuilder();
                label.Append(this._dataLabel.Prefix);
                if (this._dataLabel.ShowValue)
                {
                    label.Append(this._value.ToString(this._stackedColumnSeriesElement.ValueFormat));
                }
                if (this._dataLabel.ShowPercentage)
                {
                    if (this._dataLabel.ShowValue) label.Append(this._dataLabel.Separator);
                    // The .NET % custom format specifier multiplies by 100, so the fraction is
                    // passed as is, while any other format gets the value scaled beforehand. A
                    // 0.25 share prints as 25% with "0%" and as 25 with "0".
                    if (this._stackedColumnSeriesElement.PercentageFormat.IndexOf('%') != -1)
                    {
                        label.Append((this._percentageValue).ToString(this._stackedColumnSeriesElement.PercentageFormat));
                    }
                    else
                    {
                        label.Append((100 * this._percentageValue).ToString(this._stackedColumnSeriesElement.PercentageFormat));
                    }
                }
                if (this._dataLabel.ShowPosition)
                {
                    if (this._dataLabel.ShowValue || this._dataLabel.ShowPercentage)
                        label.Append(this._dataLabel.Separator);

                    label.Append(" " + this._stackedColumnSeriesElement.XAxis.AxisLabels.GetText(index));
                }
                if (this._dataLabel.ShowSeries)
                {
                    if (this._dataLabel.ShowPosition || this._dataLabel.ShowValue || this._dataLabel.ShowPercentage)
                        label.Append(this._dataLabel.Separator);

                    label.Append(" " + this._stackedColumnSeriesElement.Name);
                }
                label.Append(this._dataLabel.Suffix);

                //----------Draw----------------
                this._dataLabel.ApplyDefaults(this._stackedColumnSeriesElement.PlotArea.Chart);

                // Default means Middle. Middle centers the anchor vertically, Base puts it at _y +
                // _barHeight (the bottom of a positive bar), and any other location keeps the top
                // edge _y. x is always the bar's center.
                ChartTextBaseline location = this._dataLabel.Location;
                if (location == ChartTextBaseline.Default)
                    location = ChartTextBaseline.Middle;
                float xPosition = _x + _barWidth / 2;
                float yPosition = _y;
                switch (location)
                {
                    case ChartTextBaseline.Middle:
                        xPosition = _x + _barWidth / 2;
                        yPosition = _y + _barHeight / 2;
                        break;
                    case ChartTextBaseline.Base:
                        xPosition = _x + _barWidth / 2;
                        yPosition = _y + _barHeight;
                        break;
                }

                // A negative height marks a bar that extends down from its base, and DrawLabel
                // receives this as a flag.
                bool isNegative = false;
                if (this._barHeight < 0)
                    isNegative = true;
                this._dataLabel.DrawLabel(graphicsState, xPosition, yPosition, label.ToString(), false, true, isNegative, location);

            }
        }

        #region SetYValue

        /// <summary>
        /// Computes the unclipped height from the share of the stack total. Only when the axis
        /// minimum is positive and clipping is on does it then remove the part of the stack below
        /// that minimum. _previousValue keeps the unclipped running top, so later segments know how
        /// much of the hidden range they still cover. index is the stack level and p is the segment
        /// below.
        /// </summary>
        private void SetYBaseHeightAndPreviousValue(IndexedStackedColumnValueBase p, int index, float SumOfYAxisMaximumValue)
        {
            //y value calculate on the basis of BaseAxisInterval
            float minYPoint = 0;

            // Height in points of the axis range cut off below a positive minimum. With Partition
            // 20, BaseInterval 10 and Minimum 30, it is 60.
            if (this._stackedColumnSeriesElement.YAxis.Minimum > 0 && this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
                minYPoint = this._stackedColumnSeriesElement.YAxis.Partition * (this._stackedColumnSeriesElement.YAxis.Minimum / this._stackedColumnSeriesElement.YAxis.BaseInterval);

            // The bar height is the value's share of the stack total in axis points. With
            // Partition 20, BaseInterval 10, value 30 and total 120, that is 200 * 0.25 = 50
            // points, and the percentage is 0.25. A zero total gives a zero height and
            // percentage.
            this._barHeight = SumOfYAxisMaximumValue == 0 ? 0 : this._stackedColumnSeriesElement.YAxis.Partition * 100 / this._stackedColumnSeriesElement.YAxis.BaseInterval * (this._value / SumOfYAxisMaximumValue);
            // Uses the absolute value, so -30 in a total of 120 still reports 0.25.
            this._percentageValue = SumOfYAxisMaximumValue == 0 ? 0 : (System.Math.Abs(this._value) / SumOfYAxisMaximumValue);

            #region compare with base axis point
            // Bottom segment: it is wholly below the minimum when minYPoint exceeds its height.
            // With minYPoint 60, a height of 50 vanishes and PreviousValue becomes 50, while a
            // height of 80 keeps 20. Remainders under 0.1 point count as zero.
            if (this._stackedColumnSeriesElement.YAxis.Minimum > 0 && index == 0 && this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
            {
                this._previousValue = this._barHeight;
                if (minYPoint > this._barHeight)
                {
                    this._barHeight = 0;
                }
                else
                {
                    this._barHeight -= minYPoint;
                    if (this._barHeight < 0.1f)
                    {

                        this._barHeight = 0;
                    }
                }
            }
            #endregion
            #region second stack word
            else if (this._stackedColumnSeriesElement.YAxis.Minimum > 0 && index > 0 && this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
            {
                // Unclipped running top of the stack below, or 0 when no segment is given.
                float baseValue = 0;
                if (p != null)
                {
                    baseValue = p.PreviousValue;
                }
                #region Previous val less
                // When the stack below ends under the minimum, only the part of this segment above
                // minYPoint shows. Continuing the example, a 40-point segment on a base of 50
                // gives PreviousValue 90 and a visible height of 30.
                if (minYPoint >= baseValue)
                {

                    this._previousValue = baseValue + this._barHeight;
                    if (minYPoint - baseValue > this._barHeight)
                    {
                        this._barHeight = 0;
                    }
                    else
                    {
                        this._barHeight -= minYPoint - baseValue;
                        if (this._barHeight < 0.1f)
                        {

                            this._barHeight = 0;
                        }
                    }
                }
                #endregion
                #region Previous val more
                else
                {
                    // The stack below already reaches past the minimum, so this segment shows in
                    // full.
                    this._previousValue = baseValue + this._barHeight;
                }

                #endregion

            }
            #endregion
        }

        /// <summary>
        /// Fits the bar into one category slot of XAxis.Partition points. The slot is cut into
        /// count + 1.5 units, 1.5 units stay as gap with 0.75 of them on the left, and the rest
        /// becomes bar width. With Partition 50 and count 1, the unit is 20, the left gap 15 and
        /// the width 20.
        /// </summary>
        private void SetXPos(int index, int count)
        {
            float remainingX = 0; //blank space in area and distribute to left as adding to each bar
            float spaceX = 0;     //blank space in area and distribute to left as adding to each bar

            this._barWidth = this._stackedColumnSeriesElement.XAxis.Partition;
            remainingX = this._barWidth / (count + 1.5f);
            // For index k the gap adds k * 1.5 units, and with the k bar widths added in SetXValue
            // this puts slot k exactly k * Partition from slot 0. The index 0 branch is the same
            // formula at k = 0.
            if (index == 0)
                spaceX = remainingX * 0.75f;
            else
                spaceX = (index * remainingX * 1.5f) + (remainingX * 0.75f);

            this._barWidth -= (remainingX * 1.5f);

            this.SetXValue(index, spaceX);


        }
        /// <summary>
        /// x adds the slot offset, the gap and SeriesPosition to PlotArea.X. _y starts at the
        /// plot's bottom edge and moves to the baseline: down by the minimum's height when a
        /// positive minimum is not clipped, otherwise up by ZeroPosition partitions.
        /// </summary>
        private void SetXValue(int index, float x)
        {
            this._x = (this._stackedColumnSeriesElement.PlotArea.X + (this._barWidth * (index) + x + this.SeriesPosition));
            this._y = (this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height);
            if (this._stackedColumnSeriesElement.YAxis.Minimum > 0 && !this._stackedColumnSeriesElement.PlotArea.ClipToPlotArea)
            {
                this._y += this._stackedColumnSeriesElement.YAxis.Partition * this._stackedColumnSeriesElement.YAxis.Minimum / this._stackedColumnSeriesElement.YAxis.BaseInterval;
            }
            else
            {
                this._y -= this._stackedColumnSeriesElement.YAxis.Partition * (this._stackedColumnSeriesElement.YAxis.ZeroPosition);
            }
        }
        #endregion
        #region private utility functions

        /// <summary>
        /// Offset of the first slot from PlotArea.X: the padding in partitions less half a
        /// partition. Padding 1 with Partition 50 gives 25.
        /// </summary>
        private float SeriesPosition
        {
            get
            {
                return this._stackedColumnSeriesElement.XAxis.BaseAxisPaddingInterval *
                        this._stackedColumnSeriesElement.XAxis.Partition - (this._stackedColumnSeriesElement.XAxis.Partition / 2f);
            }
        }
        /// <summary>
        /// Trims a segment to the plot area on axes that are not wholly negative. A non-negative
        /// segment rising above PlotArea.Y loses the overhang. A negative segment, whose height is
        /// negative, that reaches below the bottom edge is raised by the excess. If trimming leaves
        /// the edge on the same whole-number row as previousY, the segment's base, the height
        /// becomes zero so no sliver is painted.
        /// </summary>
        private void SetYPosWithPositiveGraph(float previousY)
        {
            float gap = 0;
            if (this._value >= 0)
            {
                if (this._y < this._stackedColumnSeriesElement.PlotArea.Y)
                {
                    gap = this._stackedColumnSeriesElement.PlotArea.Y - this._y;
                    this._y += gap;
                    this._barHeight -= gap;
                    if (this._barHeight < 0)
                    {
                        this._barHeight = 0;
                    }
                    if ((int)(this._y) == (int)(previousY))
                    {
                        this._barHeight = 0;
                    }
                }
            }


            else if (this._value < 0)
            {
                if (this._y > this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height)
                {
                    gap = (this._y) - (this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height);
                    this._y -= gap;
                    this._barHeight += gap;

                    if ((int)(this._y) == (int)(previousY))
                        this._barHeight = 0;

                }
            }
        }

        /// <summary>
        /// Clipping for an axis whose maximum is below zero. minYPoint is that maximum in points
        /// and is negative, so a height below it reaches past the range and only the excess shows.
        /// With Partition 20, BaseInterval 10 and Maximum -10, minYPoint is -20: a height of -50
        /// becomes -30, and -15 is hidden.
        /// </summary>
        private void SetYPosWithNegativeGraph(IndexedStackedColumnValueBase p, int index)
        {
            float minYPoint = this._stackedColumnSeriesElement.YAxis.Maximum * this._stackedColumnSeriesElement.YAxis.Partition / this._stackedColumnSeriesElement.YAxis.BaseInterval;
            #region compare with base axis point
            if (index == 0)
            {
                this._previousValue = this._barHeight;
                if (this._barHeight < minYPoint)
                {
                    this._barHeight -= minYPoint;
                }
                else
                {
                    this._barHeight = 0;
                }
            }
            #endregion
            #region second stack word
            else if (index > 0)
            {
                // With a segment below, its running value plus this height is compared with
                // minYPoint. The height changes only when the segment below was hidden (BarHeight
                // 0); otherwise it is kept.
                if (p != null)
                {
                    float baseValue = 0;
                    baseValue = p.PreviousValue;
                    this._previousValue = p.PreviousValue + this._barHeight;
                    #region Previous val less
                    if (p.BarHeight == 0 && baseValue + this._barHeight < minYPoint)
                    {
                        this._barHeight = baseValue + this._barHeight - minYPoint;

                    }
                    else if (p.BarHeight == 0 && baseValue + this._barHeight > minYPoint)
                    {
                        this._barHeight = 0;
                    }
                    #endregion
                }
                else
                {
                    // With no segment given, the segment is treated like the bottom one.
                    this._previousValue = this._barHeight;
                    if (this._barHeight < minYPoint)
                    {
                        this._barHeight -= minYPoint;
                    }
                    else
                    {
                        this._barHeight = 0;
                    }

                }
            }
            // Heights above -0.1, including any positive height, are dropped.
            if (this._barHeight > -.1f)
            {
                this._barHeight = 0;
            }
            // If the segment below ends at the plot's bottom edge, this one is pinned there with
            // no height and no other adjustment.
            if (p != null && (int)p.BarTop == (int)(this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height))
            {
                this._y = this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height;
                this._barHeight = 0;
                return;

            }
            // A top edge below the plot area moves up to the bottom edge. The height grows by the
            // same gap only if the segment is still visible.
            if (this._y > this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height)
            {
                var gap = (this._y) - (this._stackedColumnSeriesElement.PlotArea.Y + this._stackedColumnSeriesElement.PlotArea.Height);
                this._y -= gap;

                if (this._barHeight != 0)
                {
                    this._barHeight += gap;
                }
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
