using Graphics.BelleTor;
using System;
using System.Collections;
using System.Text;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of one stacked area series. Its values are either StackedAreaValueBase (stacked
	/// on the running totals) or AreaValue2 (stacked as a share of each slot's total, for the
	/// percent layouts); one collection holds one kind.
	/// </summary>
	internal abstract class StackedAreaSeriesBase
	{
		private ArrayList values;
		private ArrayList points = new ArrayList();
		private float[] slotValues = new float[0];
		private readonly BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase areaSeries;

		internal StackedAreaSeriesBase(BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase areaSeries)
		{
			this.areaSeries = areaSeries;
		}

		internal BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase StackedAreaSeriesElement
		{
			get { return areaSeries; }
		}

		public int Count
		{
			get { return values == null ? 0 : values.Count; }
		}

		/// <summary>The number of slots, known after _FindSlopes.</summary>
		internal int MaxPosition
		{
			get { return slotValues.Length; }
		}

		/// <summary>One value object per slot (empty slots hold a zero value), built by _ClipValues.</summary>
		internal ArrayList AreaValueArrayList
		{
			get { return points; }
		}

		internal void AddValue(StackedAreaValueBase value)
		{
			value.StackedAreaSeries = areaSeries;
			Store(value);
		}

		internal void AddValue(AreaValue2 value)
		{
			value.StackedAreaSeries = areaSeries;
			Store(value);
		}

		/// <summary>The same instance twice throws, as in the other value collections.</summary>
		private void Store(object value)
		{
			if (values == null)
			{
				values = new ArrayList();
			}
			else if (values.Contains(value))
			{
				throw new ChartException("Same AreaValue object can't be added more than once.");
			}
			values.Add(value);
		}

		/// <summary>The value at a slot; 0 past the end.</summary>
		internal float _GetValue(int slot)
		{
			return slot < slotValues.Length ? slotValues[slot] : 0f;
		}

		/// <summary>
		/// Places the values in their slots: indexed values at their position, dated ones at the
		/// slot of their date, plain ones in the order they were added (which becomes their Index).
		/// </summary>
		internal void _FindSlopes()
		{
			int count = Count;
			int[] slots = new int[count];
			int size = count;
			for (int i = 0; i < count; i++)
			{
				slots[i] = GetSlot(values[i], i);
				if (slots[i] + 1 > size)
				{
					size = slots[i] + 1;
				}
			}
			slotValues = new float[size];
			for (int i = 0; i < count; i++)
			{
				slotValues[slots[i]] = GetValue(values[i]);
			}
		}

		private int GetSlot(object value, int order)
		{
			if (value is IndexedStackedAreaValue)
			{
				return ((IndexedStackedAreaValue)value).Position;
			}
			if (value is PositionedAreaValue)
			{
				return areaSeries.GetIndexedPosition(((PositionedAreaValue)value).Position);
			}
			if (value is IndexedAreaValue)
			{
				return ((IndexedAreaValue)value).Position;
			}
			if (value is DateAreaValue)
			{
				return ((DateAreaValue)value).Indexed;
			}
			if (value is AreaValue2)
			{
				((AreaValue2)value).Index = order;
			}
			else
			{
				((StackedAreaValueBase)value).Index = order;
			}
			return order;
		}

		private static float GetValue(object value)
		{
			return value is AreaValue2 ? ((AreaValue2)value).Value : ((StackedAreaValueBase)value).Value;
		}

		/// <summary>
		/// Builds the per-slot value objects: the value placed at a slot, or a new zero value of the
		/// same kind where the slot is empty.
		/// </summary>
		internal void _ClipValues()
		{
			object[] bySlot = new object[slotValues.Length];
			for (int i = 0; i < Count; i++)
			{
				bySlot[GetSlot(values[i], i)] = values[i];
			}
			bool percent = Count > 0 && values[0] is AreaValue2;
			points = new ArrayList();
			for (int i = 0; i < bySlot.Length; i++)
			{
				if (bySlot[i] == null)
				{
					if (percent)
					{
						AreaValue2 empty = new AreaValue2(0);
						empty.StackedAreaSeries = areaSeries;
						bySlot[i] = empty;
					}
					else
					{
						StackedAreaValueBase empty = new StackedAreaValueBase(0);
						empty.StackedAreaSeries = areaSeries;
						bySlot[i] = empty;
					}
				}
				points.Add(bySlot[i]);
			}
		}

		/// <summary>
		/// Draws this series' band on top of the series before it in the list (index is its place):
		/// each slot's top is the running total of the series up to this one. With totals (the
		/// percent layouts) each top is taken as a share of its slot's total. Without clipping the
		/// band is drawn point by point; with clipping segment by segment, cut at the plot's edges.
		/// </summary>
		internal void _DrawValues(ContentWriter state, PlotArea plotArea, BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase prev, int index, ArrayList list, float[] totals = null)
		{
			int n = points.Count;
			if (Count == 0 || n == 0)
			{
				return;
			}
			if (prev != null && prev.StackedAreaValues.AreaValueArrayList.Count == 0)
			{
				prev = null;
			}
			ArrayList below = prev == null ? null : prev.StackedAreaValues.AreaValueArrayList;
			float[] tops = new float[n];
			for (int slot = 0; slot < n; slot++)
			{
				for (int j = 0; j <= index; j++)
				{
					tops[slot] += ((BelleTor.PageElements.Charting.Series.StackedAreaSeriesBase)list[j]).StackedAreaValues._GetValue(slot);
				}
			}
			state.SetGraphicsMode();
			state.SetFillColor(areaSeries.Color);
			if (plotArea.ClipToPlotArea)
			{
				if (n < 2)
				{
					return;
				}
				for (int m = 0; m < n - 1; m++)
				{
					if (totals == null)
					{
						StackedAreaValueBase value = (StackedAreaValueBase)points[m];
						value.DrawAreaSegment(state, m, n, (StackedAreaValueBase)points[m + 1], prev, tops[m], tops[m + 1], below == null ? null : (StackedAreaValueBase)below[0], (StackedAreaValueBase)points[0], tops[0]);
					}
					else
					{
						AreaValue2 value = (AreaValue2)points[m];
						value.DrawAreaSegment(state, m, Total(totals, m), Total(totals, m + 1), tops[m], tops[m + 1], n, (AreaValue2)points[m + 1], below == null ? null : (AreaValue2)below[0], prev, (AreaValue2)points[0], tops[0]);
					}
				}
				state.Write_f();
			}
			else
			{
				for (int q = 0; q < n; q++)
				{
					bool hasBelow = below != null && q < below.Count;
					if (totals == null)
					{
						((StackedAreaValueBase)points[q]).DrawStackedAreaBand(state, plotArea, q, n, hasBelow ? (StackedAreaValueBase)below[q] : null, prev, tops[q]);
					}
					else
					{
						((AreaValue2)points[q]).DrawAreaPoint(state, plotArea, q, n, hasBelow ? (AreaValue2)below[q] : null, prev, Total(totals, q), tops[q]);
					}
				}
			}
		}

		private static float Total(float[] totals, int slot)
		{
			return slot < totals.Length ? totals[slot] : 0f;
		}

		/// <summary>Draws the series' marker at each point laid out by the last _DrawValues.</summary>
		internal void _DrawValues(ContentWriter state)
		{
			Marker marker = areaSeries.Marker;
			if (marker == null)
			{
				return;
			}
			if (marker.Color == null)
			{
				marker.Color = areaSeries.Color;
			}
			PlotArea plotArea = areaSeries.PlotArea;
			for (int i = 0; i < points.Count; i++)
			{
				float x = GetX(points[i]);
				float y = GetY(points[i]);
				if (!plotArea.ClipToPlotArea || (y <= plotArea.Y + plotArea.Height && y >= plotArea.Y))
				{
					marker.Draw(state, x, y);
				}
			}
		}

		private static float GetX(object value)
		{
			return value is AreaValue2 ? ((AreaValue2)value).XPoint : ((StackedAreaValueBase)value).XPoint;
		}

		private static float GetY(object value)
		{
			return value is AreaValue2 ? ((AreaValue2)value).YPoint : ((StackedAreaValueBase)value).YPoint;
		}

		/// <summary>
		/// Writes each point's label: a value's own label, else the series' one; a label stays in
		/// effect for the later points that have none.
		/// </summary>
		internal void _DrawDataLabels(PlotArea plotArea, ContentWriter state)
		{
			DataLabel label = areaSeries.DataLabel;
			for (int i = 0; i < points.Count; i++)
			{
				object point = points[i];
				DataLabel own = point is AreaValue2 ? ((AreaValue2)point).DataLabel : ((StackedAreaValueBase)point).DataLabel;
				if (own != null)
				{
					label = own;
				}
				float y = GetY(point);
				if (label == null || (plotArea.ClipToPlotArea && (y + 0.001f < plotArea.Y || y + 0.001f > plotArea.Y + plotArea.Height)))
				{
					continue;
				}
				label.ApplyDefaults(plotArea.Chart);
				StringBuilder text = new StringBuilder();
				text.Append(label.Prefix);
				if (label.ShowValue)
				{
					text.Append(GetValue(point).ToString(areaSeries.ValueFormat));
				}
				if (label.ShowPosition)
				{
					if (text.Length > 0)
					{
						text.Append(label.Separator);
					}
					text.Append(areaSeries.XAxis.AxisLabels.GetText(i));
				}
				if (label.ShowSeries)
				{
					if (text.Length > 0)
					{
						text.Append(label.Separator);
					}
					text.Append(areaSeries.Name);
				}
				text.Append(label.Suffix);
				label.DrawRotatedLabel(state, GetX(point), y, text.ToString());
			}
		}
	}
}
