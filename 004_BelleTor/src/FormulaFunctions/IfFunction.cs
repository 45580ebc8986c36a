/*
 * Picks between two branch expressions according to a boolean condition. The parser-driven
 * constructor reads the condition, a true branch and an optional false branch. GetObject evaluates
 * the condition with GetBoolean and returns the chosen branch's object, while IsNull derives
 * null-ness from the operands' null tests. StoreValue is fanned out to every branch that exists.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class IfFunction : DataValueBase
    {

        private Expression condition;
        private Expression trueValue;
        private Expression falseValue;


        internal IfFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // Only the condition may be a full operator expression; it is read with
            // ParseExpression when the parser reports an operator ahead.
            if(parser.ContainsOperator)
            {
                condition = parser.ParseExpression();
            }
            else
            {
                condition = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid IF function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // Both branches are read with ParseOperand, whatever ContainsOperator says.
            trueValue = parser.ParseOperand();
            // A comma directly after the true operand opens the optional false branch. With any
            // other character, falseValue stays null and the ')' check below decides whether the
            // call is well formed.
            if(parser.Current != ',')
            {
                falseValue = null;
            }
            else
            {
                parser.Position++;
                parser.SkipWhitespace();
                falseValue = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid IF function detected.");
            }
            parser.Position++;
        }


        internal override bool IsNull(LayoutContext context)
        {
            // A null condition takes its null-ness from the true branch.
            if (condition.IsNull(context))
            {
                return trueValue.IsNull(context);
            }
            // Once the condition is not null, the result is true exactly when the false branch is
            // absent or itself null, whichever way the condition would evaluate.
            if (falseValue == null || falseValue.IsNull(context))
            {
                return true;
            }
            return falseValue.IsNull(context);
        }


        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (condition.IsNull(context, cursor))
            {
                return trueValue.IsNull(context, cursor);
            }
            if (falseValue == null || falseValue.IsNull(context, cursor))
            {
                return true;
            }
            return falseValue.IsNull(context, cursor);
        }


        /// <summary>
        /// The value path tests the condition with GetBoolean, while the IsNull path uses
        /// IsNull. With no false branch, a false condition yields null.
        /// </summary>
        internal override object GetObject(LayoutContext context)
        {
            if (condition.GetBoolean(context))
            {
                return trueValue.GetObject(context);
            }
            if (falseValue == null)
            {
                return null;
            }
            return falseValue.GetObject(context);
        }


        internal override object GetObject(LayoutContext context, DataValueCursor cursor)
        {
            if (condition.GetBoolean(context, cursor))
            {
                return trueValue.GetObject(context, cursor);
            }
            if (falseValue == null)
            {
                return null;
            }
            return falseValue.GetObject(context, cursor);
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            // The condition and true branch always receive StoreValue, and the false branch only
            // when one was parsed.
            condition.StoreValue(context, cursor, element);
            trueValue.StoreValue(context, cursor, element);
            if (falseValue != null)
            {
                falseValue.StoreValue(context, cursor, element);
            }
        }


        internal static bool MatchesIfKeyword(char[] chars, int start, int length)
        {
            // Two-character case-insensitive match such as "IF" or "iF"; "iif" fails the length
            // test and is left to the three-letter matcher.
            if (length == 2 && (chars[start +1] == 'f' || chars[start + 1] == 'F'))
            {
                return chars[start] == 'I' || chars[start] == 'i';
            }
            return false;
        }
    }
}
