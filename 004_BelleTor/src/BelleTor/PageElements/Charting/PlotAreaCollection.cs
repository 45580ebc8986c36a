using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;

using System.Collections;

using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
namespace BelleTor.PageElements.Charting{
	internal class PlotAreaCollection{
		private System.Collections.ArrayList plotAreas;
		private ChartElement chart;
		private PlotArea defaultPlotArea;

		internal PlotAreaCollection(ChartElement chart){
			this.chart=chart;
			plotAreas=new System.Collections.ArrayList();
		}

		/// <summary>Create a new PlotArea object and add it top the chart.</summary>
		/// <param name="x">X coordinate of the upper/left corner of the PlotArea, from the chart's X.</param>
		/// <param name="y">Y coordinate of the upper/left corner of the PlotArea, from the chart's Y.</param>
		/// <param name="width">Width of the PlotArea.</param>
		/// <param name="height">Height of the PlotArea.</param>
		/// <returns>An instance of PlotArea.</returns>
		public PlotArea Add(float x, float y, float width, float height){

			PlotArea pa = new PlotArea(x,y,width,height);

			plotAreas.Add(pa);
			pa.AttachChart(chart);
			// Only the first area added becomes the default; later additions leave it unchanged.
			if(plotAreas.Count==1){
				defaultPlotArea=pa;
			}
			return pa;
		}

		/// <summary>
		/// When no area has been added yet, this creates one centred in the chart at half its width
		/// and height and appends it. A 400 by 200 chart at (0,0) gets an area at (100,50) sized
		/// 200 by 100.
		/// </summary>
		internal PlotArea Default{
			get{
				if(this.defaultPlotArea==null){
					float x_axis=chart.Width/4;
					float y_axis=chart.Height/4;

					this.defaultPlotArea=new PlotArea(x_axis,y_axis,chart.Width/2,chart.Height/2);
					this.defaultPlotArea.AttachChart(chart);
					this.plotAreas.Add(this.defaultPlotArea);
				}

				return this.defaultPlotArea;
			}
		}

		/// <summary>Gets an instance of the PlotArea at a specified index.</summary>
		public PlotArea this [int index]{
			get{
				return (PlotArea)plotAreas[index];
			}
		}

		/// <summary>Gets the number of PlotArea in the chart.</summary>
		public int Count {
			get{return plotAreas.Count;}
		}

		internal void ArrangePieSeries(){
			PlotArea pa=null;
			for(int i=0;i<plotAreas.Count;i++){
				pa=(PlotArea)plotAreas[i];
					if(pa.Series.PieCount>0){
						pa.Series.ApplyPieColors();
					}

			}
		}

		internal float LastLabelHalfWidth{
			get{
				float val=0.0f;
				float newValue=0.0f;
				for(int i=0;i<plotAreas.Count;i++){
					newValue=((PlotArea)plotAreas[i]).XAxes.LastLabelHalfWidth;

					if(val<newValue)
						val=newValue;
				}

				return val;
			}
		}

		internal float FirstLabelHalfWidth{
			get{
				float val=0.0f;
				float newValue=0.0f;
				for(int i=0;i<plotAreas.Count;i++){
					newValue=((PlotArea)plotAreas[i]).XAxes.FirstLabelHalfWidth;

					if(val<newValue)
						val=newValue;
				}

				return val;
			}
		}

		/// <summary>
		/// Stacks the areas from y = 0, each preceded by topSpace[i] and followed by heights[i]
		/// plus height, so both arrays need Count entries. topSpace {10,5}, heights {20,20} and
		/// height 100 give Y 10 and 135.
		/// </summary>
		internal void LayoutPlotAreas(float x, float[] topSpace, float[] heights, float width,float height)
		{
			float y=0.0f;
			for(int i=0;i<plotAreas.Count;i++)
			{
				PlotArea pa=(PlotArea)plotAreas[i];

				y+=topSpace[i];
				pa.X=x;
				pa.Y=y;
				pa.Width=width;
				pa.Height=height;

				y+=(heights[i]+height);
			}
		}

		internal void DrawPlotAreas(Core.BelleTor.IO.ContentWriter writer)
		{
			PlotArea pa=null;

			for(int i=0;i<plotAreas.Count;i++)
			{
				pa=(PlotArea)plotAreas[i];

				// AutoLayout applied setting its own size
				if(pa.Chart.AutoLayout)
				{
					// A non-positive width becomes half the chart width, starting at the chart's
					// middle: X 0 with width 400 gives X 200 and width 200.
					if(pa.Width<=0)
					{
						pa.Width=pa.Chart.Width/2;
						pa.X=pa.Chart.Width/2;
					}

					if(pa.Height<=0)
					{
						pa.Height=pa.Chart.Height/2;
						pa.Y=pa.Chart.Height/2;
					}
				}

				// Sizes that are still non-positive throw, after any earlier areas have already
				// been drawn.
				if(pa.Width>0 && pa.Height>0)
					pa.Draw(writer);
				else
				{
					throw new InvalidLineWidthException("width and height of the PlotArea should be greater than 0");
				}
			}
		}
	}
}
