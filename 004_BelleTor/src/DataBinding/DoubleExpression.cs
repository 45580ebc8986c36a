using System;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// A node whose value is a double (powers, roots, date differences).
	/// A subclass supplies GetDouble, IsNull and StoreValue; every other type is converted
	/// from GetDouble through the static Expression helpers.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class DoubleExpression : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetDouble(context));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsBoolean(this.GetDouble(context, cursor));
		}

		internal override DateTime GetDateTime(LayoutContext context)
		{
			return Expression.AsDateTime(this.GetDouble(context));
		}

		internal override DateTime GetDateTime(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDateTime(this.GetDouble(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return Expression.AsDecimal(this.GetDouble(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDecimal(this.GetDouble(context, cursor));
		}

		internal override int GetInt32(LayoutContext context)
		{
			return Expression.AsInt32(this.GetDouble(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsInt32(this.GetDouble(context, cursor));
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.GetDouble(context);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDouble(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			return this.GetDouble(context).ToString();
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDouble(context, cursor).ToString();
		}
	}
}
