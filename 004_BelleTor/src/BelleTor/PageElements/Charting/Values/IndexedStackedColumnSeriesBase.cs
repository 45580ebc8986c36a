using System;
using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of one member of a stacked column series (a ColumnSeriesBase). Each value gets a
	/// slot along the X axis: its Position (indexed values), its date's index (date-time values) or
	/// its insertion order (plain values). The container stacks the members slot by slot.
	/// </summary>
	internal abstract class IndexedStackedColumnSeriesBase
	{
		private readonly ArrayList values = new ArrayList();

		private readonly ColumnSeriesBase element;

		/// <summary>Value per slot after ComputePositions; 0 where a slot has no value.</summary>
		private float[] positionArray = new float[0];

		private IndexedStackedColumnValueBase[] slotValues = new IndexedStackedColumnValueBase[0];

		internal IndexedStackedColumnSeriesBase(ColumnSeriesBase element)
		{
			this.element = element;
		}

		internal ColumnSeriesBase StackedColumnSeriesElement
		{
			get { return element; }
		}

		public int Count
		{
			get { return values.Count; }
		}

		internal float[] PositionArray
		{
			get { return positionArray; }
		}

		/// <summary>
		/// Binds the value to the series and widens the series' position (or date) range. Adding
		/// the same object twice throws.
		/// </summary>
		internal void AddValue(IndexedStackedColumnValueBase value)
		{
			if (values.Contains(value))
			{
				throw new ChartException("Same StackedColumnValue object can't be added more than once.");
			}
			values.Add(value);
			value.StackedColumnSeriesElement = element;
			if (value is IndexedStackedColumnValue)
			{
				int position = ((IndexedStackedColumnValue)value).Position;
				element.MaxPosition = position;
				element.MinPosition = position;
			}
			else if (value is DateTimeStackedColumnValue)
			{
				DateTime position = ((DateTimeStackedColumnValue)value).Position;
				element.MaxDate = position;
				element.MinDate = position;
			}
			else
			{
				element.MaxPosition = values.Count - 1;
				element.MinPosition = 0;
			}
		}

		/// <summary>
		/// Places every value in its slot. A later value on the same slot replaces the earlier one.
		/// </summary>
		internal void ComputePositions()
		{
			int size = 0;
			int[] slots = new int[values.Count];
			for (int i = 0; i < values.Count; i++)
			{
				IndexedStackedColumnValueBase value = (IndexedStackedColumnValueBase)values[i];
				if (value is IndexedStackedColumnValue)
				{
					slots[i] = ((IndexedStackedColumnValue)value).Position;
				}
				else if (value is DateTimeStackedColumnValue)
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
			slotValues = new IndexedStackedColumnValueBase[size];
			for (int i = 0; i < values.Count; i++)
			{
				positionArray[slots[i]] = ((IndexedStackedColumnValueBase)values[i]).Value;
				slotValues[slots[i]] = (IndexedStackedColumnValueBase)values[i];
			}
		}

		/// <summary>The value in a slot, or null.</summary>
		internal IndexedStackedColumnValueBase GetValueAt(int slot)
		{
			return slot < slotValues.Length ? slotValues[slot] : null;
		}

		/// <summary>
		/// Draws this member's segment of every stack: listArray[i] is this member, the members
		/// below it come first; position is the stack's place among the stacked column series and
		/// numberOfSeries their count; listPositions holds each slot's total of absolute values.
		/// </summary>
		internal void WriteStackedValues(ContentWriter stream, ColumnSeriesBase[] listArray, int i, int position, int numberOfSeries, float[] listPositions)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				IndexedStackedColumnValueBase value = slotValues[slot];
				if (value == null)
				{
					continue;
				}
				IndexedStackedColumnValueBase below = null;
				for (int k = i - 1; k >= 0 && below == null; k--)
				{
					below = listArray[k].StackedColumnValues.GetValueAt(slot);
				}
				value.Layout(stream, below, slot, position, numberOfSeries, i, slot < listPositions.Length ? listPositions[slot] : 0f);
			}
			// No outline is drawn when the series has no border colour.
			if (element.BorderColor != null && element.BorderWidth > 0)
			{
				stream.SetLineWidth(element.BorderWidth);
				stream.SetLineStyle(DashPattern.Solid);
				stream.SetStrokeColor(element.BorderColor);
				for (int slot = 0; slot < slotValues.Length; slot++)
				{
					if (slotValues[slot] != null && slotValues[slot].BarHeight != 0)
					{
						slotValues[slot].DrawBorder(stream);
					}
				}
			}
		}

		/// <summary>Draws the data labels, after every series and the axes.</summary>
		internal void WriteValues(ContentWriter stream)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				if (slotValues[slot] != null && slotValues[slot].BarHeight != 0)
				{
					slotValues[slot].DrawDataLabel(stream, slot);
				}
			}
		}
	}
}
