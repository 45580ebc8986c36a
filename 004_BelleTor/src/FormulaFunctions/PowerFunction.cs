/*
 * Parses a two-argument power call from an ExpressionParser and evaluates it as a double with
 * Math.Pow, raising the first argument to the second. The constructor reads through the closing
 * ')', so the parser is left just past the call. Each argument is parsed as a whole expression
 * when the parser reports an operator, and as a single operand otherwise. Null checks, evaluation
 * and StoreValue each forward to both argument expressions, with or without a data cursor.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class PowerFunction : DoubleExpression
	{
		private Expression baseValue;

		private Expression exponent;

		internal PowerFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			// When the parser reports an operator, the base is parsed as a whole expression;
			// otherwise a single operand is read. The exponent below follows the same rule.
			if (parser.ContainsOperator)
			{
				baseValue = parser.ParseExpression();
			}
			else
			{
				baseValue = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Add function detected.");
			}
			parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				exponent = parser.ParseExpression();
			}
			else
			{
				exponent = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Add function detected.");
			}
			parser.Position++;
		}

		/// <summary>
		/// The result is null when either argument is null. The exponent is checked only once the
		/// base is known to be non-null.
		/// </summary>
		internal override bool IsNull(LayoutContext context)
		{
			if (!baseValue.IsNull(context))
			{
				return exponent.IsNull(context);
			}
			return true;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			if (!baseValue.IsNull(context, cursor))
			{
				return exponent.IsNull(context, cursor);
			}
			return true;
		}

		internal override double GetDouble(LayoutContext context)
		{
			// Example: base 2 with exponent 10 gives 1024. A negative base with a fractional
			// exponent makes Math.Pow return NaN.
			return Math.Pow(baseValue.GetDouble(context), exponent.GetDouble(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
		{
			return Math.Pow(baseValue.GetDouble(context, cursor), exponent.GetDouble(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			baseValue.StoreValue(context, cursor, element);
			exponent.StoreValue(context, cursor, element);
		}

		internal static bool IsPowKeyword(char[] chars, int start, int length)
		{
			// Matches the three-character word pow in any letter case. Any other length fails
			// before a character is read.
			if (length == 3 && (chars[start + 1] == 'o' || chars[start + 1] == 'O') && (chars[start + 2] == 'w' || chars[start + 2] == 'W'))
			{
				if (chars[start] != 'P')
				{
					return chars[start] == 'p';
				}
				return true;
			}
			return false;
		}
	}
}
