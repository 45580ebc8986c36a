/*
 * Implements a less-than-or-equal test between two operand expressions. It can be read from a
 * parsed two-argument list or taken from the top two entries of an ArrayList of operands.
 * Evaluation compares the operands' decimal values with decimal.Compare, and null-ness is the OR
 * of the operands' null tests. StoreValue visits the left operand, then the right.
 */
using System.Collections;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class LessThanEqualFunction : BooleanExpression
    {

        private Expression leftOperand;
        private Expression rightOperand;


        internal LessThanEqualFunction(ExpressionParser parser)
        {
            // Skips the character the caller stopped on, plus any whitespace, before reading the
            // first argument.
            parser.Position++;
            parser.SkipWhitespace();
            // ContainsOperator chooses between ParseExpression and ParseOperand for each side
            // independently.
            if(parser.ContainsOperator)
            {
                leftOperand = parser.ParseExpression();
            }
            else
            {
                leftOperand = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // A FormulaException is raised unless a comma separates the two arguments.
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid Less Than Equal function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            if(parser.ContainsOperator)
            {
                rightOperand = parser.ParseExpression();
            }
            else
            {
                rightOperand = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // The closing parenthesis must follow the second argument; it is consumed so parsing
            // resumes after the call.
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Less Than Equal function detected.");
            }
            parser.Position++;
        }


        internal LessThanEqualFunction(ArrayList operands)
        {
            // The end of the list is the right side: [p, q] evaluates p <= q, and both entries are
            // removed. With fewer than two entries, the ArrayList indexer throws
            // ArgumentOutOfRangeException.
            rightOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
            leftOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
        }


        /// <summary>
        /// Null when either operand is null; the ordering test is in GetBoolean.
        /// </summary>
        internal override bool IsNull(LayoutContext context)
        {
            return leftOperand.IsNull(context) || rightOperand.IsNull(context);
        }


        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return leftOperand.IsNull(context, cursor) || rightOperand.IsNull(context, cursor);
        }


        internal override bool GetBoolean(LayoutContext context)
        {
            // A zero or negative comparison passes: 3 vs 5 and 5 vs 5 are true, while 6 vs 5 is
            // false.
            return decimal.Compare(leftOperand.GetDecimal(context), rightOperand.GetDecimal(context)) <= 0;
        }


        internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
        {
            return decimal.Compare(leftOperand.GetDecimal(context, cursor), rightOperand.GetDecimal(context, cursor)) <= 0;
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            leftOperand.StoreValue(context, cursor, element);
            rightOperand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesLteKeyword(char[] chars, int start, int length)
        {
            // Accepts only three-character tokens whose letters spell "lte" in any case mix, such
            // as "LTE" or "lTe".
            if (length == 3 && (chars[start +1] == 't' || chars[start + 1] == 'T') && (chars[start +2] == 'e' || chars[start + 2] == 'E'))
            {
                return chars[start] == 'L' || chars[start] == 'l';
            }
            return false;
        }
    }
}
