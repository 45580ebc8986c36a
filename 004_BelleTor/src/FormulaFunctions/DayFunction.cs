/*
 * Extracts the day of the month, 1 to 31, from a date expression as an integer. The constructor
 * takes a single operand and throws FormulaException if anything other than ')' follows it. Null
 * checks, value reads and StoreValue all pass straight through to that operand.
 */
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class DayFunction : ObjectValueBase
    {
        // Fields
        private Expression dateExpression;

        // Methods
        internal DayFunction(ExpressionParser parser)
        {
            // Skips the character at entry and any blanks before the single argument.
            parser.Position++;
            parser.SkipWhitespace();
            this.dateExpression = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid Day function detected.");
            }
            parser.Position++;
        }

        internal override bool IsNull(LayoutContext context)
        {
            return this.dateExpression.IsNull(context);
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return this.dateExpression.IsNull(context, cursor);
        }

        /// <summary>
        /// Uses DateTime.Day, so only the calendar day is kept. A date on the 9th yields 9 whatever
        /// its month, year or time of day.
        /// </summary>
        internal override int GetInt32(LayoutContext context)
        {
            return this.dateExpression.GetDateTime(context).Day;
        }

        /// <summary>
        /// Same as above, with the date read through the cursor.
        /// </summary>
        internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
        {
            return this.dateExpression.GetDateTime(context, cursor).Day;
        }

        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.dateExpression.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "Day" in any letter case over exactly three characters.
        /// </summary>
        internal static bool MatchesDayName(char[] text, int start, int length)
        {
            if (length == 3)
            {
                if (((text[start + 1] == 'a') || (text[start + 1] == 'A')))
                {
                    if (((text[start + 2] == 'y') || (text[start + 2] == 'Y')))
                    {
                        return ((text[start] == 'D') || (text[start] == 'd'));
                    }
                }
            }
            return false;
        }
    }

}
