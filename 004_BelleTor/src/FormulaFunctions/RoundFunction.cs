using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// ROUND(value[, decimals]). The decimal count defaults to 2 when no comma follows the value.
	/// </summary>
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
			if (parser.Current != ',')
			{
				// When the comma is missing, the parser is left on the current character, which
				// must then be ')'.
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

		internal override bool ContainsReference(LayoutContext context)
		{
			return value.ContainsReference(context);
		}

		internal override bool ContainsReference(LayoutContext context, DataValueCursor cursor)
		{
			return value.ContainsReference(context, cursor);
		}

		internal override decimal EvaluateDecimal(LayoutContext context)
		{
			// decimal.Round uses banker's rounding, so 2.345 rounds to 2.34. It throws when
			// decimals is outside 0 to 28.
			return decimal.Round(value.EvaluateDecimal(context), decimals);
		}

		internal override decimal EvaluateDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Round(value.EvaluateDecimal(context, cursor), decimals);
		}

		internal override void Visit(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.Visit(context, cursor, element);
		}

		internal static bool IsRoundKeyword(char[] chars, int start, int length)
		{
			if (length == 5 && (chars[start + 1] == 'o' || chars[start + 1] == 'O') && (chars[start + 2] == 'u' || chars[start + 2] == 'U') && (chars[start + 3] == 'n' || chars[start + 3] == 'N') && (chars[start + 4] == 'd' || chars[start + 4] == 'D') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}
	}
}
