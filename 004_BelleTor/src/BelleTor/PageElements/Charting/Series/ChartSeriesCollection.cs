/*
 * Keeps the ordered list of chart elements in one plot area and wires each added element into it.
 * Each element gets the plot area, a legend and legend label, a default color or marker, a
 * position among elements of its kind, and axes that are registered, bound and ranged. Colors and
 * markers come from shared rotating counters, so default colors depend on the order of Add calls
 * and on ApplyPieColors, which resets the color counter. At draw time pies first get a common
 * radius. Then come elements flagged to sit behind the axes, the axes, the remaining elements, and
 * finally a Render pass over every element.
 */
using System;
using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// <para>Represents a collection of the series of a plot area.</para>
	/// </summary>
	internal class ChartSeriesCollection 
	{
		ArrayList list;
        float pieCount;
		PlotArea plotArea;
		/// <summary>
		/// Eight base RGB rows that NextColor blends with white; the row is chosen by the color
		/// counter modulo 8.
		/// </summary>
		byte[,] colors =
		{
			{0,128,128},
			{128,0,128},
			{218,165,32},
			{255,69,0},
			{0,100,0},
			{255,20,147},
			{25,20,245},
			{200,0,0}
		};
		/// <summary>
		/// Shared counter for NextColor; it runs from 0 to 39 and wraps, and the pie slice coloring
		/// also sets it through ColorIncrement.
		/// </summary>
		int colorIncrement = 0;
		/// <summary>
		/// Index 0 to 7 of the next default marker shape; it wraps back to 0 after 7.
		/// </summary>
		int currentMarker = 0;

        /// <summary>
        /// Per-kind counters that hand out Position values in AssignPosition; they are only ever
        /// incremented, so a position is not reused within this collection.
        /// </summary>
        int indexedColumnsCount;
		int dateTimeColumnsCount;
		int indexedBarsCount;
		int dateTimeBarsCount;
		int indexedStackedColumnsCount;
		int dateTimeStackedColumnsCount;
		int indexedStackedBarsCount;
		int dateTimeStackedBarsCount;

        internal ChartSeriesCollection(PlotArea plotArea)
		{	
			this.plotArea = plotArea;
			list = new ArrayList();	
		}

		/// <summary>
		/// <para>Adds the specified <see cref="ChartElement"/> object to the end of the collection.</para>
		/// </summary>
		/// <param name="series">The <see cref="ChartElement"/> to be added to the end of the collection.</param>
		public void Add(ChartElement series)
		{	
			// Adding the same instance a second time throws instead of listing it twice.
			if(!list.Contains(series))
			{
				list.Add(series);
				// The plot area is assigned first because AddLegendLabel reaches the chart's
				// legends through a.PlotArea.
				series.AssignPlotArea(this.plotArea);
				AddLegendLabel(series);
				// Color and marker are only filled in where the element has none, so values set
				// before Add are kept.
				AssignColorAndMarker(series);
				AssignPosition(series);
				if(series is SeriesBase)
					ConfigureAxes((SeriesBase)series);
				// Slices added to the pie before it joined this plot area get the plot area and
				// their legend labels here.
				if(series is PieChartSeries)
				{
					((PieChartSeries)series).Elements.ShareLegendAndPlotArea();
				}
			}
			else
			{
				throw new ColorException("Same Series can't be added more than once.");
			}
		}

		/// <summary>
		/// <para>Adds the specified stacked series to the end of the collection.</para>
		/// </summary>
		/// <param name="stackedSeries">The stacked series to be added to the end of the collection.</param>
		public void Add(global::ChartSeriesCollection stackedSeries)
		{	
			if(!list.Contains(stackedSeries))
			{
				list.Add(stackedSeries);
				stackedSeries.AssignPlotArea(this.plotArea);
				AddLegendLabel(stackedSeries);
				AssignPosition(stackedSeries);
				ConfigureAxes(stackedSeries);
				// Stacked series get no default color, and their values are aggregated only after
				// ConfigureAxes has bound their axes.
				stackedSeries.AggregateValues();
			}
			else
			{
				throw new ColorException("Same StackedSeries can't be added more than once.");
			}
		}
        

		/// <summary>
		/// <para>Gets the <see cref="ChartElement"/> with the specified index.</para>
		/// </summary>
		/// <value>The index of the element to be accessed.</value>
		public ChartElement this[int index]
		{
			get
			{
				return (ChartElement)list[index];
			}
		}

		/// <summary>
		/// <para>Gets the number of elements in the collection.</para>
		/// </summary>
		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		#region internal methods
		internal void AddLegendLabel(ISeries a)
		{
			// An element without a legend reuses the chart's first legend and creates one only
			// when the chart has none.
			if(a is ChartElement && a.Legend == null)
			{
				if( a.PlotArea.Chart.Legends.Count > 0)
				{
					Legend l = a.PlotArea.Chart.Legends[0];
					a.Legend = l;
				}
				else
				{
					a.Legend =  a.PlotArea.Chart.Legends.Add();
				}
			}
			// Stacked collections and pies get no legend label of their own here; pie slices are
			// passed in separately by ShareLegendAndPlotArea.
			if(!(a is global::ChartSeriesCollection) && !(a is PieChartSeries))
			{
				Legend l = a.Legend;
				LegendLabel ll= null;
				if(a is NamedSeries)
				{
					ll = new LegendLabel(((NamedSeries)a).Name,l.Font,l.FontSize,l.TextColor,l.Align);
					((NamedSeries)a).SetLegendLabel(ll);
				}
				else if(a is ChartSeries)
				{
					ll = new LegendLabel(((ChartSeries)a).Name,l.Font,l.FontSize,l.TextColor,l.Align);
					((ChartSeries)a).AssignPlotAreaLegendLabel(ll);
				}
                ll.Series = a;
                l.LegendLabelList.BackAdd(ll);
			}
		}

		/// <summary>
		/// Fills only missing values. Pie slices are skipped because ApplyColorsAndBorders colors
		/// them later, and a pie with a positive border width but no border color gets black.
		/// </summary>
		internal void AssignColorAndMarker(ISeries a)
		{
			if(a is NamedSeries)
			{
				if(((NamedSeries)a).Color == null)
				{
					((NamedSeries)a).Color =  NextColor;
				}
				if(a is XYScatterSeries)
				{
					XYScatterSeries l = (XYScatterSeries)a;
					if(l.Marker == null)
						l.Marker = NextMarker;
				}
			}
			else if (a is ChartSeries && !(a is PieSlice))
			{
				if(((ChartSeries)a).Color == null)
				{
					((ChartSeries)a).Color = NextColor;
				}
			}
			else if (a is PieChartSeries && ((PieChartSeries)a).BorderWidth > 0 && ((PieChartSeries)a).BorderColor == null)
			{
				((PieChartSeries)a).BorderColor = Graphics.BelleTor.RgbColor.Black;
			}
		}
		/// <summary>
		/// Each kind has its own counter, so positions count from 0 per kind: two indexed column
		/// series get 0 and 1, while a date-time column series added between them still gets 0.
		/// Stacked plots and stacked collections of the same orientation and axis type share a
		/// counter. Types are tested in order, the first match wins, and unmatched elements get no
		/// position.
		/// </summary>
		internal void AssignPosition(ChartElement a)
		{
			if(a is IndexedColumnSeriesElement)
			{
				((IndexedColumnSeriesElement)a).Position = this.indexedColumnsCount++;
                return;
			}
			else if(a is ColumnSeries2)
			{
				((ColumnSeries2)a).Position = this.dateTimeColumnsCount++;
                return;
			}
			else if(a is BarSeries3)
			{
				((BarSeries3)a).Position = this.indexedBarsCount++;
                return;
			}
			else if(a is BarSeries2)
			{
				((BarSeries2)a).Position = this.dateTimeBarsCount++;
                return;
			}
			else if(a is IndexedStackedColumnPlot)
			{
				((IndexedStackedColumnPlot)a).Position = this.indexedStackedColumnsCount++;
				return;
			}
			else if(a is DateTimeStackedColumnPlot)
			{
				((DateTimeStackedColumnPlot)a).Position = this.dateTimeStackedColumnsCount++;
				return;
			}
			else if(a is IndexedStackedBarPlot)
			{
				((IndexedStackedBarPlot)a).Position = this.indexedStackedBarsCount++;
				return;
			}
			else if(a is DateTimeStackedBarPlot)
			{
				((DateTimeStackedBarPlot)a).Position = this.dateTimeStackedBarsCount++;
				return;
			}
			else if(a is IndexedStackedColumnSeriesCollection)
			{
				((IndexedStackedColumnSeriesCollection)a).Position = this.indexedStackedColumnsCount++;
				return;
			}
			else if(a is DateTimeStackedColumnLineSeries)
			{
				((DateTimeStackedColumnLineSeries)a).Position = this.dateTimeStackedColumnsCount++;
				return;
			}
			else if(a is IndexedStackedBarSeriesCollection)
			{
				((IndexedStackedBarSeriesCollection)a).Position = this.indexedStackedBarsCount++;
				return;
			}
			else if(a is DateTimeStackedBarLineSeries)
			{
				((DateTimeStackedBarLineSeries)a).Position = this.dateTimeStackedBarsCount++;
				return;
			}
			else if(a is PieChartSeries)
			{
				((PieChartSeries)a).Position = (int)(this.pieCount++);
			}
		}
        /// <summary>
        /// Write-only; lets the pie slice coloring restart or jump the shared color sequence.
        /// </summary>
        internal int ColorIncrement
        {
            set { colorIncrement = value; }
        }
		internal float PieCount
		{
			get{return this.pieCount;}
		}
		internal int IndexedColumnsCount
		{
			get{return this.indexedColumnsCount;}
		}
		internal int DateTimeColumnsCount
		{
			get{return this.dateTimeColumnsCount;}
		}
		internal int IndexedBarsCount
		{
			get{return this.indexedBarsCount;}
		}
		internal int DateTimeBarsCount
		{
			get{return this.dateTimeBarsCount;}
		}
		internal int IndexedStackedColumnsCount
		{
			get{return this.indexedStackedColumnsCount;}
		}
		internal int DateTimeStackedColumnsCount
		{
			get{return this.dateTimeStackedColumnsCount;}
		}
		internal int IndexedStackedBarsCount
		{
			get{return this.indexedStackedBarsCount;}
		}
		internal int DateTimeStackedBarsCount
		{
			get{return this.dateTimeStackedBarsCount;}
		}
		internal void Draw(ContentWriter stream)
		{
            ChartElement a = null;
			// Pie radii are equalized right before drawing so that all pies in the area share one
			// size.
			if(pieCount > 0)
			{
				EqualizePieRadius();
			}
			for(int i = 0; i < list.Count; i++)
			{
				a = (ChartElement)list[i];
                if (a.DrawBehindAxis)
                    a.Draw(stream);
			}
			
			// Axes are drawn between the two passes, so elements flagged DrawBehindAxis are
			// painted under them and the rest over them.
			this.plotArea.YAxes.DrawYAxes(stream);
			this.plotArea.XAxes.DrawXAxes(stream);

			for(int i = 0; i < list.Count; i++)
			{
				a = (ChartElement)list[i];
                if (a.DrawBehindAxis == false)
                    a.Draw(stream);
			}
			// Render runs for every element only after all Draw calls and the axes.
			for(int i = 0; i < list.Count; i++)
			{
				a = (ChartElement)list[i];
				a.Render(stream);
			}

		}
		internal void EqualizePieRadius()
		{
			PieChartSeries p = null;
			// If no pie with ChangeRadius false has a positive radius, float.MaxValue is what the
			// second loop passes to SetRadius.
			float maxRadius = float.MaxValue;
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i] is PieChartSeries)
				{
					p = (PieChartSeries)list[i];
					p.GetAvailableWidth();
					if(p.ChangeRadius == false)
					{
						// Keeps the smallest positive radius: pies with radii 120, 90 and 0 all
						// get 90 in the second loop.
						if(p.Radius > 0 && maxRadius > p.Radius)
							maxRadius = p.Radius;
					}
				}
			}
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i] is PieChartSeries)
				{
					p = (PieChartSeries)list[i];
					if(p.ChangeRadius == false)
					{
						p.SetRadius(maxRadius);
					}
				}
			}
		}
		/// <summary>
		/// Unbinds each axis-based series from both its X and its Y axis.
		/// </summary>
		internal void DetachAxes()
		{
			for(int i = 0; i < list.Count; i++)
			{
				ChartElement a = (ChartElement)list[i];
				if(a is SeriesBase)
				{
					SeriesBase b= (SeriesBase)a;
					CategoryAxis x = b.XAxis;
					ValueAxis y = b.YAxis;
					x.DetachSeries(b);
					y.DetachSeries(b);
				}
			}
		}

		internal void ConfigureAxes(SeriesBase a)
		{
			// An axis already set on the series is added to the plot area's collection; otherwise
			// a shared default from that collection is chosen by series type.
			if (a.XAxis != null)
			{
				plotArea.XAxes.Add(a.XAxis);
			}
			else
			{
				// Bar and scatter series take the numeric X axis; bars get their category axis on
				// Y further below.
				if (a is BarSeries || a is XYScatterSeries) 
				{
					a.XAxis = plotArea.XAxes.NumericXAxis;    
				}
				else if(a is global::ChartSeriesCollection)
				{
					((global::ChartSeriesCollection)a).CreateIndexedXAxis();

				}
				else if(UsesDateTimeAxis(a))
				{
					a.XAxis = plotArea.XAxes.DateTimeXAxis;    
				}
				else
				{
					a.XAxis = plotArea.XAxes.IndexedXAxis;    
				}
			}


			if (a.YAxis != null)
			{
				plotArea.YAxes.Add(a.YAxis);
			}
			else
			{
				if (a is BarSeries) 
				{
					if(UsesDateTimeAxis(a))
					{	
						a.YAxis = plotArea.YAxes.DateTimeYAxis;    
					}
					else
					{	
						a.YAxis = plotArea.YAxes.IndexedYAxis;    
					}
				}
				else if(a is global::ChartSeriesCollection)
				{
					((global::ChartSeriesCollection)a).CreateIndexedYAxis();

				}
				else
				{
					a.YAxis = plotArea.YAxes.NumericYAxis;    
				}
			}
			if(a is global::ChartSeriesCollection)
			{
				((global::ChartSeriesCollection)a).SetAxis();
			}
			// Binding comes before range and tick preparation, so both run after this series is
			// bound. Ticks are prepared only for numeric or indexed X axes and numeric or category
			// Y axes. Column-like series then adjust the X range, and bar-like series the Y range.
			a.XAxis.BindSeries(a);
			a.YAxis.BindSeries(a);
			a.XAxis.PrepareRange(); 
			if (a.XAxis is NumericXAxis || a.XAxis is IndexedXAxis)
				a.XAxis.PrepareTicks();
			a.YAxis.PrepareYRange(); 
			if(a.YAxis is NumericYAxis || a.YAxis is CategoryYAxis)
				a.YAxis.PrepareTicks();
			if(a is ColumnSeries || a is StackedColumnPlotBase || a is StackedColumnContainer)
				a.XAxis.AdjustRange();
			if(a is BarSeries || a is StackedBarPlotBase || a is IndexedBarSeriesCollectionBase)
				a.YAxis.AdjustRange();
		}

        /// <summary>
        /// True for a fixed list of types; it is consulted only when the series brings no axis of
        /// its own.
        /// </summary>
        internal bool UsesDateTimeAxis(SeriesBase a)
		{
			bool orient = false;
			if(a is ColumnSeries2)
			{
				orient = true;
			} 
			else if(a is BarSeries2)
			{
				orient = true;
			}
			else if(a is LineSeries2)
			{
				orient = true;
			}
			else if(a is AreaSeries)
			{
				orient = true;
			}
			else if(a is DateTimeStackedColumnPlot)
			{
				orient = true;
			}
			else if(a is DateTimeStackedBarPlot)
			{
				orient = true;
			}
			else if(a is IndexedStackedAreaPlot)
			{
				orient = true;
			}
			else if(a is LineSeriesCollection)
			{
				orient = true;
			}
			else if(a is DateTimeSeriesGroup)
			{
				orient = true;
			}
			else if(a is StackedLineChart)
			{
				orient = true;
			}
			else if(a is DateTimeStackedBarLineSeries)
			{
				orient = true;
			}
			else if(a is DateTimeStackedColumnLineSeries)
			{
				orient = true;
			}
			return orient;
		}


		/// <summary>
		/// Only pies that already hold slices are colored.
		/// </summary>
		internal void ApplyPieColors()
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list[i] is PieChartSeries)
				{
					if(((PieChartSeries)list[i]).Elements.Count > 0)
					{
    					((PieChartSeries)list[i]).Elements.ApplyColorsAndBorders();
					}
				}
			}
		}
		#endregion

		#region Colors
		/// <summary>
		/// Returns a new size-4 marker on each call, cycling circle, diamond, square, triangle,
		/// asterisk, cross, plus, dash.
		/// </summary>
		internal Marker NextMarker
		{
			get
			{
				Marker curMarker = null;
				if(this.currentMarker == 0)
				{
					curMarker = Marker.GetCircle(4);
				}
				else if(this.currentMarker == 1)
				{
					curMarker = Marker.GetDiamond(4);
				}
				else if(this.currentMarker == 2)
				{
					curMarker = Marker.GetSquare(4);
				}
				else if(this.currentMarker == 3)
				{
					curMarker = Marker.GetTriangle(4);
				}
				else if(this.currentMarker == 4)
				{
					curMarker = Marker.GetAsterisk(4);
				}
				else if(this.currentMarker == 5)
				{
					curMarker = Marker.GetCross(4);
				}
				else if(this.currentMarker == 6)
				{
					curMarker = Marker.GetPlus(4);
				}
				else if(this.currentMarker == 7)
				{
					curMarker = Marker.GetDash(4);
				}

				if(++this.currentMarker == 8)
				{
					this.currentMarker = 0;
				}

				return curMarker;
			}
		}

		/// <summary>
		/// Mixes a palette row with white: each channel is row × increment + 255 × (1 − increment),
		/// each part truncated to a byte. The increment is 0.8 for counter 0–7, 0.4 for 8–15, 1.0
		/// for 16–23, 0.6 for 24–31 and 0.2 for 32–39. At counter 16 the increment is 1.0, so row 0
		/// comes back unchanged as (0,128,128); lower increments give paler versions of the same
		/// eight hues.
		/// </summary>
		internal Color2 NextColor
		{
			get
			{
				byte pRed = 255;
				byte pGreen = 255;
				byte pBlue = 255;

				byte r = 0;
				byte g = 0;
				byte b = 0;

				float increment = 0;
				if(colorIncrement < 8)
					increment = 0.8f;
				else if(colorIncrement > 7 && colorIncrement < 16)
					increment = 0.4f;
				else if(colorIncrement > 15 && colorIncrement < 24)
					increment = 1.0f;
				else if(colorIncrement > 23 && colorIncrement < 32)
					increment = 0.6f;
				else if(colorIncrement > 31 && colorIncrement < 40)
					increment = 0.2f;

				r = (byte)(pRed * (1 - increment));
				g = (byte)(pGreen * (1 - increment));
				b = (byte)(pBlue * (1 - increment));

				int index = colorIncrement % 8;

				byte rrr = (byte)(colors[index,0] * increment);
				byte ggg = (byte)(colors[index,1] * increment);
				byte bbb = (byte)(colors[index,2] * increment);
				// The counter advances on each call and wraps at 40, so the ninth call reuses row
				// 0 in the paler 0.4 band.
				colorIncrement++;

				if (colorIncrement == 40)
					colorIncrement = 0;

				return new Graphics.BelleTor.RgbColor((byte)(rrr + r), (byte)(ggg + g), (byte)(bbb + b));		
			}
		}

		#endregion
}
}
