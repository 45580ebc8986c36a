using System;
using System.Collections;
using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// Base collection of the values of a line series in a percentage stack (StackedLineGroup).
	/// Values are laid out by position; each series is drawn at its running share of the
	/// per-position total of all series.
	/// </summary>
	internal abstract class Stacked100PercentLineSeriesBase
	{
		private ArrayList lineValues = new ArrayList();

		private LineSeriesBase lineSeries;

		/// <summary>Value per position slot; float.MaxValue marks an empty slot.</summary>
		private float[] positionValues;

		private Stacked100PercentLineValueBase[] slotValues;

		internal Stacked100PercentLineSeriesBase(LineSeriesBase lineSeries)
		{
			this.lineSeries = lineSeries;
		}

		internal LineSeriesBase Stacked100PercentLineSeriesElement
		{
			get { return lineSeries; }
		}

		internal ArrayList ValueList
		{
			get { return lineValues; }
		}

		public int Count
		{
			get { return lineValues.Count; }
		}

		/// <summary>
		/// Sets the owning series on the value, so it can read the axes when drawn. The same
		/// instance can't be added twice.
		/// </summary>
		internal void AddValue(Stacked100PercentLineValueBase value)
		{
			if (lineValues.Contains(value))
			{
				throw new ChartException("Same LineValue object can't be added more than once.");
			}
			value.StackedLineSeries = lineSeries;
			lineValues.Add(value);
		}

		/// <summary>
		/// Lays the values out by position: indexed values at their Position, date values at the
		/// slot of their date, plain values in add order (recorded in Index). A later value at the
		/// same slot replaces an earlier one.
		/// </summary>
		internal void CalculateMaxPosition()
		{
			positionValues = new float[lineValues.Count];
			slotValues = new Stacked100PercentLineValueBase[lineValues.Count];
			for (int i = 0; i < positionValues.Length; i++)
			{
				positionValues[i] = float.MaxValue;
			}
			for (int i = 0; i < lineValues.Count; i++)
			{
				Stacked100PercentLineValueBase lv = (Stacked100PercentLineValueBase)lineValues[i];
				int pos;
				if (lv is Stacked100PercentLineValue)
				{
					pos = ((Stacked100PercentLineValue)lv).Position;
				}
				else if (lv is DateTimeLineValue)
				{
					pos = ((DateTimeLineValue)lv).Indexed;
				}
				else
				{
					pos = i;
					lv.Index = i;
				}
				if (pos < 0)
				{
					continue;
				}
				if (pos >= positionValues.Length)
				{
					ExpandValues(pos);
				}
				positionValues[pos] = lv.Value;
				slotValues[pos] = lv;
			}
		}

		private void ExpandValues(int pos)
		{
			float[] temp = new float[pos + 1];
			Stacked100PercentLineValueBase[] tempValues = new Stacked100PercentLineValueBase[pos + 1];
			for (int j = 0; j < temp.Length; j++)
			{
				temp[j] = float.MaxValue;
			}
			Array.Copy(positionValues, temp, positionValues.Length);
			Array.Copy(slotValues, tempValues, slotValues.Length);
			positionValues = temp;
			slotValues = tempValues;
		}

		/// <summary>Number of position slots after CalculateMaxPosition; 0 before.</summary>
		internal int MaxPosition
		{
			get { return positionValues == null ? 0 : positionValues.Length; }
		}

		/// <summary>The value at a position slot; an empty slot or one past the end counts as 0.</summary>
		internal float GetValue(int position)
		{
			if (positionValues != null && position < positionValues.Length && positionValues[position] != float.MaxValue)
			{
				return positionValues[position];
			}
			return 0;
		}

		/// <summary>
		/// Sum of the absolute values of series 0 through index at a position.
		/// </summary>
		private static float SumUpTo(int index, int position, IList seriesList)
		{
			float sum = 0;
			for (int k = 0; k <= index; k++)
			{
				float v = ((LineSeriesBase)seriesList[k]).StackedLineValues.GetValue(position);
				sum += v < 0 ? -v : v;
			}
			return sum;
		}

		/// <summary>
		/// Draws this series' line at its running share of each position total (totals), the
		/// series before it in seriesList stacked below, then its markers. A gap leaves the line
		/// open.
		/// </summary>
		internal void WriteStackedLinePositions(ContentWriter writer, float[] totals, int index, IList seriesList)
		{
			if (positionValues == null || positionValues.Length == 0)
			{
				return;
			}
			PlotArea plotArea = lineSeries.PlotArea;
			writer.SetGraphicsMode();
			writer.SetLineWidth(lineSeries.Width);
			writer.SetStrokeColor(lineSeries.Color);
			writer.SetLineStyle(lineSeries.LineStyle);
			writer.SetLineCap(lineSeries.LineCapStyle);
			writer.SetLineJoin(lineSeries.LineJoinStyle);

			int count = Math.Min(positionValues.Length, totals.Length);
			// Every value gets its point first, so single values still get a marker and label.
			for (int i = 0; i < count; i++)
			{
				if (slotValues[i] != null)
				{
					slotValues[i].DrawStraightLine(writer, i, null, totals[i], 0, SumUpTo(index, i, seriesList), 0);
				}
			}

			bool drawn = false;
			bool previousInRange = true;
			for (int i = 0; i < count - 1; i++)
			{
				Stacked100PercentLineValueBase lv = slotValues[i];
				Stacked100PercentLineValueBase next = slotValues[i + 1];
				if (lv == null || next == null)
				{
					previousInRange = true;
					continue;
				}
				float start = SumUpTo(index, i, seriesList);
				float end = SumUpTo(index, i + 1, seriesList);
				if (plotArea.ClipToPlotArea)
				{
					lv.DrawClippedLine(writer, i, next, totals[i], totals[i + 1], start, end, previousInRange, previousInRange ? 'm' : 'l', 'l');
					previousInRange = false;
				}
				else
				{
					lv.DrawStraightLine(writer, i, next, totals[i], totals[i + 1], start, end);
				}
				drawn = true;
			}
			if (drawn && lineSeries.LineStyle != DashPattern.None)
			{
				writer.Write_S();
			}
			DrawMarkers(writer, plotArea);
		}

		private void DrawMarkers(ContentWriter writer, PlotArea plotArea)
		{
			Marker marker = lineSeries.Marker;
			if (marker == null)
			{
				return;
			}
			if (marker.Color == null)
			{
				marker.Color = lineSeries.Color;
			}
			for (int i = 0; i < slotValues.Length; i++)
			{
				Stacked100PercentLineValueBase lv = slotValues[i];
				if (lv != null && InRange(plotArea, lv.YPos))
				{
					marker.Draw(writer, lv.XPos, lv.YPos);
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
		/// Draws the data labels at the points placed by WriteStackedLinePositions. A value's own
		/// label replaces the series label for that value only. The share is the value over the
		/// position total (totals).
		/// </summary>
		internal void WriteLinePositions(ContentWriter writer, float[] totals)
		{
			if (slotValues == null)
			{
				return;
			}
			PlotArea plotArea = lineSeries.PlotArea;
			DataLabel label = lineSeries.DataLabel;
			for (int i = 0; i < slotValues.Length; i++)
			{
				Stacked100PercentLineValueBase lv = slotValues[i];
				if (lv == null)
				{
					continue;
				}
				if (lv.DataLabel != null)
				{
					label = lv.DataLabel;
				}
				else
				{
					label = lineSeries.DataLabel;
				}
				if (label == null || !InRange(plotArea, lv.YPos))
				{
					continue;
				}
				label.ApplyDefaults(plotArea.Chart);
				StringBuilder builder = new StringBuilder();
				builder.Append(label.Prefix);
				if (label.ShowValue)
				{
					builder.Append(lv.Value.ToString(lineSeries.ValueFormat));
				}
				if (label.ShowPercentage && i < totals.Length && totals[i] != 0)
				{
					float share = Math.Abs(lv.Value) / totals[i];
					string format = lineSeries.PercentageFormat;
					AppendPart(builder, label, (format.IndexOf('%') != -1 ? share : share * 100).ToString(format));
				}
				if (label.ShowPosition)
				{
					AppendPart(builder, label, lineSeries.XAxis.AxisLabels.GetText(i));
				}
				if (label.ShowSeries)
				{
					AppendPart(builder, label, lineSeries.Name);
				}
				builder.Append(label.Suffix);
				label.DrawLabel(writer, lv.XPos, lv.YPos, builder.ToString(), false, false, false, ChartTextBaseline.Default);
			}
		}

		private static void AppendPart(StringBuilder builder, DataLabel label, string text)
		{
			if (builder.Length > label.Prefix.Length)
			{
				builder.Append(label.Separator);
			}
			builder.Append(text);
		}
	}
}
