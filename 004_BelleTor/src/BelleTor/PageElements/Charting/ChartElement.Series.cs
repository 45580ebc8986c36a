using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// The series side of ChartElement: every series is a ChartElement that is placed in a plot
	/// area, listed in a legend and drawn by ChartSeriesCollection.Draw in two passes.
	/// </summary>
	internal partial class ChartElement : ISeries
	{
		private PlotArea plotArea;

		private Legend legend;

		private bool drawBehindAxis;

		/// <summary>The plot area the series was added to; null until then.</summary>
		public PlotArea PlotArea
		{
			get { return plotArea; }
		}

		/// <summary>The legend listing the series; the collection picks the chart's first one when unset.</summary>
		public Legend Legend
		{
			get { return legend; }
			set { legend = value; }
		}

		/// <summary>When set, the series is drawn before the axes, so the axes are painted over it.</summary>
		public bool DrawBehindAxis
		{
			get { return drawBehindAxis; }
			set { drawBehindAxis = value; }
		}

		internal virtual void AssignPlotArea(PlotArea plotArea)
		{
			this.plotArea = plotArea;
		}

		/// <summary>
		/// First pass: the series' shapes. Element kinds without shapes draw nothing. It is not the
		/// page-element Draw, which draws a chart placed on the page (DrawRotated).
		/// </summary>
		internal new virtual void Draw(ContentWriter writer)
		{
		}

		/// <summary>Last pass, after every series and the axes: labels drawn on top.</summary>
		internal virtual void Render(ContentWriter writer)
		{
		}
	}
}
