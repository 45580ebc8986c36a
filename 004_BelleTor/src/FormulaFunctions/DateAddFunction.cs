/*
 * Builds a date by shifting another date expression by a fixed whole number of units. The
 * constructor reads three arguments in order: an interval identifier hashed by the parser, an
 * integer literal and a date operand. It throws FormulaException on a missing separator or closing
 * parenthesis. At evaluation, both GetDateTime overloads pick a DateTime Add method from the
 * interval id and apply the stored amount to the inner date. Null checks and StoreValue pass
 * straight through to the inner date expression.
 */
using System;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class DateAddFunction : DateExpression
    {
        // Fields
        private int intervalId;

        /// <summary>
        /// Read as an integer literal, so the shift is fixed when the formula is parsed. It is not
        /// an expression evaluated against data.
        /// </summary>
        private int amount;

        /// <summary>
        /// The date being shifted; it is evaluated anew on each call.
        /// </summary>
        private Expression dateExpression;

        // Methods
        internal DateAddFunction(ExpressionParser parser)
        {
            parser.Position++;
            this.intervalId = parser.ParseHashId();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid DateAdd function detected.");
            }
            parser.Position++;
            // The amount comes from ParseInteger rather than ParseOperand, so a field or nested
            // formula cannot supply it.
            this.amount = parser.ParseInteger();
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid DateAdd function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // Unlike the amount, the date is a full operand and can come from data.
            this.dateExpression = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid DateAdd function detected.");
            }
            parser.Position++;
        }

        /// <summary>
        /// A null date makes the whole result null; the interval and the amount are literals and
        /// cannot be null.
        /// </summary>
        internal override bool IsNull(LayoutContext context)
        {
            return this.dateExpression.IsNull(context);
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return this.dateExpression.IsNull(context, cursor);
        }

        internal override DateTime GetDateTime(LayoutContext context)
        {
            // Each known id selects one DateTime Add method. For example, an amount of 3 on the
            // AddDays branch turns a time at noon into noon three days later. The year and month
            // branches pass the int directly, while the others convert it to double. A result
            // outside the DateTime range makes the framework throw.
            switch (this.intervalId)
            {
                case 824370:
                    return this.dateExpression.GetDateTime(context).AddYears(this.amount);
                case 14137992:
                    // AddMonths keeps the day of the month but clamps it to the target month's
                    // length. For example, day 31 plus one month landing in a 30-day month ends on
                    // day 30.
                    return this.dateExpression.GetDateTime(context).AddMonths(this.amount);
                case 4153:
                    return this.dateExpression.GetDateTime(context).AddDays((double)this.amount);
                case 8902227:
                    return this.dateExpression.GetDateTime(context).AddHours((double)this.amount);
                case 446125718:
                    return this.dateExpression.GetDateTime(context).AddMinutes((double)this.amount);
                case 642891204:
                    return this.dateExpression.GetDateTime(context).AddSeconds((double)this.amount);
                case 449285367:
                    return this.dateExpression.GetDateTime(context).AddMilliseconds((double)this.amount);
                // Reached only for an id with no case above; this happens at evaluation, not at
                // parse time.
                default:
                    throw new FormulaException("Invalid DateAdd function detected.");
            }
        }

        /// <summary>
        /// Same mapping as the overload above, but the inner date is read through the cursor.
        /// </summary>
        internal override DateTime GetDateTime(LayoutContext context, DataValueCursor cursor)
        {
            switch (this.intervalId)
            {
                case 824370:
                    return this.dateExpression.GetDateTime(context, cursor).AddYears(this.amount);
                case 14137992:
                    return this.dateExpression.GetDateTime(context, cursor).AddMonths(this.amount);
                case 4153:
                    return this.dateExpression.GetDateTime(context, cursor).AddDays((double)this.amount);
                case 8902227:
                    return this.dateExpression.GetDateTime(context, cursor).AddHours((double)this.amount);
                case 446125718:
                    return this.dateExpression.GetDateTime(context, cursor).AddMinutes((double)this.amount);
                case 642891204:
                    return this.dateExpression.GetDateTime(context, cursor).AddSeconds((double)this.amount);
                case 449285367:
                    return this.dateExpression.GetDateTime(context, cursor).AddMilliseconds((double)this.amount);
                default:
                    throw new FormulaException("Invalid DateAdd function detected.");
            }
        }

        /// <summary>
        /// Only the inner date is stored; the interval and the amount have nothing to store.
        /// </summary>
        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.dateExpression.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "DateAdd" in any letter case over exactly seven characters. The first letter is
        /// tested last, which does not change the result.
        /// </summary>
        internal static bool MatchesDateAddName(char[] text, int start, int length)
        {
            if (length == 7)
            {
                if (((text[start + 1] == 'a') || (text[start + 1] == 'A')))
                {
                    if (((text[start + 2] == 't') || (text[start + 2] == 'T')))
                    {
                        if (((text[start + 3] == 'e') || (text[start + 3] == 'E')))
                        {
                            if (((text[start + 4] == 'a') || (text[start + 4] == 'A')))
                            {
                                if (((text[start + 5] == 'd') || (text[start + 5] == 'D')))
                                {
                                    if (((text[start + 6] == 'd') || (text[start + 6] == 'D')))
                                    {
                                        return ((text[start] == 'D') || (text[start] == 'd'));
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
