/*
 * Parses a Rate call and uses the secant method to solve for the per-period interest rate at which
 * the payments, present value and optional future value balance. The constructor reads a literal
 * period count, the payment and the present value. It then reads an optional future value,
 * payment-type hash id and starting guess, each of which can be given only after the ones before
 * it. GetDecimal maps the type id to a BmpCompression flag and calls EvaluateRateEquation on two
 * trial rates. It keeps stepping toward the zero of that equation until the residual drops below
 * 1e-7, or until MaxIterations steps have passed. The rate is used as given per period, with no
 * division by 12.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class RateFunction : DecimalExpression
	{
		private int periods;

		private Expression payment;

		private Expression presentValue;

		private Expression futureValue;

		private Expression guess;

		/// <summary>
		/// This is the default type id when no fifth argument is given; GetDecimal maps it to
		/// BmpCompression.Yes. Any id other than the two that GetDecimal accepts throws a
		/// FormulaException at evaluation.
		/// </summary>
		private int paymentType = 384384250;

		/// <summary>
		/// Caps the number of secant steps. Reaching the cap without converging throws a
		/// FormulaException instead of returning an approximate rate.
		/// </summary>
		private const int MaxIterations = 100;

		internal RateFunction(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			periods = parser.ParseInteger();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Rate function detected.");
			}
			parser.Position++;
			payment = parser.ParseOperand();
			parser.SkipWhitespace();
			if (parser.Current != ',')
			{
				throw new FormulaException("Invalid Rate function detected.");
			}
			parser.Position++;
			presentValue = parser.ParseOperand();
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
			if (parser.Current == ',')
			{
				parser.Position++;
				guess = parser.ParseOperand();
				parser.SkipWhitespace();
			}
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid Rate function detected.");
			}
			parser.Position++;
		}

		/// <summary>
		/// The result is null when the payment or the present value is null. The optional future
		/// value and guess are not checked.
		/// </summary>
		internal override bool IsNull(LayoutContext context)
		{
			if (!payment.IsNull(context))
			{
				return presentValue.IsNull(context);
			}
			return true;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			if (!payment.IsNull(context, cursor))
			{
				return presentValue.IsNull(context, cursor);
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
			decimal num5;
			switch (paymentType)
			{
			default:
				throw new FormulaException("Invalid Rate function detected.");
			case 180033844:
				type = BmpCompression.No;
				break;
			case 384384250:
				type = BmpCompression.Yes;
				break;
			}
			// The starting rate is 0.033 unless a guess argument was given.
			if (guess == null)
			{
				num4 = 0.033m;
			}
			else
			{
				d = guess.GetDecimal(context);
				num4 = d;
			}
			num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context), presentValue.GetDecimal(context), num, type);
			// The second trial rate is half the first when the residual is positive, and double it
			// otherwise, which gives the secant method two distinct starting points. Example:
			// guess 0.033 with a positive residual gives a second point of 0.0165.
			if (num5 > 0m)
			{
				d = num4 / 2m;
			}
			else
			{
				d = num4 * 2m;
			}
			decimal num6 = EvaluateRateEquation(d, periods, payment.GetDecimal(context), presentValue.GetDecimal(context), num, type);
			// Throughout the loop, num4 and num5 hold the older rate and its residual, while d and
			// num6 hold the newer rate and its residual.
			for (int iteration = 1; ; iteration++)
			{
				// Equal residuals would make num6 - num5 zero in the secant step. So num4 is first
				// moved 0.00001 further away from d and evaluated again.
				if (num6 == num5)
				{
					if (d > num4)
					{
						num4 -= 0.00001m;
					}
					else
					{
						num4 -= -0.00001m;
					}
					num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context), presentValue.GetDecimal(context), num, type);
				}
				// Secant step: the line through (num4, num5) and (d, num6) crosses zero at the new
				// num4.
				num4 = d - (d - num4) * num6 / (num6 - num5);
				num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context), presentValue.GetDecimal(context), num, type);
				// Stops once |f| is below 1e-7. Inputs that do not converge within MaxIterations
				// are reported as invalid.
				if (Math.Abs(num5) < 0.0000001m)
				{
					break;
				}
				if (iteration >= MaxIterations)
				{
					throw new FormulaException("Invalid Rate function detected.");
				}
				// This swap makes the new rate d, with its residual in num6. The previous d and
				// its residual move into num4 and num5.
				decimal num7 = num5;
				num5 = num6;
				num6 = num7;
				decimal num8 = num4;
				num4 = d;
				d = num8;
			}
			// On convergence the loop exits before the swap, so num4 holds the rate whose residual
			// passed the test.
			return num4;
		}

		/// <summary>
		/// Same solver as GetDecimal(context), with every argument read through the cursor.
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
			decimal num5;
			switch (paymentType)
			{
			default:
				throw new FormulaException("Invalid Rate function detected.");
			case 180033844:
				type = BmpCompression.No;
				break;
			case 384384250:
				type = BmpCompression.Yes;
				break;
			}
			if (guess == null)
			{
				num4 = 0.033m;
			}
			else
			{
				d = guess.GetDecimal(context, cursor);
				num4 = d;
			}
			num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context, cursor), presentValue.GetDecimal(context, cursor), num, type);
			if (num5 > 0m)
			{
				d = num4 / 2m;
			}
			else
			{
				d = num4 * 2m;
			}
			decimal num6 = EvaluateRateEquation(d, periods, payment.GetDecimal(context, cursor), presentValue.GetDecimal(context, cursor), num, type);
			for (int iteration = 1; ; iteration++)
			{
				if (num6 == num5)
				{
					if (d > num4)
					{
						num4 -= 0.00001m;
					}
					else
					{
						num4 -= -0.00001m;
					}
					num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context, cursor), presentValue.GetDecimal(context, cursor), num, type);
				}
				num4 = d - (d - num4) * num6 / (num6 - num5);
				num5 = EvaluateRateEquation(num4, periods, payment.GetDecimal(context, cursor), presentValue.GetDecimal(context, cursor), num, type);
				if (Math.Abs(num5) < 0.0000001m)
				{
					break;
				}
				if (iteration >= MaxIterations)
				{
					throw new FormulaException("Invalid Rate function detected.");
				}
				decimal num7 = num5;
				num5 = num6;
				num6 = num7;
				decimal num8 = num4;
				num4 = d;
				d = num8;
			}
			return num4;
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			// Stored in the order GetDecimal reads them: the future value and guess first.
			if (futureValue != null)
			{
				futureValue.StoreValue(context, cursor, element);
			}
			if (guess != null)
			{
				guess.StoreValue(context, cursor, element);
			}
			payment.StoreValue(context, cursor, element);
			presentValue.StoreValue(context, cursor, element);
		}

		internal static bool IsRateKeyword(char[] chars, int start, int length)
		{
			if (length == 4 && (chars[start + 1] == 'a' || chars[start + 1] == 'A') && (chars[start + 2] == 't' || chars[start + 2] == 'T') && (chars[start + 3] == 'e' || chars[start + 3] == 'E') && (chars[start] == 'R' || chars[start] == 'r'))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the residual presentAmount × (1+r)^count + paymentValue × k × ((1+r)^count − 1)
		/// / r + futureAmount, which is zero at the solved rate. Here k = 1 + r for type Yes and 1
		/// for No. Example: r 0.1, count 2, payment 0, present -100 and future 121 give -100 × 1.21
		/// + 121 = 0.
		/// </summary>
		private static decimal EvaluateRateEquation(decimal rateValue, int count, decimal paymentValue, decimal presentAmount, decimal futureAmount, BmpCompression type)
		{
			// At r = 0 the payment term would divide by zero, so the zero-interest form
			// presentAmount + paymentValue × count + futureAmount is returned instead.
			if (rateValue == 0m)
			{
				return presentAmount + paymentValue * (decimal)count + futureAmount;
			}
			decimal num = (decimal)Math.Pow((double)(rateValue + 1m), count);
			decimal num2;
			if (type != BmpCompression.No)
			{
				num2 = rateValue + 1m;
			}
			else
			{
				num2 = 1m;
			}
			return presentAmount * num + paymentValue * num2 * (num - 1m) / rateValue + futureAmount;
		}
	}
}
