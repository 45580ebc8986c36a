using System;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Keeps the largest value for a Max function.
	/// </summary>
internal class MaxAccumulator : AggregateAccumulator
	{
		/// <summary>
		/// This is the next free slot in values.
		/// </summary>
		private int index = 0;
		private object[] values = null; 
		private Expression expression;
		/// <summary>
		/// This is the current maximum. It is null or DBNull while no value has been taken.
		/// </summary>
		private object lastValue = null;
		/// <summary>
		/// This is the page maximum held from the previous page read.
		/// </summary>
		private object heldPageValue = null;

		/// <summary>
		/// Initializes a new instance of a MaxAccumulator class.
		/// </summary>
		internal MaxAccumulator(Expression expression)
		{
			this.expression = expression;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the document.
		/// </summary>
		internal override object GetDocumentComputedValue()
		{
			// With no value the result is DBNull. Either way, the maximum is reset for the next
			// read.
			object lValue = this.lastValue;
			this.lastValue = null;
			if(lValue != null)
			{
				return lValue;
			}
			return System.DBNull.Value;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page.</param>
		internal override object ReadPageValue(bool isFirstCall)
		{
			object value = decimal.Zero;
			if(this.PageLevelComputedValues != null)
			{
				if(this.PageLevelComputedValues.Count != 0)
				{
					if(this.PageLevelComputedValues[0]!=null)
					{
						// On the first call this returns the held maximum from the previous read
						// and keeps the head of the queue, so results lag one page behind. Before
						// any read, the held value is decimal zero.
						if(isFirstCall)
						{
							if(this.heldPageValue == null)
							{
								this.heldPageValue = decimal.Zero;
							}

							object returnValue = this.heldPageValue;
							this.heldPageValue = this.PageLevelComputedValues[0];

							this.PageLevelComputedValues.RemoveAt(0);
							return returnValue;
						}
						else
						{
							value = this.PageLevelComputedValues[0];
							this.PageLevelComputedValues.RemoveAt(0);
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page area.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page area.</param>
		/// <param name="pageArea">The page that contains the Max function.</param>
		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return base.GetPageComputedValue(isFirstCall, pageArea, ref this.heldPageValue);
		}

		/// <summary>
		/// Takes the row's value when it is larger than the current maximum.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if(this.expression != null)
			{
				// Rows with no value never change the maximum.
				if(this.expression.IsNull(layoutElement))
				{
					return;
				}
			}

			// The first value is taken without comparison.
			if(this.lastValue is System.DBNull || this.lastValue == null)
			{
				this.lastValue = this.expression.GetDecimal(layoutElement);
			}
			else
			{
				decimal lValue = Expression.AsDecimal(this.lastValue);
				decimal current = this.expression.GetDecimal(layoutElement);

				if(current > lValue)
				{
					this.lastValue = current;
				}
			}
		}

		/// <summary>
		/// Records the expression value of the current row.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void OnStartLayout(LayoutContext layoutElement)
		{	
			if(this.values == null)
			{
				this.values = new object[10];
			}

			// When the array is full it doubles in size, for example from 10 to 20 to 40 slots.
			if(this.index == this.values.Length)
			{
				object[] temp = new object[this.values.Length*2];
				this.values.CopyTo(temp, 0);
				this.values = temp;
			}

			this.values[index++] = this.expression.GetObject(layoutElement);
		}

		/// <summary>
		/// Takes the oldest recorded value when it is larger than the current maximum.
		/// </summary>	
		internal override void CommitRow()
		{	
			// DBNull rows are skipped. Other values are compared as decimals.
			if(!(this.values[0] is System.DBNull))
			{
				if((this.lastValue is System.DBNull || this.lastValue == null) || Expression.AsDecimal(this.values[0]) > Expression.AsDecimal(this.lastValue))
				{
					this.lastValue = this.values[0];
				}
			}

			this.values = AggregateAccumulator.Shrink(this.values);
			this.index--;
			this.Index++;
		}

		/// <summary>
		/// Stores the maximum for each page.
		/// </summary>	
		internal override void OnFinishPage(PdfPage page)
		{
			if(page != this.Page)
			{
				// A new page appends its maximum, or DBNull when the page had no value.
				this.PageLevelComputedValues.Add(this.lastValue == null ? DBNull.Value: this.lastValue);		
			}
			else
			{
				this.PageLevelComputedValues.TrimToSize(); 
				// When there is no value, this returns early and leaves lastValue and Page
				// unchanged.
				if(this.lastValue is DBNull || this.lastValue == null)
				{
					return;
				}

				// On the same page, the larger value is kept. Example: an entry of 8 and a
				// lastValue of 12 give 12.
				if(this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] is DBNull || Expression.AsDecimal(this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1]) < Expression.AsDecimal(this.lastValue))
				{
					this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] = this.lastValue;
				}
			}
			// Reset so the next page starts with no maximum.
			this.lastValue = null;
			this.Page = page;
		}
	}
}
