using System;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// A node whose value is a string (text functions and literals).
	/// A subclass supplies GetString, IsNull and StoreValue; every other type is converted
	/// from GetString through the static Expression helpers.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class StringExpression : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetString(context));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsBoolean(this.GetString(context, cursor));
		}

		internal override DateTime GetDateTime(LayoutContext context)
		{
			return Expression.AsDateTime(this.GetString(context));
		}

		internal override DateTime GetDateTime(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDateTime(this.GetString(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return Expression.AsDecimal(this.GetString(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDecimal(this.GetString(context, cursor));
		}

		internal override double GetDouble(LayoutContext context)
		{
			return Expression.AsDouble(this.GetString(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDouble(this.GetString(context, cursor));
		}

		internal override int GetInt32(LayoutContext context)
		{
			return Expression.AsInt32(this.GetString(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsInt32(this.GetString(context, cursor));
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.GetString(context);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetString(context, cursor);
		}
	}
}
