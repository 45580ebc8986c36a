/*
 * Computes a future value as a decimal from a rate, a whole number of periods, a periodic payment
 * and an optional present value. Parsing reads the rate operand, an integer literal for periods
 * and the payment operand. It then optionally reads a present value and a payment-timing
 * identifier hashed by the parser. Evaluation divides the rate by 12 and uses a separate formula
 * when that periodic rate is zero. The timing selects a factor of 1 or 1 plus the periodic rate
 * applied to the payment term. Positive payments and a positive present value produce a negative
 * result.
 */
using System;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class FutureValueFunction : DecimalExpression
    {
        // Fields
        private int periods;

        /// <summary>
        /// Divided by 12 before every use; the periodic rate r in the calculations below is rate /
        /// 12.
        /// </summary>
        private Expression rate;

        private Expression payment;

        private Expression presentValue;

        /// <summary>
        /// Hash of the optional fifth argument. Evaluation accepts only two ids and throws
        /// FormulaException for any other.
        /// </summary>
        private int paymentTimingId;

        // Methods
        internal FutureValueFunction(ExpressionParser parser)
        {
            // Set before parsing to the id that selects the start-of-period factor, so omitting
            // the timing argument gives that behaviour.
            this.paymentTimingId = 384384250;
            parser.Position++;
            parser.SkipWhitespace();
            this.rate = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid FV function detected.");
            }
            parser.Position++;
            // Periods come from ParseInteger, so this argument must be a literal.
            this.periods = parser.ParseInteger();
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid FV function detected.");
            }
            parser.Position++;
            this.payment = parser.ParseOperand();
            parser.SkipWhitespace();
            // A fourth argument is always taken as the present value. The timing can therefore be
            // given only after a present value.
            if (parser.Current == ',')
            {
                parser.Position++;
                this.presentValue = parser.ParseOperand();
                parser.SkipWhitespace();
            }
            if (parser.Current == ',')
            {
                parser.Position++;
                this.paymentTimingId = parser.ParseHashId();
                parser.SkipWhitespace();
            }
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid FV function detected.");
            }
            parser.Position++;
        }

        internal override bool IsNull(LayoutContext context)
        {
            // Null if the rate is null; otherwise the result follows the payment's null state.
            if (!this.rate.IsNull(context))
            {
                return this.payment.IsNull(context);
            }
            return true;
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (!this.rate.IsNull(context, cursor))
            {
                return this.payment.IsNull(context, cursor);
            }
            return true;
        }

        internal override decimal GetDecimal(LayoutContext context)
        {
            decimal presentAmount;
            // A missing present value counts as zero.
            if (this.presentValue == null)
            {
                presentAmount = new decimal();
            }
            else
            {
                presentAmount = this.presentValue.GetDecimal(context);
            }
            bool paymentAtStart;
            // The timing id is resolved on each call, so an unrecognized id parses without error
            // but fails here.
            switch (this.paymentTimingId)
            {
                case 180033844:
                    paymentAtStart = false;
                    break;
                case 384384250:
                    paymentAtStart = true;
                    break;
                default:
                    throw new FormulaException("Invalid FV function detected.");
            }
            // With a zero periodic rate, the general formula would divide by zero, so the result
            // is the negated sum instead. For example, present value 1000, payment 50 and 10
            // periods give -1000 - 500 = -1500, whatever the timing.
            if ((this.rate.GetDecimal(context) / new decimal(12)) == decimal.Zero)
            {
                return ((-presentAmount - (this.payment.GetDecimal(context) * this.periods)));
            }
            decimal paymentFactor = 1;
            if (paymentAtStart)
            {
                paymentFactor = decimal.One + (this.rate.GetDecimal(context) / new decimal(12));
            }
            // (1 + r)^n is computed in double and converted back to decimal, so growth carries
            // only double precision. A value beyond decimal's range throws OverflowException on
            // the conversion.
            decimal growth = (decimal)(Math.Pow((double)(decimal.One + (this.rate.GetDecimal(context) / new decimal(12))), (double)this.periods));
            // Example: rate 0.12 gives r = 0.01. With 2 periods, payment 100 and no present value,
            // growth is 1.0201 and 100 / 0.01 = 10000. Since 10000 × 0.0201 = 201, end timing
            // returns -201. Start timing multiplies by 1.01 and returns -203.01.
            return ((((-presentAmount * growth) - (((this.payment.GetDecimal(context) / (this.rate.GetDecimal(context) / new decimal(12))) * paymentFactor) * (growth - decimal.One)))));
        }

        /// <summary>
        /// Same computation as above, with every operand read through the cursor; the rate is read
        /// several times per call.
        /// </summary>
        internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
        {
            decimal presentAmount;
            if (this.presentValue == null)
            {
                presentAmount = new decimal();
            }
            else
            {
                presentAmount = this.presentValue.GetDecimal(context, cursor);
            }
            bool paymentAtStart;
            switch (this.paymentTimingId)
            {
                case 180033844:
                    paymentAtStart = false;
                    break;
                case 384384250:
                    paymentAtStart = true;
                    break;
                default:
                    throw new FormulaException("Invalid FV function detected.");
            }
            if ((this.rate.GetDecimal(context, cursor) / new decimal(12)) == decimal.Zero)
            {
                return ((-presentAmount - (this.payment.GetDecimal(context, cursor) * this.periods)));
            }
            decimal paymentFactor = 1;
            if (paymentAtStart)
            {
                paymentFactor = decimal.One + (this.rate.GetDecimal(context, cursor) / new decimal(12));
            }
            decimal growth = (decimal)(Math.Pow((double)(decimal.One + (this.rate.GetDecimal(context, cursor) / new decimal(12))), (double)this.periods));
            return ((((-presentAmount * growth) - (((this.payment.GetDecimal(context, cursor) / (this.rate.GetDecimal(context, cursor) / new decimal(12))) * paymentFactor) * (growth - decimal.One)))));
        }

        /// <summary>
        /// Stores the values in the order GetDecimal reads them: the present value, when given,
        /// before rate and payment.
        /// </summary>
        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            if (this.presentValue != null)
            {
                this.presentValue.StoreValue(context, cursor, element);
            }
            this.rate.StoreValue(context, cursor, element);
            this.payment.StoreValue(context, cursor, element);
        }

        internal static bool MatchesFutureValueName(char[] text, int start, int length)
        {
            if (length == 2)
            {
                if (((text[start + 1] == 'v') || (text[start + 1] == 'V')))
                {
                    return ((text[start] == 'F') || (text[start] == 'f'));
                }
            }
            return false;
        }
    }
}
