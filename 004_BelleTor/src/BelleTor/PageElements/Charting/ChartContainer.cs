using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;


using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;


namespace BelleTor.PageElements.Charting{
	/// <summary>Represents the area of plotting, which is based on the X and Y axes.</summary>
	/// <seealso cref='BelleTor.PageElements.Charting.PlotArea'>PlotArea</seealso>
	internal abstract class ChartContainer{
		/// <summary>
		/// Legend stays null until assigned. The plot area has no public setter and is set only
		/// through SetPlotArea.
		/// </summary>
		private  Legend legend;
		PlotArea plotArea;

		/// <summary>Gets or set the Legend associated with the plot area.</summary>
		public Legend Legend{
			get{
				return this.legend;
			}
			set{
				this.legend=value;
			}
		}

		/// <summary>Gets the PlotArea where the Legend will be drawn.</summary>
		public PlotArea PlotArea{
			get {return this.plotArea;}
		}

		internal void SetPlotArea(PlotArea a){
			this.plotArea=a;
		}

	}
}
