using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Values
{
	/// <summary>
	/// The values of one member of a stacked column plot (a Series.StackedColumnSeriesBase). Each
	/// value gets a slot along the X axis: its Position (StackedColumnValue), its Indexed slot
	/// (date-time values) or its insertion order; the plot stacks the members slot by slot.
	/// </summary>
	internal abstract class StackedColumnSeriesBase
	{
		private readonly ArrayList values = new ArrayList();

		private readonly BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase element;

		private float[] positionArray = new float[0];

		private StackedColumnValueBase[] slotValues = new StackedColumnValueBase[0];

		internal StackedColumnSeriesBase(BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase element)
		{
			this.element = element;
		}

		internal BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase StackedColumnSeriesElement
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
		internal void AddValue(StackedColumnValueBase value)
		{
			if (values.Contains(value))
			{
				throw new ChartException("Same StackedColumnValue object can't be added more than once.");
			}
			values.Add(value);
			value.StackedColumnSeriesElement = element;
			if (value is StackedColumnValue)
			{
				element.MaxPosition = ((StackedColumnValue)value).Position;
				element.MinPosition = ((StackedColumnValue)value).Position;
			}
			else if (value is DateTimeStackedColumnValue2)
			{
				element.MaxDate = ((DateTimeStackedColumnValue2)value).Position;
				element.MinDate = ((DateTimeStackedColumnValue2)value).Position;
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
				StackedColumnValueBase value = (StackedColumnValueBase)values[i];
				if (value is StackedColumnValue)
				{
					slots[i] = ((StackedColumnValue)value).Position;
				}
				else if (value is DateTimeStackedColumnValue2)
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
			slotValues = new StackedColumnValueBase[size];
			for (int i = 0; i < values.Count; i++)
			{
				positionArray[slots[i]] = ((StackedColumnValueBase)values[i]).Value;
				slotValues[slots[i]] = (StackedColumnValueBase)values[i];
			}
		}

		internal StackedColumnValueBase GetValueAt(int slot)
		{
			return slot < slotValues.Length ? slotValues[slot] : null;
		}

		/// <summary>
		/// Draws this member's segment of every stack: series[index] is this member and the ones
		/// before it lie below; offset is the stack's place among the stacked column plots and
		/// count their number.
		/// </summary>
		internal void _DrawValues(ContentWriter state, BelleTor.PageElements.Charting.Series.StackedColumnSeriesBase[] series, int index, int offset, int count)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				StackedColumnValueBase value = slotValues[slot];
				if (value == null)
				{
					continue;
				}
				StackedColumnValueBase below = null;
				for (int k = index - 1; k >= 0 && below == null; k--)
				{
					below = series[k].StackedColumnValues.GetValueAt(slot);
				}
				value.Layout(state, below, slot, offset, count, index);
			}
			// No outline is drawn when the series has no border colour.
			if (element.BorderColor != null && element.BorderWidth > 0)
			{
				state.SetLineWidth(element.BorderWidth);
				state.SetLineStyle(DashPattern.Solid);
				state.SetStrokeColor(element.BorderColor);
				for (int slot = 0; slot < slotValues.Length; slot++)
				{
					if (slotValues[slot] != null && slotValues[slot].BarHeight != 0)
					{
						slotValues[slot].DrawBorder(state);
					}
				}
			}
		}

		/// <summary>Draws the data labels, after every series and the axes.</summary>
		internal void _DrawValues(ContentWriter state)
		{
			for (int slot = 0; slot < slotValues.Length; slot++)
			{
				if (slotValues[slot] != null && slotValues[slot].BarHeight != 0)
				{
					slotValues[slot].DrawDataLabel(state, slot);
				}
			}
		}
	}
}
