/*
 * Implements a strict greater-than test between two operand expressions. It is constructed either
 * from a parsed argument list (two arguments, comma, closing ')') or from the top two entries of
 * an ArrayList of operands. Evaluation converts both sides to decimal and accepts only a positive
 * decimal.Compare result. Null-ness is the OR of the operands' null tests, and StoreValue reaches
 * both operands in left-then-right order.
 */
using System.Collections;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class GreaterThanFunction : BooleanExpression
    {

        private Expression leftOperand;
        private Expression rightOperand;


        internal GreaterThanFunction(ExpressionParser parser)
        {
            // Moves past the character the caller stopped on and skips whitespace before the first
            // argument.
            parser.Position++;
            parser.SkipWhitespace();
            // ContainsOperator decides between reading a whole expression and a single operand;
            // the same choice is repeated for the second argument.
            if(parser.ContainsOperator)
            {
                leftOperand = parser.ParseExpression();
            }
            else
            {
                leftOperand = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // A missing comma between arguments raises FormulaException, so a single-argument call
            // is rejected.
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid Greater Than function detected.");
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
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Greater Than function detected.");
            }
            parser.Position++;
        }


        internal GreaterThanFunction(ArrayList operands)
        {
            // The last list entry becomes the right operand and the previous one the left, and
            // both are removed: [x, y] evaluates x > y. Fewer than two entries throws
            // ArgumentOutOfRangeException from the ArrayList indexer.
            rightOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
            leftOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
        }


        /// <summary>
        /// Null when either operand is null; the ordering test is in
        /// GetBoolean.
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
            // Only a strictly positive comparison passes: 6 vs 5 is true, but 5 vs 5 gives 0 and
            // is false.
            return decimal.Compare(leftOperand.GetDecimal(context), rightOperand.GetDecimal(context)) > 0;
        }


        internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
        {
            return decimal.Compare(leftOperand.GetDecimal(context, cursor), rightOperand.GetDecimal(context, cursor)) > 0;
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            leftOperand.StoreValue(context, cursor, element);
            rightOperand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesGtKeyword(char[] chars, int start, int length)
        {
            // Exactly two characters must be present, so "gte" (length 3) never matches here;
            // "GT", "gt", "Gt" and "gT" all do.
            if (length == 2 && (chars[start +1] == 't' || chars[start + 1] == 'T'))
            {
                return chars[start] == 'G' || chars[start] == 'g';
            }
            return false;
        }
    }
}
