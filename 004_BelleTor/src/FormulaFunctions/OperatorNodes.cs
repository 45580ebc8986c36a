/*
 * Builds expression-tree nodes for subtraction, the logical and bitwise operators, and written
 * numbers. Each operator node has two constructors. One reads a call written as "Name(a, b)": it
 * steps over the opening parenthesis and uses FunctionArguments for the operands and separators.
 * The other pops its operands off a postfix list built for an infix expression, right operand
 * first. Nodes evaluate on demand by asking their operands, report null when any operand is null,
 * and forward StoreValue to every operand.
 */
using System;
using System.Collections;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// Reads the operands of a function written "Name(operand, operand ...)": each is a whole
	/// expression when the text holds operators, else a single operand.
	/// </summary>
	internal static class FunctionArguments
	{
		internal static Expression Read(ExpressionParser parser)
		{
			parser.SkipWhitespace();
			// A full expression is parsed only when the parser reports operators; otherwise one
			// operand is read. White space is skipped on both sides so that Expect lands directly
			// on the separator.
			Expression operand = parser.ContainsOperator ? parser.ParseExpression() : parser.ParseOperand();
			parser.SkipWhitespace();
			return operand;
		}

		internal static void Expect(ExpressionParser parser, char ch, string name)
		{
			// Only the current character is checked. A mismatch throws FormulaException naming the
			// function, and a match consumes exactly that one character.
			if (parser.Current != ch)
			{
				throw new FormulaException("Invalid " + name + " function detected.");
			}
			parser.Position++;
		}

		/// <summary>
		/// Case-insensitive comparison of the name at start with a lowercase word.
		/// </summary>
		internal static bool Matches(char[] chars, int start, int length, string word)
		{
			// The length is checked first, so "add" against a 4-character name fails without a
			// loop. Each source character is lowercased and compared with word, so "Add" and "ADD"
			// both match "add".
			if (length != word.Length)
			{
				return false;
			}
			for (int i = 0; i < length; i++)
			{
				if (char.ToLowerInvariant(chars[start + i]) != word[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Takes the last entry off the parsed operand list (a postfix stack).
		/// </summary>
		internal static Expression Pop(ArrayList operands)
		{
			// The list must hold at least one operand; on an empty list Count - 1 is -1 and the
			// ArrayList indexer throws.
			Expression operand = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			return operand;
		}
	}

	/// <summary>
	/// Binary '-' and Subtract(a, b): the decimal difference.
	/// </summary>
	internal class SubtractNode : DecimalExpression
	{
		private Expression left;
		private Expression right;

		internal SubtractNode(ExpressionParser parser)
		{
			// Steps over the opening parenthesis, then reads left, a comma, right and a closing
			// parenthesis, in that order.
			parser.Position++;
			this.left = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ',', "Subtract");
			this.right = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', "Subtract");
		}

		internal SubtractNode(ArrayList operands)
		{
			// Right is popped before left because it was pushed last: for "a - b" the list ends
			// [a, b].
			this.right = FunctionArguments.Pop(operands);
			this.left = FunctionArguments.Pop(operands);
		}

		internal override bool IsNull(LayoutContext context)
		{
			return left.IsNull(context) || right.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return left.IsNull(context, cursor) || right.IsNull(context, cursor);
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			// decimal.Subtract throws OverflowException when the result leaves the decimal range.
			// Example: 5.5 - 2 gives 3.5.
			return decimal.Subtract(left.GetDecimal(context), right.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Subtract(left.GetDecimal(context, cursor), right.GetDecimal(context, cursor));
		}

		/// <summary>
		/// Both operands are forwarded, left first.
		/// </summary>
		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "subtract");
		}
	}

	/// <summary>
	/// Shared base of the binary logical operators: two booleans combine logically, any other
	/// pair is taken as Int64 values and combined bitwise (as OrFunction does).
	/// </summary>
	internal abstract class LogicalNode : DataValueBase
	{
		private Expression left;
		private Expression right;

		internal LogicalNode(ExpressionParser parser, string name)
		{
			parser.Position++;
			this.left = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ',', name);
			this.right = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', name);
		}

		internal LogicalNode(ArrayList operands)
		{
			this.right = FunctionArguments.Pop(operands);
			this.left = FunctionArguments.Pop(operands);
		}

		protected abstract bool Combine(bool a, bool b);

		protected abstract long Combine(long a, long b);

		private object Apply(object a, object b)
		{
			// Only two booleans combine logically. Any other pair, including one bool and one
			// number, goes through Convert.ToInt64. So true with 6 becomes 1 with 6: And gives 0
			// and Xor gives 7.
			if (a is bool && b is bool)
			{
				return this.Combine((bool)a, (bool)b);
			}
			return this.Combine(Convert.ToInt64(a), Convert.ToInt64(b));
		}

		internal override bool IsNull(LayoutContext context)
		{
			return left.IsNull(context) || right.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return left.IsNull(context, cursor) || right.IsNull(context, cursor);
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.Apply(left.GetObject(context), right.GetObject(context));
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return this.Apply(left.GetObject(context, cursor), right.GetObject(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}
	}

	/// <summary>
	/// Binary '&amp;' and And(a, b).
	/// </summary>
	internal class AndNode : LogicalNode
	{
		internal AndNode(ExpressionParser parser) : base(parser, "And")
		{
		}

		internal AndNode(ArrayList operands) : base(operands)
		{
		}

		protected override bool Combine(bool a, bool b)
		{
			// Non-short-circuit &: both values are already evaluated before Combine is called.
			return a & b;
		}

		protected override long Combine(long a, long b)
		{
			return a & b;
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "and");
		}
	}

	/// <summary>
	/// Binary '^' and Xor(a, b).
	/// </summary>
	internal class XorNode : LogicalNode
	{
		internal XorNode(ExpressionParser parser) : base(parser, "Xor")
		{
		}

		internal XorNode(ArrayList operands) : base(operands)
		{
		}

		protected override bool Combine(bool a, bool b)
		{
			return a ^ b;
		}

		protected override long Combine(long a, long b)
		{
			// Example: 5 ^ 3 = 6, since 0101 ^ 0011 = 0110.
			return a ^ b;
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "xor");
		}
	}

	/// <summary>
	/// Unary '~' and BitNot(a): the bitwise complement of an Int64 value, or the negation of a
	/// boolean.
	/// </summary>
	internal class BitwiseNotNode : DataValueBase
	{
		private Expression operand;

		internal BitwiseNotNode(ExpressionParser parser)
		{
			parser.Position++;
			this.operand = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', "BitNot");
		}

		internal BitwiseNotNode(ArrayList operands)
		{
			this.operand = FunctionArguments.Pop(operands);
		}

		private static object Apply(object value)
		{
			if (value is bool)
			{
				// A boolean is negated. Anything else is converted to Int64 and complemented, so
				// BitNot(5) gives -6, because ~x equals -x - 1.
				return !(bool)value;
			}
			return ~Convert.ToInt64(value);
		}

		internal override bool IsNull(LayoutContext context)
		{
			return operand.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return operand.IsNull(context, cursor);
		}

		internal override object GetObject(LayoutContext context)
		{
			return Apply(operand.GetObject(context));
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return Apply(operand.GetObject(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			operand.StoreValue(context, cursor, element);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "bitnot");
		}
	}

	/// <summary>
	/// A number written in an expression ("12", "-3.5"): read once, as a decimal.
	/// </summary>
	internal class UnquotedFieldNode : DecimalExpression
	{
		private decimal value;

		internal UnquotedFieldNode(ExpressionParser parser)
		{
			int start = parser.Position;
			// A leading minus is taken, then digits and dots; the scan stops at the first other
			// character or at the end of the data. For "-3.5)" the text is "-3.5" and Position
			// rests on ')'. With the invariant culture, the dot is the decimal point, and text
			// such as "1.2.3" or a lone "-" makes decimal.Parse throw.
			if (parser.Current == '-')
			{
				parser.Position++;
			}
			while (parser.Position < parser.Data.Length && (char.IsDigit(parser.Current) || parser.Current == '.'))
			{
				parser.Position++;
			}
			this.value = decimal.Parse(new string(parser.Data, start, parser.Position - start), System.Globalization.CultureInfo.InvariantCulture);
		}

		internal override bool IsNull(LayoutContext context)
		{
			// A written number is never null.
			return false;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return false;
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return this.value;
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return this.value;
		}

		/// <summary>
		/// A number needs no stored value.
		/// </summary>
		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
		}
	}
}
