using System;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// A node whose value is a decimal (the financial and arithmetic functions).
	/// A subclass supplies GetDecimal, IsNull and StoreValue; every other type is converted
	/// from GetDecimal through the static Expression helpers.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class DecimalExpression : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetDecimal(context));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsBoolean(this.GetDecimal(context, cursor));
		}

		internal override DateTime GetDateTime(LayoutContext context)
		{
			return Expression.AsDateTime(this.GetDecimal(context));
		}

		internal override DateTime GetDateTime(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDateTime(this.GetDecimal(context, cursor));
		}

		internal override double GetDouble(LayoutContext context)
		{
			return Expression.AsDouble(this.GetDecimal(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsDouble(this.GetDecimal(context, cursor));
		}

		internal override int GetInt32(LayoutContext context)
		{
			return Expression.AsInt32(this.GetDecimal(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return Expression.AsInt32(this.GetDecimal(context, cursor));
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.GetDecimal(context);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDecimal(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			return this.GetDecimal(context).ToString();
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return this.GetDecimal(context, cursor).ToString();
		}
	}
}
