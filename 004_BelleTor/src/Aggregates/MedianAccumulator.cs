using System;
using System.Collections;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// Collects the values of a Median function and gives their median: the middle value in
	/// sorted order, or the mean of the two middle values when their number is even. Rows with no
	/// value are left out; with no value at all the result is DBNull. Each finished page queues
	/// the list of its own values.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal class MedianAccumulator : AggregateAccumulator
	{
		private Expression expression;
		private ArrayList values = new ArrayList();
		private ArrayList recorded = new ArrayList();
		private object lastValue;

		internal MedianAccumulator(Expression expression)
		{
			this.expression = expression;
		}

		internal static object Median(ArrayList values)
		{
			if (values.Count == 0)
			{
				return DBNull.Value;
			}
			decimal[] sorted = new decimal[values.Count];
			for (int i = 0; i < sorted.Length; i++)
			{
				sorted[i] = Expression.AsDecimal(values[i]);
			}
			Array.Sort(sorted);
			int middle = sorted.Length / 2;
			if (sorted.Length % 2 == 1)
			{
				return sorted[middle];
			}
			return (sorted[middle - 1] + sorted[middle]) / 2m;
		}

		/// <summary>
		/// A queued page entry is the list of the page's values; anything else is already a result.
		/// </summary>
		private static object ToResult(object entry)
		{
			ArrayList pageValues = entry as ArrayList;
			return pageValues != null ? Median(pageValues) : entry;
		}

		internal override object GetDocumentComputedValue()
		{
			object result = Median(this.values);
			this.values = new ArrayList();
			return result;
		}

		/// <summary>
		/// Like the other page readers, the first call for a page returns the result held from the
		/// previous read (decimal zero before any), so results lag one page behind.
		/// </summary>
		internal override object ReadPageValue(bool isFirstCall)
		{
			object value = decimal.Zero;
			if (this.PageLevelComputedValues.Count != 0 && this.PageLevelComputedValues[0] != null)
			{
				if (isFirstCall)
				{
					object returnValue = this.lastValue == null ? decimal.Zero : this.lastValue;
					this.lastValue = ToResult(this.PageLevelComputedValues[0]);
					this.PageLevelComputedValues.RemoveAt(0);
					return returnValue;
				}
				value = ToResult(this.PageLevelComputedValues[0]);
				this.PageLevelComputedValues.RemoveAt(0);
			}
			return value;
		}

		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return ToResult(base.GetPageComputedValue(isFirstCall, pageArea, ref this.lastValue));
		}

		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if (!this.expression.IsNull(layoutElement))
			{
				this.values.Add(this.expression.GetDecimal(layoutElement));
			}
		}

		internal override void OnStartLayout(LayoutContext layoutElement)
		{
			this.recorded.Add(this.expression.GetObject(layoutElement));
		}

		internal override void CommitRow()
		{
			object value = this.recorded[0];
			this.recorded.RemoveAt(0);
			if (value != null && !(value is DBNull))
			{
				this.values.Add(Expression.AsDecimal(value));
			}
			this.Index++;
		}

		/// <summary>
		/// Queues the page's values; a second finish for the same page adds to its entry.
		/// </summary>
		internal override void OnFinishPage(PdfPage page)
		{
			if (page != this.Page || this.PageLevelComputedValues.Count == 0)
			{
				this.PageLevelComputedValues.Add(this.values);
			}
			else
			{
				((ArrayList)this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1]).AddRange(this.values);
			}
			this.values = new ArrayList();
			this.Page = page;
		}
	}
}
