using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// SQRT(x). The argument is a full expression when the parser reports an operator, otherwise a
	/// single operand.
	/// </summary>
	internal class SquareRootFunction : DoubleExpression
	{
		private Expression value;

		internal SquareRootFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				value = parser.ParseExpression();
			}
			else
			{
				value = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Square Root function detected.");
			}
			parser.Position++;
		}

		internal override bool ContainsReference(LayoutContext context)
		{
			return value.ContainsReference(context);
		}

		internal override bool ContainsReference(LayoutContext context, DataValueCursor cursor)
		{
			return value.ContainsReference(context, cursor);
		}

		internal override double EvaluateDouble(LayoutContext context)
		{
			// A negative input yields NaN rather than an exception.
			return Math.Sqrt(value.EvaluateDouble(context));
		}

		internal override double EvaluateDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Math.Sqrt(value.EvaluateDouble(context, cursor));
		}

		internal override void Visit(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.Visit(context, cursor, element);
		}

		internal static bool IsSqrtKeyword(char[] chars, int start, int length)
		{
			// Matches "sqrt" case-insensitively. The length check guards the index reads.
			if (length == 4 && (chars[start + 1] == 'q' || chars[start + 1] == 'Q') && (chars[start + 2] == 'r' || chars[start + 2] == 'R') && (chars[start + 3] == 't' || chars[start + 3] == 'T') && (chars[start] == 'S' || chars[start] == 's'))
			{
				return true;
			}
			return false;
		}
	}
}
