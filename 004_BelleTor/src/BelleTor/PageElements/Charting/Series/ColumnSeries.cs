using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Base for vertical column series. Position is this series' slot among all columns in the plot
	/// area.
	/// </summary>
	internal abstract class ColumnSeries : NamedSeries
	{
		private ColumnValueCollection columnValues;

		private Color2 borderColor;

		private int position;
		private ColumnDataLabel dataLabel;

		private float borderWidth = 1;

		private string valueFormat = "#.##";

		internal ColumnSeries(string name, CategoryAxis xAxis, NumericYAxis numericYAxis, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, xAxis, numericYAxis, color)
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
		/// Gets or sets the borders top and bottom thickness in points.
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
		/// Gets or sets the borders top and bottom RGB properties.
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
		/// The value format used for the indexed column value.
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

		internal ColumnValueCollection ColumnValues
		{
			get
			{
				return columnValues;
			}
			set
			{
				columnValues = value;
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
		/// Date-time columns and indexed columns are counted separately when the slot width is
		/// split.
		/// </summary>
		internal override void RenderForeground(ContentWriter writer)
		{
			columnValues.BuildValueArray();
			int iTotalCount = 0;

			if (this is ColumnSeries2)
			{
				iTotalCount = base.PlotArea.Series.DateTimeColumnsCount;
			}
			else
			{
				iTotalCount = base.PlotArea.Series.IndexedColumnsCount;
			}
			columnValues.Draw(writer, position, iTotalCount);
		}

		internal override void RenderBackground(ContentWriter writer)
		{
			columnValues.DrawLabels(writer);
		}
	}
}
