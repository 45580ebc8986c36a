/*
 * Defines the named scalar functions of the formula language, in three kinds: decimal arithmetic,
 * string cutting and case or white-space changes, and date parts. Each node steps over the opening
 * parenthesis, reads its arguments through FunctionArguments, and checks for ',' and ')' between
 * and after them. It then evaluates on demand from a layout context, with or without a data
 * cursor. Abstract bases hold the single operand and do the null checks and StoreValue forwarding,
 * so a subclass supplies only Apply or Part. MatchesName compares a name case-insensitively with
 * the function's lowercase word.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	/// <summary>
	/// Add(a, b): the decimal sum of two numbers (unlike '+', never a concatenation).
	/// </summary>
	internal class AddFunction : DecimalExpression
	{
		private Expression left;
		private Expression right;

		internal AddFunction(ExpressionParser parser)
		{
			// Any character other than ',' after the first operand or ')' after the second throws
			// FormulaException.
			parser.Position++;
			this.left = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ',', "Add");
			this.right = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', "Add");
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
			// decimal.Add throws OverflowException when the sum leaves the decimal range. Example:
			// 1.25 + 2 gives 3.25.
			return decimal.Add(left.GetDecimal(context), right.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return decimal.Add(left.GetDecimal(context, cursor), right.GetDecimal(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "add");
		}
	}

	/// <summary>
	/// Mid(text, start, length): length characters from the 1-based start; a range past the end
	/// is cut at the end.
	/// </summary>
	internal class MidFunction : StringExpression
	{
		private Expression operand;
		/// <summary>
		/// start and length are fixed integers read at parse time, not expressions, so they cannot
		/// come from data.
		/// </summary>
		private int start;
		private int length;

		internal MidFunction(ExpressionParser parser)
		{
			parser.Position++;
			this.operand = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ',', "Mid");
			this.start = parser.ParseInteger();
			FunctionArguments.Expect(parser, ',', "Mid");
			this.length = parser.ParseInteger();
			FunctionArguments.Expect(parser, ')', "Mid");
		}

		private string Cut(string text)
		{
			// A null operand text gives null, not an empty string.
			if (text == null)
			{
				return null;
			}
			// start is 1-based; 0 or a negative value is raised to the first character. Example:
			// Mid("abcdef", 3, 10) gives from = 2; 10 exceeds the 4 characters left, so the length
			// is cut to 4 and the result is "cdef". A start of 7 on "abcdef" gives the empty
			// string. A negative length reaches Substring, which throws.
			int from = Math.Max(this.start - 1, 0);
			if (from >= text.Length)
			{
				return string.Empty;
			}
			return text.Substring(from, Math.Min(this.length, text.Length - from));
		}

		internal override bool IsNull(LayoutContext context)
		{
			return operand.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return operand.IsNull(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			return this.Cut(operand.GetString(context));
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return this.Cut(operand.GetString(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			operand.StoreValue(context, cursor, element);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "mid");
		}
	}

	/// <summary>
	/// Shared base of the one-argument text functions.
	/// </summary>
	internal abstract class TextFunction : StringExpression
	{
		private Expression operand;

		internal TextFunction(ExpressionParser parser, string name)
		{
			parser.Position++;
			this.operand = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', name);
		}

		protected abstract string Apply(string text);

		internal override bool IsNull(LayoutContext context)
		{
			return operand.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return operand.IsNull(context, cursor);
		}

		internal override string GetString(LayoutContext context)
		{
			// Null passes through without Apply, so subclasses only ever see non-null text.
			string text = operand.GetString(context);
			return text == null ? null : this.Apply(text);
		}

		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			string text = operand.GetString(context, cursor);
			return text == null ? null : this.Apply(text);
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			operand.StoreValue(context, cursor, element);
		}
	}

	/// <summary>
	/// Trim(text): without leading and trailing white space.
	/// </summary>
	internal class TrimFunction : TextFunction
	{
		internal TrimFunction(ExpressionParser parser) : base(parser, "Trim")
		{
		}

		protected override string Apply(string text)
		{
			// Trim, TrimStart and TrimEnd without arguments remove white space as
			// char.IsWhiteSpace defines it.
			return text.Trim();
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "trim");
		}
	}

	/// <summary>
	/// LTrim(text): without leading white space.
	/// </summary>
	internal class LTrimFunction : TextFunction
	{
		internal LTrimFunction(ExpressionParser parser) : base(parser, "LTrim")
		{
		}

		protected override string Apply(string text)
		{
			return text.TrimStart();
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "ltrim");
		}
	}

	/// <summary>
	/// RTrim(text): without trailing white space.
	/// </summary>
	internal class RTrimFunction : TextFunction
	{
		internal RTrimFunction(ExpressionParser parser) : base(parser, "RTrim")
		{
		}

		protected override string Apply(string text)
		{
			return text.TrimEnd();
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "rtrim");
		}
	}

	/// <summary>
	/// Upper(text): in capitals.
	/// </summary>
	internal class UpperFunction : TextFunction
	{
		internal UpperFunction(ExpressionParser parser) : base(parser, "Upper")
		{
		}

		protected override string Apply(string text)
		{
			// ToUpper and ToLower use the current culture, so the result can differ between
			// cultures; for example, 'i' differs in Turkish.
			return text.ToUpper();
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "upper");
		}
	}

	/// <summary>
	/// Lower(text): in small letters.
	/// </summary>
	internal class LowerFunction : TextFunction
	{
		internal LowerFunction(ExpressionParser parser) : base(parser, "Lower")
		{
		}

		protected override string Apply(string text)
		{
			return text.ToLower();
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "lower");
		}
	}

	/// <summary>
	/// Shared base of the one-argument number functions.
	/// </summary>
	internal abstract class NumberFunction : DecimalExpression
	{
		private Expression operand;

		internal NumberFunction(ExpressionParser parser, string name)
		{
			// Exactly one operand is read; a comma where ')' is expected throws FormulaException.
			parser.Position++;
			this.operand = FunctionArguments.Read(parser);
			FunctionArguments.Expect(parser, ')', name);
		}

		protected abstract decimal Apply(decimal value);

		internal override bool IsNull(LayoutContext context)
		{
			return operand.IsNull(context);
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return operand.IsNull(context, cursor);
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			// Apply gets the operand's decimal. A null check, if wanted, is made through IsNull
			// before this call.
			return this.Apply(operand.GetDecimal(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			return this.Apply(operand.GetDecimal(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			operand.StoreValue(context, cursor, element);
		}
	}

	/// <summary>
	/// Abs(number): the absolute value.
	/// </summary>
	internal class AbsFunction : NumberFunction
	{
		internal AbsFunction(ExpressionParser parser) : base(parser, "Abs")
		{
		}

		protected override decimal Apply(decimal value)
		{
			// Math.Abs on a decimal only drops the sign, so it cannot overflow: -4.2 gives 4.2.
			return Math.Abs(value);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "abs");
		}
	}

	/// <summary>
	/// Ceiling(number): the smallest whole number not below it.
	/// </summary>
	internal class CeilingFunction : NumberFunction
	{
		internal CeilingFunction(ExpressionParser parser) : base(parser, "Ceiling")
		{
		}

		protected override decimal Apply(decimal value)
		{
			// Rounds up towards positive infinity: 2.1 gives 3 and -2.5 gives -2.
			return decimal.Ceiling(value);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "ceiling");
		}
	}

	/// <summary>
	/// Truncate(number): the whole part, towards zero.
	/// </summary>
	internal class TruncateFunction : NumberFunction
	{
		internal TruncateFunction(ExpressionParser parser) : base(parser, "Truncate")
		{
		}

		protected override decimal Apply(decimal value)
		{
			// Drops the fraction towards zero: 2.7 gives 2 and -2.7 gives -2, whereas
			// Ceiling(-2.7) gives -2 and Ceiling(2.7) gives 3.
			return decimal.Truncate(value);
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "truncate");
		}
	}

	/// <summary>
	/// Shared base of the date-part functions: an integer taken from the operand's date.
	/// </summary>
	internal abstract class DatePartFunction : ObjectValueBase
	{
		private Expression value;

		internal DatePartFunction(ExpressionParser parser, string name)
		{
			parser.Position++;
			// Unlike the other functions, the argument is always a single operand, never a full
			// expression. After it, the next character that is not white space must be ')', or
			// Expect throws.
			parser.SkipWhitespace();
			this.value = parser.ParseOperand();
			parser.SkipWhitespace();
			FunctionArguments.Expect(parser, ')', name);
		}

		/// <summary>
		/// Picks the integer that GetInt32 returns from the operand's date.
		/// </summary>
		protected abstract int Part(DateTime date);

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
			// The operand's value is read as a DateTime and reduced to one integer by Part.
			return this.Part(value.GetDateTime(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
		{
			return this.Part(value.GetDateTime(context, cursor));
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			value.StoreValue(context, cursor, element);
		}
	}

	/// <summary>
	/// Year(date): the year.
	/// </summary>
	internal class YearFunction : DatePartFunction
	{
		internal YearFunction(ExpressionParser parser) : base(parser, "Year")
		{
		}

		protected override int Part(DateTime date)
		{
			// The calendar year of the date, for example 2024 for a date in that year.
			return date.Year;
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "year");
		}
	}

	/// <summary>
	/// DayOfWeek(date): 1 for Sunday to 7 for Saturday.
	/// </summary>
	internal class DayOfWeekFunction : DatePartFunction
	{
		internal DayOfWeekFunction(ExpressionParser parser) : base(parser, "DayOfWeek")
		{
		}

		protected override int Part(DateTime date)
		{
			// DayOfWeek counts Sunday as 0 through Saturday as 6, so adding 1 gives 1 to 7; a
			// Wednesday, 3, gives 4.
			return (int)date.DayOfWeek + 1;
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "dayofweek");
		}
	}
}
