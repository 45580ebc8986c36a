/*
 * Holds the slices of one pie series in insertion order and does the slice-level work for it. It
 * adds slices with default names, keeps a total of absolute values, passes the series' legend and
 * plot area down, and assigns default colors and borders. It also shrinks the radius for exploded
 * slices and labels, and moves labels so they neither collide nor leave the plot area. Every
 * angle-based pass starts at 270 plus StartAngle and hands the angle each slice returns to the
 * next slice, so slice order decides where each slice sits.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using System;
using System.Collections;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// <para>Represents the <see cref="PieSlice"/> element collection of a <see cref="PieChartSeries"/> object.</para>
	/// </summary>
	internal class PieSeriesElementCollection
	{
		ArrayList list;
		PieChartSeries pieSeries;
        /// <summary>
        /// Sum of absolute slice values; a slice of -5 adds 5.
        /// </summary>
        float total;
        /// <summary>
        /// Next number for default names such as "Element 3"; it advances only when such a name is
        /// produced.
        /// </summary>
        int elementCounter = 1;
        /// <summary>
        /// Top overhang found by the last ResolveLabelOverlaps pass, returned by GetOverlapTop.
        /// </summary>
        float labelXOffsetCorrection;
        /// <summary>
        /// Bottom overhang found by the last ResolveLabelOverlaps pass, returned by
        /// GetOverlapBottom.
        /// </summary>
        float labelYOffsetCorrection;

		internal PieSeriesElementCollection( PieChartSeries pieSeries)
		{	
			this.pieSeries = pieSeries;
			list = new ArrayList();
		}

		/// <summary>
		/// <para>Adds the specified <see cref="PieSlice"/> object to the end of the <see cref="PieSlice"/> element collection.</para>
		/// </summary>
		/// <param name="pieSeriesElement">The <see cref="PieSlice"/> to be added to the end of the <see cref="PieSlice"/> element collection.</param>
		public void Add(PieSlice pieSeriesElement)
		{	
			// A new slice is linked to this series and legend and plot area are shared again, so a
			// slice added to an already placed pie gets its legend label at once.
			if(!list.Contains(pieSeriesElement))
			{
				list.Add(pieSeriesElement);
				this.total += Math.Abs(pieSeriesElement.Value);
				pieSeriesElement.PieSeries = pieSeries; 
                // Only unnamed slices use up a counter number.
                if (pieSeriesElement.Name == null)
                    pieSeriesElement.SetName("Element " + elementCounter++);
				ShareLegendAndPlotArea();
			}
			else
			{
				throw new ColorException("Same PieSeriesElement object can't be added more than once.");
			}
		}
		/// <summary>
		/// <para>Adds the specified value(s) to the elements collection.</para>
		/// </summary>
		/// <param name="value1">A <see cref="float" /> value.</param>
		/// <returns>A <see cref="PieSlice"/> object.</returns>
		public PieSlice Add(float value1)
		{
            // The counter is advanced here and the slice already has a name, so the inner Add does
            // not advance it again.
            PieSlice series = new PieSlice(value1, "Element " + elementCounter++);
			Add(series);
			return series;
		}
		/// <summary>
		/// <para>Adds the specified value(s) to the elements collection.</para>
		/// </summary>
		/// <param name="value1">A <see cref="float" /> value.</param>
        /// <param name="name">A <see cref="string" /> value.</param>
		/// <returns>A <see cref="PieSlice"/> object.</returns>
        public PieSlice Add(float value1, string name)
		{
            // A zero value adds nothing and returns null, unlike Add(float), which adds
            // zero-valued slices.
            if (value1 != 0)
            {
                PieSlice series = new PieSlice(value1, name);
                Add(series);
                return series;
            }
            return null;
		}
		
		/// <summary>
		/// <para>Adds the specified values to the series. </para>
		/// </summary>
		/// <param name="value1">A <see cref="float" /> value.</param>
		/// <returns>An <see cref="Array"/> of <see cref="PieSlice"/> objects.</returns>
		public PieSlice[] Add(float[] value1)
		{
			PieSlice[] series = new PieSlice[value1.Length];
			for(int i = 0; i < value1.Length; i++)
			{
				series[i] = new PieSlice(value1[i], "Element " + elementCounter++);
				Add(series[i]);
			}
			return series;
		}
		/// <summary>
		/// <para>Gets the number of elements in the series.</para>
		/// </summary>
		public int Count
		{
			get
			{
				return list.Count;
			}
		}
		/// <summary>
		/// <para>Gets the <see cref="PieSlice"/> with the specified index.</para>
		/// </summary>
		/// <value>The index of the element to be accessed.</value>
		public PieSlice this[int index]
		{
			get
			{
				return (PieSlice)list[index];
			}

		}
		internal float Total
		{
			get{return this.total;}
		}
		#region internal methods
		internal void ShareLegendAndPlotArea()
		{
			PieSlice elem = null; 
			// A series without a legend adopts the first legend found on its slices.
			if(pieSeries.Legend == null)
			{
				for(int i = 0; i < list.Count; i++)
				{
					elem = (PieSlice)list[i];
					if(elem.Legend != null) 
					{
						pieSeries.Legend = elem.Legend;
						break;
					}
				}
			}
			
			for(int i = 0; i < list.Count; i++)
			{
				elem = (PieSlice)list[i];
				if(elem.Legend == null)
				{
					if(pieSeries.Legend != null)
						elem.Legend = pieSeries.Legend;
				}
				// A slice gets the plot area and its legend label only once; after that its
				// PlotArea is set and it is skipped, so repeated calls on each Add do not add
				// labels twice.
				if(elem.PlotArea == null)
				{	
					if(pieSeries.PlotArea != null)
					{
						elem.AssignPlotArea(pieSeries.PlotArea);
						pieSeries.PlotArea.Series.AddLegendLabel(elem);
					}
				}
			}
		}
        /// <summary>
        /// Uses the plot area's shared color counter. It is reset to 0 so unset slice colors start
        /// from the palette's first entry in slice order, then set to 10. Colors drawn after that,
        /// including border colors in the second loop, start from row 2 of the 0.4 band rather than
        /// repeating the slice colors.
        /// </summary>
        internal void ApplyColorsAndBorders()
        {
            //Temporarily Resetting Color Increment to 0
			pieSeries.PlotArea.Series.ColorIncrement = 0;
            PieSlice element = null;
            for (int i = 0; i < list.Count; i++)
            {
                element = (PieSlice)list[i];
                if (element.Color == null)
                    element.Color = pieSeries.PlotArea.Series.NextColor;
            }
            //Resetting Color Increment to 10 so that we get a new set of Colors
            pieSeries.PlotArea.Series.ColorIncrement = 10;

            for (int i = 0; i < list.Count; i++)
            {
                element = (PieSlice)list[i];
                // When the series has both a border width and a border color, slices inherit
                // whichever of the two they lack. Otherwise only a slice with its own width but no
                // color gets one, from the series or else the next palette color.
                if (pieSeries.BorderWidth > 0 && pieSeries.BorderColor != null)
                {
                    if (element.BorderWidth <= 0)
                        element.BorderWidth = pieSeries.BorderWidth; 
                    if (element.BorderColor == null)
                        element.BorderColor = pieSeries.BorderColor;
                }
                else if (element.BorderWidth > 0 && element.BorderColor == null)
                {
                    if (pieSeries.BorderColor != null)
                        element.BorderColor = pieSeries.BorderColor;
                    else
                        element.BorderColor = pieSeries.PlotArea.Series.NextColor;
                }
            }
        }
        internal void AdjustRadiusForLabels()
        {
            // Explode adjustment runs first and may already shrink the radius that the label
            // adjustment then reduces further.
            AdjustRadiusForExplode();
            float maxLabelAdjust = 0;
            PieSlice element = null; 
			float curAngle = 270 + pieSeries.StartAngle;
			
			for(int i = 0; i < list.Count; i++)
			{
				element = (PieSlice)list[i];
				curAngle = element.CalculateLabelAdjust(curAngle);
				if(element.LabelAdjust > maxLabelAdjust)
					maxLabelAdjust = element.LabelAdjust;

			}
			// A fixed radius is left alone; otherwise it shrinks by the largest single label
			// adjustment with a floor of 10. Radius 80 with a largest adjustment of 75 gives 5,
			// which is raised to 10.
			if(maxLabelAdjust > 0 && !pieSeries.IsRadiusFixed())
			{
				float newRadius = pieSeries.Radius - maxLabelAdjust;
				if(newRadius > 10)
				{
					pieSeries.SetRadius(newRadius);
				}
				else
				{
					pieSeries.SetRadius(10);
				}
			}

        }
        /// <summary>
        /// Sorts slices into four quadrants, stacks labels within each quadrant so none overlaps
        /// its neighbour, and measures how far the outermost labels cross the plot area's top and
        /// bottom. If they do, the loop runs once more. It moves the pie center or shrinks the
        /// radius, recomputes label positions through AssignStartAngles, and stacks again. Done is
        /// set on that pass, so there are at most two passes.
        /// </summary>
        internal void ResolveLabelOverlaps()
        {
			PieSlice element = null;
			// Y grows downward here: minTop is the plot area's top edge, maxBottom its bottom
			// edge, and a label's bottom is LabelY + LabelHeight.
			float minTop = this.pieSeries.PlotArea.Y;
			float maxBottom = minTop + this.pieSeries.PlotArea.Height;

			int indexTopRight = 0;
			int indexTopLeft = 0;
			int indexBottomRight = 0;
			int indexBottomLeft = 0;

            int firstIndexTopRight = -1;
            int firstIndexTopLeft = -1;
            int firstIndexBottomRight = -1;
            int firstIndexBottomLeft = -1;

			// adjustY1 and adjustY2 carry, from the previous pass, the highest label top and the
			// lowest label bottom, which limit how far the pie may move.
			float adjustY1 = 0;
			float adjustY2 = 0;

			bool done = false;

			do 
			{
				// Runs only on the second pass, after the first pass found an overhang.
				if(this.labelXOffsetCorrection != 0 || this.labelYOffsetCorrection!= 0)
				{
					float maxBottomRestrict = minTop + this.pieSeries.PlotArea.Height - 10;
					float offsetAdjust = this.GetOverlapTop();
					float radiusAdjust = this.GetOverlapBottom();
					float maxRadiusAdjust = Math.Max(radiusAdjust, offsetAdjust);
					// Only a top overhang: the pie moves down by it if there is that much room
					// between the lowest label and 10 units above the plot bottom; otherwise it
					// moves by the room and the rest shrinks the radius. With the plot at Y 100,
					// height 300, the limit is 390, and a lowest label bottom of 350 leaves 40. An
					// overhang of 20 moves YOffset 20; one of 60 moves it 40 and shrinks the
					// radius by 20.
					if(offsetAdjust != 0 && radiusAdjust == 0)
					{
						if(maxBottomRestrict > adjustY2)
						{
							float bottomOverhang = maxBottomRestrict - adjustY2;
							if(offsetAdjust < bottomOverhang)
							{
								this.pieSeries.YOffset += offsetAdjust;
							}
							else
							{
								this.pieSeries.YOffset += bottomOverhang;
								maxRadiusAdjust -= bottomOverhang;
                                if (maxRadiusAdjust > 0 && !this.pieSeries.IsRadiusFixed())
                                {
                                    float newRadius = this.pieSeries.Radius - maxRadiusAdjust;
                                    if (newRadius > 10)
                                    {
                                        this.pieSeries.SetRadius(newRadius);
                                    }
                                    else
                                    {
                                        this.pieSeries.SetRadius(10);
                                    }
                                }

							}
						}
					}
					else if(radiusAdjust != 0 && offsetAdjust == 0) 
					{

						// Only a bottom overhang: the mirror case, moving the pie up by at most
						// the room between the plot top and the highest label, with no 10-unit
						// margin.
						if(minTop < adjustY1)
						{
							float topOverhang = adjustY1 - minTop;
							if(radiusAdjust < topOverhang)
							{
								this.pieSeries.YOffset -= radiusAdjust;
							}
							else
							{
								this.pieSeries.YOffset -= topOverhang;
								maxRadiusAdjust -= topOverhang;
                                if (maxRadiusAdjust > 0 && !this.pieSeries.IsRadiusFixed())
                                {
                                    float newRadius = this.pieSeries.Radius - maxRadiusAdjust;
                                    if (newRadius > 10)
                                    {
                                        this.pieSeries.SetRadius(newRadius);
                                    }
                                    else
                                    {
                                        this.pieSeries.SetRadius(10);
                                    }
                                }
							}
						}

					
					}
                    else if (maxRadiusAdjust > 0 && !this.pieSeries.IsRadiusFixed())
                    {
                        // Both overhangs: the pie stays in place and the radius shrinks by the
                        // larger one, again with a floor of 10.
                        float newRadius = this.pieSeries.Radius - maxRadiusAdjust;
                        if (newRadius > 10)
                        {
                            this.pieSeries.SetRadius(newRadius);
                        }
                        else
                        {
                            this.pieSeries.SetRadius(10);
                        }
                    }
                    // Setting done here limits the loop to this one corrective pass; label
                    // positions are recomputed for the new center and radius before the quadrant
                    // counts are rebuilt from zero.
                    done = true;
                    this.AssignStartAngles();

					indexTopRight = 0;
					indexTopLeft = 0;
					indexBottomRight = 0;
					indexBottomLeft = 0;

                    firstIndexTopRight = -1;
                    firstIndexTopLeft = -1;
                    firstIndexBottomRight = -1;
                    firstIndexBottomLeft = -1;

                    this.labelXOffsetCorrection = 0;
                    this.labelYOffsetCorrection = 0;

				}
				// A label right of XOffset is on the right side, and an edge point above YOffset
				// puts the slice in the top half. Later loops treat each quadrant as the
				// contiguous index run from its first index with its count.
				for(int i = 0; i < list.Count; i++)
				{	
					element = (PieSlice)list[i];
					if(element.LabelX > this.pieSeries.XOffset)
					{
						if(element.GetEdgeY() < this.pieSeries.YOffset)
						{
							if(firstIndexTopRight == -1)
								firstIndexTopRight = i;
							indexTopRight++;
						}
						else
						{
							if(firstIndexBottomRight == -1)
								firstIndexBottomRight = i;
							indexBottomRight++;
						}
					}
					else
					{
						if(element.GetEdgeY() < this.pieSeries.YOffset)
						{
							if(firstIndexTopLeft == -1)
								firstIndexTopLeft = i;
							indexTopLeft++;
						}
						else
						{
							if(firstIndexBottomLeft == -1)
								firstIndexBottomLeft = i;
							indexBottomLeft++;
						}

					}
				}

                // offset is the pie's vertical center, the line that divides top labels from
                // bottom labels.
                float offset = this.pieSeries.YOffset;
                PieSlice nextElement = null;
				if(indexTopLeft > 0)
				{
					// Top left, walked forward: each label is pushed up to end where the previous
					// one starts. For the first pair, if the previous label reaches below the
					// center line and into the last bottom-left label, it is lifted to end at the
					// center line.
					for(int i = firstIndexTopLeft + 1; i <= firstIndexTopLeft + indexTopLeft -1; i++)
					{
						element = (PieSlice)list[i];
						nextElement = (PieSlice)list[i-1];
                        if ((i - 1 == firstIndexTopLeft) && (nextElement.LabelY + nextElement.LabelHeight > offset))
                        {
                            if (indexBottomLeft > 0)
                            {
                                PieSlice lastBottomLeftElement = (PieSlice)list[(firstIndexBottomLeft + indexBottomLeft - 1)];
                                if (nextElement.LabelY + nextElement.LabelHeight > lastBottomLeftElement.LabelY)
                                    nextElement.LabelY = offset - nextElement.LabelHeight;
                            }                                                     
                        }
                        if (element.LabelY + element.LabelHeight > nextElement.LabelY)
                            element.LabelY = nextElement.LabelY - element.LabelHeight;
					}
				}
				if(indexBottomLeft > 0)
				{
					// Bottom left, walked backward from the second-to-last: each label is pushed
					// down to start where the next one ends. The last label drops to the center
					// line when it sits above it and overlaps the first top-left label.
					for(int i = (firstIndexBottomLeft + indexBottomLeft - 2); i >= firstIndexBottomLeft; i--)
					{
						element = (PieSlice)list[i];
						nextElement = (PieSlice)list[i + 1];
                        if ((i == firstIndexBottomLeft + indexBottomLeft - 2) && (nextElement.LabelY < offset))
                        {
                            if (firstIndexTopLeft > 0)
                            {
                                PieSlice firstTopLeftElement = (PieSlice)list[firstIndexTopLeft];
                                if (nextElement.LabelY < firstTopLeftElement.LabelY + firstTopLeftElement.LabelHeight)
                                    nextElement.LabelY = offset;                               
                            }
                        }
                        if (element.LabelY < nextElement.LabelY + nextElement.LabelHeight)
                            element.LabelY = nextElement.LabelY + nextElement.LabelHeight ;

					}
				}
                // The last top-left label ends highest and the first bottom-left label lowest;
                // they are compared with the plot's top and bottom, and adjustY1 and adjustY2
                // record their extremes.
                float topLeftOverhang = 0;
                float bottomLeftOverhang = 0;

				PieSlice elementAdjustY1 = null;
                PieSlice elementAdjustY2 = null;

                // Bounds are checked because an empty top-left run gives -1 + 0 - 1 = -2.
                int lastIndexTopLeft = firstIndexTopLeft + indexTopLeft - 1;
                if (lastIndexTopLeft >= 0 && lastIndexTopLeft < this.list.Count)
                    elementAdjustY1 = (PieSlice)list[lastIndexTopLeft];

				if(firstIndexBottomLeft != -1)
					elementAdjustY2 = (PieSlice)list[firstIndexBottomLeft];

				if(elementAdjustY1 != null)
				{
					adjustY1 = elementAdjustY1.LabelY;
					if(elementAdjustY1.LabelY < minTop)
						topLeftOverhang = minTop - elementAdjustY1.LabelY;
				}

				if(elementAdjustY2 != null)
				{
					adjustY2 = elementAdjustY2.LabelY + elementAdjustY2.LabelHeight;
					if(elementAdjustY2.LabelY + elementAdjustY2.LabelHeight > maxBottom)
						bottomLeftOverhang  = elementAdjustY2.LabelY + elementAdjustY2.LabelHeight - maxBottom;
				}
				if(indexTopRight > 0)
				{
					// Top right, walked backward: each label is pushed up above the next one, so
					// the first top-right label ends highest. The last one is lifted to the center
					// line when it overlaps the first bottom-right label.
					for(int i = (firstIndexTopRight + indexTopRight - 2); i >= firstIndexTopRight; i--)
					{
						element = (PieSlice)list[i];
						nextElement = (PieSlice)list[i + 1];
                        if ((i == firstIndexTopRight + indexTopRight - 2) && (nextElement.LabelY + nextElement.LabelHeight > offset))
                        {
                            if (firstIndexBottomRight > 0)
                            {
                                PieSlice firstBottomRightElement = (PieSlice)list[firstIndexBottomRight];
                                if (nextElement.LabelY + nextElement.LabelHeight > firstBottomRightElement.LabelY)
                                    nextElement.LabelY = offset - nextElement.LabelHeight;
                            }          
                        }
                        if (element.LabelY + element.LabelHeight > nextElement.LabelY)
                            element.LabelY = nextElement.LabelY - element.LabelHeight;
					}
				}

				if(indexBottomRight > 0)
				{
					// Bottom right, walked forward: each label is pushed below the previous one,
					// so the last ends lowest. The first drops to the center line if it overlaps
					// the last top-right label.
					for(int i = firstIndexBottomRight + 1; i <= firstIndexBottomRight + indexBottomRight -1; i++)
					{
						element = (PieSlice)list[i];
						nextElement = (PieSlice)list[i -1];
                        if (i == firstIndexBottomRight + 1 && nextElement.LabelY < offset)
                        {
                            if (indexTopRight > 0)
                            {
                                PieSlice lastTopRightElement = (PieSlice)list[firstIndexTopRight + indexTopRight - 1];
                                if (nextElement.LabelY < lastTopRightElement.LabelY + lastTopRightElement.LabelHeight)
                                    nextElement.LabelY = offset;
                            }
                        }
                        if (element.LabelY < nextElement.LabelY + nextElement.LabelHeight)
                            element.LabelY = nextElement.LabelY + nextElement.LabelHeight ;
					}
				}
                float topRightOverhang = 0;
                float bottomRightOverhang = 0;
				elementAdjustY1 = null;
                elementAdjustY2 = null;

				if(firstIndexTopRight != -1)
				{
					elementAdjustY1 = (PieSlice)list[firstIndexTopRight];
					if(elementAdjustY1.LabelY < minTop)
						topRightOverhang = minTop - elementAdjustY1.LabelY;
				}

				int lastIndexBottomRight = firstIndexBottomRight + indexBottomRight - 1;
				if(lastIndexBottomRight >= 0 && lastIndexBottomRight < this.list.Count)
					elementAdjustY2 = (PieSlice)list[lastIndexBottomRight];
				
				if(elementAdjustY2 != null)
				{
					if(elementAdjustY2.LabelY + elementAdjustY2.LabelHeight > maxBottom)
						bottomRightOverhang = elementAdjustY2.LabelY + elementAdjustY2.LabelHeight - maxBottom;	
				}
				// The larger top overhang and the larger bottom overhang of the two sides are kept
				// for the next pass; adjustY1 and adjustY2 then widen to include the right side's
				// extremes.
				this.labelXOffsetCorrection = Math.Max(topLeftOverhang, topRightOverhang);
				this.labelYOffsetCorrection = Math.Max(bottomLeftOverhang, bottomRightOverhang);

				if(elementAdjustY1 != null && adjustY1 != 0)
				{
					if(adjustY1 > elementAdjustY1.LabelY)
						adjustY1 = elementAdjustY1.LabelY;
				}

				if(elementAdjustY2 != null && adjustY2 != 0)
				{
					if(adjustY2 < elementAdjustY2.LabelY + elementAdjustY2.LabelHeight)
						adjustY2 = elementAdjustY2.LabelY + elementAdjustY2.LabelHeight;
				}

				// With no overhang on either side, the loop ends without a corrective pass.
				if(this.labelXOffsetCorrection == 0 && this.labelYOffsetCorrection == 0)
					break;
			}while(!done);
		}

        internal float GetOverlapTop()
		{
			return this.labelXOffsetCorrection;
		}

		internal float GetOverlapBottom()
		{
			return this.labelYOffsetCorrection;
		}
		internal void LayoutLabels(float plotLeft,float plotRight)
		{
			// Each slice places its connector label and returns the angle where the next slice
			// starts.
			float curAngle = 270 + pieSeries.StartAngle;
			for(int i = 0; i < list.Count; i++)
			{
				curAngle = ((PieSlice)list[i]).PositionConnectorLabel(curAngle, plotLeft, plotRight);
			}
		}

        internal void AssignStartAngles()
        {
            // Starts from the same 270 + StartAngle as every other pass and chains the returned
            // angles the same way.
            float curAngle = 270 + pieSeries.StartAngle;
            for (int i = 0; i < list.Count; i++)
            {
                curAngle = ((PieSlice)list[i]).CalculateConnectorLabelPosition(curAngle);
            }
        }

        internal void AssignEndAngles()
		{
			float curAngle = 270 + pieSeries.StartAngle;
			for(int i = 0; i < list.Count; i++)
			{
				curAngle = ((PieSlice)list[i]).CalculateOutsideLabelPosition(curAngle);
			}
		}

        /// <summary>
        /// Compares each slice's label with the next, then the first with the last, since the pie
        /// closes on itself. A single slice is compared with itself, which the strict tests in
        /// CheckBoxForOverlap report as no overlap.
        /// </summary>
        internal bool HasLabelOverlap()
		{
			PieSlice one, two;
			bool revLabAdjust = false;
			for(int i = 0; i <= list.Count-2; i++)
			{
				one = this[i];
				two = this[i+1];
				if(CheckBoxForOverlap(one, two))
				{
					revLabAdjust = true;
					break;
				}
			}
			one = this[0];
			two = this[list.Count-1];
			if(CheckBoxForOverlap(one, two))
			{
				revLabAdjust = true;
			}

			return revLabAdjust;
		}

		/// <summary>
		/// Tests whether a corner of a lies strictly inside b, or an x edge of a lies inside b when
		/// both share one vertical span, or a spans b horizontally while shifted up or down. A at x
		/// 0–50, y 0–10 and b at x 40–90, y 5–15 overlap by the second test. Boxes that only touch
		/// at an edge are not reported.
		/// </summary>
		private bool CheckBoxForOverlap(PieSlice a, PieSlice b)
		{
			float ax1 = a.LabelX;
			float ax2 = a.LabelX+a.LabelWidth;
			float ay1 = a.LabelY;
			float ay2 = a.LabelY+a.LabelHeight;

			float bx1 = b.LabelX;
			float bx2 = b.LabelX+b.LabelWidth;
			float by1 = b.LabelY;
			float by2 = b.LabelY+b.LabelHeight;

			if(ax1 > bx1 && ax1 < bx2 && ay2 > by1 && ay2 < by2)
			{
				return true;
			}
			else if(ax2 > bx1 && ax2 < bx2 && ay2 > by1 && ay2 < by2)
			{
				return true;
			}
			else if(ax2 > bx1 && ax2 < bx2 && ay1 > by1 && ay1 < by2)
			{
				return true;
			}
			else if(ax1 > bx1 && ax1 < bx2 && ay1 > by1 && ay1 < by2)
			{
				return true;
			}	
			else if(ax1 > bx1 && ax1 < bx2 && (ay1.Equals(by1) && ay2.Equals(by2) ))
			{
				return true;
			}
			else if(ax2 > bx1 && ax2 < bx2 && (ay1.Equals(by1) && ay2.Equals(by2) ))
			{
				return true;
			}	
			else if(ax1 < bx1 && ax2 > bx2 && ay1 < by1 && ay2 < by2 )		
			{
				return true;
			}
			else if(ax1 < bx1 && ax2 > bx2 && ay1 > by1 && ay2 > by2 )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shrinks the radius once, by the largest explode adjustment found along the angle chain.
		/// </summary>
		internal void AdjustRadiusForExplode()
		{
			float explodeAdjust = 0;
			PieSlice element = null;
			float curAngle = 270 + pieSeries.StartAngle;
			for(int i = 0; i < list.Count; i++)
			{
				element = (PieSlice)list[i];
				curAngle = element.CalculateExplodeAdjust(curAngle);
				if(element.ExplodeAdjust > explodeAdjust)
					explodeAdjust = element.ExplodeAdjust;
			}

			if(explodeAdjust > 0)
			{
				pieSeries.SetRadius(pieSeries.Radius - explodeAdjust);
			}
		}

		internal void WriteElements(ContentWriter stream)
		{
			float curAngle = 270 + pieSeries.StartAngle;
			// Slices draw themselves in list order, each returning the start angle of the next.
			for(int i = 0; i < list.Count; i++)
			{
				curAngle = ((PieSlice)list[i]).Draw(stream, curAngle);
			}
		}
		internal void WriteDataLabels(ContentWriter stream)
		{
			// Connector labels follow the angle chain and end with a single Write_S call after all
			// slices; other placements draw each label without an angle.
			if(pieSeries.DataLabelPosition == ChartLabelPlacement.OutsideWithConnectors)
			{
				float curAngle = 270 + pieSeries.StartAngle;
				for(int i = 0; i < list.Count; i++)
				{
					curAngle = ((PieSlice)list[i]).DrawConnectorLabel(stream, curAngle);
				}
				stream.Write_S();
			}
            else
            {
                for(int i = 0; i < list.Count; i++)
                {
                    ((PieSlice)list[i]).DrawLabel(stream);
                } 
            }
			
		}

		#endregion
}
}
