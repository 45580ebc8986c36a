using System;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A pie: its slices (Elements) are drawn round a centre (XOffset, YOffset) inside the pie's
	/// share of the plot area. Several pies on one plot area sit side by side, each in an equal
	/// slice of its width, in the order they were added (Position).
	/// </summary>
	internal class PieChartSeries : ChartElement
	{
		private readonly PieSeriesElementCollection elements;
		private float x, y, width, height;
		private float xOffset, yOffset;
		private float radius;
		private bool radiusFixed;
		private int position;
		private float startAngle;
		private float borderWidth;
		private Color2 borderColor;
		private PieDataLabel dataLabel;
		private ChartLabelPlacement dataLabelPosition = ChartLabelPlacement.Inside;
		private string valueFormat = "#.##";
		private string percentageFormat = "0%";

		/// <summary>A pie whose radius is fitted to its space.</summary>
		public PieChartSeries()
		{
			elements = new PieSeriesElementCollection(this);
		}

		/// <summary>A pie with a fixed radius, which labels and the other pies do not change.</summary>
		public PieChartSeries(float radius) : this()
		{
			this.radius = radius;
			radiusFixed = true;
		}

		public PieSeriesElementCollection Elements
		{
			get { return elements; }
		}

		/// <summary>Angle of the first slice's start, clockwise from the top, in degrees.</summary>
		public float StartAngle
		{
			get { return startAngle; }
			set { startAngle = value; }
		}

		public float BorderWidth
		{
			get { return borderWidth; }
			set { borderWidth = value; }
		}

		/// <summary>Black is taken when a border width is set and this is left null.</summary>
		public Color2 BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; }
		}

		/// <summary>The label of slices that have none of their own.</summary>
		public PieDataLabel DataLabel
		{
			get { return dataLabel; }
			set { dataLabel = value; }
		}

		public ChartLabelPlacement DataLabelPosition
		{
			get { return dataLabelPosition; }
			set { dataLabelPosition = value; }
		}

		public string ValueFormat
		{
			get { return valueFormat; }
			set { valueFormat = value; }
		}

		/// <summary>Format of a share label; without a '%' in it the share is written times 100.</summary>
		public string PercentageFormat
		{
			get { return percentageFormat; }
			set { percentageFormat = value; }
		}

		public float Radius
		{
			get { return radius; }
		}

		/// <summary>True for a radius given by the caller; ChartSeriesCollection.EqualizePieRadius leaves it alone.</summary>
		internal bool ChangeRadius
		{
			get { return radiusFixed; }
		}

		internal bool IsRadiusFixed()
		{
			return radiusFixed;
		}

		internal void SetRadius(float radius)
		{
			this.radius = radius;
		}

		internal int Position
		{
			set { position = value; }
		}

		/// <summary>Left edge of the pie's share of the plot area.</summary>
		internal float X
		{
			get { return x; }
		}

		internal float Y
		{
			get { return y; }
		}

		internal float Width
		{
			get { return width; }
		}

		internal float Height
		{
			get { return height; }
		}

		/// <summary>Centre of the pie; label layout may move it up or down.</summary>
		internal float XOffset
		{
			get { return xOffset; }
			set { xOffset = value; }
		}

		internal float YOffset
		{
			get { return yOffset; }
			set { yOffset = value; }
		}

		/// <summary>
		/// Takes the pie's share of the plot area, centres the pie in it and, unless the radius is
		/// fixed, fits the radius to it and then shrinks it for exploded slices and labels.
		/// </summary>
		internal void GetAvailableWidth()
		{
			PlotArea plotArea = PlotArea;
			float pieCount = plotArea.Series.PieCount > 0 ? plotArea.Series.PieCount : 1;
			width = plotArea.Width / pieCount;
			height = plotArea.Height;
			x = plotArea.X + position * width;
			y = plotArea.Y;
			xOffset = x + width / 2;
			yOffset = y + height / 2;
			if (!radiusFixed)
			{
				radius = Math.Min(width, height) / 2;
			}
			if (elements.Count > 0)
			{
				elements.AdjustRadiusForLabels();
			}
		}

		/// <summary>
		/// Draws the slices; connector labels are first placed in columns beside the pie and
		/// pushed apart where they overlap.
		/// </summary>
		internal override void Draw(ContentWriter writer)
		{
			if (elements.Count == 0)
			{
				return;
			}
			if (dataLabelPosition == ChartLabelPlacement.OutsideWithConnectors && HasLabels())
			{
				elements.AssignStartAngles();
				elements.LayoutLabels(xOffset - radius - 10, xOffset + radius + 10);
				elements.ResolveLabelOverlaps();
			}
			elements.WriteElements(writer);
		}

		/// <summary>Draws the slice labels over everything else.</summary>
		internal override void Render(ContentWriter writer)
		{
			if (elements.Count > 0 && HasLabels())
			{
				elements.WriteDataLabels(writer);
			}
		}

		private bool HasLabels()
		{
			if (dataLabel != null)
			{
				return true;
			}
			for (int i = 0; i < elements.Count; i++)
			{
				if (elements[i].DataLabel != null)
				{
					return true;
				}
			}
			return false;
		}
	}
}
