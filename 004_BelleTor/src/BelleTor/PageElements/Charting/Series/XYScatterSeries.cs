using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// A series of points placed by two numbers, on a NumericXAxis and a NumericYAxis, each shown
	/// by the series' marker and, when ConnectPoints is set, joined by a line.
	/// </summary>
	internal class XYScatterSeries : NamedSeries
	{
		private readonly ScatterValues values;
		private Marker marker;
		private ValueDisplayOptions dataLabel;
		private string yValueFormat = "#.##";
		private float width = 1f;
		private DashPattern lineStyle = DashPattern.Solid;
		private LineCapStyle lineCap = LineCapStyle.Butt;
		private LineJoinStyle lineJoin = LineJoinStyle.Miter;
		private bool connectPoints;
		private float maxPosition = int.MinValue;
		private float minPosition = int.MaxValue;

		public XYScatterSeries(string name) : this(name, null, null, null, null, null)
		{
		}

		public XYScatterSeries(string name, Color2 color, Marker marker) : this(name, null, null, color, marker, null)
		{
		}

		public XYScatterSeries(string name, NumericXAxis xAxis, NumericYAxis yAxis, Color2 color, Marker marker, Legend legend)
			: base(name, xAxis, yAxis, color)
		{
			this.marker = marker;
			if (legend != null)
			{
				Legend = legend;
			}
			values = new ScatterValues(this);
		}

		public ScatterValues Values
		{
			get { return values; }
		}

		/// <summary>Left null, the series collection gives the next marker of its cycle.</summary>
		public Marker Marker
		{
			get { return marker; }
			set { marker = value; }
		}

		public ValueDisplayOptions DataLabel
		{
			get { return dataLabel; }
			set { dataLabel = value; }
		}

		public string YValueFormat
		{
			get { return yValueFormat; }
			set { yValueFormat = value; }
		}

		/// <summary>Whether each point is joined to the next by a line.</summary>
		public bool ConnectPoints
		{
			get { return connectPoints; }
			set { connectPoints = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		public DashPattern LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		public LineCapStyle LineCap
		{
			get { return lineCap; }
			set { lineCap = value; }
		}

		public LineJoinStyle LineJoin
		{
			get { return lineJoin; }
			set { lineJoin = value; }
		}

		/// <summary>The X values' range; only widens.</summary>
		internal override float MaxPosition
		{
			get { return maxPosition; }
			set
			{
				if (value > maxPosition)
				{
					maxPosition = value;
				}
			}
		}

		internal override float MinPosition
		{
			get { return minPosition; }
			set
			{
				if (value < minPosition)
				{
					minPosition = value;
				}
			}
		}

		internal override void RenderForeground(ContentWriter writer)
		{
			values.DrawLines(writer, connectPoints);
		}

		internal override void RenderBackground(ContentWriter writer)
		{
			if (values.Count > 0)
			{
				values.DrawDataLabels(writer);
			}
		}
	}
}
