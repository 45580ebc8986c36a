using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Axes
{
	/// <summary>
	/// A horizontal (X) axis of a plot area: its place (anchor and offset), the room its labels and
	/// titles take above or below the plot area, and the drawing of its line, ticks, labels and
	/// titles. Subclasses decide which series values make its range and what its labels say.
	/// </summary>
	internal abstract class CategoryAxis : ChartAxis
	{
		private CategoryAxisTitlePosition titlePosition = CategoryAxisTitlePosition.Automatic;

		private CategoryAxisAnchorType anchorType = CategoryAxisAnchorType.Bottom;

		private ChartTitleCollection titles = new ChartTitleCollection(null);

		private float requiredLabelsHeight;

		public ChartTitleCollection Titles => titles;

		public CategoryAxisTitlePosition TitlePosition
		{
			get { return titlePosition; }
			set { titlePosition = value; }
		}

		public CategoryAxisAnchorType AnchorType
		{
			get { return anchorType; }
			set { anchorType = value; }
		}

		/// <summary>Room the tick marks and labels take beside the axis line; 0 for a hidden axis.</summary>
		internal float RequiredLabelsHeight => requiredLabelsHeight;

		internal float TopLabelsAdjust => anchorType == CategoryAxisAnchorType.Top ? requiredLabelsHeight : 0f;

		internal float BottomLabelsAdjust => anchorType == CategoryAxisAnchorType.Bottom ? requiredLabelsHeight : 0f;

		/// <summary>Whether the titles go above the plot area or axis (else below).</summary>
		private bool TitlesAbove
		{
			get
			{
				return titlePosition == CategoryAxisTitlePosition.AbovePlotArea
					|| titlePosition == CategoryAxisTitlePosition.AboveXAxis
					|| (titlePosition == CategoryAxisTitlePosition.Automatic && anchorType == CategoryAxisAnchorType.Top);
			}
		}

		internal float TopTitleAdjust => TitlesAbove ? titles.TitlesHeight : 0f;

		internal float BottomTitleAdjust => TitlesAbove ? 0f : titles.TitlesHeight;

		internal float FirstLabelHalfWidth => labelCollection.Count > 0 ? labelCollection.GetLabel(0).LabelWidth / 2f : 0f;

		internal float LastLabelHalfWidth => labelCollection.Count > 0 ? labelCollection.GetLabel(labelCollection.Count - 1).LabelWidth / 2f : 0f;

		/// <summary>Widens the range from the positions of the series along this axis.</summary>
		internal override void BindSeries(SeriesBase series)
		{
			if (!BoundSeries.Contains(series))
			{
				BoundSeries.Add(series);
			}
			if (series.MinPosition < minimumValue)
			{
				minimumValue = series.MinPosition;
			}
			if (series.MaxPosition > maximumValue)
			{
				maximumValue = series.MaxPosition;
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

		internal virtual void PrepareRange()
		{
			RoundRange();
		}

		/// <summary>
		/// Range, ticks, labels, their room and the scale along the plot area's width, and the title style.
		/// Needs PlotArea.
		/// </summary>
		internal void PrepareLayout()
		{
			// The range is taken afresh from the bound series, whose values may have been added
			// after the series was given this axis.
			ResetState();
			PrepareRange();
			PrepareTicks();
			PrepareLabels();
			ComputePartition(PlotArea.Width);
			requiredLabelsHeight = Visible ? TickLength + LabelOffset + labelCollection.MaxLabelHeight : 0f;
			titles.Chart = PlotArea.Chart;
			for (int i = 0; i < titles.Count; i++)
			{
				titles[i].ApplyChartDefaults(PlotArea.Chart);
			}
		}

		/// <summary>The y of the axis line in layout coordinates.</summary>
		internal float LineY
		{
			get
			{
				PlotArea pa = PlotArea;
				switch (anchorType)
				{
					case CategoryAxisAnchorType.Top:
						return pa.Y - Offset;
					case CategoryAxisAnchorType.Floating:
					case CategoryAxisAnchorType.Origin:
						ValueAxis y = pa.YAxis ?? pa.YAxes.DefaultYAxis;
						float value = anchorType == CategoryAxisAnchorType.Origin ? 0f : Offset;
						return pa.Y + pa.Height - value * (y.Partition / y.BaseInterval) - y.ZeroPosition * y.Partition - y.BaseAxisPaddingInterval * y.Partition;
					default:
						return pa.Y + pa.Height - Offset;
				}
			}
		}

		/// <summary>The x of tick i in layout coordinates.</summary>
		internal float TickX(int index)
		{
			return PlotArea.X + (BaseAxisPaddingInterval + index) * Partition;
		}

		/// <summary>The axis line and its tick marks, turned away from the plot area.</summary>
		internal void DrawLine(ContentWriter writer)
		{
			if (!Visible)
			{
				return;
			}
			float y = LineY;
			float direction = anchorType == CategoryAxisAnchorType.Top ? -1f : 1f;
			writer.SetGraphicsMode();
			writer.SetStrokeColor(LineColor);
			writer.SetLineWidth(LineWidth);
			writer.SetLineStyle(LineStyle);
			writer.Write_m_(PlotArea.X, y);
			writer.Write_l_(PlotArea.X + PlotArea.Width, y);
			for (int i = 0; i < Tick; i++)
			{
				float x = TickX(i);
				writer.Write_m_(x, y);
				writer.Write_l_(x, y + direction * TickLength);
			}
			writer.Write_S();
		}

		/// <summary>Each label centred under (or above) its tick.</summary>
		internal void DrawLabels(ContentWriter writer)
		{
			if (!Visible)
			{
				return;
			}
			float y = LineY;
			for (int i = 0; i < labelCollection.Count && i < Tick; i++)
			{
				AxisLabel label = labelCollection.GetLabel(i);
				if (label.TextLineList == null)
				{
					continue;
				}
				float top = anchorType == CategoryAxisAnchorType.Top
					? y - TickLength - LabelOffset - label.LabelHeight
					: y + TickLength + LabelOffset;
				label.TextLineList.Draw(writer, TickX(i) - label.LabelWidth / 2f, top, TextAlignment.Center, label.TextColor, false, false);
			}
		}

		internal void DrawTitles(ContentWriter writer)
		{
			titles.LayoutXAxisTitles(writer, PlotArea, this);
		}
	}
}
