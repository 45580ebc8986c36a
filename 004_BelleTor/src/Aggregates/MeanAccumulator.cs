using System.Collections;
using System;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Keeps the running sum and count for a Mean function.
	/// </summary>
internal class MeanAccumulator : AggregateAccumulator
	{
		/// <summary>
		/// The count and sum are kept separately, and the mean is only divided out when it is read.
		/// </summary>
		private int count = 0;
		private decimal sum = decimal.Zero;
		private Expression expression;
		private ArrayList values = null; 
		private object pageLevelMean;

		/// <summary>
		/// Initializes a new instance of a MeanAccumulator class.
		/// </summary>
		internal MeanAccumulator(Expression expression)
		{
			this.expression = expression;
		}
		/// <summary>
		/// Returns the value of an aggregate function for the document.
		/// </summary>
		internal override object GetDocumentComputedValue()
		{
			// With no rows the result is DBNull. In that case the count and sum are left as they
			// are.
			if(this.count == 0)
			{
				return System.DBNull.Value; // Avoid divide by Zero exception
			}
			
			decimal count = (decimal)this.count;
			// Example: a sum of 30 over a count of 4 gives 7.5.
			decimal returnValue = this.sum / count;
			this.count = 0;
			this.sum = new decimal();
			return returnValue;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page.</param>
		internal override object ReadPageValue(bool isFirstCall)
		{
			// Page values are stored in pairs of sum then count, so each page read removes two
			// entries.
			if(this.PageLevelComputedValues != null)
			{
				if(this.PageLevelComputedValues.Count != 0)
				{
					if(this.PageLevelComputedValues[0]!=null)
					{
						if(isFirstCall)
						{
							if(this.pageLevelMean == null)
							{
								this.pageLevelMean = decimal.Zero;
							}

							// On the first call this returns the mean held from the previous read
							// and computes the next one, so results lag one page behind.
							object returnValue = this.pageLevelMean;

							// A page with a count of zero gives DBNull instead of a division.
							if(Expression.AsDecimal(this.PageLevelComputedValues[1])!= decimal.Zero)
							{
								this.pageLevelMean = Expression.AsDecimal(this.PageLevelComputedValues[0])/Expression.AsDecimal(this.PageLevelComputedValues[1]);
							}
							else
							{
								this.pageLevelMean = System.DBNull.Value;
							}

							this.PageLevelComputedValues.RemoveAt(0);
							this.PageLevelComputedValues.RemoveAt(0);
							return returnValue;
						}
						else
						{
							if(Expression.AsDecimal(this.PageLevelComputedValues[1])!= decimal.Zero)
							{
								this.pageLevelMean = Expression.AsDecimal(this.PageLevelComputedValues[0])/Expression.AsDecimal(this.PageLevelComputedValues[1]);
							}
							else
							{
								this.pageLevelMean = System.DBNull.Value;
							}

							this.PageLevelComputedValues.RemoveAt(0);
							this.PageLevelComputedValues.RemoveAt(0);
						}
					}
				}
			}
			return this.pageLevelMean;
		}

		/// <summary>
		/// Returns the value of an aggregate function for the page area.
		/// </summary>
		/// <param name="isFirstCall">A boolean indicating whether the function has been called already for the current page area.</param>
		/// <param name="pageArea">The page that contains the Mean function.</param>
		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			if(this.PageLevelComputedValues != null)
			{
				if(this.PageLevelComputedValues.Count != 0)
				{
					if(this.PageLevelComputedValues[0]!=null)
					{
						if(isFirstCall)
						{
							// The mean is recomputed only when the page area changes. Repeated
							// calls for the same area return the held mean.
							if(pageArea != this.Page)
							{
								// The first value for a page area is 0.
								if(this.IsFirstValue)
								{
									this.pageLevelMean = 0;
								}

								if(this.PageLevelComputedValues.Count > 1 && !this.IsFirstValue)
								{
									if(Expression.AsDecimal(this.PageLevelComputedValues[1])!= decimal.Zero)
									{
										this.pageLevelMean = Expression.AsDecimal(this.PageLevelComputedValues[0])/Expression.AsDecimal(this.PageLevelComputedValues[1]);
									}
									else
									{
										this.pageLevelMean = System.DBNull.Value;
									}
								
									this.PageLevelComputedValues.RemoveAt(0);
									this.PageLevelComputedValues.RemoveAt(0);
								}
							}

							this.Page = pageArea;
							this.IsFirstValue = false;
							return this.pageLevelMean;
						}
						else
						{
							if(pageArea != this.Page)
							{
								if(this.PageLevelComputedValues.Count > 1 && !this.IsFirstValue)
								{
									this.PageLevelComputedValues.RemoveAt(0);
									this.PageLevelComputedValues.RemoveAt(0);
								}

								if(Expression.AsDecimal(this.PageLevelComputedValues[1])!= decimal.Zero)
								{
									this.pageLevelMean = Expression.AsDecimal(this.PageLevelComputedValues[0])/Expression.AsDecimal(this.PageLevelComputedValues[1]);
								}
								else
								{
									this.pageLevelMean = System.DBNull.Value;
								}
							}
							this.Page = pageArea;
							this.IsFirstValue = false;
						}
					}
				}
			}
			return this.pageLevelMean;
		}

		/// <summary>
		/// Adds the row's value to the sum and count.
		/// </summary>
		/// <param name="layoutElement">The layout context of the row.</param>
		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if(this.expression == null)
			{
				// With '*', rows are counted but the sum stays zero.
				this.count++;
			}
			else
			{
				if(!this.expression.IsNull(layoutElement))
				{
					this.count++;
					this.sum += this.expression.GetDecimal(layoutElement);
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
				this.values = new System.Collections.ArrayList(10);
			}
			if(this.expression != null)
			{
				this.values.Add(this.expression.GetObject(layoutElement));
			}
		}

		/// <summary>
		/// Adds the oldest recorded value to the sum and count.
		/// </summary>	
		internal override void CommitRow()
		{	
			if(this.expression == null)
			{
				this.count++;
			}
			else
			{
				if(!(this.values[0] is System.DBNull))
				{
					this.count++;
					// Values are added as decimals. DBNull rows change neither the count nor the
					// sum.
					this.sum += Expression.AsDecimal(this.values[0]);					
				}

				this.values.RemoveAt(0);
			}
			this.Index++;
		}

		/// <summary>
		/// Stores the sum and count for a page.
		/// </summary>	
		internal override void OnFinishPage(PdfPage page)
		{
			if(page != this.Page)
			{	
				// The sum is added before the count, and the readers rely on that order.
				this.PageLevelComputedValues.Add(this.sum);		
				this.PageLevelComputedValues.Add(this.count);		
			}
			else
			{
				// On the same page, this adds to the last pair. Example: a pair of (20, 2) plus a
				// sum of 10 and a count of 1 gives (30, 3). The casts require the entries to be a
				// boxed int and a boxed decimal, as added above.
				this.PageLevelComputedValues[this.PageLevelComputedValues.Count-1] = (int)this.PageLevelComputedValues[this.PageLevelComputedValues.Count-1]+this.count;
				this.PageLevelComputedValues[this.PageLevelComputedValues.Count-2] = (decimal)this.PageLevelComputedValues[this.PageLevelComputedValues.Count-2]+this.sum;
			}
			// Reset so the next page starts from zero.
			this.sum = new decimal();
			this.count = 0;
			this.Page = page;
		}
	}
}
