using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;
using BelleTor.PageElements.Charting.Axes;

using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting{
	internal abstract class ChartLayer:ChartContainer{
		private bool drawBehindAxis=true;

		/// <summary>
		/// Gets or sets whether to draw the plot behind the tick marks and X or Y axis.
		/// </summary>
		public bool DrawBehindAxis{
			get{return drawBehindAxis;}
			set{drawBehindAxis=value;}
		}

		/// <summary>
		/// Subclasses supply the drawing for both layers, behind the axes and above them;
		/// DrawBehindAxis starts as true.
		/// </summary>
		internal abstract void DrawBehindAxisLayer(ContentWriter writer);

		


		internal abstract void DrawAboveAxisLayer(ContentWriter writer);
	}
}
