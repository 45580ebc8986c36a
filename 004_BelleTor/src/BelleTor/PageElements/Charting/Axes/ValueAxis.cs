using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// A vertical (Y) axis of a plot area: its place (anchor and offset), the room its labels and
	/// titles take left or right of the plot area, and the drawing of its line, ticks, labels and
	/// titles. Subclasses decide which series values make its range and what its labels say.
	/// </summary>
	internal abstract class ValueAxis : ChartAxis
	{
		private ValueAxisTitlePosition titlePosition = ValueAxisTitlePosition.Automatic;

		private ValueAxisAnchorType anchorType = ValueAxisAnchorType.Left;

		private ChartTitleCollection titles = new ChartTitleCollection(null);

		private float requiredLabelsHeight;

		public ChartTitleCollection Titles => titles;

		public ValueAxisTitlePosition TitlePosition
		{
			get { return titlePosition; }
			set { titlePosition = value; }
		}

		public ValueAxisAnchorType AnchorType
		{
			get { return anchorType; }
			set { anchorType = value; }
		}

		/// <summary>
		/// Room the tick marks and labels take beside the axis line (a width, the name kept from the
		/// X axis); 0 for a hidden axis.
		/// </summary>
		internal float RequiredLabelsHeight => requiredLabelsHeight;

		internal float LeftLabelsAdjust => anchorType == ValueAxisAnchorType.Left ? requiredLabelsHeight : 0f;

		internal float RightLabelsAdjust => anchorType == ValueAxisAnchorType.Right ? requiredLabelsHeight : 0f;

		/// <summary>Whether the titles go right of the plot area or axis (else left).</summary>
		private bool TitlesRight
		{
			get
			{
				return titlePosition == ValueAxisTitlePosition.RightOfPlotArea
					|| titlePosition == ValueAxisTitlePosition.RightOfYAxis
					|| (titlePosition == ValueAxisTitlePosition.Automatic && anchorType == ValueAxisAnchorType.Right);
			}
		}

		internal float LeftTitleAdjust => TitlesRight ? 0f : titles.TitlesHeight;

		internal float RightTitleAdjust => TitlesRight ? titles.TitlesHeight : 0f;

		/// <summary>Widens the range from the values of the series along this axis.</summary>
		internal override void BindSeries(SeriesBase series)
		{
			if (!BoundSeries.Contains(series))
			{
				BoundSeries.Add(series);
			}
			if (series.MinValue < minimumValue)
			{
				minimumValue = series.MinValue;
			}
			if (series.MaxValue > maximumValue)
			{
				maximumValue = series.MaxValue;
			}
		}

		internal override void ResetState()
		{
			minimumValue = float.MaxValue;
			maximumValue = -float.MaxValue;
			object[] bound = BoundSeries.ToArray();
			for (int i = 0; i < bound.Length; i++)
			{
				BindSeries((SeriesBase)bound[i]);
			}
		}

		/// <summary>
		/// A value axis starts at zero unless its data go below it, and ends at zero unless they go
		/// above it; then the range is rounded out to whole intervals.
		/// </summary>
		internal virtual void PrepareYRange()
		{
			if (minimumValue <= maximumValue)
			{
				if (minimumValue > 0f)
				{
					minimumValue = 0f;
				}
				if (maximumValue < 0f)
				{
					maximumValue = 0f;
				}
			}
			RoundRange();
		}

		/// <summary>
		/// Range, ticks, labels, their room and the scale along the plot area's height, and the title style.
		/// Needs PlotArea.
		/// </summary>
		internal void PrepareLayout()
		{
			// The range is taken afresh from the bound series, whose values may have been added
			// after the series was given this axis.
			ResetState();
			PrepareYRange();
			PrepareTicks();
			PrepareLabels();
			ComputePartition(PlotArea.Height);
			requiredLabelsHeight = Visible ? TickLength + LabelOffset + labelCollection.MaxLabelWidth : 0f;
			titles.Chart = PlotArea.Chart;
			for (int i = 0; i < titles.Count; i++)
			{
				titles[i].ApplyChartDefaults(PlotArea.Chart);
			}
		}

		/// <summary>The x of the axis line in layout coordinates.</summary>
		internal float LineX
		{
			get
			{
				PlotArea pa = PlotArea;
				switch (anchorType)
				{
					case ValueAxisAnchorType.Right:
						return pa.X + pa.Width + Offset;
					case ValueAxisAnchorType.Floating:
					case ValueAxisAnchorType.Origin:
						CategoryAxis x = pa.XAxis ?? pa.XAxes.DefaultXAxis;
						float value = anchorType == ValueAxisAnchorType.Origin ? 0f : Offset;
						return pa.X + value * (x.Partition / x.BaseInterval) + x.ZeroPosition * x.Partition + x.BaseAxisPaddingInterval * x.Partition;
					default:
						return pa.X + Offset;
				}
			}
		}

		/// <summary>The y of tick i in layout coordinates; tick 0 is at the bottom.</summary>
		internal float TickY(int index)
		{
			return PlotArea.Y + PlotArea.Height - (BaseAxisPaddingInterval + index) * Partition;
		}

		/// <summary>The axis line and its tick marks, turned away from the plot area.</summary>
		internal void DrawLine(ContentWriter writer)
		{
			if (!Visible)
			{
				return;
			}
			float x = LineX;
			float direction = anchorType == ValueAxisAnchorType.Right ? 1f : -1f;
			writer.SetGraphicsMode();
			writer.SetStrokeColor(LineColor);
			writer.SetLineWidth(LineWidth);
			writer.SetLineStyle(LineStyle);
			writer.Write_m_(x, PlotArea.Y);
			writer.Write_l_(x, PlotArea.Y + PlotArea.Height);
			for (int i = 0; i < Tick; i++)
			{
				float y = TickY(i);
				writer.Write_m_(x, y);
				writer.Write_l_(x + direction * TickLength, y);
			}
			writer.Write_S();
		}

		/// <summary>Each label beside its tick, right-aligned on the left side, left-aligned on the right.</summary>
		internal void DrawLabels(ContentWriter writer)
		{
			if (!Visible)
			{
				return;
			}
			float x = LineX;
			bool right = anchorType == ValueAxisAnchorType.Right;
			for (int i = 0; i < labelCollection.Count && i < Tick; i++)
			{
				AxisLabel label = labelCollection.GetLabel(i);
				if (label.TextLineList == null)
				{
					continue;
				}
				float left = right
					? x + TickLength + LabelOffset
					: x - TickLength - LabelOffset - label.LabelWidth;
				label.TextLineList.Draw(writer, left, TickY(i) - label.HalfHeight, right ? TextAlignment.Left : TextAlignment.Right, label.TextColor, false, false);
			}
		}

		internal void DrawTitles(ContentWriter writer)
		{
			titles.LayoutYAxisTitles(writer, PlotArea, this);
		}
	}
}
