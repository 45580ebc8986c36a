using System.Collections;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Keeps the first value that is not null for a First function.
	/// </summary>
internal class FirstAccumulator : AggregateAccumulator
	{
		/// <summary>
		/// This becomes true once a value that is not DBNull has been taken. After that, later rows
		/// are ignored until it is reset.
		/// </summary>
		private bool isMeasurementSet = false;
		private Expression expression;
		private ArrayList values = null; 
		/// <summary>
		/// This holds the first value found, and stays DBNull until one is found.
		/// </summary>
		private object nullValue = System.DBNull.Value;
		private object pageLevelFirst;

		/// <summary>
		/// Initializes a new instance of a FirstAccumulator class.
		/// </summary>
		internal FirstAccumulator(Expression expression)
		{
			this.expression = expression;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the document.
		/// </summary>
		internal override object GetDocumentComputedValue()
		{
			// Reading the document value resets the state, so the next read searches afresh.
			object returnValue = this.nullValue;
			this.nullValue = System.DBNull.Value;
			this.isMeasurementSet = false;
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
							if(this.pageLevelFirst == null)
							{
								this.pageLevelFirst = 0;
							}
							
							object returnValue = this.pageLevelFirst;
							this.pageLevelFirst = this.PageLevelComputedValues[0];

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
		/// <param name="pageArea">The page that contains the First function.</param>
		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return base.GetPageComputedValue(isFirstCall, pageArea, ref this.pageLevelFirst);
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
		/// Takes the row's value when no value that is not null was taken yet.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if(!this.isMeasurementSet)
			{
				// A DBNull value is stored but does not set the flag, so a later row can still
				// replace it.
				this.nullValue = this.expression.GetObject(layoutElement);
				if(!(nullValue is System.DBNull))
				{
					this.isMeasurementSet = true;
				}
			}
		}

		/// <summary>
		/// Sets PageLevelComputedValue to the first.
		/// </summary>
		/// <param name="page">The page that's being processed.</param>
		internal override void OnFinishPage(PdfPage page)
		{
			// The flag is cleared so the next page takes its own first value.
			this.isMeasurementSet = false;
			// A new page appends an entry. On the same page, the last entry is replaced only while
			// it is still DBNull, so an earlier first value is kept.
			if(page != this.Page)
			{
				this.PageLevelComputedValues.Add(this.nullValue);		
			}
			else if(this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] is System.DBNull)
			{	
					this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1] = this.nullValue;
			}
			this.Page = page;
			this.nullValue = System.DBNull.Value;
		}

		/// <summary>
		/// Takes the oldest recorded value when no value that is not null was taken yet.
		/// </summary>
		internal override void CommitRow()
		{
			if(!this.isMeasurementSet)
			{
				// Uses the same rule as AccumulateRow, but reads the oldest recorded row.
				this.nullValue = this.values[0];
				if(!(this.nullValue is System.DBNull))
				{
					this.isMeasurementSet = true;
				}
			}
			this.values.RemoveAt(0);
			this.Index++;
		}
	}
}
