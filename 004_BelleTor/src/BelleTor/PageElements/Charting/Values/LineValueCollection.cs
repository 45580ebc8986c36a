using System;
using System.Collections;
using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Values of a line series (LineSeriesBase2) and their drawing. The series draws in two
	/// passes: first _ClipValues (values to position slots), _FindSlopes (slots to points) and
	/// _DrawLegendSample (the line and its markers), then _DrawValues (the data labels).
	/// </summary>
	internal abstract class LineValueCollection
	{
		private ArrayList values = new ArrayList();

		private LineSeriesBase2 series;

		/// <summary>Value per position slot; null marks an empty slot, which breaks the line.</summary>
		private IndexedLineValueBase[] slots;

		internal LineValueCollection(LineSeriesBase2 series)
		{
			this.series = series;
		}

		internal LineSeriesBase2 Series
		{
			get { return series; }
		}

		public int Count
		{
			get { return values.Count; }
		}

		/// <summary>The same instance can't be added twice.</summary>
		internal void AddValue(IndexedLineValueBase value)
		{
			if (values.Contains(value))
			{
				throw new ChartException("Same LineValue object can't be added more than once.");
			}
			values.Add(value);
		}

		/// <summary>
		/// Puts the values in position slots: an IndexedLineValue at its Position, any other
		/// value at its add order. A later value at the same slot replaces an earlier one.
		/// </summary>
		internal void _ClipValues()
		{
			slots = new IndexedLineValueBase[values.Count];
			for (int i = 0; i < values.Count; i++)
			{
				IndexedLineValueBase value = (IndexedLineValueBase)values[i];
				int position = value is IndexedLineValue ? ((IndexedLineValue)value).Position : i;
				if (position < 0)
				{
					continue;
				}
				if (position >= slots.Length)
				{
					IndexedLineValueBase[] temp = new IndexedLineValueBase[position + 1];
					Array.Copy(slots, temp, slots.Length);
					slots = temp;
				}
				slots[position] = value;
			}
		}

		/// <summary>
		/// Places each value on the page: x by its slot along the X axis, y by its value along
		/// the Y axis, both from the axes' scale (Partition per BaseInterval, after the padding).
		/// </summary>
		internal void _FindSlopes()
		{
			if (slots == null)
			{
				_ClipValues();
			}
			PlotArea plotArea = series.PlotArea;
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null)
				{
					float x = plotArea.X + (series.XAxis.BaseAxisPaddingInterval + i) * series.XAxis.Partition;
					float y = (slots[i].Value - series.YAxis.Minimum) * series.YAxis.Partition / series.YAxis.BaseInterval
						+ series.YAxis.Partition * series.YAxis.BaseAxisPaddingInterval;
					slots[i].SetPoint(x, plotArea.Y + plotArea.Height - y);
				}
			}
		}

		/// <summary>
		/// Strokes the line through the placed points (an empty slot starts a new piece), cut to
		/// the plot area when it clips, then draws the markers.
		/// </summary>
		internal void _DrawLegendSample(ContentWriter writer)
		{
			PlotArea plotArea = series.PlotArea;
			writer.SetGraphicsMode();
			if (plotArea.ClipToPlotArea)
			{
				writer.Write_q_();
				writer.SetClipRectangle(plotArea.X, plotArea.Y, plotArea.Width, plotArea.Height);
			}
			writer.SetLineWidth(series.Width);
			writer.SetStrokeColor(series.Color);
			writer.SetLineStyle(series.LineStyle);
			writer.SetLineCap(series.LineCapStyle);
			writer.SetLineJoin(series.LineJoinStyle);
			bool drawn = false;
			bool open = false;
			for (int i = 0; i < slots.Length - 1; i++)
			{
				if (slots[i] == null || slots[i + 1] == null)
				{
					open = false;
					continue;
				}
				if (!open)
				{
					writer.Write_m_(slots[i].XPos, slots[i].YPos);
				}
				writer.Write_l_(slots[i + 1].XPos, slots[i + 1].YPos);
				open = true;
				drawn = true;
			}
			if (drawn && series.LineStyle != DashPattern.None)
			{
				writer.Write_S();
			}
			else if (drawn)
			{
				writer.Write_n();
			}
			if (plotArea.ClipToPlotArea)
			{
				writer.Write_Q();
			}
			DrawMarkers(writer, plotArea);
		}

		private void DrawMarkers(ContentWriter writer, PlotArea plotArea)
		{
			Marker marker = series.Marker;
			if (marker == null)
			{
				return;
			}
			if (marker.Color == null)
			{
				marker.Color = series.Color;
			}
			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null && InRange(plotArea, slots[i].YPos))
				{
					marker.Draw(writer, slots[i].XPos, slots[i].YPos);
				}
			}
		}

		private static bool InRange(PlotArea plotArea, float y)
		{
			// The tolerance keeps points that sit exactly on the plot area edge.
			float tolerance = 0.001f;
			return !plotArea.ClipToPlotArea || (y + tolerance >= plotArea.Y && y - tolerance <= plotArea.Y + plotArea.Height);
		}

		/// <summary>
		/// Draws the data labels at the placed points. A value's own label replaces the series
		/// label for that value only.
		/// </summary>
		internal void _DrawValues(ContentWriter writer)
		{
			if (slots == null)
			{
				return;
			}
			PlotArea plotArea = series.PlotArea;
			DataLabel label = series.DataLabel;
			for (int i = 0; i < slots.Length; i++)
			{
				IndexedLineValueBase value = slots[i];
				if (value == null)
				{
					continue;
				}
				if (value.DataLabel != null)
				{
					label = value.DataLabel;
				}
				else
				{
					label = series.DataLabel;
				}
				if (label == null || !InRange(plotArea, value.YPos))
				{
					continue;
				}
				label.ApplyDefaults(plotArea.Chart);
				StringBuilder builder = new StringBuilder();
				if (label.ShowValue)
				{
					builder.Append(value.Value.ToString(series.ValueFormat));
				}
				if (label.ShowPosition)
				{
					AppendPart(builder, label, series.XAxis.AxisLabels.GetText(i));
				}
				if (label.ShowSeries)
				{
					AppendPart(builder, label, series.Name);
				}
				label.DrawLabel(writer, value.XPos, value.YPos, label.Prefix + builder.ToString() + label.Suffix, false, false, false, ChartTextBaseline.Default);
			}
		}

		private static void AppendPart(StringBuilder builder, DataLabel label, string text)
		{
			if (builder.Length > 0)
			{
				builder.Append(label.Separator);
			}
			builder.Append(text);
		}
	}
}
