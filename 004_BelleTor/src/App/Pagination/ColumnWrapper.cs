using DataBinding;
using BelleTor.LayoutEngine;

namespace App.Pagination;

/// <summary>
/// Wraps a single expression so it reports an aggregate function as present, while rendering
/// exactly as the wrapped expression does.
/// </summary>
internal class ColumnWrapper : AggregateBase
{
	private Expression expression;

	internal Expression Variable => this.expression;

	internal override bool IsAggregateFunctionPresent => true;

	internal ColumnWrapper(Expression variable)
	{
		this.expression = variable;
	}

	internal override void Render(LayoutContext context, RenderState state, char[] buffer)
	{
		this.expression.Render(context, state, buffer);
	}

	internal override void Render(LayoutContext context, DataValueCursor cursor, RenderState state, char[] buffer)
	{
		this.expression.Render(context, cursor, state, buffer);
	}
}
