/*
 * Computes and draws one segment of a horizontal stacked bar whose width is its value's share of a
 * total. Prepare must run first: GetX sets the width and percentage, GetXStart sets the bar
 * thickness and calls SetX to place the origin, and SetStackedYValues shifts the segment past
 * earlier segments, clips it and fills it. Each call receives the previous segment of the same
 * stack and reads its PreviousValue and SeriesBarsWidth, so segments must be prepared in stack
 * order. DrawBar and WriteDataLabel reuse the stored geometry afterwards.
 */
using Graphics.BelleTor;
using System;
using System.Text;
using Core.BelleTor.IO;

using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Represents a single stacked bar
	/// </summary>
    internal class IndexedStackedBarValueBase
    {
		private float _value1;
		private Color2 _color;
		private BelleTor.PageElements.Charting.Series.StackedBarSeriesBase _stackedBarSeriesElement;
        private ColumnDataLabel _dataLabel;
		/// <summary>
		/// Backing value for Indexed; the date/time subclass overrides Indexed and does not use
		/// this field.
		/// </summary>
		private int _indexed;
        private float _x;
		private float _y;
		private float _width;
		private float _height;
        /// <summary>
        /// Running sum of unclipped widths up to and including this segment, exposed as
        /// PreviousValue so the next segment can tell how much of the stack lies below the clipped
        /// axis minimum.
        /// </summary>
        private float _xstart;
        /// <summary>
        /// Running sum of drawn widths up to and including this segment, used by the next segment
        /// as its x offset.
        /// </summary>
        private float _seriesBarsWidth;
        /// <summary>
        /// Absolute value divided by the total, kept as a fraction (0.25 for 25 percent).
        /// </summary>
        private float _percentage;

		#region constructors

		/// <summary>
		/// Construct a new stacked bar
		/// </summary>
		/// <param name="value1">Value of the bar</param>
		internal IndexedStackedBarValueBase(float value1)
		{
			this._value1 = value1;
		}

		#endregion constructors

		#region public properties

		/// <summary>
		/// Returns value of the bar
		/// </summary>
		public float Value
		{
			get
			{
				return this._value1;
			}
		}

		/// <summary>
		/// Gets or sets the Color of this Bar
		/// </summary>
		public Color2 Color
		{
			get
			{
				return this._color;
			}
			set
			{
				this._color = value;
			}
		}
        
		/// <summary>
		/// Gets or sets the DataLabel of this Bar
		/// </summary>
		public ColumnDataLabel DataLabel
		{
			get
			{
				return this._dataLabel;
			}
			set
			{
                this._dataLabel = value;
			}
		}
        #endregion public properties

        #region internal properties
        internal BelleTor.PageElements.Charting.Series.StackedBarSeriesBase StackedBarSeriesElement
        {
            get { return this._stackedBarSeriesElement; }
            set { this._stackedBarSeriesElement = value; }
        }
        internal float BarWidth
        {
            get { return this._width; }
        }

        /// <summary>
        /// Virtual so subclasses can derive the index, for example the date/time value asks its
        /// series for the position's index.
        /// </summary>
        internal virtual int Indexed
        {
            get {return this._indexed;}
            set {this._indexed = value;}
        }

        internal float PreviousValue
        {
            get {return this._xstart;}
        }

        internal float SeriesBarsWidth
        {
            get { return this._seriesBarsWidth; }
        }

		#endregion internal properties

		/// <summary>
		/// heightfactor is passed to GetXStart as its divisor and countervalues to GetX as the
		/// segment's place in the stack. SetStackedYValues needs the width from GetX and the x, y
		/// and height from GetXStart, so the order cannot change.
		/// </summary>
		internal void Prepare (ContentWriter gs, IndexedStackedBarValueBase prevs, int counter, int seriesCount, int heightfactor, int countervalues, float totalvalue)           
		{
			this.GetX(prevs,countervalues, totalvalue);
			this.GetXStart(counter,heightfactor);
			this.SetStackedYValues(gs, prevs, seriesCount, heightfactor, countervalues);
        }

		internal void WriteDataLabel(ContentWriter gs,int datapoint)
		{
            // A value without its own label adopts the series label and keeps it for later calls.
            if (this._dataLabel == null && this._stackedBarSeriesElement.DataLabel != null)
            {
                this._dataLabel = this._stackedBarSeriesElement.DataLabel;
            }
			if(this._dataLabel!=null)
			{
				StringBuilder sb = new StringBuilder();
                sb.Append(this._dataLabel.Prefix);
				if(this._dataLabel.ShowValue)
				{
					sb.Append(this._value1.ToString(this._stackedBarSeriesElement.ValueFormat));
				}
				if(this._dataLabel.ShowPercentage)
				{
					if(this._dataLabel.ShowValue)
					{
						sb.Append(this._dataLabel.Separator);
					}
					// A .NET format containing '%' multiplies by 100 itself, so 0.25 with "0%"
					// gives "25%"; any other format gets the value scaled by hand, so "0.0" gives
					// "25.0".
					if(this._stackedBarSeriesElement.PercentageFormat.IndexOf('%') != -1)
					{
						sb.Append(this._percentage.ToString(this._stackedBarSeriesElement.PercentageFormat));
					}
					else
					{
						sb.Append((this._percentage*100).ToString(this._stackedBarSeriesElement.PercentageFormat));
					}
				}
				if(this._dataLabel.ShowPosition)
				{
					if(this._dataLabel.ShowValue || this._dataLabel.ShowPercentage)
					{
						sb.Append(this._dataLabel.Separator);
					}
					// Bars are horizontal, so the category text comes from the Y axis labels at
					// this data point.
					sb.Append(" " + this.StackedBarSeriesElement.YAxis.AxisLabels.GetText(datapoint));
				}
				if(this._dataLabel.ShowSeries)
				{
					if(this._dataLabel.ShowPosition || this._dataLabel.ShowValue || this._dataLabel.ShowPercentage)
					{
						sb.Append(this._dataLabel.Separator);
					}
					sb.Append(" " + this._stackedBarSeriesElement.Name);
				}
				sb.Append(this._dataLabel.Suffix);
				this._dataLabel.ApplyDefaults(this._stackedBarSeriesElement.PlotArea.Chart);
                ChartTextBaseline location = this._dataLabel.Location;
                // Default is drawn the same way as Middle.
                if (location == ChartTextBaseline.Default)
                {
                    location = ChartTextBaseline.Middle;
                }
                // The anchor starts at the bar's far end, moves back half the width for Middle and
                // the full width for Base. With x 100 and width 60 that gives 160, 130 or 100.
                float buffer = this._x + this._width;
                float height = (float)this._y + this._height / 2;
                if (location == ChartTextBaseline.Middle)
                {
                    buffer -= this._width / 2;
                }
                else if (location == ChartTextBaseline.Base)
                {
                    buffer -= this._width;
                }
                bool isNegative = false;
                if (this._height < 0)
                {
                    isNegative = true;
                }
                this._dataLabel.DrawLabel(gs, buffer, height, sb.ToString(), true, true, isNegative, location);
			}
		}

        /// <summary>
        /// The outline is inset by half the border width so the stroke stays on the fill. With
        /// border 2, x 100 and width 50 the rectangle is 101 wide 48; a negative value has a
        /// negative width, so the x and width adjustments flip sign to inset from the other side.
        /// </summary>
        internal void DrawBar(ContentWriter gs)
        {
            if (this._value1 >= 0)
            {
                gs.Write_re(this._x + this._stackedBarSeriesElement.BorderWidth / 2, this._y + this._stackedBarSeriesElement.BorderWidth / 2, this._width - this._stackedBarSeriesElement.BorderWidth, this._height - this._stackedBarSeriesElement.BorderWidth);
            }
            else
            {
                gs.Write_re(this._x - this._stackedBarSeriesElement.BorderWidth / 2, this._y + this._stackedBarSeriesElement.BorderWidth / 2, this._width + this._stackedBarSeriesElement.BorderWidth, this._height - this._stackedBarSeriesElement.BorderWidth);
            }
			gs.Write_S();
        }

        private void SetStackedYValues(ContentWriter gs, IndexedStackedBarValueBase prev, int seriesCount, int heightfactor, int countervalues)
        {
            // GetXStart sized the height for heightfactor bars, so dividing leaves the thickness
            // of one bar.
            this._height = this._height / heightfactor;
            if (prev != null)
            {
				// Only when both axis bounds are negative and clipping is on is the hidden part
				// near zero trimmed.
				if(this._stackedBarSeriesElement.XAxis.Minimum < 0 && this._stackedBarSeriesElement.XAxis.Maximum < 0) // for Negative charts
				{
					if(this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
					{
						SetNegativeXValues(prev,countervalues);
					}
				}
				// The segment starts where all earlier drawn segments of the stack end.
				this._x += prev.SeriesBarsWidth;
                if (this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true) //Adjust the width of the bar.
                {
                    this.NormalizeXWidth(prev.SeriesBarsWidth);
                }
            }
			else
			{
				if(this._stackedBarSeriesElement.XAxis.Minimum < 0 && this._stackedBarSeriesElement.XAxis.Maximum < 0) // for Negative charts
				{
					if(this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
					{
						SetNegativeXValues(prev,countervalues);
					}
				}
				if(this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)//Adjust the width of the bar.
				{
					this.NormalizeXWidth(0);
				}
			}
			this._seriesBarsWidth = this._width;
            // Moves y down by the bar thickness times seriesCount plus one; thickness 10 and
            // seriesCount 2 move it 30.
            this._y -= this._height + seriesCount * this._height;
            // A zero width means a zero value, a zero total or a segment clipped away, so nothing
            // is filled. A missing colour is taken from the series and stored.
            if (this._width != 0)
			{
				if(this._color==null)
				{
					this._color = this.StackedBarSeriesElement.Color;
				}
                gs.SetFillColor(this._color);
                gs.Write_re(this._x, this._y, this._width, this._height);
                gs.Write_f();
            }
            // Added after the fill so the width used above is this segment's alone.
            if (prev != null)
            {
                this._seriesBarsWidth += prev.SeriesBarsWidth;
            }
        }

        private void GetX(IndexedStackedBarValueBase prev, int countervalues, float totalvalue)
        {
            // Pixel length from zero to a positive axis minimum, the part of the stack hidden when
            // clipping.
            float xstart = 0.0f;
            if (this._stackedBarSeriesElement.XAxis.Minimum > 0 && this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                xstart = this._stackedBarSeriesElement.XAxis.Partition * (this._stackedBarSeriesElement.XAxis.Minimum / this._stackedBarSeriesElement.XAxis.BaseInterval);
            }
            // Width is value/totalvalue of a scale where one Partition spans BaseInterval percent.
            // With Partition 50, BaseInterval 10 and value 20 of total 100, width = 500 * 0.2 =
            // 100. A totalvalue of zero gives a zero width and percentage.
            this._width = totalvalue == 0 ? 0 : (((this._stackedBarSeriesElement.XAxis.Partition * 100f) / this._stackedBarSeriesElement.XAxis.BaseInterval) * (this._value1 / totalvalue));
            this._percentage = totalvalue == 0 ? 0 : Math.Abs(this._value1) / totalvalue;
            // First segment with a positive minimum: _xstart keeps the unclipped width and the
            // hidden length is cut off. With Partition 50, BaseInterval 10 and Minimum 20 the cut
            // is 100, so width 150 becomes 50; widths under 0.1 become 0.
            if (this._stackedBarSeriesElement.XAxis.Minimum > 0 && countervalues == 0 && this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                this._xstart = this._width;
                if (xstart > this._width)
                {
                    this._width = 0;
                    return;
                }
                else
                {
                    this._width = this._width - xstart;
                    if (this._width < 0.1)
                    {
                        this._width = 0;
                        return;
                    }
                }
            }
            else if (this._stackedBarSeriesElement.XAxis.Minimum > 0 && countervalues > 0 && this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == true)
            {
                // Later segments compare the cut with where the previous segments ended unclipped;
                // with no previous segment that end is 0.
                float val = 0.0f;
                if (prev != null)
                {
                    val = prev.PreviousValue;
                }
                // The cut reaches into or past this segment. With end 80, width 50 and cut 100, 20
                // is removed leaving 30, and _xstart becomes 130. A cut below the end leaves the
                // width whole.
                if (xstart >= val)
                {
                    this._xstart = val + this._width;
                    if (xstart - val > this._width)
                    {
                        this._width = 0;
                        return;
                    }
                    this._width = this._width - (xstart - val);
                    if (this._width < 0.1)
                    {
                        this._width = 0;
                        return;
                    }
                }
                else
                {
                    this._xstart = val + this._width;
                }
            }
        }

        private void GetXStart(int counter, int counterValues)
        {
            float xBar = 0.0f;
            float barSpace = 0.0f;
            this._height = this._stackedBarSeriesElement.YAxis.Partition;
            // Splits one category slot into heightfactor bars plus 1.5 bars of spacing. With
            // Partition 30 and one bar, xBar is 12, the height becomes 30 minus 18 = 12 and the
            // first bar's offset is 9; after the later division each bar is always xBar thick.
            xBar = this._height / (counterValues + 1.5f);
            if (counter == 0)
            {
                // The counter 0 case gives the same value as the general formula with counter 0.
                barSpace = (xBar * 1.5f) / 2;
            }
            else
            {
                barSpace = ((xBar * 1.5f) * counter) + (xBar * 1.5f) / 2;
            }

            this._height = this._height - xBar * 1.5f; //Space between each bar
            this.SetX(counter, barSpace);
        }
        /*
         * adjust the parameter x as per zero position of XAxis,padding interval and space
	    */
        private void SetX(int counter, float barSpace)
        {
            this._x = this._stackedBarSeriesElement.PlotArea.X;
            // Unclipped positive charts shift the origin left by the minimum's pixel length;
            // otherwise the origin sits at the axis zero position.
            if (this._stackedBarSeriesElement.XAxis.Minimum > 0 && this._stackedBarSeriesElement.PlotArea.ClipToPlotArea == false) // for Positive charts
            {
                this._x -= (this._stackedBarSeriesElement.XAxis.Partition * this._stackedBarSeriesElement.XAxis.Minimum / this._stackedBarSeriesElement.XAxis.BaseInterval);
            }
            else
            {
                this._x += (this._stackedBarSeriesElement.XAxis.Partition * this._stackedBarSeriesElement.XAxis.ZeroPosition);
            }
            // Measured up from the plot's bottom edge by the slots below, the spacing and the
            // padding offset, using the height before the per-bar division.
            this._y = this._stackedBarSeriesElement.PlotArea.Y + this._stackedBarSeriesElement.PlotArea.Height - ((this._height * counter) + barSpace + SeriesPosition);
        }
		/*
		* Returns the intial position
		* */
		private float SeriesPosition
		{
			get
			{
				// Padding intervals in pixels less half a slot; padding 1 with Partition 30 gives
				// 15, centring the first category.
				return (this._stackedBarSeriesElement.YAxis.BaseAxisPaddingInterval * this._stackedBarSeriesElement.YAxis.Partition) - this._stackedBarSeriesElement.YAxis.Partition / 2;
			}
		}

        /// <summary>
        /// value is the drawn width of earlier segments, used to drop leftovers under one pixel.
        /// </summary>
        private void NormalizeXWidth(float value)
        {
            float plottedWidth = 0;
            if (this._value1 >= 0)
            {
                // A positive bar running past the right edge is trimmed to it.
                if ((this._x + this._width) > (this._stackedBarSeriesElement.PlotArea.X + this._stackedBarSeriesElement.PlotArea.Width))
                {
                    plottedWidth = (this._x + this._width) - (this._stackedBarSeriesElement.PlotArea.X + this._stackedBarSeriesElement.PlotArea.Width);
                    this._width = this._width - plottedWidth;
                    // If the trimmed width does not move the truncated running total, for example
                    // 200.4 plus 0.3, the segment is dropped.
                    if ((int)(value + this._width) == ((int)(value)))
                    {
                        this._width = 0;
                    }
                }
            }
            else if (this._value1 < 0)
            {
                // A negative bar ending left of the plot start has its negative width shortened by
                // the overflow.
                if ((this._x + this._width) < this._stackedBarSeriesElement.PlotArea.X)
                {
                    plottedWidth = this._stackedBarSeriesElement.PlotArea.X - (this._x + this._width);
                    this._width = this._width + plottedWidth;
                    if ((int)(value + this._width) == ((int)(value)))
                    {
                        this._width = 0;
                    }
                }
            }
        }

        private void SetNegativeXValues(IndexedStackedBarValueBase prev, int countervalues)
        {
			// Shifts the origin by the pixel length of the negative maximum, the same amount as
			// xMax.
			this._x += this._stackedBarSeriesElement.XAxis.Maximum * this._stackedBarSeriesElement.XAxis.Partition / this._stackedBarSeriesElement.XAxis.BaseInterval;
			float xMax = this._stackedBarSeriesElement.XAxis.Maximum * this._stackedBarSeriesElement.XAxis.Partition / this._stackedBarSeriesElement.XAxis.BaseInterval;
			// First segment: a width past xMax keeps only the part beyond it; with xMax -50, width
			// -80 becomes -30. Otherwise the segment is hidden.
			if(countervalues == 0)
			{
				this._xstart = this._width;
				if(this._width < xMax)
				{
					this._width=this._width - xMax;
				}
				else
				{
					this._width = 0;
				}
			}
			else if(countervalues > 0)
			{ 
				if(prev != null)
				{
					float val = 0;
					val = prev.PreviousValue;
					this._xstart = prev.PreviousValue + this._width;
					// A later segment is trimmed only when the previous one was fully hidden; if
					// that one was drawn, the width is kept.
					if(prev.BarWidth == 0 && val+this._width < xMax)
					{
						this._width = val+this._width-xMax;
					}
					else if(prev.BarWidth == 0 && val + this._width > xMax)
					{
						this._width = 0;
					}
				}
				else
				{
					this._xstart = this._width;
					if(this._width < xMax)
					{
						this._width=this._width - xMax;
					}
					else
					{
						this._width = 0;
					}
				}
			}
			// Widths above -0.1, positive ones included, are treated as nothing to draw.
			if(this._width > -0.1)
			{
				this._width = 0;
			}
        }
	}
}
