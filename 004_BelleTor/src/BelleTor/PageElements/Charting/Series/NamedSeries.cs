using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Adds a fixed name, a color and a legend label to a series.
	/// </summary>
	internal abstract class NamedSeries : SeriesBase
	{
		private string name;
		private Color2 color;
		private LegendLabel legendLabel;

		/// <summary>
		/// The name is set only here and cannot change afterwards.
		/// </summary>
		internal NamedSeries(string name, CategoryAxis xAxis, ValueAxis yAxis, Color2 color) : base(xAxis, yAxis)
		{
			this.name = name;
			this.color = color;
		}

		/// <summary>
		/// Gets the label for the series.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Gets or sets the color of the series.
		/// </summary>
		public Color2 Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>
		/// Internal setter, so LegendLabel is read-only to callers outside the assembly.
		/// </summary>
		internal void SetLegendLabel(LegendLabel label)
		{
			legendLabel = label;
		}

		/// <summary>
		/// Gets the legend key label.
		/// </summary>
		public LegendLabel LegendLabel
		{
			get
			{
				return legendLabel;
			}
		}
	}
}
