using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// REPLACE(text, old, new) replaces every occurrence of old with new, not just the first.
	/// </summary>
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

		internal override bool ContainsReference(LayoutContext context)
		{
			// Only the source text is checked for references. The old and new values are not
			// checked here or in Visit.
			return text.ContainsReference(context);
		}

		internal override bool ContainsReference(LayoutContext context, DataValueCursor cursor)
		{
			return text.ContainsReference(context, cursor);
		}

		internal override string EvaluateString(LayoutContext context)
		{
			// string.Replace throws when the old value is empty, and a null text throws before the
			// call.
			return text.EvaluateString(context).Replace(oldValue.EvaluateString(context), newValue.EvaluateString(context));
		}

		internal override string EvaluateString(LayoutContext context, DataValueCursor cursor)
		{
			return text.EvaluateString(context, cursor).Replace(oldValue.EvaluateString(context, cursor), newValue.EvaluateString(context, cursor));
		}

		internal override void Visit(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			text.Visit(context, cursor, element);
		}

		internal static bool IsReplaceKeyword(char[] chars, int start, int length)
		{
			if (length == 7 && (chars[start + 1] == 'e' || chars[start + 1] == 'E') && (chars[start + 2] == 'p' || chars[start + 2] == 'P') && (chars[start + 3] == 'l' || chars[start + 3] == 'L') && (chars[start + 4] == 'a' || chars[start + 4] == 'A') && (chars[start + 5] == 'c' || chars[start + 5] == 'C') && (chars[start + 6] == 'e' || chars[start + 6] == 'E') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}
	}
}
