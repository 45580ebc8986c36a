using System;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// A node whose value is a date (date arithmetic and the current time).
	/// A subclass supplies GetDateTime, IsNull and StoreValue; every other type is converted
	/// from GetDateTime through the static Expression helpers.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class DateExpression : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetDateTime(context));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsBoolean(this.GetDateTime(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return Expression.AsDecimal(this.GetDateTime(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDecimal(this.GetDateTime(context, cursor));
		}

		internal override double GetDouble(LayoutContext context)
		{
			return Expression.AsDouble(this.GetDateTime(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDouble(this.GetDateTime(context, cursor));
		}

		internal override int GetInt32(LayoutContext context)
		{
			return Expression.AsInt32(this.GetDateTime(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsInt32(this.GetDateTime(context, cursor));
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.GetDateTime(context);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDateTime(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			return this.GetDateTime(context).ToString();
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDateTime(context, cursor).ToString();
		}
	}
}
