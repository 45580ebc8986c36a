using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// One point of an XYScatterSeries: a Y value at an X position, both measured on the series'
	/// numeric axes. XPos and YPos are the point on the page, taken from the axes' scale when read.
	/// </summary>
	internal class ScatterValue
	{
		private readonly float yValue;
		private readonly float xValue;
		private XYScatterSeries series;
		private ValueDisplayOptions dataLabel;

		public ScatterValue(float value1, float position)
		{
			yValue = value1;
			xValue = position;
		}

		public float ScatterYValue
		{
			get { return yValue; }
		}

		public float ScatterXValue
		{
			get { return xValue; }
		}

		/// <summary>This point's own label; it replaces the series label from here on.</summary>
		public ValueDisplayOptions DataLabel
		{
			get { return dataLabel; }
			set { dataLabel = value; }
		}

		internal XYScatterSeries ScatterSeries
		{
			get { return series; }
			set { series = value; }
		}

		internal float XPos
		{
			get
			{
				CategoryAxis xAxis = series.XAxis;
				return series.PlotArea.X + (xAxis.BaseAxisPaddingInterval + (xValue - xAxis.Minimum) / xAxis.BaseInterval) * xAxis.Partition;
			}
		}

		internal float YPos
		{
			get
			{
				ValueAxis yAxis = series.YAxis;
				PlotArea plotArea = series.PlotArea;
				return plotArea.Y + plotArea.Height - (yAxis.BaseAxisPaddingInterval + (yValue - yAxis.Minimum) / yAxis.BaseInterval) * yAxis.Partition;
			}
		}

		/// <summary>
		/// Adds the line from this point to the next one to the path, cut to the plot area; a part
		/// outside it is left out. Nothing is drawn when points are not connected.
		/// </summary>
		internal void DrawClippedSegment(ContentWriter writer, int index, bool connectPoints, ScatterValue next)
		{
			if (!connectPoints || next == null)
			{
				return;
			}
			PlotArea plotArea = series.PlotArea;
			float x1 = XPos, y1 = YPos, x2 = next.XPos, y2 = next.YPos;
			float dx = x2 - x1, dy = y2 - y1;
			float t0 = 0f, t1 = 1f;
			// Liang-Barsky: each edge of the plot area narrows the part [t0, t1] of the segment
			// that lies inside.
			if (!ClipEdge(-dx, x1 - plotArea.X, ref t0, ref t1)
				|| !ClipEdge(dx, plotArea.X + plotArea.Width - x1, ref t0, ref t1)
				|| !ClipEdge(-dy, y1 - plotArea.Y, ref t0, ref t1)
				|| !ClipEdge(dy, plotArea.Y + plotArea.Height - y1, ref t0, ref t1))
			{
				return;
			}
			writer.Write_m_(x1 + t0 * dx, y1 + t0 * dy);
			writer.Write_l_(x1 + t1 * dx, y1 + t1 * dy);
		}

		/// <summary>Adds this point to the path unclipped: the first point starts it, the others extend it.</summary>
		internal void DrawSegment(ContentWriter writer, int index, bool connectPoints)
		{
			if (!connectPoints)
			{
				return;
			}
			if (index == 0)
			{
				writer.Write_m_(XPos, YPos);
			}
			else
			{
				writer.Write_l_(XPos, YPos);
			}
		}

		private static bool ClipEdge(float p, float q, ref float t0, ref float t1)
		{
			if (p == 0f)
			{
				return q >= 0f;
			}
			float t = q / p;
			if (p < 0f)
			{
				if (t > t1)
				{
					return false;
				}
				if (t > t0)
				{
					t0 = t;
				}
			}
			else
			{
				if (t < t0)
				{
					return false;
				}
				if (t < t1)
				{
					t1 = t;
				}
			}
			return true;
		}
	}
}
