using System;
using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of one member of a stacked bar series (a Series.StackedBarSeriesBase). Each
	/// value gets a slot along the Y axis: its Position (indexed values), its date's index
	/// (date-time values) or its insertion order; the stack draws the members slot by slot.
	/// </summary>
	internal abstract class StackedBarSeriesBase
	{
		private readonly ArrayList values = new ArrayList();

		private readonly BelleTor.PageElements.Charting.Series.StackedBarSeriesBase element;

		private float[] positionArray = new float[0];

		private IndexedStackedBarValueBase[] slotValues = new IndexedStackedBarValueBase[0];

		internal StackedBarSeriesBase(BelleTor.PageElements.Charting.Series.StackedBarSeriesBase element)
		{
			this.element = element;
		}

		internal BelleTor.PageElements.Charting.Series.StackedBarSeriesBase StackedBarSeriesElement
		{
			get { return element; }
		}

		public int Count
		{
			get { return values.Count; }
		}

		/// <summary>Value per slot after _FindStackedPositions; 0 where a slot has no value.</summary>
		internal float[] PositionArray
		{
			get { return positionArray; }
		}

		/// <summary>Binds the value to the series and widens its position or date range; the same object twice throws.</summary>
		internal void AddValue(IndexedStackedBarValueBase value)
		{
			if (values.Contains(value))
			{
				throw new ChartException("Same StackedBarValue object can't be added more than once.");
			}
			values.Add(value);
			value.StackedBarSeriesElement = element;
			int position = GetPosition(value);
			if (position >= 0)
			{
				element.MaxPosition = position;
				element.MinPosition = position;
			}
			else if (GetDate(value) != DateTime.MinValue)
			{
				element.MaxDate = GetDate(value);
				element.MinDate = GetDate(value);
			}
			else
			{
				element.MaxPosition = values.Count - 1;
				element.MinPosition = 0;
			}
		}

		/// <summary>Places every value in its slot; a later value on the same slot replaces the earlier one.</summary>
		internal void _FindStackedPositions()
		{
			int size = 0;
			int[] slots = new int[values.Count];
			for (int i = 0; i < values.Count; i++)
			{
				IndexedStackedBarValueBase value = (IndexedStackedBarValueBase)values[i];
				if (GetPosition(value) >= 0)
				{
					slots[i] = GetPosition(value);
				}
				else if (GetDate(value) != DateTime.MinValue)
				{
					slots[i] = value.Indexed;
				}
				else
				{
					value.Indexed = i;
					slots[i] = i;
				}
				if (slots[i] < 0)
				{
					throw new ChartException("position should not be less than zero.");
				}
				if (slots[i] + 1 > size)
				{
					size = slots[i] + 1;
				}
			}
			positionArray = new float[size];
			slotValues = new IndexedStackedBarValueBase[size];
			for (int i = 0; i < values.Count; i++)
			{
				positionArray[slots[i]] = ((IndexedStackedBarValueBase)values[i]).Value;
				slotValues[slots[i]] = (IndexedStackedBarValueBase)values[i];
			}
		}

		internal IndexedStackedBarValueBase GetValueAt(int slot)
		{
			return slot < slotValues.Length ? slotValues[slot] : null;
		}

		/// <summary>
		/// Draws this member's segment of every stack at its value's length (a total of 100
		/// makes Prepare's share the value itself): series[index] is this member and the ones
		/// before it lie further left; offset is the stack's place among the stacked bar series
		/// and count their number.
		/// </summary>
		internal void _DrawValues(ContentWriter state, BelleTor.PageElements.Charting.Series.StackedBarSeriesBase[] series, int index, int offset, int count)
		{
			float[] totals = new float[slotValues.Length];
			for (int slot = 0; slot < totals.Length; slot++)
			{
				totals[slot] = 100f;
			}
			DrawStacked(state, series, index, offset, count, totals);
		}

		/// <summary>As _DrawValues, but each segment takes its share of the slot's total (percent stacking).</summary>
		internal void DrawStacked(ContentWriter state, BelleTor.PageElements.Charting.Series.StackedBarSeriesBase[] series, int index, int offset, int count, float[] totals)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				IndexedStackedBarValueBase value = slotValues[slot];
				if (value == null)
				{
					continue;
				}
				IndexedStackedBarValueBase before = null;
				for (int k = index - 1; k >= 0 && before == null; k--)
				{
					before = series[k].StackedBarValues.GetValueAt(slot);
				}
				value.Prepare(state, before, slot, offset, count, index, slot < totals.Length ? totals[slot] : 0f);
			}
			// No outline is drawn when the series has no border colour.
			if (element.BorderColor != null && element.BorderWidth > 0)
			{
				state.SetLineWidth(element.BorderWidth);
				state.SetLineStyle(DashPattern.Solid);
				state.SetStrokeColor(element.BorderColor);
				for (int slot = 0; slot < slotValues.Length; slot++)
				{
					if (slotValues[slot] != null && slotValues[slot].BarWidth != 0)
					{
						slotValues[slot].DrawBar(state);
					}
				}
			}
		}

		/// <summary>Draws the data labels, after every series and the axes.</summary>
		internal void _DrawValues(ContentWriter state)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				if (slotValues[slot] != null && slotValues[slot].BarWidth != 0)
				{
					slotValues[slot].WriteDataLabel(state, slot);
				}
			}
		}

		private static int GetPosition(IndexedStackedBarValueBase value)
		{
			if (value is IndexedStackedBarValue)
			{
				return ((IndexedStackedBarValue)value).Position;
			}
			if (value is StackedBarValue)
			{
				return ((StackedBarValue)value).Position;
			}
			return -1;
		}

		private static DateTime GetDate(IndexedStackedBarValueBase value)
		{
			if (value is DateTimeStackedBarValue)
			{
				return ((DateTimeStackedBarValue)value).Position;
			}
			if (value is DatedAreaValue)
			{
				return ((DatedAreaValue)value).Position;
			}
			return DateTime.MinValue;
		}
	}
}
