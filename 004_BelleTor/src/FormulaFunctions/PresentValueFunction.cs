/*
 * Parses a PV call and evaluates, as a decimal, the present value of a series of equal payments.
 * The constructor reads the rate, a literal integer period count and the payment. It then reads an
 * optional future value and an optional payment-type hash id, in that order, so a type can only
 * follow a future value. At evaluation the type id is mapped to a BmpCompression flag; with Yes,
 * each payment is scaled by one period of interest. The rate is divided by 12 before use, and the
 * result is negated, so positive payments give a negative present value.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class PresentValueFunction : DecimalExpression
	{
		private int periods;

		private Expression rate;

		private Expression payment;

		private Expression futureValue;

		/// <summary>
		/// This is the default type id when the call has no fifth argument; GetDecimal maps it to
		/// BmpCompression.Yes. Any id other than the two that GetDecimal accepts throws a
		/// FormulaException at evaluation, not at parse time.
		/// </summary>
		private int paymentType = 384384250;

		internal PresentValueFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			rate = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid PV function detected.");
			}
			parser.Position++;
			// The period count is a literal integer fixed at parse time, not an expression
			// evaluated for each row.
			periods = parser.ParseInteger();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid PV function detected.");
			}
			parser.Position++;
			payment = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current == ',')
			{
				parser.Position++;
				futureValue = parser.ParseOperand();
				parser.SkipWhitespace();
			}
			if (parser.Current == ',')
			{
				parser.Position++;
				paymentType = parser.ParseHashId();
				parser.SkipWhitespace();
			}
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid PV function detected.");
			}
			parser.Position++;
		}

		/// <summary>
		/// Only rate and payment are checked for null. The optional future value is not
		/// consulted here.
		/// </summary>
		internal override bool IsNull(LayoutContext context)
		{
			if (!rate.IsNull(context))
			{
				return payment.IsNull(context);
			}
			return true;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			if (!rate.IsNull(context, cursor))
			{
				return payment.IsNull(context, cursor);
			}
			return true;
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			decimal num;
			decimal num2;
			if (futureValue == null)
			{
				num = 0m;
			}
			else
			{
				num2 = futureValue.GetDecimal(context);
				num = num2;
			}
			BmpCompression type;
			decimal num4;
			decimal d;
			switch (paymentType)
			{
			default:
				throw new FormulaException("Invalid PV function detected.");
			case 180033844:
				type = BmpCompression.No;
				break;
			case 384384250:
				type = BmpCompression.Yes;
				break;
			}
			num4 = rate.GetDecimal(context);
			// At a zero rate there is no interest, so the result is the negated sum of the future
			// value and periods times payment. This branch also keeps the division by rate/12
			// below from dividing by zero. Example: payment 100 over 12 periods with no future
			// value gives -1200.
			if (num4 / 12m == 0m)
			{
				return -(num + payment.GetDecimal(context) * (decimal)periods);
			}
			// With type Yes, d = 1 + rate/12 scales every payment up by one period's interest.
			// With No, d is 1 and the payments are not scaled.
			if (type != BmpCompression.No)
			{
				d = 1m + rate.GetDecimal(context) / 12m;
			}
			else
			{
				d = 1m;
			}
			// num2 is the growth factor (1 + rate/12)^periods, computed in double and converted
			// back to decimal. Example: rate 0.12, payment 100, 12 periods and the default type
			// give rate/12 = 0.01, d = 1.01 and num2 ≈ 1.126825. Then 100 × 1.01 × 12.6825 ≈
			// 1280.93, and dividing by num2 gives ≈ 1136.76, returned as -1136.76.
			num2 = (decimal)Math.Pow((double)(1m + rate.GetDecimal(context) / 12m), periods);
			return -(num + payment.GetDecimal(context) * d * ((num2 - 1m) / (rate.GetDecimal(context) / 12m))) / num2;
		}

		/// <summary>
		/// Same computation as GetDecimal(context), with every argument read through the cursor.
		/// </summary>
		internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
		{
			decimal num;
			decimal num2;
			if (futureValue == null)
			{
				num = 0m;
			}
			else
			{
				num2 = futureValue.GetDecimal(context, cursor);
				num = num2;
			}
			BmpCompression type;
			decimal num4;
			decimal d;
			switch (paymentType)
			{
			default:
				throw new FormulaException("Invalid PV function detected.");
			case 180033844:
				type = BmpCompression.No;
				break;
			case 384384250:
				type = BmpCompression.Yes;
				break;
			}
			num4 = rate.GetDecimal(context, cursor);
			if (num4 / 12m == 0m)
			{
				return -(num + payment.GetDecimal(context, cursor) * (decimal)periods);
			}
			if (type != BmpCompression.No)
			{
				d = 1m + rate.GetDecimal(context, cursor) / 12m;
			}
			else
			{
				d = 1m;
			}
			num2 = (decimal)Math.Pow((double)(1m + rate.GetDecimal(context, cursor) / 12m), periods);
			return -(num + payment.GetDecimal(context, cursor) * d * ((num2 - 1m) / (rate.GetDecimal(context, cursor) / 12m))) / num2;
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			// Stored in the order GetDecimal reads them: the future value first.
			if (futureValue != null)
			{
				futureValue.StoreValue(context, cursor, element);
			}
			rate.StoreValue(context, cursor, element);
			payment.StoreValue(context, cursor, element);
		}

		internal static bool IsPvKeyword(char[] chars, int start, int length)
		{
			// Matches the two-character word pv in any letter case.
			if (length == 2 && (chars[start + 1] == 'v' || chars[start + 1] == 'V') && (chars[start] == 'P' || chars[start] == 'p'))
			{
				return true;
			}
			return false;
		}
	}
}
