/*
 * Parses a three-argument Replace call and returns the first argument's string with every
 * occurrence of the second argument replaced by the third, using string.Replace. The constructor
 * requires all three arguments and the closing ')', and throws a FormulaException otherwise.
 * Whether the result is null depends on the source text alone. StoreValue forwards to all three
 * argument expressions in argument order.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class ReplaceFunction : StringExpression
	{
		private Expression text;

		private Expression oldValue;

		private Expression newValue;

		internal ReplaceFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			text = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Replace function detected.");
			}
			parser.Position++;
			oldValue = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Replace function detected.");
			}
			parser.Position++;
			newValue = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Replace function detected.");
			}
			parser.Position++;
		}

		internal override bool IsNull(LayoutContext context)
		{
			// Only the source text decides whether the result is null.
			return text.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return text.IsNull(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			// string.Replace compares ordinally and case-sensitively and replaces every match.
			// Example: text aXbXc with old X and new - gives a-b-c. An empty old value makes
			// string.Replace throw an ArgumentException.
			return text.GetString(context).Replace(oldValue.GetString(context), newValue.GetString(context));
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return text.GetString(context, cursor).Replace(oldValue.GetString(context, cursor), newValue.GetString(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			text.StoreValue(context, cursor, element);
			oldValue.StoreValue(context, cursor, element);
			newValue.StoreValue(context, cursor, element);
		}

		internal static bool IsReplaceKeyword(char[] chars, int start, int length)
		{
			// Matches the seven-character word replace in any letter case.
			if (length == 7 && (chars[start + 1] == 'e' || chars[start + 1] == 'E') && (chars[start + 2] == 'p' || chars[start + 2] == 'P') && (chars[start + 3] == 'l' || chars[start + 3] == 'L') && (chars[start + 4] == 'a' || chars[start + 4] == 'A') && (chars[start + 5] == 'c' || chars[start + 5] == 'C') && (chars[start + 6] == 'e' || chars[start + 6] == 'E') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}
	}
}
