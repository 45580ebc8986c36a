/*
 * Parses Round(value[, decimals]) and rounds the first argument's decimal value with
 * decimal.Round. The decimals count is a literal integer read at parse time, and it defaults to 2
 * when the comma is absent. Only the value is an expression, so nullness and StoreValue follow it
 * alone.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class RoundFunction : DecimalExpression
	{
		private Expression value;

		private int decimals;

		internal RoundFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			value = parser.ParseOperand();
			parser.SkipWhitespace();
			// Without a second argument, the parser stays on the character that the closing ')'
			// check below expects.
			if (parser.Current != ',')
			{
				decimals = 2;
			}
			else
			{
				parser.Position++;
				parser.SkipWhitespace();
				decimals = parser.ParseInteger();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Round function detected.");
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

		internal override decimal GetDecimal(LayoutContext context)
		{
			// decimal.Round rounds midpoints to even: with 2 decimals, 2.345 gives 2.34 and 2.355
			// gives 2.36. A decimals count outside 0 to 28 throws an ArgumentOutOfRangeException.
			return decimal.Round(value.GetDecimal(context), decimals);
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Round(value.GetDecimal(context, cursor), decimals);
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.StoreValue(context, cursor, element);
		}

		internal static bool IsRoundKeyword(char[] chars, int start, int length)
		{
			// Matches the five-character word round in any letter case.
			if (length == 5 && (chars[start + 1] == 'o' || chars[start + 1] == 'O') && (chars[start + 2] == 'u' || chars[start + 2] == 'U') && (chars[start + 3] == 'n' || chars[start + 3] == 'N') && (chars[start + 4] == 'd' || chars[start + 4] == 'D') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}
	}
}
