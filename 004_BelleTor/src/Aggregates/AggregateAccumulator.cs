using System;
using System.Collections;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace Aggregates
{
	/// <summary>
	/// The running state of one aggregate function (Count, Max, Mean, ...) over the rows of a
	/// report. Rows are taken directly (AccumulateRow) or recorded first and committed later
	/// (OnStartLayout, then CommitRow). At the end of each page the page's result is queued in
	/// PageLevelComputedValues, from which the page readers take it.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class AggregateAccumulator
	{
		private ArrayList pageLevelComputedValues = new ArrayList();
		private PdfPage page;
		private int index;
		private bool isFirstValue = true;

		internal abstract object GetDocumentComputedValue();

		internal abstract object ReadPageValue(bool isFirstCall);

		internal abstract object ReadPageValueFor(bool isFirstCall, PdfPage pageArea);

		internal abstract void AccumulateRow(LayoutContext layoutElement);

		internal abstract void OnStartLayout(LayoutContext layoutElement);

		internal abstract void CommitRow();

		internal abstract void OnFinishPage(PdfPage page);

		/// <summary>
		/// The queued results of the finished pages, oldest first.
		/// </summary>
		internal ArrayList PageLevelComputedValues
		{
			get { return this.pageLevelComputedValues; }
		}

		/// <summary>
		/// The page (or page area) that the last result belongs to.
		/// </summary>
		internal PdfPage Page
		{
			get { return this.page; }
			set { this.page = value; }
		}

		/// <summary>
		/// The number of recorded rows committed so far.
		/// </summary>
		internal int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		/// <summary>
		/// True until the first page area has been read.
		/// </summary>
		internal bool IsFirstValue
		{
			get { return this.isFirstValue; }
			set { this.isFirstValue = value; }
		}

		/// <summary>
		/// Reads the queued result for a page area, one entry per page. The value changes only
		/// when the page area changes; the first area gives decimal zero, as the results lag one
		/// page behind on the first call.
		/// </summary>
		protected object GetPageComputedValue(bool isFirstCall, PdfPage pageArea, ref object lastValue)
		{
			if (this.pageLevelComputedValues.Count != 0 && this.pageLevelComputedValues[0] != null)
			{
				if (pageArea != this.page)
				{
					if (isFirstCall)
					{
						if (this.isFirstValue)
						{
							lastValue = decimal.Zero;
						}
						else
						{
							lastValue = this.pageLevelComputedValues[0];
							this.pageLevelComputedValues.RemoveAt(0);
						}
					}
					else
					{
						if (this.pageLevelComputedValues.Count > 1 && !this.isFirstValue)
						{
							this.pageLevelComputedValues.RemoveAt(0);
						}
						lastValue = this.pageLevelComputedValues[0];
					}
				}
				this.page = pageArea;
				this.isFirstValue = false;
			}
			return lastValue;
		}

		/// <summary>
		/// Drops the oldest recorded value: the others move one slot to the front, and the
		/// array keeps its length.
		/// </summary>
		internal static object[] Shrink(object[] values)
		{
			Array.Copy(values, 1, values, 0, values.Length - 1);
			values[values.Length - 1] = null;
			return values;
		}
	}
}
