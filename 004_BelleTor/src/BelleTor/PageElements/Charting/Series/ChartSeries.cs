using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A named, coloured chart element with its own legend entry, such as a pie slice or a member
	/// of a stacked series. A null colour is filled in by the series collection.
	/// </summary>
	internal class ChartSeries : ChartElement
	{
		private string name;

		private Color2 color;

		private LegendLabel legendLabel;

		internal ChartSeries()
		{
		}

		internal ChartSeries(string name, Color2 color, Legend legend)
		{
			this.name = name;
			this.color = color;
			Legend = legend;
		}

		public string Name
		{
			get { return name; }
		}

		public Color2 Color
		{
			get { return color; }
			set { color = value; }
		}

		/// <summary>The legend entry made for this element by ChartSeriesCollection.AddLegendLabel.</summary>
		public LegendLabel LegendLabel
		{
			get { return legendLabel; }
		}

		internal void SetName(string name)
		{
			this.name = name;
		}

		internal void AssignPlotAreaLegendLabel(LegendLabel label)
		{
			legendLabel = label;
		}
	}
}
