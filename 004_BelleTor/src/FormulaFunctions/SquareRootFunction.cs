/*
 * Parses a one-argument square root call and evaluates it as a double with Math.Sqrt. The argument
 * is parsed as a whole expression when the parser reports an operator, and as a single operand
 * otherwise. Nullness and StoreValue follow that argument.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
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

		internal override bool IsNull(LayoutContext context)
		{
			return value.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return value.IsNull(context, cursor);
		}

		internal override double GetDouble(LayoutContext context)
		{
			// Math.Sqrt of 2.25 gives 1.5. A negative argument gives NaN rather than throwing.
			return Math.Sqrt(value.GetDouble(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Math.Sqrt(value.GetDouble(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.StoreValue(context, cursor, element);
		}

		internal static bool IsSqrtKeyword(char[] chars, int start, int length)
		{
			// Matches the four-character word sqrt in any letter case.
			if (length == 4 && (chars[start + 1] == 'q' || chars[start + 1] == 'Q') && (chars[start + 2] == 'r' || chars[start + 2] == 'R') && (chars[start + 3] == 't' || chars[start + 3] == 'T') && (chars[start] == 'S' || chars[start] == 's'))
			{
				return true;
			}
			return false;
		}
	}
}
