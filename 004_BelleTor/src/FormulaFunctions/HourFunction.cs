/*
 * Extracts the hour-of-day component from a single date-time operand parsed inside parentheses.
 * The result is exposed as an Int32 in both the plain and the cursor-driven evaluation forms. The
 * null test and StoreValue are forwarded unchanged to the operand.
 */
using System;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class HourFunction : ObjectValueBase
    {

        private Expression operand;


        internal HourFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // The argument is always read with ParseOperand, so a bare expression with operators
            // is not parsed as a whole here.
            operand = parser.ParseOperand();
            parser.SkipWhitespace();
            // Anything other than ')' after the operand raises FormulaException; a second argument
            // is not accepted.
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Hour function detected.");
            }
            parser.Position++;
        }


        internal override bool IsNull(LayoutContext context)
        {
            return operand.IsNull(context);
        }


        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return operand.IsNull(context, cursor);
        }


        internal override int GetInt32(LayoutContext context)
        {
            // DateTime.Hour is 0 to 23 on the 24-hour clock, so 14:30 gives 14 and 00:05 gives 0.
            DateTime dateTime = operand.GetDateTime(context);
            return dateTime.Hour;
        }


        internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
        {
            DateTime dateTime = operand.GetDateTime(context, cursor);
            return dateTime.Hour;
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            operand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesHourKeyword(char[] chars, int start, int length)
        {
            // Four-character case-insensitive match, so "hour", "HOUR" and "Hour" all qualify.
            if (length == 4 && (chars[start +1] == 'o' || chars[start + 1] == 'O') && (chars[start +2] == 'u' || chars[start + 2] == 'U') && (chars[start +3] == 'r' || chars[start + 3] == 'R'))
            {
                return chars[start] == 'H' || chars[start] == 'h';
            }
            return false;
        }
    }
}
