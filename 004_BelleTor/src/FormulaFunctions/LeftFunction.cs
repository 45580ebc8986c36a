/*
 * Returns the leading characters of a string operand, up to a fixed count taken from an integer
 * literal at parse time. The count is stored once and reused by both evaluation forms. Null tests
 * and StoreValue pass straight through to the operand.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class LeftFunction : StringExpression
    {

        private Expression operand;
        private int characterCount;


        internal LeftFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // The text argument is a single operand, not a full operator expression.
            operand = parser.ParseOperand();
            parser.SkipWhitespace();
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid Left function detected.");
            }
            parser.Position++;
            // The count is fixed when the formula is parsed, so it cannot come from data.
            // ParseInteger reads it, and the next character must then be ')'.
            characterCount = parser.ParseInteger();
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Left function detected.");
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


        internal override string GetString(LayoutContext context)
        {
            string text = operand.GetString(context);
            // Text no longer than the count is returned whole: "Hi" with count 5 gives "Hi".
            if (text.Length <= characterCount)
            {
                return text;
            }
            // Otherwise the first characterCount characters are kept: "Hello" with count 3 gives
            // "Hel". A negative count reaches Substring, which throws ArgumentOutOfRangeException.
            return text.Substring(0, characterCount);
        }


        internal override string GetString(LayoutContext context, DataValueCursor cursor)
        {
            string text = operand.GetString(context, cursor);
            if (text.Length <= characterCount)
            {
                return text;
            }
            return text.Substring(0, characterCount);
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            operand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesLeftKeyword(char[] chars, int start, int length)
        {
            // Four-character case-insensitive match, for example "LEFT" or "left".
            if (length == 4 && (chars[start +1] == 'e' || chars[start + 1] == 'E') && (chars[start +2] == 'f' || chars[start + 2] == 'F') && (chars[start +3] == 't' || chars[start + 3] == 'T'))
            {
                return chars[start] == 'L' || chars[start] == 'l';
            }
            return false;
        }
    }
}
