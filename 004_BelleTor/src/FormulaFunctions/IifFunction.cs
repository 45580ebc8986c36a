/*
 * Conditional choice between two branch expressions, like the IF form but with a different
 * keyword. Every argument here, including both branches, may be a full expression read by
 * ParseExpression. Values come from GetBoolean on the condition followed by GetObject on the
 * chosen branch, and a missing false branch yields null. Null-ness and StoreValue follow the same
 * rules as the IF form.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class IifFunction : DataValueBase
    {

        private Expression condition;
        private Expression trueValue;
        private Expression falseValue;


        internal IifFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            if(parser.ContainsOperator)
            {
                // The condition is read as an expression only when ContainsOperator is set;
                // otherwise it is a single operand.
                condition = parser.ParseExpression();
            }
            else
            {
                condition = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid IIF function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // Unlike the two-letter IF form, both branches are read with ParseExpression, so
            // something like a+1 is accepted directly as a branch.
            trueValue = parser.ParseExpression();
            // The optional false branch exists only when a comma immediately follows the true
            // expression.
            if(parser.Current != ',')
            {
                falseValue = null;
            }
            else
            {
                parser.Position++;
                parser.SkipWhitespace();
                falseValue = parser.ParseExpression();
            }
            parser.SkipWhitespace();
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid IIF function detected.");
            }
            parser.Position++;
        }


        internal override bool IsNull(LayoutContext context)
        {
            // Null when the condition is null and the true branch is null. For a non-null
            // condition, null only when the false branch is missing or null.
            if (condition.IsNull(context))
            {
                return trueValue.IsNull(context);
            }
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


        internal override object GetObject(LayoutContext context)
        {
            // The condition's truth picks the branch: true returns the true branch's object; false
            // returns the false branch's object, or null when none was given.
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
            // StoreValue runs on the condition and true branch unconditionally, then on the false
            // branch if present.
            condition.StoreValue(context, cursor, element);
            trueValue.StoreValue(context, cursor, element);
            if (falseValue != null)
            {
                falseValue.StoreValue(context, cursor, element);
            }
        }


        internal static bool MatchesIifKeyword(char[] chars, int start, int length)
        {
            // Three characters, matched case-insensitively: "iif", "IIF" and "IiF" pass.
            if (length == 3 && (chars[start +1] == 'i' || chars[start + 1] == 'I') && (chars[start +2] == 'f' || chars[start + 2] == 'F'))
            {
                return chars[start] == 'I' || chars[start] == 'i';
            }
            return false;
        }
    }
}
