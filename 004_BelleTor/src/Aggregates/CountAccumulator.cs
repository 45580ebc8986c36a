using System;
using System.Collections;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Keeps the running count for a Count function.
	/// </summary>
internal class CountAccumulator : AggregateAccumulator
	{
		/// <summary>
		/// This is the running count for the current page. OnFinishPage and
		/// GetDocumentComputedValue reset it to zero.
		/// </summary>
		private int counter = 0; 
		private Expression expression;
		/// <summary>
		/// This is a queue with one entry per row: 1 if the row counts and 0 if it does not.
		/// OnStartLayout appends entries and CommitRow takes them oldest first.
		/// </summary>
		private ArrayList values = null; 
		private object pageLevelSumofSquares;

		/// <summary>
		/// Initializes a new instance of a CountAccumulator class.
		/// </summary>
		internal CountAccumulator(Expression expression)
		{
			this.expression = expression;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the document.
		/// </summary>
		internal override object GetDocumentComputedValue()
		{
			// Reading the document value resets the count, so the next read starts from zero.
			int temp = this.counter;
			this.counter = 0;
			return temp;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page.</param>
		internal override object ReadPageValue(bool isFirstCall)
		{
			// When no page values are stored, the result is 0.
			object value = 0;
			if(this.PageLevelComputedValues != null)
			{
				if(this.PageLevelComputedValues.Count != 0)
				{
					if(this.PageLevelComputedValues[0]!=null)
					{
						// On the first call this returns the value held from the previous read and
						// keeps the head of the queue for the next read, so results lag one page
						// behind. Example: with a queue of [3, 5], the first call returns 0 and
						// holds 3, and the next first call returns 3 and holds 5.
						if(isFirstCall)
						{
							if(this.pageLevelSumofSquares == null)
							{
								this.pageLevelSumofSquares = 0;
							}

							object returnValue = this.pageLevelSumofSquares;
							this.pageLevelSumofSquares = this.PageLevelComputedValues[0];

							this.PageLevelComputedValues.RemoveAt(0);
							return returnValue;
						}
						else
						{
							// On later calls the head of the queue is returned directly.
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
		/// <param name="pageArea">The page that contains the Count function.</param>
		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return base.GetPageComputedValue(isFirstCall, pageArea, ref this.pageLevelSumofSquares);
		}
	
		/// <summary>
		/// Records whether the current row is counted.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void OnStartLayout(LayoutContext layoutElement)
		{
			if(this.values == null)
			{
				this.values = new System.Collections.ArrayList(10);
			}

			if(this.expression == null)
			{
				// With '*', every row counts.
				this.values.Add(1);
			}
			else
			{
				if(this.expression.IsNull(layoutElement))
				{
					this.values.Add(0);
				}
				else
				{
					this.values.Add(1);
				}
			}
		}

		/// <summary>
		/// Increments the count for the current row.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if(this.expression == null)
			{
				this.counter++;
			}
			else
			{
				if(!this.expression.IsNull(layoutElement))
				{
					this.counter++;
				}
			}
		}

		/// <summary>
		/// Adds the recorded value of the oldest row to the count.
		/// </summary>
		internal override void CommitRow()
		{
			// values[0] must exist, so every CommitRow needs an earlier OnStartLayout for the same
			// row.
			this.counter+=Expression.AsInt32(this.values[0]);
			this.values.RemoveAt(0);
			this.Index++;
		}

		/// <summary>
		/// Adds the count to the current page's value, or starts a new value when the page changed.
		/// </summary>
		/// <param name="page">The page that's being processed.</param>
		internal override void OnFinishPage(PdfPage page)
		{
			// When the page has not changed, the count is added to that page's last entry instead
			// of making a new one. Example: an entry of 4 and a counter of 3 give 7.
			if(page == this.Page)
			{
				this.PageLevelComputedValues.TrimToSize(); 
				this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] = Expression.AsInt32(this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1]) + this.counter;
			}
			else
			{
				this.PageLevelComputedValues.Add(this.counter);
			}
			// Reset so the next page counts from zero.
			this.counter = 0;
			this.Page = page;
		}
	}
}
