using System;
using System.Collections;
using System.Collections.Specialized;
using Aggregates;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;
using Graphics.BelleTor;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// The aggregate functions of one template, query or scope, in the order they were added.
	/// Each function's running state (its accumulator) is kept by the layout context's
	/// AggregateFunctionValues, or by a sub-report's page state, keyed by the function.
	/// </summary>
	internal class AggregateFunction2
	{
		private AggregateFunctionNode first;
		private AggregateFunctionNode last;
		private int count;
		private LayoutBody subReport;

		internal AggregateFunction2()
		{
		}

		internal AggregateFunctionNode First
		{
			get { return this.first; }
		}

		internal int Count
		{
			get { return this.count; }
		}

		/// <summary>
		/// The sub-report whose detail scopes these functions; null outside a sub-report.
		/// </summary>
		internal LayoutBody SubReport
		{
			get { return this.subReport; }
			set { this.subReport = value; }
		}

		/// <summary>
		/// True when a function totals over the current or the previous page.
		/// </summary>
		internal bool ContainsPageLevelScope
		{
			get
			{
				for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
				{
					if (node.Function.IsPageLevel)
					{
						return true;
					}
				}
				return false;
			}
		}

		internal void Add(AggregateFunction function)
		{
			AggregateFunctionNode node = new AggregateFunctionNode(function, this.count);
			if (this.last == null)
			{
				this.first = this.last = node;
			}
			else
			{
				this.last = this.last.Next = node;
			}
			this.count++;
		}

		/// <summary>
		/// Takes the current row into every function. A page-level function only records the
		/// row's value: it is committed when the record is drawn on its page (Accumulate).
		/// </summary>
		internal void UpdateValues(LayoutContext context)
		{
			if (context.AggregateFunctionValues == null)
			{
				return;
			}
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = context.AggregateFunctionValues[node.Function];
				if (accumulator == null)
				{
					continue;
				}
				if (node.Function.IsPageLevel)
				{
					accumulator.OnStartLayout(context);
				}
				else
				{
					accumulator.AccumulateRow(context);
				}
			}
		}

		/// <summary>
		/// Ends one run of a scope (a sub-report laid out for a row of its report): each function
		/// goes on with a new accumulator, and the elements laid out in the run keep the one that
		/// holds the run's totals (AggregateFunction.StoreValue).
		/// </summary>
		internal void Calculate(LayoutContext context)
		{
			if (context.AggregateFunctionValues == null)
			{
				return;
			}
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				if (context.AggregateFunctionValues[node.Function] != null && !node.Function.IsPageLevel)
				{
					context.AggregateFunctionValues[node.Function] = node.Function.CreateAccumulator();
				}
			}
		}

		/// <summary>
		/// Fixes the result of every function once its records are laid out, so the elements
		/// written afterwards read the final totals; a result is fixed once.
		/// </summary>
		internal void CalculateAll(LayoutContext context)
		{
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = context.AggregateFunctionValues[node.Function];
				if (accumulator != null && !node.Function.IsPageLevel && !context.AggregateFunctionValues.HasResult(node.Function))
				{
					context.AggregateFunctionValues.SetResult(node.Function, accumulator.GetDocumentComputedValue());
				}
			}
		}

		/// <summary>
		/// Commits the row recorded for a drawn record into every function of a page scope.
		/// </summary>
		internal void Accumulate(LayoutContext context, int recordIndex)
		{
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = context.AggregateFunctionValues[node.Function];
				if (accumulator != null)
				{
					accumulator.CommitRow();
				}
			}
		}

		/// <summary>
		/// As Accumulate, with the accumulators a sub-report keeps for its page totals.
		/// </summary>
		internal void Accumulate(int recordIndex, HybridDictionary values)
		{
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = (AggregateAccumulator)values[node.Function];
				if (accumulator != null)
				{
					accumulator.CommitRow();
				}
			}
		}

		/// <summary>
		/// Starts a new page: no recorded row of it has been committed yet.
		/// </summary>
		internal void ResetForPage(App.Pagination.ReportPart part)
		{
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = part.AggregateFunctionValues[node.Function];
				if (accumulator != null)
				{
					accumulator.Index = 0;
				}
			}
		}

		/// <summary>
		/// Closes the page for the accumulators a sub-report keeps; a null page leaves them as
		/// they are.
		/// </summary>
		internal void UpdatePageValues(HybridDictionary values, PdfPage page)
		{
			if (page == null)
			{
				return;
			}
			for (AggregateFunctionNode node = this.first; node != null; node = node.Next)
			{
				AggregateAccumulator accumulator = (AggregateAccumulator)values[node.Function];
				if (accumulator != null)
				{
					accumulator.OnFinishPage(page);
				}
			}
		}

		internal class AggregateFunctionNode
		{
			private AggregateFunction function;
			private int index;
			private AggregateFunctionNode next;

			internal AggregateFunctionNode(AggregateFunction function, int index)
			{
				this.function = function;
				this.index = index;
			}

			internal AggregateFunction Function
			{
				get { return this.function; }
			}

			/// <summary>
			/// The position of the function in its list.
			/// </summary>
			internal int Index
			{
				get { return this.index; }
			}

			internal AggregateFunctionNode Next
			{
				get { return this.next; }
				set { this.next = value; }
			}
		}
	}

	/// <summary>
	/// The aggregate function lists of one layout part (one per template that holds functions),
	/// routed to their queries and scopes when the part's layout is finished.
	/// </summary>
	internal class AggregateFunctionList
	{
		private ListNode first;
		private ListNode last;
		private int count;

		internal ListNode First
		{
			get { return this.first; }
		}

		internal int Count
		{
			get { return this.count; }
		}

		internal void Add(AggregateFunction2 functions)
		{
			ListNode node = new ListNode(functions);
			if (this.last == null)
			{
				this.first = this.last = node;
			}
			else
			{
				this.last = this.last.Next = node;
			}
			this.count++;
		}

		internal class ListNode
		{
			private AggregateFunction2 functions;
			private ListNode next;

			internal ListNode(AggregateFunction2 functions)
			{
				this.functions = functions;
			}

			internal AggregateFunction2 Functions
			{
				get { return this.functions; }
			}

			internal ListNode Next
			{
				get { return this.next; }
				set { this.next = value; }
			}
		}
	}

	/// <summary>
	/// The accumulator of every aggregate function of a run, created from the functions of all
	/// layout parts, and the final document results once they are calculated.
	/// </summary>
	internal class AggregateFunctionValues
	{
		private Hashtable accumulators = new Hashtable();
		private Hashtable results = new Hashtable();

		internal AggregateFunctionValues(LayoutSectionList layoutParts)
		{
			for (int i = 0; i < layoutParts.Count; i++)
			{
				if (!layoutParts[i].HasAggregateFunctionLists)
				{
					continue;
				}
				for (AggregateFunctionList.ListNode list = layoutParts[i].AggregateFunctionLists.First; list != null; list = list.Next)
				{
					for (AggregateFunction2.AggregateFunctionNode node = list.Functions.First; node != null; node = node.Next)
					{
						if (!this.accumulators.ContainsKey(node.Function))
						{
							this.accumulators[node.Function] = node.Function.CreateAccumulator();
						}
					}
				}
			}
		}

		/// <summary>
		/// The accumulator of a function, null when the function is not part of this run.
		/// </summary>
		internal AggregateAccumulator this[AggregateFunction function]
		{
			get { return (AggregateAccumulator)this.accumulators[function]; }
			set { this.accumulators[function] = value; }
		}

		internal void Remove(AggregateFunction function)
		{
			this.accumulators.Remove(function);
		}

		internal void SetResult(AggregateFunction function, object value)
		{
			this.results[function] = value;
		}

		internal bool HasResult(AggregateFunction function)
		{
			return this.results.ContainsKey(function);
		}

		internal object GetResult(AggregateFunction function)
		{
			return this.results[function];
		}
	}

	/// <summary>
	/// Elements whose text depends on page or document totals: they are written again once the
	/// totals are known.
	/// </summary>
	internal class AggregatePageElements
	{
		private ArrayList elements = new ArrayList();

		internal void Add(AggregateElement element)
		{
			this.elements.Add(element);
		}

		internal int Count
		{
			get { return this.elements.Count; }
		}

		/// <summary>
		/// Writes every element with the values known now.
		/// </summary>
		internal void Write(LayoutContext context, bool redoFormatting)
		{
			for (int i = 0; i < this.elements.Count; i++)
			{
				((AggregateElement)this.elements[i]).ApplyPageLevelFunction(context, redoFormatting);
			}
		}
	}

	/// <summary>
	/// An element to write again once page-level values are known, with the values its
	/// expressions stored while it was laid out.
	/// </summary>
	internal abstract class AggregateElement
	{
		private BelleTor.PageElements.IBarcodeRenderer element;
		private DataValueCursor values;

		internal AggregateElement(BelleTor.PageElements.IBarcodeRenderer element, DataValueCursor values)
		{
			this.element = element;
			this.values = values;
		}

		internal BelleTor.PageElements.IBarcodeRenderer Element
		{
			get { return this.element; }
		}

		internal DataValueCursor Values
		{
			get { return this.values; }
		}

		internal abstract void ApplyPageLevelFunction(LayoutContext context, bool redoFormatting);
	}
}
