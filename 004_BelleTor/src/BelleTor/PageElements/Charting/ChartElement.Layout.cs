using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// The chart's place and size on the page, its padding, layout mode and legends. The chart is
	/// a page element (kind 68) placed by X and Y with optional rotation; drawing it draws its plot
	/// areas.
	/// </summary>
	internal partial class ChartElement : PageElementBase
	{
		private float width;

		private float leftPadding;

		private float rightPadding;

		private float topPadding;

		private float bottomPadding;

		private bool autoLayout = true;

		private LegendCollection legends;

		private PlotAreaCollection plotAreas;

		/// <summary>A series: placed in a plot area, never on the page by itself.</summary>
		internal ChartElement() : base(0f, 0f, 0f)
		{
		}

		public ChartElement(float x, float y, float width, float height) : base(x, y, height)
		{
			this.width = width;
		}

		public ChartElement(float x, float y, float width, float height, PdfFont font, float fontSize, Color2 textColor) : this(x, y, width, height)
		{
			this.font = font;
			this.fontSize = fontSize;
			this.textColor = textColor;
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		/// <summary>Space kept free inside the chart's left edge, for example by chart titles.</summary>
		public float LeftPadding
		{
			get { return leftPadding; }
			set { leftPadding = value; }
		}

		public float RightPadding
		{
			get { return rightPadding; }
			set { rightPadding = value; }
		}

		public float TopPadding
		{
			get { return topPadding; }
			set { topPadding = value; }
		}

		public float BottomPadding
		{
			get { return bottomPadding; }
			set { bottomPadding = value; }
		}

		/// <summary>
		/// Whether plot areas are sized and their axes chosen automatically. When false, PlotArea.Draw
		/// re-binds its default axes itself.
		/// </summary>
		public bool AutoLayout
		{
			get { return autoLayout; }
			set { autoLayout = value; }
		}

		/// <summary>The chart's plot areas, made on first use.</summary>
		public PlotAreaCollection PlotAreas
		{
			get
			{
				if (plotAreas == null)
				{
					plotAreas = new PlotAreaCollection(this);
				}
				return plotAreas;
			}
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.PieChartXL; }
		}

		/// <summary>Pie slices take their colours before the plot areas are drawn.</summary>
		protected override void DrawRotated(ContentWriter writer)
		{
			PlotAreas.ArrangePieSeries();
			PlotAreas.DrawPlotAreas(writer);
		}

		/// <summary>The chart's legends, made on first use.</summary>
		public LegendCollection Legends
		{
			get
			{
				if (legends == null)
				{
					legends = new LegendCollection(this);
				}
				return legends;
			}
		}
	}
}
