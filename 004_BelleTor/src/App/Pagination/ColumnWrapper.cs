/*
 * Wraps one expression as an aggregate node that always reports an aggregate function as present.
 * Both render overloads, with or without a data cursor, pass the context, state and buffer
 * straight to the wrapped expression.
 */
using DataBinding;
using BelleTor.LayoutEngine;

namespace App.Pagination;

internal class ColumnWrapper : AggregateBase
{
	private Expression expression;

	internal Expression Variable => this.expression;

	/// <summary>
	/// Always true, whatever the wrapped expression holds.
	/// </summary>
	internal override bool IsAggregateFunctionPresent => true;

	internal ColumnWrapper(Expression variable)
	{
		this.expression = variable;
	}

	internal override void Render(BelleTor.LayoutEngine.LayoutContext context, SegmentValues state, char[] buffer)
	{
		this.expression.Render(context, state, buffer);
	}

	internal override void Render(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor, SegmentValues state, char[] buffer)
	{
		this.expression.Render(context, cursor, state, buffer);
	}
}
