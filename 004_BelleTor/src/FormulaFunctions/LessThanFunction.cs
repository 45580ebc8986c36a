/*
 * Builds formula functions as nodes of an expression tree: a less-than comparison, minute and
 * month extraction, a remainder, a product, negation, not-equal, logical not, an or, and a loan
 * payment. Each class is built either from an ExpressionParser positioned at its argument list,
 * reading comma-separated arguments up to a closing ')', or from an ArrayList of already-built
 * operands popped from its end. Evaluation pairs IsNull with a typed getter (GetBoolean,
 * GetDecimal, GetInt32 or GetObject), each with and without a DataValueCursor, and each asks its
 * child expressions in turn. StoreValue hands the same context, cursor and element to every child
 * in a fixed order. Static token tests check a slice of a char array, ignoring case, so the parser
 * can tell which class to build.
 */
using System;
using System.Collections;
using DataBinding;
using App.Pagination;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// Compares two operands as decimals and yields true only when the left one is strictly below
	/// the right one.
	/// </summary>
	internal class LessThanFunction : BooleanExpression
	{
		Expression left;
		Expression right;

		internal LessThanFunction(ExpressionParser parser) 
		{
			// Steps over one character before the first argument is read; the argument list must
			// then close with ')' or a FormulaException is thrown.
			parser.Position++;

			parser.SkipWhitespace();
			// When the parser reports an operator ahead, the argument is read as a whole
			// expression such as a+b; otherwise it is read as a single operand.
			if (parser.ContainsOperator)
			{
				left = parser.ParseExpression();
			}
			else
			{
				left = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			// A missing comma between the two arguments stops parsing here with a
			// FormulaException.
			if (parser.Current != ',') 
				throw new FormulaException("Invalid Less Than function detected.");
			else
				parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				right = parser.ParseExpression();
			}
			else
			{
				right = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Less Than function detected.");
			else
				parser.Position++;
		}

		/// <summary>
		/// Pops the right operand first because it is the last item in the list. For [x, a, b],
		/// right becomes b, left becomes a, and [x] is left behind. With fewer than two items the
		/// index -1 throws ArgumentOutOfRangeException.
		/// </summary>
		internal LessThanFunction(ArrayList operands) 
		{
			this.right = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			this.left = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		/// <summary>
		/// A null on either side makes the whole comparison null.
		/// </summary>
		internal override bool IsNull(LayoutContext context) 
		{
			return (left.IsNull(context) || right.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (left.IsNull(context, cursor) || right.IsNull(context, cursor));
		}

		internal override bool GetBoolean(LayoutContext context) 
		{
			// decimal.Compare is negative only when left < right: 2 vs 3 gives true, and 3 vs 3
			// gives false.
			return ((decimal.Compare(left.GetDecimal(context), right.GetDecimal(context)) < 0));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return ((decimal.Compare(left.GetDecimal(context, cursor), right.GetDecimal(context, cursor)) < 0));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}


		/// <summary>
		/// Matches the two-letter token lt in any case; the length test comes first so that start +
		/// 1 stays inside the token.
		/// </summary>
		internal static bool IsLessThanToken(char[] chars, int start, int length) 
		{
			if (length == 2) 
			{
				if (chars[start + 1] == 't' || chars[start + 1] == 'T')
					return (chars[start] == 'L' || chars[start] == 'l');
			}
			return false;
		}

	}


	/// <summary>
	/// Yields the minute, 0 to 59, of its single operand read as a DateTime.
	/// </summary>
	internal class MinuteFunction : ObjectValueBase
	{
		Expression value;

		internal MinuteFunction(ExpressionParser parser) 
		{
			parser.Position++;
			parser.SkipWhitespace();
			// Reads exactly one plain operand, with no operator check, so the argument is not
			// parsed as a compound expression.
			this.value = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Minute function detected.");
			else
				parser.Position++;
		}

		internal override bool IsNull(LayoutContext context)
		{
			return value.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (value.IsNull(context, cursor));
		}

		internal override int GetInt32(LayoutContext context)
		{
			// For an operand of 14:05:30 the result is 5.
			return value.GetDateTime(context).Minute;
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return value.GetDateTime(context, cursor).Minute;
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			value.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches minute in any case; the characters are compared only once the length is known to
		/// be six, so every index stays inside the token.
		/// </summary>
		internal static bool IsMinuteToken(char[] chars, int start, int length) 
		{
			if (length == 6) 
			{
				if (chars[start + 1] == 'i' || chars[start + 1] == 'I')
				{
					if (chars[start + 2] == 'n' || chars[start + 2] == 'N')
					{
						if (chars[start + 3] == 'u' || chars[start + 3] == 'U')
						{
							if (chars[start + 4] == 't' || chars[start + 4] == 'T')
							{
								if (chars[start + 5] == 'e' || chars[start + 5] == 'E')
									return (chars[start] == 'M' || chars[start] == 'm');
							}

						}
					}
				}
			}

			return false;
		}
	}


	/// <summary>
	/// Yields the remainder of the dividend divided by the divisor, both read as decimals.
	/// </summary>
	internal class ModFunction : DecimalExpression
	{
		Expression dividend;
		Expression divisor;

		internal ModFunction(ExpressionParser parser) 
		{
			parser.Position++;

			parser.SkipWhitespace();
			// Either argument may be a whole expression, so a call like mod(a+b, 3) keeps a+b
			// together as the dividend.
			if (parser.ContainsOperator)
			{
				dividend = parser.ParseExpression();
			}
			else
			{
				dividend = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ',') 
				throw new FormulaException("Invalid Mod function detected.");
			else
				parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				divisor = parser.ParseExpression();
			}
			else
			{
				divisor = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Mod function detected.");
			else
				parser.Position++;
		}

		/// <summary>
		/// The divisor is the last item in the list, so it is popped before the dividend; for [a,
		/// b] the dividend is a and the divisor is b.
		/// </summary>
		internal ModFunction(ArrayList operands) 
		{
			this.divisor = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			this.dividend = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		/// <summary>
		/// The result is null if either the dividend or the divisor is null.
		/// </summary>
		internal override bool IsNull(LayoutContext context) 
		{
			return (dividend.IsNull(context) || divisor.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (dividend.IsNull(context, cursor) || divisor.IsNull(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context) 
		{
			// decimal.Remainder keeps the sign of the dividend: 7 mod 3 is 1, and -7 mod 3 is -1.
			// A zero divisor throws DivideByZeroException.
			return decimal.Remainder(dividend.GetDecimal(context), divisor.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Remainder(dividend.GetDecimal(context, cursor), divisor.GetDecimal(context, cursor));		
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			dividend.StoreValue(context, cursor, element);
			divisor.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches mod in any case; the last character is tested first, which changes only the
		/// order of the tests, not the result.
		/// </summary>
		internal static bool IsModToken(char[] chars, int start, int length) 
		{
			if (length == 3) 
			{
				if (chars[start + 2] == 'd' || chars[start + 2] == 'D')
				{
					if (chars[start + 1] == 'o' || chars[start + 1] == 'O')
					{
						return (chars[start] == 'M' || chars[start] == 'm');	
					}
				}
			}
			return false;
		}

	}


	/// <summary>
	/// Yields the month, 1 to 12, of its single operand read as a DateTime.
	/// </summary>
	internal class MonthFunction : ObjectValueBase
	{
		Expression value;

		internal MonthFunction(ExpressionParser parser) 
		{
			parser.Position++;
			parser.SkipWhitespace();
			this.value = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Month function detected.");
			else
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
			// For an operand of 3 March the result is 3.
			return value.GetDateTime(context).Month;
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return value.GetDateTime(context, cursor).Month;
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			value.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches month in any case, five characters long.
		/// </summary>
		internal static bool IsMonthToken(char[] chars, int start, int length) 
		{
			if (length == 5) 
			{
				if (chars[start + 1] == 'o' || chars[start + 1] == 'O')
				{
					if (chars[start + 2] == 'n' || chars[start + 2] == 'N')
					{
						if (chars[start + 3] == 't' || chars[start + 3] == 'T')
						{
							if (chars[start + 4] == 'h' || chars[start + 4] == 'H')
								return (chars[start] == 'M' || chars[start] == 'm');
						}
					}	
				}
			}
			return false;
		}
	}


	/// <summary>
	/// Multiplies its two operands as decimals; its token test recognizes multiply in any case.
	/// </summary>
	internal class FormatFunction2 : DecimalExpression
	{
		Expression left;
		Expression right;

		internal FormatFunction2(ExpressionParser parser) 
		{
			parser.Position++;

			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				left = parser.ParseExpression();
			}
			else
			{
				left = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ',') 
				throw new FormulaException("Invalid Format function detected.");
			else
				parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				right = parser.ParseExpression();
			}
			else
			{
				right = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Format function detected.");
			else
				parser.Position++;
		}

		internal FormatFunction2(ArrayList operands) 
		{
			// Same pop order as the other two-operand classes: the last item is right and the one
			// before it is left.
			this.right = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			this.left = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		internal override bool IsNull(LayoutContext context) 
		{
			return (left.IsNull(context) || right.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (left.IsNull(context, cursor) || right.IsNull(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context) 
		{
			// decimal.Multiply: 2.5 times 4 gives 10.0. A product beyond the decimal range throws
			// OverflowException.
			return decimal.Multiply(left.GetDecimal(context), right.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Multiply(left.GetDecimal(context, cursor), right.GetDecimal(context, cursor));		
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Needs eight characters: the last one, y, is tested first, then m through l from the
		/// start, which together spell multiply.
		/// </summary>
		internal static bool IsFormatToken(char[] chars, int start, int length) 
		{
			if (length == 8) 
			{
				if (chars[start + 7] == 'y' || chars[start + 7] == 'Y')
				{
					if (chars[start] == 'M' || chars[start] == 'm')
					{
						if (chars[start + 1] == 'u' || chars[start + 1] == 'U')
						{
							if (chars[start + 2] == 'l' || chars[start + 2] == 'L')
							{
								if (chars[start + 3] == 't' || chars[start + 3] == 'T')
								{
									if (chars[start + 4] == 'i' || chars[start + 4] == 'I')
									{
										if (chars[start + 5] == 'p' || chars[start + 5] == 'P')
										{
											return (chars[start + 6] == 'l' || chars[start + 6] == 'L');
										}
									}
								}
							} 
						}	
					}
				}
			}
			return false;
		}

	}


	/// <summary>
	/// Yields the decimal value of its single operand with the sign flipped.
	/// </summary>
	internal class NegateFunction : DecimalExpression
	{
		Expression operand;

		internal NegateFunction(ExpressionParser parser) 
		{
			parser.Position++;

			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				operand = parser.ParseExpression();
			}
			else
			{
				operand = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Negate function detected.");
			else
				parser.Position++;
		}

		internal NegateFunction(ArrayList operands) 
		{
			// Pops a single item, the most recently added operand.
			this.operand = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		internal override bool IsNull(LayoutContext context) 
		{
			return (operand.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (operand.IsNull(context, cursor));
		}

		internal override decimal GetDecimal(LayoutContext context) 
		{
			// Only the sign changes: 5 becomes -5, and -2.50 becomes 2.50.
			return decimal.Negate(operand.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Negate(operand.GetDecimal(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			operand.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches negate in any case, six characters long.
		/// </summary>
		internal static bool IsNegateToken(char[] chars, int start, int length) 
		{
			if (length == 6) 
			{
				if (chars[start + 1] == 'e' || chars[start + 1] == 'E')
				{
					if (chars[start + 2] == 'g' || chars[start + 2] == 'G')
					{
						if (chars[start + 3] == 'a' || chars[start + 3] == 'A')
						{
							if (chars[start + 4] == 't' || chars[start + 4] == 'T')
							{
								if (chars[start + 5] == 'e' || chars[start + 5] == 'E')
									return (chars[start] == 'N' || chars[start] == 'n');
							}
						}
					}
				}
			}

			return false;
		}
	}


	/// <summary>
	/// Compares two operands as decimals and yields true when they differ.
	/// </summary>
	internal class NotEqualFunction : BooleanExpression
	{
		Expression left;
		Expression right;

		internal NotEqualFunction(ExpressionParser parser) 
		{
			parser.Position++;

			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				left = parser.ParseExpression();
			}
			else
			{
				left = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ',') 
				throw new FormulaException("Invalid NotEq function detected.");
			else
				parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				right = parser.ParseExpression();
			}
			else
			{
				right = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid NotEq function detected.");
			else
				parser.Position++;
		}

		internal NotEqualFunction(ArrayList operands) 
		{
			this.right = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			this.left = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		internal override bool IsNull(LayoutContext context) 
		{
			return (left.IsNull(context) || right.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (left.IsNull(context, cursor) || right.IsNull(context, cursor));
		}

		internal override bool GetBoolean(LayoutContext context) 
		{
			// The values are compared by decimal value, not by scale, so 1.0 and 1.00 count as
			// equal and give false.
			return ((decimal.Compare(left.GetDecimal(context), right.GetDecimal(context)) != 0));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return ((decimal.Compare(left.GetDecimal(context, cursor), right.GetDecimal(context, cursor)) != 0));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches noteq in any case; the characters are tested out of order, third then second,
		/// which does not change the result.
		/// </summary>
		internal static bool IsNotEqualToken(char[] chars, int start, int length) 
		{
			if (length == 5) 
			{
				if (chars[start + 2] == 't' || chars[start + 2] == 'T')
				{
					if (chars[start + 1] == 'o' || chars[start + 1] == 'O')
					{
						if (chars[start + 3] == 'E' || chars[start + 3] == 'e')
						{
							if (chars[start + 4] == 'q' || chars[start + 4] == 'Q')
								return (chars[start] == 'N' || chars[start] == 'n');
						}
					}
				}
			}
			return false;
		}
	}


	/// <summary>
	/// Inverts the boolean value of its single operand.
	/// </summary>
	internal class NotFunction : BooleanExpression
	{
		Expression operand;

		internal NotFunction(ExpressionParser parser) 
		{
			parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				operand = parser.ParseExpression();
			}
			else
			{
				operand = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Not function detected.");
			else
				parser.Position++;
		}

		internal NotFunction(ArrayList operands) 
		{
			this.operand = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		internal override bool IsNull(LayoutContext context) 
		{
			return (operand.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (operand.IsNull(context, cursor));
		}

		internal override bool GetBoolean(LayoutContext context) 
		{
			// The operand is read as a boolean and inverted; a null operand shows up through
			// IsNull, not through this value.
			return !operand.GetBoolean(context);
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
		{
			return !operand.GetBoolean(context, cursor);
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			operand.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches not in any case, three characters long.
		/// </summary>
		internal static bool IsNotToken(char[] chars, int start, int length) 
		{
			if (length == 3) 
			{
				if (chars[start + 1] == 'o' || chars[start + 1] == 'O')
				{
					if (chars[start + 2] == 't' || chars[start + 2] == 'T')
						return (chars[start] == 'N' || chars[start] == 'n');
				}
			}
			return false;
		}

	}


	/// <summary>
	/// Combines two operands with |, either logically or bitwise depending on the runtime types of
	/// their values.
	/// </summary>
	internal class OrFunction : DataValueBase
	{
		Expression left;
		Expression right;

		internal OrFunction(ExpressionParser parser) 
		{
			parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				left = parser.ParseExpression();
			}
			else
			{
				left = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ',') 
				throw new FormulaException("Invalid Or function detected.");
			else
				parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				right = parser.ParseExpression();
			}
			else
			{
				right = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			if (parser.Current != ')') 
				throw new FormulaException("Invalid Or function detected.");
			else
				parser.Position++;
		}

		internal OrFunction(ArrayList operands) 
		{
			this.right = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			this.left = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		/// <summary>
		/// The result is null if either operand is null.
		/// </summary>
		internal override bool IsNull(LayoutContext context) 
		{
			return (left.IsNull(context) || right.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (left.IsNull(context, cursor) || right.IsNull(context, cursor));
		}


	/// <summary>
	/// Both operands are evaluated every time. If both are bool, the result is a boxed bool from a
	/// logical or. Otherwise both values go through Convert.ToInt64 and are combined bitwise into a
	/// boxed long: 5 and 3 give 7, and true with 4 gives 5 because true converts to 1.
	/// </summary>
	internal override object GetObject(LayoutContext context) 
	{
		object result = left.GetObject(context);
		object other = right.GetObject(context);
		if (result is bool && other is bool)
			return (Convert.ToBoolean(result) | Convert.ToBoolean(other));
		else
			return ((long)Convert.ToInt64(result) | (long)Convert.ToInt64(other));	
	}

	/// <summary>
	/// Same rule as the overload above, with both operands read through the cursor.
	/// </summary>
	internal override object GetObject(LayoutContext context, DataValueCursor cursor)
	{
		object result = left.GetObject(context, cursor);
		object other = right.GetObject(context, cursor);
		if (result is bool && other is bool)
			return (Convert.ToBoolean(result) | Convert.ToBoolean(other));
		else
			return ((long)Convert.ToInt64(result) | (long)Convert.ToInt64(other));	
	}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches or in any case, two characters long.
		/// </summary>
		internal static bool IsOrToken (char[] chars, int start, int length) 
		{
			if (length == 2) 
			{
				if (chars[start] == 'O' || chars[start] == 'o')
					return (chars[start + 1] == 'r' || chars[start + 1] == 'R');
			}
			return false;
		}
	}


	/// <summary>
	/// Computes a periodic loan payment from a yearly rate divided by 12, an integer period count,
	/// a present value, an optional future value and an optional payment timing.
	/// </summary>
	internal class PmtFunction : DecimalExpression
	{
		/// <summary>
		/// These are the only accepted values for the payment-type argument, compared against what
		/// ParseHashId returns; any other value makes GetDecimal throw FormulaException.
		/// </summary>
		private const int PaymentAtEndId = 180033844;
		private const int PaymentAtStartId = 384384250;

		int periods;
		Expression rate;
		Expression presentValue;
		Expression futureValue;

		/// <summary>
		/// This default applies when no payment-type argument is given, and it selects payment at
		/// start, which adds one monthly rate to the annuity factor.
		/// </summary>
		int paymentType = PaymentAtStartId;

		/// <summary>
		/// Arguments come in the order rate, periods, present value, then optionally future value
		/// and then payment type, each after a comma. A payment type can only follow a future
		/// value, because each optional argument is taken from the next comma in turn.
		/// </summary>
		internal PmtFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			this.rate = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
				throw new FormulaException("Invalid PMT function detected.");
			else
				parser.Position++;
			// The period count is an integer fixed when the formula is parsed, not an expression
			// evaluated later.
			this.periods = parser.ParseInteger();
			parser.SkipWhitespace();
			if (parser.Current != ',')
				throw new FormulaException("Invalid PMT function detected.");
			else
				parser.Position++;
			this.presentValue = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current == ',')
			{
				parser.Position++;
				this.futureValue = parser.ParseOperand();
				parser.SkipWhitespace();
			}
			if (parser.Current == ',')
			{
				parser.Position++;
				this.paymentType = parser.ParseHashId();
				parser.SkipWhitespace();
			}
			if (parser.Current != ')')
				throw new FormulaException("Invalid PMT function detected.");
			else
				parser.Position++;
		}

		/// <summary>
		/// Only rate and present value decide whether the result is null; the optional future value
		/// is not checked here.
		/// </summary>
		internal override bool IsNull(LayoutContext context) 
		{
			return (rate.IsNull(context) || presentValue.IsNull(context));
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return (rate.IsNull(context, cursor) || presentValue.IsNull(context, cursor));
		}

internal override decimal GetDecimal(LayoutContext context)
{
	decimal annuityFactor;
	decimal futureAmount;
	// A missing future value counts as zero.
	if (futureValue == null)
		futureAmount = 0;
	else
		futureAmount = futureValue.GetDecimal(context);
	bool paymentAtStart;
	// The payment type is checked on every evaluation, not at parse time, so an unknown value only
	// fails when the payment is computed.
	switch (paymentType)
	{
		case PaymentAtEndId:
			paymentAtStart = false;
			break;
		case PaymentAtStartId:
			paymentAtStart = true;
			break;
		default:
			throw new FormulaException("Invalid PMT function detected.");
	}
	// When the monthly rate is zero, the amount is split evenly: a present value of 1200, no
	// future value and 12 periods give -100. Zero periods make this division throw
	// DivideByZeroException.
	if (rate.GetDecimal(context) / new decimal(12) == 0)
		return ((-futureAmount - presentValue.GetDecimal(context)) / periods);
	// Payment at start divides the result by 1 plus the monthly rate; payment at end leaves it
	// undivided.
	if (paymentAtStart)
		annuityFactor = 1 + ((rate.GetDecimal(context) / new decimal(12)));
	else
		annuityFactor = 1;
	// growth is (1 + rate/12) raised to the period count, computed in double and cast back, so it
	// carries only double precision. A rate of 0.12 over 12 periods gives about 1.126825.
	decimal growth = (decimal)System.Math.Pow((double)((decimal)(rate.GetDecimal(context) / new decimal(12)) + 1), periods);
	// Worked through with rate 0.12, present value 1000, no future value and payment at end:
	// -1126.825 / 0.126825 * 0.01 is about -88.85, so a positive present value gives a negative
	// payment. With payment at start, the result is further divided by 1.01, giving about -87.97.
	return (-futureAmount - (presentValue.GetDecimal(context) * growth)) / (annuityFactor * (growth - 1)) * (rate.GetDecimal(context) / new decimal(12));
}


/// <summary>
/// Same computation as the overload above, with every operand read through the cursor.
/// </summary>
internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
{
	decimal annuityFactor;
	decimal futureAmount;
	if (futureValue == null)
		futureAmount = 0;
	else
		futureAmount = futureValue.GetDecimal(context, cursor);
	bool paymentAtStart;
	switch (paymentType)
	{
		case PaymentAtEndId:
			paymentAtStart = false;
			break;
		case PaymentAtStartId:
			paymentAtStart = true;
			break;
		default:
			throw new FormulaException("Invalid PMT function detected.");
	}
	if (rate.GetDecimal(context, cursor) / new decimal(12) == 0)
		return (-futureAmount - presentValue.GetDecimal(context, cursor)) / periods;
	if (paymentAtStart)
		annuityFactor = 1 + ((rate.GetDecimal(context, cursor) / new decimal(12)));
	else
		annuityFactor = 1;
	decimal growth = (decimal)System.Math.Pow((double)((decimal)(rate.GetDecimal(context, cursor) / new decimal(12)) + 1), periods);
	return ((-futureAmount - (presentValue.GetDecimal(context, cursor) * growth)) / (annuityFactor * (growth - 1)) * (rate.GetDecimal(context, cursor) / new decimal(12)));
}


		/// <summary>
		/// Stores the values in the order GetDecimal reads them: the future value, when given,
		/// before rate and present value.
		/// </summary>
		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element) 
		{
			if (futureValue != null)
				futureValue.StoreValue(context, cursor, element);
			rate.StoreValue(context, cursor, element);
			presentValue.StoreValue(context, cursor, element);
		}

		/// <summary>
		/// Matches pmt in any case, three characters long.
		/// </summary>
		internal static bool IsPmtToken(char[] chars, int start, int length) 
		{
			if (length == 3) 
			{
				if (chars[start + 1] == 'm' || chars[start + 1] == 'M')
				{
					if (chars[start + 2] == 't' || chars[start + 2] == 'T')
						return (chars[start] == 'P' || chars[start] == 'p');	
				}
			}
			return false;
		}

	}
}
