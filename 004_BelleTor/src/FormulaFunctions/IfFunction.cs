using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    /// <summary>
    /// Conditional that picks the true or false branch. The false branch is optional.
    /// </summary>
    internal class IfFunction : DataValueBase
    {

        private Expression condition;
        private Expression trueValue;
        private Expression falseValue;


        /// <summary>
        /// The condition may be an operator expression, but each branch is a single operand. A
        /// second comma is optional, and without it falseValue stays null.
        /// </summary>
        internal IfFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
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
            trueValue = parser.ParseOperand();
            // No whitespace is skipped before this comma check, so a space after the true value
            // hides the false branch, and the closing-parenthesis check then sees the comma.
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


        /// <summary>
        /// With no false branch, or when the false branch is true, a false condition returns true.
        /// </summary>
        internal override bool EvaluateBool(LayoutContext context)
        {
            if (condition.EvaluateBool(context))
            {
                return trueValue.EvaluateBool(context);
            }
            if (falseValue == null || falseValue.EvaluateBool(context))
            {
                return true;
            }
            return falseValue.EvaluateBool(context);
        }


        internal override bool EvaluateBool(LayoutContext context, DataValueCursor cursor)
        {
            if (condition.EvaluateBool(context, cursor))
            {
                return trueValue.EvaluateBool(context, cursor);
            }
            if (falseValue == null || falseValue.EvaluateBool(context, cursor))
            {
                return true;
            }
            return falseValue.EvaluateBool(context, cursor);
        }


        /// <summary>
        /// The value path tests the condition with EvaluateCondition, while the boolean path uses
        /// EvaluateBool. With no false branch, a false condition yields null.
        /// </summary>
        internal override object EvaluateObject(LayoutContext context)
        {
            if (condition.EvaluateCondition(context))
            {
                return trueValue.EvaluateObject(context);
            }
            if (falseValue == null)
            {
                return null;
            }
            return falseValue.EvaluateObject(context);
        }


        internal override object EvaluateObject(LayoutContext context, DataValueCursor cursor)
        {
            if (condition.EvaluateCondition(context, cursor))
            {
                return trueValue.EvaluateObject(context, cursor);
            }
            if (falseValue == null)
            {
                return null;
            }
            return falseValue.EvaluateObject(context, cursor);
        }


        /// <summary>
        /// Prepares only the branches that exist, so a null falseValue is never touched.
        /// </summary>
        internal override void Prepare(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            condition.Prepare(context, cursor, element);
            trueValue.Prepare(context, cursor, element);
            if (falseValue != null)
            {
                falseValue.Prepare(context, cursor, element);
            }
        }


        /// <summary>
        /// Case-insensitive match for "if". The length must be exactly 2, so "iif" does not match
        /// here.
        /// </summary>
        internal static bool MatchesIfKeyword(char[] chars, int start, int length)
        {
            if (length == 2 && (chars[start +1] == 'f' || chars[start + 1] == 'F'))
            {
                return chars[start] == 'I' || chars[start] == 'i';
            }
            return false;
        }
    }
}
