using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Base of the aggregate functions of an expression (Count, Sum, Mean, ...). After its
	/// argument a function may name, each after a comma, the scope it totals over ("CurrentPage",
	/// "PreviousPage" or the id of a report element) and the query (data) it reads; both default
	/// to the parser's default scope. Its running state is an accumulator kept by the layout
	/// context.
	/// </summary>
	internal abstract class AggregateFunction : DataValueBase
	{
		private string scope;
		private string query;
		private string elementId;

		/// <summary>
		/// Creates the running state of this function for one run.
		/// </summary>
		internal abstract AggregateAccumulator CreateAccumulator();

		internal string Scope
		{
			get { return this.scope; }
		}

		internal string Query
		{
			get { return this.query; }
		}

		/// <summary>
		/// For a page-level function, the id of the detail element whose records are totalled;
		/// null for the first element of the detail.
		/// </summary>
		internal string ElementId
		{
			get { return this.elementId; }
		}

		/// <summary>
		/// True for a function totalled over the current or the previous page.
		/// </summary>
		internal bool IsPageLevel
		{
			get
			{
				return string.Compare(this.scope, "CurrentPage", true) == 0
					|| string.Compare(this.scope, "PreviousPage", true) == 0;
			}
		}

		/// <summary>
		/// Reads the optional scope, query and (for page scopes) element id that follow the
		/// argument, each after a comma, as a quoted string or a name. The parser is left on the
		/// closing parenthesis.
		/// </summary>
		internal void ParseFormat(ExpressionParser parser)
		{
			this.scope = parser.DefaultScopeAndReportDefaultId;
			this.query = parser.DefaultScopeAndReportDefaultId;
			if (parser.Current == ',')
			{
				parser.Position++;
				this.scope = ReadName(parser);
				if (parser.Current == ',')
				{
					parser.Position++;
					string name = ReadName(parser);
					if (this.IsPageLevel)
					{
						this.elementId = name;
					}
					else
					{
						this.query = name;
					}
				}
			}
		}

		private static string ReadName(ExpressionParser parser)
		{
			parser.SkipWhitespace();
			if (parser.Current == '"')
			{
				parser.Position++;
				int start = parser.Position;
				parser.SkipToQuote();
				string text = new string(parser.Data, start, parser.Position - start);
				parser.Position++;
				parser.SkipWhitespace();
				return text;
			}
			return parser.ParseIdentifier();
		}

		internal override bool IsNull(LayoutContext context)
		{
			object value = this.GetObject(context);
			return value == null || value is DBNull;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			object value = this.GetObject(context, cursor);
			return value == null || value is DBNull;
		}

		/// <summary>
		/// The total so far: for a page-level function the value of the page being written, once
		/// the document is calculated its final result, otherwise the running value of its scope
		/// (which starts again after each read, as a group footer needs).
		/// </summary>
		internal override object GetObject(LayoutContext context)
		{
			AggregateFunctionValues values = context.AggregateFunctionValues;
			if (values == null)
			{
				return DBNull.Value;
			}
			if (values.HasResult(this))
			{
				return values.GetResult(this);
			}
			AggregateAccumulator accumulator = values[this];
			if (accumulator == null)
			{
				return DBNull.Value;
			}
			if (this.IsPageLevel)
			{
				return accumulator.ReadPageValue(!context.IsPageLevelFunctionPresent);
			}
			return accumulator.GetDocumentComputedValue();
		}

		/// <summary>
		/// When an element is written again for its page values, page-level functions read the
		/// page's total; other functions read their final result once it is calculated, else the
		/// total of the accumulator stored when the element was laid out (its scope's run).
		/// </summary>
		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			if (this.IsPageLevel)
			{
				return this.GetObject(context);
			}
			AggregateAccumulator stored = (AggregateAccumulator)(context.IsPageLevelFunctionPresent ? cursor.ReadValueFromStart() : cursor.ReadValue());
			AggregateFunctionValues values = context.AggregateFunctionValues;
			if (values != null && values.HasResult(this))
			{
				return values.GetResult(this);
			}
			return stored == null ? DBNull.Value : stored.GetDocumentComputedValue();
		}

		/// <summary>
		/// Stores the accumulator of the scope's run, which holds the run's totals once the run
		/// ends (AggregateFunction2.Calculate gives the scope a new one).
		/// </summary>
		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			if (!this.IsPageLevel)
			{
				cursor.Enqueue(context.AggregateFunctionValues == null ? null : context.AggregateFunctionValues[this]);
			}
		}
	}
}
