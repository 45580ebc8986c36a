/*
 * Computes and draws one segment of a stacked column chart. Layout scales the raw value into a
 * height, places the column within its x-axis slot and writes the filled rectangle; DrawBorder and
 * DrawDataLabel reuse the geometry Layout leaves in the fields, so they must run after it.
 * Segments stack by chaining: each call receives the segment below (backSeriesBarValue) and reads
 * its cumulative pixel height and cumulative raw value, so segments must be laid out bottom-up.
 * The y coordinate grows downward, so positive heights are subtracted from a baseline near the
 * plot area's bottom edge. The owning series must be assigned through StackedColumnSeriesElement
 * first, since every step reads its axes and plot area.
 */
using Graphics.BelleTor;
using System.Text;

using Core.BelleTor.IO;



namespace BelleTor.PageElements.Charting.Values
{
    /// <summary>
    /// The <see cref="BelleTor.PageElements.Charting.Values.StackedColumnValueBase">StackedColumnValueBase</see> object is used to add a value to a collection of values.
    /// </summary>

    internal class StackedColumnValueBase
    {
        /// <summary>
        /// Raw data value. Its sign chooses which clipping branch runs and how the border rectangle
        /// is offset.
        /// </summary>
        private float value1;

        private Color2 color;
        /// <summary>
        /// Owning series, which supplies the axes, plot area, color, border width and default
        /// label. It is null until assigned, and every layout and draw step dereferences it.
        /// </summary>
        private BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase stackedBarSeriesElement = null;
        private ColumnDataLabel dataLabel;
        private int indexed = 0;
        /// <summary>
        /// Left edge of the column. getColumnStartValue sets it and getColumnPosition shifts it.
        /// </summary>
        private float x = 0;
        /// <summary>
        /// Running y coordinate. It starts at the baseline, moves up past lower segments, and ends
        /// as this segment's top edge, which the draw methods use.
        /// </summary>
        private float remainingDynY;
        /// <summary>
        /// Segment height in plot units: value1 scaled by YAxis.Partition / BaseInterval, then
        /// reduced by the axis-limit and clipping rules. It is negative for negative values.
        /// </summary>
        private float dataST;
        /// <summary>
        /// Column width. It starts as the x-axis slot width, loses the gap share in getBarWidth,
        /// and is divided by numSeries in getColumnPosition.
        /// </summary>
        private float singleDY;
        /// <summary>
        /// Cumulative raw value through this segment. The next segment reads it as PreviousValue to
        /// decide how much of itself lies past an axis limit.
        /// </summary>
        private float previousdy;
        /// <summary>
        /// Cumulative pixel height of the stack through this segment. The next segment reads it as
        /// SeriesColumnsHeight to find its own base.
        /// </summary>
        private float remainingDY;

        /// <summary>
        /// Initializes a new instance of the <see cref="BelleTor.PageElements.Charting.Values.StackedColumnValueBase">StackedColumnValueBase</see> class.
        /// </summary>
        /// <param name="value1">The stacked column value.</param>
        internal StackedColumnValueBase(float value1)
        { this.value1 = value1; }
        /// <summary>
        /// Gets the datapoint value.
        /// </summary>
        public float Value
        { get { return this.value1; } }
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public Color2 Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        /// <summary>
        /// Gets or sets the dataLabel.
        /// </summary>
        public ColumnDataLabel DataLabel
        {
            get { return this.dataLabel; }
            set { this.dataLabel = value; }
        }
        internal BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase StackedColumnSeriesElement
        {
            get { return this.stackedBarSeriesElement; }
            set { this.stackedBarSeriesElement = value; }
        }

        /// <summary>
        /// Virtual so that date-based subclasses can compute the index from their position through
        /// the series instead of using this stored value.
        /// </summary>
        internal virtual int Indexed
        {
            get { return indexed; }
            set { this.indexed = value; }
        }

        internal float BarHeight
        {
            get { return this.dataST; }
        }
        internal float PreviousValue
        {
            get { return this.previousdy; }
        }

        /// <summary>
        /// Holds dataST as it was before clipping, plus the heights of all lower segments.
        /// </summary>
        internal float SeriesColumnsHeight
        {
            get { return this.remainingDY; }

        }

        /// <summary>
        /// Calculates the bar layout and fills the bar.
        /// </summary>

        internal void Layout(ContentWriter objClsWriteBuffer, StackedColumnValueBase backSeriesBarValue, int i, int StackedBarWidth, int numSeries, int count)
        {
            // The order is required: getBarHeight fills dataST, and getBarWidth fills singleDY and
            // x; getColumnPosition consumes both.
            getBarHeight(backSeriesBarValue, count);
            getBarWidth(i, numSeries);
            getColumnPosition(objClsWriteBuffer, backSeriesBarValue, StackedBarWidth, numSeries, count);


        }

        private void getColumnPosition(ContentWriter objClsWriteBuffer, StackedColumnValueBase backSeriesBarValue, int StackedBarWidth, int numSeries, int count)
        {
            // Splits the remaining slot width among numSeries. StackedBarWidth then acts as a
            // column index, moving x by whole column widths.
            singleDY = singleDY / numSeries;

            x += StackedBarWidth * singleDY;

            if (backSeriesBarValue != null)
            {
                // Raises the base above all lower segments. The lower segment's own y is not used,
                // because each segment recomputes the baseline from the plot area.
                remainingDynY -= backSeriesBarValue.SeriesColumnsHeight;
            }

            // Keeps the segment's base so that getColumnHeights can detect a segment pushed
            // entirely past the top edge.
            float y1 = remainingDynY;

            remainingDynY -= dataST;

            // Stored before the clipping below, so the next segment stacks on the unclipped
            // height.
            remainingDY = dataST;


            // Clipping applies only when the plot area clips. An axis lying fully below zero uses
            // its own rule.
            if (stackedBarSeriesElement.YAxis.Minimum < 0 && stackedBarSeriesElement.YAxis.Maximum < 0 && stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                getSeriesColumnHeightForNegativeValue(backSeriesBarValue, count);
            }
            else if (stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                getColumnHeights(y1);
            }

            // include if condition to check there is no vertical rectangle display.

            if (dataST != 0)
            {
                // A segment without its own color takes the series color, and that choice stays in
                // the field for later calls.
                if (color == null)
                {
                    color = stackedBarSeriesElement.Color;
                }
                objClsWriteBuffer.SetFillColor(color);
                // Example: a baseline of 300, lower segments 40 high and a dataST of 25 give a
                // rectangle starting at y 235 with height 25, and SeriesColumnsHeight becomes 65.
                objClsWriteBuffer.Write_re(x, remainingDynY, singleDY, dataST);
                objClsWriteBuffer.Write_f();
            }
            if (backSeriesBarValue != null)
            {
                // Accumulates the stack height so the next segment up starts above this one.
                remainingDY += backSeriesBarValue.SeriesColumnsHeight;
            }
        }

        /// <summary>
        /// Draws a column border.
        /// </summary>
        /// <param name="objClsWriteBuffer">A <see cref="Core.BelleTor.IO.ContentWriter">ContentWriter</see> instance.</param>
        internal void DrawBorder(ContentWriter objClsWriteBuffer)
        {
            // Insets the rectangle by half the border width on every side. For negative values
            // dataST is negative, so the vertical offset and the height adjustment flip sign.
            if (value1 >= 0)
                objClsWriteBuffer.Write_re(x + stackedBarSeriesElement.BorderWidth / 2, remainingDynY + stackedBarSeriesElement.BorderWidth / 2, singleDY - stackedBarSeriesElement.BorderWidth, dataST - stackedBarSeriesElement.BorderWidth);
            else
                objClsWriteBuffer.Write_re(x + stackedBarSeriesElement.BorderWidth / 2, remainingDynY - stackedBarSeriesElement.BorderWidth / 2, singleDY - stackedBarSeriesElement.BorderWidth, dataST + stackedBarSeriesElement.BorderWidth);

            objClsWriteBuffer.Write_S();
        }

        /// <summary>
        /// Draws a data label.
        /// </summary>
        /// <param name="objClsWriteBuffer">A <see cref="Core.BelleTor.IO.ContentWriter">ContentWriter</see> instance.</param>
        /// <param name="valueIndex">The index of the value on the x axis.</param>
        internal void DrawDataLabel(ContentWriter objClsWriteBuffer, int valueIndex)
        {
            string value;

            // Falls back to the series label and keeps it in the field for later calls.
            if (this.dataLabel == null)
            {
                if (this.stackedBarSeriesElement.DataLabel != null)
                { this.dataLabel = this.stackedBarSeriesElement.DataLabel; }
            }

            if (this.dataLabel != null)
            {
                StringBuilder strbDataLabel;
                strbDataLabel = new StringBuilder();
                // The text is Prefix, then the value, the position text and the series name, each
                // later part preceded by Separator and a space, then Suffix. For example,
                // ShowValue and ShowSeries alone give the value, the separator, a space and the
                // series name.
                strbDataLabel.Append(this.dataLabel.Prefix);

                // for show value.

                if (this.dataLabel.ShowValue)
                    strbDataLabel.Append(this.value1.ToString(this.stackedBarSeriesElement.ValueFormat));
                // for show position.

                if (this.dataLabel.ShowPosition)
                {
                    if (this.dataLabel.ShowValue)
                    {
                        strbDataLabel.Append(this.dataLabel.Separator);
                    }
                    // The position text is the x-axis label at valueIndex.
                    strbDataLabel.Append(" " + this.stackedBarSeriesElement.XAxis.AxisLabels.GetText(valueIndex));
                }

                // for show series.

                if (this.dataLabel.ShowSeries)
                {
                    if (this.dataLabel.ShowPosition || this.dataLabel.ShowValue)
                    {
                        strbDataLabel.Append(this.dataLabel.Separator);
                    }
                    strbDataLabel.Append(" " + this.stackedBarSeriesElement.Name);

                }

                strbDataLabel.Append(this.dataLabel.Suffix);


                value = strbDataLabel.ToString();

                this.dataLabel.ApplyDefaults(this.stackedBarSeriesElement.PlotArea.Chart);

                ChartTextBaseline location = this.dataLabel.Location;

                // A Default location is treated as Middle.
                if (location == ChartTextBaseline.Default)
                {
                    location = ChartTextBaseline.Middle;
                }

                // x is always the column centre. y starts at the top edge, which remains the
                // anchor for locations other than Middle and Base.
                float dlx = x + singleDY / 2;
                float dly = remainingDynY;

                switch (location)
                {
                    case ChartTextBaseline.Middle:
                        dlx = x + singleDY / 2;
                        // Middle sits halfway along the segment. Base uses the segment's other
                        // end, at remainingDynY + dataST.
                        dly = remainingDynY + dataST / 2;
                        break;
                    case ChartTextBaseline.Base:
                        dlx = x + singleDY / 2;
                        dly = remainingDynY + dataST;
                        break;
                }

                bool isNegative = false;

                // A negative height marks a segment that extends the other way from its top edge,
                // and DrawLabel receives this flag.
                if (dataST < 0)
                {
                    isNegative = true;
                }

                this.dataLabel.DrawLabel(objClsWriteBuffer, dlx, dly, value, false, true, isNegative, location);
            }
        }

        /// <summary>
        /// Gets the bar height.
        /// </summary>

        private void getBarHeight(StackedColumnValueBase backSeriesBarValue, int count)
        {
            // Starts from the raw value. Each branch below converts it to plot units with
            // Partition / BaseInterval.
            dataST = value1;
            // First segment against an axis minimum above zero: only the part above the minimum
            // shows. Example: Minimum 10, Partition 20 and BaseInterval 5 give (30 − 10) × 20 / 5
            // = 80 for a value of 30, and 0 for a value of 8.
            if (stackedBarSeriesElement.YAxis.Minimum > 0 && count == 0 && stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                if (value1 > stackedBarSeriesElement.YAxis.Minimum)
                {
                    dataST -= stackedBarSeriesElement.YAxis.Minimum;
                    dataST = (dataST * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                }
                else
                {
                    dataST = 0;
                }
                this.previousdy = value1;
            }

            else if (stackedBarSeriesElement.YAxis.Minimum > 0 && count > 0 && stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                // For a later segment, previousValue is the raw total of the lower segments, so
                // the minimum cuts into this segment only while that total has not passed it.
                float previousValue = 0;
                if (backSeriesBarValue != null)
                {
                    previousValue = backSeriesBarValue.PreviousValue;
                }
                if (stackedBarSeriesElement.YAxis.Minimum >= previousValue)
                {

                    // Example: Minimum 10, a total below of 4 and a value of 15 leave 15 − 6 = 9
                    // raw units, which is 36 plot units at Partition 20 and BaseInterval 5.
                    dataST -= stackedBarSeriesElement.YAxis.Minimum - previousValue;
                    if (dataST > 0)
                    {
                        dataST = (dataST * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                    }
                    else
                    {
                        dataST = 0;
                    }
                }
                else
                {
                    dataST = (dataST * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                }
                this.previousdy = previousValue + value1;
            }
            else
            {
                // With no minimum above zero, or without clipping, the value is scaled plainly and
                // previousdy is not updated.
                dataST = (dataST * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
            }
        }
        /// <summary>
        /// Gets the bar width.
        /// </summary>
        private void getBarWidth(int i, int numSeries)
        {
            float seriesBarWidth = 0;
            float xAxisPositionValue = 0;


            // Example: Partition 100 and numSeries 2 give seriesBarWidth 100 / 3.5 ≈ 28.57 and
            // singleDY ≈ 57.14, with offsets ≈ 21.43 for i = 0 and ≈ 64.29 for i = 1.
            singleDY = stackedBarSeriesElement.XAxis.Partition;

            seriesBarWidth = singleDY / (numSeries + 1.5f);

            // The i == 0 branch gives the same result as the general formula with i set to 0.
            if (i == 0)
            {
                xAxisPositionValue = seriesBarWidth * 0.75f;
            }
            else
            {
                xAxisPositionValue = i * seriesBarWidth * 1.5f + seriesBarWidth * .75f;
            }

            // Leaves a gap of one and a half seriesBarWidth in each slot.
            singleDY -= seriesBarWidth * 1.5f;

            getColumnStartValue(i, xAxisPositionValue);
        }

        /// <summary>
        /// Gets the column start value.
        /// </summary>

        private void getColumnStartValue(int i, float xAxisPositionValue)
        {
            // Slot start, plus the gap offset, plus the SeriesPosition shift derived from the
            // x-axis padding.
            x = stackedBarSeriesElement.PlotArea.X + (singleDY * i) + xAxisPositionValue + this.SeriesPosition;
            // The baseline starts at the plot area's bottom edge.
            remainingDynY = stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height;

            // Without clipping, a minimum above zero places zero below the bottom edge by the
            // minimum's scaled size.
            if (stackedBarSeriesElement.YAxis.Minimum > 0 && stackedBarSeriesElement.PlotArea.ClipToPlotArea == false)
            {
                remainingDynY += (stackedBarSeriesElement.YAxis.Partition * stackedBarSeriesElement.YAxis.Minimum) / stackedBarSeriesElement.YAxis.BaseInterval;
            }
            else
            {
                // Otherwise the baseline is lifted to the zero line, ZeroPosition partitions above
                // the bottom edge.
                remainingDynY -= (stackedBarSeriesElement.YAxis.Partition * stackedBarSeriesElement.YAxis.ZeroPosition);
            }
        }

        private float SeriesPosition
        {
            get
            {
                // Example: BaseAxisPaddingInterval 1 and Partition 100 give 100 − 50 = 50.
                return (this.stackedBarSeriesElement.XAxis.BaseAxisPaddingInterval * this.stackedBarSeriesElement.XAxis.Partition) - this.stackedBarSeriesElement.XAxis.Partition / 2;
            }
        }

        /// <summary>
        /// Gets the seriescolumn values.
        /// </summary>
        private void getColumnHeights(float yValue1)
        {
            float count = 0;
            float tempyStart;
            // When a positive segment's top passes PlotArea.Y, the top is clamped to that edge and
            // the height is shortened by the overshoot, never below zero. Example: PlotArea.Y 50,
            // base 60 and height 30 give top 30, overshoot 20 and height 10.
            if (value1 >= 0)
            {
                if (remainingDynY < stackedBarSeriesElement.PlotArea.Y)
                {
                    count = stackedBarSeriesElement.PlotArea.Y - remainingDynY;
                    remainingDynY += count;
                    dataST -= count;
                    if (dataST < 0)
                    {
                        dataST = 0;
                    }
                    tempyStart = (float)remainingDynY;
                    // A truncated top equal to the base means nothing of the segment remains
                    // inside, so it is dropped.
                    if ((int)tempyStart == (int)yValue1)
                    {
                        dataST = 0;
                    }
                }
            }
            else if (value1 < 0)
            {
                // When a negative segment's end passes the bottom edge, it is clamped there and
                // the negative height shrinks toward zero by the overshoot.
                if (remainingDynY > (stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height))
                {
                    count = remainingDynY - (stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height);
                    remainingDynY -= count;
                    dataST += count;
                    if (dataST > 0)
                    {
                        dataST = 0;
                    }

                    tempyStart = (float)remainingDynY;
                    if ((int)tempyStart == (int)yValue1)
                    {
                        dataST = 0;
                    }
                }
            }
        }
        private void getSeriesColumnHeightForNegativeValue(StackedColumnValueBase backSeriesBarValue, int numSeries)
        {
            // numSeries here receives Layout's count, the segment's stack position. On entry,
            // dataST is value1 already scaled by getBarHeight, and remainingDynY was moved by that
            // unadjusted height.
            if (numSeries == 0)
            {
                this.previousdy = value1;
                if (value1 < stackedBarSeriesElement.YAxis.Maximum)
                {
                    // With Maximum below zero, only the part below the maximum shows. Example:
                    // Maximum −10, Partition 20, BaseInterval 5 and a value of −30 give −120 −
                    // (−40) = −80.
                    dataST -= (stackedBarSeriesElement.YAxis.Maximum * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                }
                else
                {
                    dataST = 0;
                }
            }
            else if (numSeries > 0)
            {
                // If the lower segment drew nothing, the visible height is the scaled distance
                // from the maximum to the running total, or zero if that total is above the
                // maximum. Otherwise dataST stays at the scaled value1.
                if (backSeriesBarValue != null)
                {
                    float previousValue = 0;
                    previousValue = backSeriesBarValue.PreviousValue;
                    this.previousdy = backSeriesBarValue.PreviousValue + value1;
                    if (backSeriesBarValue.BarHeight == 0 && (previousValue + value1) < stackedBarSeriesElement.YAxis.Maximum)
                    {
                        dataST = ((previousValue + value1) * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval - (stackedBarSeriesElement.YAxis.Maximum * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                    }
                    else if (backSeriesBarValue.BarHeight == 0 && (previousValue + value1) > stackedBarSeriesElement.YAxis.Maximum)
                    {
                        dataST = 0;
                    }
                }
                else
                {
                    this.previousdy = value1;
                    if (value1 < stackedBarSeriesElement.YAxis.Maximum)
                    {
                        dataST -= (stackedBarSeriesElement.YAxis.Maximum * stackedBarSeriesElement.YAxis.Partition) / stackedBarSeriesElement.YAxis.BaseInterval;
                    }
                    else
                    {
                        dataST = 0;
                    }
                }
            }

            // check for previous field not have data set y=0 and dy=height.
            if (backSeriesBarValue != null && (int)backSeriesBarValue.remainingDynY == (int)stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height)
            {
                remainingDynY = (stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height);
                dataST = 0;
            }
            else if (remainingDynY > (stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height))
            {
                float tempValue = remainingDynY - (stackedBarSeriesElement.PlotArea.Y + stackedBarSeriesElement.PlotArea.Height);
                remainingDynY -= tempValue;

                if (dataST != 0)
                {
                    dataST += tempValue;
                }

            }

        }

    }
}
