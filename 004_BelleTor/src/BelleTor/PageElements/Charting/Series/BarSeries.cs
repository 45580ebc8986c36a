using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Base for horizontal bar series. Position is this series' slot among all bars in the plot
	/// area.
	/// </summary>
	internal abstract class BarSeries : NamedSeries
	{
		private BarValueCollection barValues;

		private Color2 borderColor;

		private int position;
		private ColumnDataLabel dataLabel;

		/// <summary>
		/// Default 1 pt is overwritten by the constructor argument.
		/// </summary>
		private float borderWidth = 1;

		private string valueFormat = "#.##";

		internal BarSeries(string name, NumericXAxis numericXAxis, ValueAxis yAxis, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, numericXAxis, yAxis, color)
		{
			base.DrawBehindAxis = true;
			if (legend != null)
			{
				this.Legend = legend;
			}
			this.borderWidth = borderWidth;
			this.borderColor = borderColor;
		}

		/// <summary>
		/// Gets or sets the borders left and right thickness in points.
		/// </summary>
		public float BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		/// <summary>
		/// Gets or sets the borders left and right RGB properties.
		/// </summary>
		public Color2 BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		/// <summary>
		/// Gets or sets how the data label will appear.
		/// </summary>
		public ColumnDataLabel DataLabel
		{
			get
			{
				return dataLabel;
			}
			set
			{
				dataLabel = value;
			}
		}

		/// <summary>
		/// The value used format the indexed bar value.
		/// </summary>
		public string ValueFormat
		{
			get
			{
				return valueFormat;
			}
			set
			{
				valueFormat = value;
			}
		}

		internal BarValueCollection BarValues
		{
			get
			{
				return barValues;
			}
			set
			{
				barValues = value;
			}
		}

		internal int Position
		{
			set
			{
				position = value;
			}
		}

		/// <summary>
		/// BarSeries2 bars are counted apart from indexed bars, so each kind splits its slot width
		/// only among its own kind.
		/// </summary>
		internal override void RenderForeground(ContentWriter writer)
		{
			barValues.BuildBarValueArray();
			int iTotalCount = 0;

			if (this is BarSeries2)
			{
				iTotalCount = base.PlotArea.Series.DateTimeBarsCount;
			}
			else
			{
				iTotalCount = base.PlotArea.Series.IndexedBarsCount;
			}
			barValues.DrawBars(writer, position, iTotalCount);
		}

		internal override void RenderBackground(ContentWriter writer)
		{
			barValues.DrawBarDataLabels(writer);
		}
	}
}
