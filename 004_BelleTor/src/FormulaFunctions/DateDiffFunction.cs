/*
 * Measures the time between two date expressions as a double in a chosen unit. Parsing reads an
 * interval identifier hashed by the parser, then two date operands separated by commas, and
 * requires a closing parenthesis. Evaluation subtracts the second date from the first and returns
 * the matching total of the resulting TimeSpan. The result is positive when the first date is
 * later and may be fractional. It is null when either date is null, and StoreValue forwards to
 * both dates, first before second.
 */
using System;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class DateDiffFunction : DoubleExpression
    {
        // Fields
        private int intervalId;

        /// <summary>
        /// Minuend of the subtraction; swapping the two arguments flips the sign of the result.
        /// </summary>
        private Expression firstDate;

        private Expression secondDate;

        // Methods
        internal DateDiffFunction(ExpressionParser parser)
        {
            parser.Position++;
            this.intervalId = parser.ParseHashId();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid DateDiff function detected.");
            }
            parser.Position++;
            // Both dates are operands, so either one can come from bound data.
            this.firstDate = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid DateDiff function detected.");
            }
            parser.Position++;
            this.secondDate = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid DateDiff function detected.");
            }
            parser.Position++;
        }

        /// <summary>
        /// Null when the first date is null, without consulting the second; otherwise the result
        /// follows the second date's null state.
        /// </summary>
        internal override bool IsNull(LayoutContext context)
        {
            if (!this.firstDate.IsNull(context))
            {
                return this.secondDate.IsNull(context);
            }
            return true;
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (!this.firstDate.IsNull(context, cursor))
            {
                return this.secondDate.IsNull(context, cursor);
            }
            return true;
        }

        internal override double GetDouble(LayoutContext context)
        {
            TimeSpan timeSpan;
            // Totals are fractional, not truncated to whole units. For example, if the first date
            // is 36 hours after the second, the day case returns 1.5 and the hour case returns 36.
            // If the first date is earlier, both results are negative.
            switch (this.intervalId)
            {
                case 4153:
                    // The dates are read inside each case, so an unknown id throws before either
                    // date is evaluated.
                    timeSpan = this.firstDate.GetDateTime(context).Subtract(this.secondDate.GetDateTime(context));
                    return timeSpan.TotalDays;
                case 8902227:
                    timeSpan = this.firstDate.GetDateTime(context).Subtract(this.secondDate.GetDateTime(context));
                    return timeSpan.TotalHours;
                case 446125718:
                    timeSpan = this.firstDate.GetDateTime(context).Subtract(this.secondDate.GetDateTime(context));
                    return timeSpan.TotalMinutes;
                case 642891204:
                    timeSpan = this.firstDate.GetDateTime(context).Subtract(this.secondDate.GetDateTime(context));
                    return timeSpan.TotalSeconds;
                case 449285367:
                    timeSpan = this.firstDate.GetDateTime(context).Subtract(this.secondDate.GetDateTime(context));
                    return timeSpan.TotalMilliseconds;
                default:
                    throw new FormulaException("Invalid DateDiff function detected.");
            }
        }

        /// <summary>
        /// Same computation as above, with both dates read through the cursor.
        /// </summary>
        internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
        {
            TimeSpan timeSpan;
            switch (this.intervalId)
            {
                case 4153:
                    timeSpan = this.firstDate.GetDateTime(context, cursor).Subtract(this.secondDate.GetDateTime(context, cursor));
                    return timeSpan.TotalDays;
                case 8902227:
                    timeSpan = this.firstDate.GetDateTime(context, cursor).Subtract(this.secondDate.GetDateTime(context, cursor));
                    return timeSpan.TotalHours;
                case 446125718:
                    timeSpan = this.firstDate.GetDateTime(context, cursor).Subtract(this.secondDate.GetDateTime(context, cursor));
                    return timeSpan.TotalMinutes;
                case 642891204:
                    timeSpan = this.firstDate.GetDateTime(context, cursor).Subtract(this.secondDate.GetDateTime(context, cursor));
                    return timeSpan.TotalSeconds;
                case 449285367:
                    timeSpan = this.firstDate.GetDateTime(context, cursor).Subtract(this.secondDate.GetDateTime(context, cursor));
                    return timeSpan.TotalMilliseconds;
                default:
                    throw new FormulaException("Invalid DateDiff function detected.");
            }
       }

        /// <summary>
        /// Stores both operands in argument order.
        /// </summary>
        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.firstDate.StoreValue(context, cursor, element);
            this.secondDate.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "DateDiff" in any letter case over exactly eight characters. A span of any other
        /// length returns false without reading the array.
        /// </summary>
        internal static bool MatchesDateDiffName(char[] text, int start, int length)
        {
            if (length == 8)
            {
                if (((text[start + 1] == 'a') || (text[start + 1] == 'A')))
                {
                    if (((text[start + 2] == 't') || (text[start + 2] == 'T')))
                    {
                        if (((text[start + 3] == 'e') || (text[start + 3] == 'E')))
                        {
                            if (((text[start + 4] == 'd') || (text[start + 4] == 'D')))
                            {
                                if (((text[start + 5] == 'i') || (text[start + 5] == 'I')))
                                {
                                    if (((text[start + 6] == 'f') || (text[start + 6] == 'F')))
                                    {
                                        if (((text[start + 7] == 'f') || (text[start + 7] == 'F')))
                                        {
                                            return ((text[start] == 'D') || (text[start] == 'd'));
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

}
