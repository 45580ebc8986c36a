/*
 * Computes and draws one column of a column chart. Draw turns the value into a rectangle from the
 * series' X and Y axes and plot area, sets the fill colour and writes it. DrawBorder and DrawLabel
 * reuse the x, y, columnWidth and height fields that Draw leaves behind, so Draw has to run first
 * for each value. When the plot area clips, the rectangle is trimmed to the plot's top and bottom
 * edges. Y grows downward here: y is the top edge of a positive column, and a negative value gives
 * a negative height.
 */
using Graphics.BelleTor;
using System.Text;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    class ColumnValue
    {
        private float value;
		private Color2 color;
        /// <summary>
        /// Null until the collection's Add2 assigns it; every drawing method dereferences it.
        /// </summary>
        private ColumnSeries series;
        private ColumnDataLabel dataLabel;

        /// <summary>
        /// Slot in the owning collection's value array; the collection sets it for plain values and
        /// matches on it when it looks a value up.
        /// </summary>
        private int indexed;
        /// <summary>
        /// columnWidth, x, y and height hold the geometry of the last Draw and are read back by
        /// DrawBorder, DrawLabel and BarHeight.
        /// </summary>
        private float columnWidth;
        private float x;
        private float y;
        private float height;

        internal ColumnValue(float value1)
        {
            this.value = value1;
        }

        public float Value
        {
            get { return value; }
        }

		public Color2 Color
		{
			get { return color; }
			set { color = value; }
		}

        public ColumnDataLabel DataLabel
        {
			get { return dataLabel; }
			set { dataLabel = value; }
        }

        internal ColumnSeries ColumnSeries
        {
            get { return series; }
            set { series = value; }
        }

        internal virtual int Indexed
        {
            get { return indexed; }
            set { indexed = value; }
        }

        /// <summary>
        /// Zero before Draw runs, and zero after Draw when the value is zero or the column was
        /// clipped away; the collection skips borders and labels on zero.
        /// </summary>
        internal float BarHeight
        {
            get { return height; }
        }

        /// <summary>
        /// series_Index_No picks the category slot along the X axis and columnIndex the column's
        /// place inside that slot, as the trace below shows.
        /// </summary>
        internal void Draw(ContentWriter graphicsState, int series_Index_No, int columnIndex, int seriesCount)
        {
            this.CalculateHeight();
            this.CalculateColumnWidthX(series_Index_No, seriesCount);
            // Example with Partition 60 and two series: sideSpacing is 60 / 3.5 ≈ 17.14, the
            // column area is 60 − 25.71 = 34.29, and each column is 17.14 wide after this
            // division. columnIndex 1 shifts x by 17.14, so the two columns start 12.86 into the
            // slot.
            this.columnWidth /= seriesCount;
            this.x += (columnIndex * this.columnWidth);
          // Keeps the baseline y before the height is applied; AdjustColumnHeight compares against
          // it to spot a column trimmed to nothing.
          float beforeAdjustmentHeight = y;
            // Moves y to the column's far end. For a negative value the height is negative, so y
            // moves below the baseline and the negative height reaches back up to it.
            this.y -= this.height;
            // With a wholly negative Y range and clipping on, the height is first cut back by the
            // axis Maximum.
            if (ColumnSeries.base_GetYAxis.Minimum < 0 && ColumnSeries.base_GetYAxis.Maximum < 0 && (ColumnSeries.PlotArea.ClipToPlotArea))
            {
                    this.AdjustColumnForYAxisZoomingInResignedRange();
            }
            if ((ColumnSeries.PlotArea.ClipToPlotArea))
                this.AdjustColumnHeight(beforeAdjustmentHeight);
            if (this.height != 0)
            {
                // A value without its own colour takes the series colour and keeps it for later
                // calls.
                if (this.color == null)
                    this.color = this.ColumnSeries.Color;

                graphicsState.SetFillColor(this.color);
                graphicsState.Write_re((float)this.x, (float)this.y, (float)this.columnWidth, (float)this.height);
                graphicsState.Write_f();
            }
        }

        /// <summary>
        /// Insets the rectangle by half the border width on every side. Example with BorderWidth 2
        /// and a positive column at x 100, y 50, width 20, height 80: the outline is 101, 51, 18,
        /// 78. For a negative value height is negative, so y moves up by half the width and the
        /// height shrinks in size by the full width, giving the same inset.
        /// </summary>
        internal void DrawBorder(ContentWriter graphicsState)
        {
            if (this.value >= 0)
				graphicsState.Write_re((float)x + ((float)ColumnSeries.BorderWidth / 2), (float)y + (ColumnSeries.BorderWidth / 2), (float)this.columnWidth - (ColumnSeries.BorderWidth), (float)height - (ColumnSeries.BorderWidth));
			else
                graphicsState.Write_re((float)x + ((float)ColumnSeries.BorderWidth / 2), (float)y - (ColumnSeries.BorderWidth / 2), (float)this.columnWidth - (ColumnSeries.BorderWidth), (float)height + (ColumnSeries.BorderWidth));
            
            graphicsState.Write_S();
        }

        internal void DrawLabel(ContentWriter graphicsState, int position)
        {
            // Falls back to the series label and stores it on this value; when neither is set no
            // label is drawn.
            if ((null == this.dataLabel) && (null != ColumnSeries.DataLabel))
            {
                this.dataLabel = ColumnSeries.DataLabel;
            }

            if (null != this.dataLabel)
            {
                // The text is Prefix, the formatted value, Separator, a space plus the X axis
                // label, Separator, a space plus the series name, and Suffix. Each middle part
                // appears only when its Show flag is on, and a Separator appears only after an
                // earlier shown part. Example: ShowValue and ShowSeries with value 12.5, Separator
                // "," and series Sales give "12.5, Sales" between prefix and suffix.
                StringBuilder dataLabelText = new StringBuilder();
				dataLabelText.Append(this.dataLabel.Prefix);

                if (this.dataLabel.ShowValue)
                {
					dataLabelText.Append(value.ToString(ColumnSeries.ValueFormat));
                }

               if (this.dataLabel.ShowPosition)
                {
                    if (this.dataLabel.ShowValue)
                    {
                        dataLabelText.Append(this.dataLabel.Separator);
                    }

                    dataLabelText.Append(" " + ColumnSeries.base_GetXAxis.AxisLabels.GetText(position));
                }

                if (this.dataLabel.ShowSeries)
                {
                    if (this.dataLabel.ShowPosition || this.dataLabel.ShowValue)
                    {
                        dataLabelText.Append(this.dataLabel.Separator);
                    }

                    dataLabelText.Append(" " + ColumnSeries.Name);
                }

                dataLabelText.Append(this.dataLabel.Suffix);

                this.dataLabel.ApplyDefaults(ColumnSeries.PlotArea.Chart);
                
                // The default anchor is the column's horizontal centre at this.y, the far end of
                // the column. Middle moves it down half the height; Base uses y plus height, which
                // is the baseline for positive and negative columns alike.
                float x_Axis_ColumnLocation = this.x + (this.columnWidth / 2);
                float y_Axis_ColumnLocation = this.y;
                ChartTextBaseline cellLocation = this.dataLabel.Location;
                switch (cellLocation)
                {
                    case ChartTextBaseline.Middle:
                        x_Axis_ColumnLocation = this.x + (this.columnWidth / 2);
                        y_Axis_ColumnLocation = this.y + (this.height / 2);
                        break;
                    case ChartTextBaseline.Base:
                        x_Axis_ColumnLocation = this.x + (this.columnWidth / 2);
                        y_Axis_ColumnLocation = this.y + this.height;
                        break;
                }

                bool neagativeRotation = false;
                // A negative height marks a column below the baseline and is passed on as the
                // rotation flag.
                if (this.height < 0)
                {
                    neagativeRotation = true;
                }
                this.dataLabel.DrawLabel(graphicsState, x_Axis_ColumnLocation, y_Axis_ColumnLocation, dataLabelText.ToString(), false, false, neagativeRotation, this.dataLabel.Location);
            }
        }

        /// <summary>
        /// Turns the value into a height in drawing units. When the Y axis starts above zero and
        /// clipping is on, only the part above Minimum counts, and values at or below it get zero.
        /// Example: value 50, Minimum 20, Partition 40, BaseInterval 10 gives (50 − 20) × 40 / 10 =
        /// 120.
        /// </summary>
        private void CalculateHeight()
        {

            this.height = this.value;
            if (ColumnSeries.base_GetYAxis.Minimum > 0 && (ColumnSeries.PlotArea.ClipToPlotArea))
            {
                if (this.value > ColumnSeries.base_GetYAxis.Minimum)
                {
                    this.height -= ColumnSeries.base_GetYAxis.Minimum;
                }
                else
                {
                    this.height = 0;
                }
            }
            this.height = this.height * ColumnSeries.base_GetYAxis.Partition / ColumnSeries.base_GetYAxis.BaseInterval;
        }

        /// <summary>
        /// BaseAxisPaddingInterval partitions less half a partition; with padding 1 and Partition
        /// 60 it is 30.
        /// </summary>
        private float SeriesPosition
        {
            get
            {
                return (ColumnSeries.base_GetXAxis.BaseAxisPaddingInterval * ColumnSeries.base_GetXAxis.Partition) - (ColumnSeries.base_GetXAxis.Partition / 2);
            }
        }
        /// <summary>
        /// Splits a category slot of one X Partition into gaps totalling 1.5 sideSpacing, where
        /// sideSpacing is Partition / (seriesCount + 1.5), and a column area of the rest. Index 0
        /// gets the same 0.75 sideSpacing offset the general formula would give.
        /// </summary>
        private void CalculateColumnWidthX(int seriesIndex, int seriesCount)
        {
            float sideSpacing = 0;
            float intelYInterval = 0;

            this.columnWidth = ColumnSeries.base_GetXAxis.Partition;
            sideSpacing = this.columnWidth / (seriesCount + 1.5f);  //x = (u/n+z(1.5)) space between bars            
            if (seriesIndex == 0)
                intelYInterval = sideSpacing * 0.75f;
            else
                intelYInterval = seriesIndex * sideSpacing * 1.5f + (sideSpacing * 0.75f);
            this.columnWidth = this.columnWidth - (sideSpacing * 1.5f);               //u - x(1.5)
            this.SetCoordinatesOnCanvas(seriesIndex, intelYInterval);
        }

        /// <summary>
        /// intelYInterval grows by 1.5 sideSpacing per index and columnWidth is Partition − 1.5
        /// sideSpacing, so x works out to PlotArea.X + seriesIndex × Partition + 0.75 sideSpacing +
        /// SeriesPosition: one Partition per category.
        /// </summary>
        private void SetCoordinatesOnCanvas(int seriesIndex, float intelYInterval)
        {
            this.x = ColumnSeries.PlotArea.X + this.columnWidth * seriesIndex + intelYInterval + this.SeriesPosition;
            // y starts at the plot's bottom edge and moves to the baseline. An axis starting above
            // zero without clipping pushes it below the bottom by Minimum; otherwise it moves up
            // by ZeroPosition partitions.
            this.y = ColumnSeries.PlotArea.Y + ColumnSeries.PlotArea.Height;
            if (ColumnSeries.base_GetYAxis.Minimum > 0 && !(ColumnSeries.PlotArea.ClipToPlotArea))
            {
                this.y += ColumnSeries.base_GetYAxis.Partition * ColumnSeries.base_GetYAxis.Minimum / ColumnSeries.base_GetYAxis.BaseInterval;
            }
            else
            { this.y -= ColumnSeries.base_GetYAxis.Partition * ColumnSeries.base_GetYAxis.ZeroPosition; }
        }

        /// <summary>
        /// Trims a column that runs past the plot's top (values at or above zero) or bottom
        /// (negative values). Example: baseline 300, plot top 100 and height 250 leave y at 50; the
        /// excess of 50 moves y to 100 and cuts the height to 200. If trimming brings y back to the
        /// baseline, compared after truncation to int, the column lies wholly outside and its
        /// height becomes zero.
        /// </summary>
        private void AdjustColumnHeight(float previousY)
        {
            float SubtractedDiff = 0;

            if (this.value >= 0)
            {
                if (this.y < ColumnSeries.PlotArea.Y)
                {
                    SubtractedDiff = 0 + ColumnSeries.PlotArea.Y - this.y;
                    this.y += SubtractedDiff;
                    this.height -= SubtractedDiff;
                    if (this.height < 0)
                    {
                        this.height = 0;
                    }
                    if ((int)this.y == (int)previousY)
                        this.height = 0;
                }
            }
            else if (this.value < 0)
            {
                if (this.y > ColumnSeries.PlotArea.Y + ColumnSeries.PlotArea.Height)
                {
                    SubtractedDiff = 0 + this.y - (ColumnSeries.PlotArea.Y + ColumnSeries.PlotArea.Height);
                    this.y -= SubtractedDiff;
                    this.height += SubtractedDiff;
                    if ((int)this.y == (int)previousY)
                        this.height = 0;
                }
            }
        }

        /// <summary>
        /// A value below Maximum has its negative height shortened by Maximum in drawing units, and
        /// a value at or above Maximum gets zero. Example: Maximum −10, value −30, Partition 40,
        /// BaseInterval 10 gives −120 − (−40) = −80.
        /// </summary>
        private void AdjustColumnForYAxisZoomingInResignedRange()
        {
            if (this.value < ColumnSeries.base_GetYAxis.Maximum)
                this.height -= ColumnSeries.base_GetYAxis.Maximum * ColumnSeries.base_GetYAxis.Partition / ColumnSeries.base_GetYAxis.BaseInterval;
            else
            {
                this.height = 0;
            }
        }
    }
}
