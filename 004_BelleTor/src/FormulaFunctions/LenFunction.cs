/*
 * Reports the character length of a single string operand as a decimal value. The null test and
 * StoreValue are forwarded unchanged to that operand.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class LenFunction : DecimalExpression
    {

        private Expression operand;


        internal LenFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // The argument is read with ParseOperand, and ')' must follow it.
            operand = parser.ParseOperand();
            parser.SkipWhitespace();
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Len function detected.");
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


        internal override decimal GetDecimal(LayoutContext context)
        {
            // Counts UTF-16 code units through string.Length: "abc" gives 3 and an empty string
            // gives 0. The int converts implicitly to decimal.
            return operand.GetString(context).Length;
        }


        internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
        {
            return operand.GetString(context, cursor).Length;
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            operand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesLenKeyword(char[] chars, int start, int length)
        {
            // Three-character case-insensitive match such as "len" or "LEN"; a four-letter token
            // like "left" fails the length check.
            if (length == 3 && (chars[start +1] == 'e' || chars[start + 1] == 'E') && (chars[start +2] == 'n' || chars[start + 2] == 'N'))
            {
                return chars[start] == 'L' || chars[start] == 'l';
            }
            return false;
        }
    }
}
