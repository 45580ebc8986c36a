/*
 * Parses Right(text, count) and returns the last count characters of the text, or the whole text
 * when it is no longer than count. The count is a literal integer read at parse time. Only the
 * text is an expression, so nullness and StoreValue depend on it alone.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class RightFunction : StringExpression
	{
		private Expression text;

		/// <summary>
		/// Holds the character count fixed at parse time.
		/// </summary>
		private int length;

		internal RightFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			text = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Right function detected.");
			}
			parser.Position++;
			length = parser.ParseInteger();
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Right function detected.");
			}
			parser.Position++;
		}

		internal override bool IsNull(LayoutContext context)
		{
			return text.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return text.IsNull(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			string value = text.GetString(context);
			// Text no longer than the count is returned whole. Example: ABCDEF with count 3 takes
			// Substring(3, 3) and gives DEF, while count 10 gives ABCDEF. A negative count fails
			// this test and makes Substring throw an ArgumentOutOfRangeException.
			if (value.Length <= length)
			{
				return value;
			}
			return value.Substring(value.Length - length, length);
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			string value = text.GetString(context, cursor);
			if (value.Length <= length)
			{
				return value;
			}
			return value.Substring(value.Length - length, length);
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			text.StoreValue(context, cursor, element);
		}

		internal static bool IsRightKeyword(char[] chars, int start, int count)
		{
			// Matches the five-character word right in any letter case. The length parameter is
			// named count here.
			if (count == 5 && (chars[start + 1] == 'i' || chars[start + 1] == 'I') && (chars[start + 2] == 'g' || chars[start + 2] == 'G') && (chars[start + 3] == 'h' || chars[start + 3] == 'H') && (chars[start + 4] == 't' || chars[start + 4] == 'T') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}
	}
}
