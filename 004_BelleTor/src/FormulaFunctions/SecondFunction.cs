/*
 * Parses a one-argument Second call and yields the seconds component, 0 to 59, of its argument
 * read as a DateTime. Nullness and StoreValue follow that single argument expression.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class SecondFunction : ObjectValueBase
	{
		private Expression value;

		internal SecondFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			value = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Second function detected.");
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

		internal override int GetInt32(LayoutContext context)
		{
			// Only the Second property is taken, so 10:15:42 gives 42 and fractional seconds are
			// dropped.
			return value.GetDateTime(context).Second;
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return value.GetDateTime(context, cursor).Second;
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.StoreValue(context, cursor, element);
		}

		internal static bool IsSecondKeyword(char[] chars, int start, int length)
		{
			// Matches the six-character word second in any letter case.
			if (length == 6 && (chars[start + 1] == 'e' || chars[start + 1] == 'E') && (chars[start + 2] == 'c' || chars[start + 2] == 'C') && (chars[start + 3] == 'o' || chars[start + 3] == 'O') && (chars[start + 4] == 'n' || chars[start + 4] == 'N') && (chars[start + 5] == 'd' || chars[start + 5] == 'D') && (chars[start] == 'S' || chars[start] == 's'))
			{
				return true;
			}
			return false;
		}
	}
}
