using DataBinding;
using Graphics.BelleTor;
namespace App.Pagination
{
	/// <summary>
	/// A range of an expression's text taken as it stands: its value is the text itself.
	/// </summary>
	internal class ExpressionScanner : StringExpression
	{
		private string text;

		internal ExpressionScanner(char[] expression, int start, int end)
		{
			this.text = new string(expression, start, end - start);
		}

		internal override bool IsNull(BelleTor.LayoutEngine.LayoutContext context)
		{
			return false;
		}

		internal override bool IsNull(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
		{
			return false;
		}

		internal override string GetString(BelleTor.LayoutEngine.LayoutContext context)
		{
			return this.text;
		}

		internal override string GetString(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
		{
			return this.text;
		}

		/// <summary>
		/// Fixed text needs no stored value.
		/// </summary>
		internal override void StoreValue(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
		}
	}

	/// <summary>
	/// Options of the expressions of one report part: the id that aggregate functions without a
	/// scope total over (and whose query they read), and whether page-level aggregate functions
	/// are allowed there (headers and footers only).
	/// </summary>
	internal class ReportOptions
	{
		private string aggregateScopeAndReportDefaultId;
		private bool allowPageAggregateFunctions;

		internal ReportOptions(string aggregateScopeAndReportDefaultId, bool allowPageAggregateFunctions)
		{
			this.aggregateScopeAndReportDefaultId = aggregateScopeAndReportDefaultId;
			this.allowPageAggregateFunctions = allowPageAggregateFunctions;
		}

		internal string AggregateScopeAndReportDefaultId
		{
			get { return this.aggregateScopeAndReportDefaultId; }
		}

		internal bool AllowPageAggregateFunctions
		{
			get { return this.allowPageAggregateFunctions; }
		}
	}

	/// <summary>
	/// A formula that cannot be read.
	/// </summary>
	internal class LayoutParseException : BelleTor.LayoutEngine.FormulaException
	{
		internal LayoutParseException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A field name written where it is not allowed.
	/// </summary>
	internal class FieldNameException : BelleTor.LayoutEngine.FormulaException
	{
		internal FieldNameException(string message) : base(message)
		{
		}
	}
}
