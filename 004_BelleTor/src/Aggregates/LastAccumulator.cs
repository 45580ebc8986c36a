using System.Collections;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Keeps the last value that is not null for a Last function.
	/// </summary>
internal class LastAccumulator : AggregateAccumulator
	{
		private Expression expression;
		private ArrayList values = null; 
		/// <summary>
		/// This holds the latest value that is not DBNull. It is DBNull when no such value has been
		/// seen.
		/// </summary>
		private object nullValue = System.DBNull.Value;
		private object pageLevelLast;

		/// <summary>
		/// Initializes a new instance of a LastAccumulator class.
		/// </summary>
		internal LastAccumulator(Expression expression)
		{
			this.expression = expression;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the document.
		/// </summary>
		internal override object GetDocumentComputedValue()
		{
			// Reading the document value resets it to DBNull.
			object returnValue = this.nullValue;
			this.nullValue = System.DBNull.Value;
			return returnValue;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page.</param>
		internal override object ReadPageValue(bool isFirstCall)
		{
			object pageValue = null;
			if(this.PageLevelComputedValues != null)
			{
				if(this.PageLevelComputedValues.Count != 0)
				{
					if(this.PageLevelComputedValues[0]!=null)
					{
						// On the first call this returns the value held from the previous read and
						// keeps the head of the queue, so results lag one page behind. Before any
						// read, the held value is 0.
						if(isFirstCall)
						{
							if(this.pageLevelLast == null)
							{
								this.pageLevelLast = 0;
							}
			
							object returnValue = this.pageLevelLast;
							this.pageLevelLast = this.PageLevelComputedValues[0];

							this.PageLevelComputedValues.RemoveAt(0);
							return returnValue;
						}
						else
						{
							pageValue = this.PageLevelComputedValues[0];
							this.PageLevelComputedValues.RemoveAt(0);
						}
					}
				}
			}
			return pageValue;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page area.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page area.</param>
		/// <param name="pageArea">The page that contains the Last function.</param>
		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return base.GetPageComputedValue(isFirstCall, pageArea, ref this.pageLevelLast);
		}

		/// <summary>
		/// Records the expression value of the current row.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void OnStartLayout(LayoutContext layoutElement)
		{
			if(this.values == null)
			{
				this.values = new System.Collections.ArrayList(10);
			}

			this.values.Add(this.expression.GetObject(layoutElement));
		}
		
		/// <summary>
		/// Takes the row's value when it is not null.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			object val = this.expression.GetObject(layoutElement);
			// A DBNull row is skipped, so the earlier value stays.
			if(!(val is System.DBNull))
			{
				this.nullValue = val;
			}
		}

		/// <summary>
		/// Takes the oldest recorded value when it is not null.
		/// </summary>
		internal override void CommitRow()
		{
			if(!(this.values[0] is System.DBNull))
			{
				this.nullValue = this.values[0];
			}
			this.values.RemoveAt(0);
			this.Index++;
		}

		/// <summary>
		/// Sets PageLevelComputedValue to the last.
		/// </summary>
		/// <param name="page">The page that's being processed.</param>
		internal override void OnFinishPage(PdfPage page)
		{
			// A new page appends an entry. On the same page, the last entry is overwritten with
			// the current value when there is one.
			if(this.Page != page)
			{
				this.PageLevelComputedValues.Add(this.nullValue);		
			}
			else if(!(this.nullValue is System.DBNull))
			{
				this.PageLevelComputedValues.TrimToSize(); 
				this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] = this.nullValue;
			}
			// Reset so the next page starts with no value.
			this.nullValue = System.DBNull.Value;
			this.Page = page;
		}
	}
}
