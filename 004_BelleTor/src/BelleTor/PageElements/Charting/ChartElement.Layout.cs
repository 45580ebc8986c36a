namespace BelleTor.PageElements.Charting
{
	/// <summary>The chart's place and size on the page, its padding, layout mode and legends.</summary>
	internal partial class ChartElement
	{
		private float x;

		private float y;

		private float width;

		private float height;

		private float leftPadding;

		private float rightPadding;

		private float topPadding;

		private float bottomPadding;

		private bool autoLayout = true;

		private LegendCollection legends;

		/// <summary>Left edge of the chart in layout coordinates.</summary>
		public float X
		{
			get { return x; }
			set { x = value; }
		}

		/// <summary>Top edge of the chart in layout coordinates (growing down the page).</summary>
		public float Y
		{
			get { return y; }
			set { y = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public float Height
		{
			get { return height; }
			set { height = value; }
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
