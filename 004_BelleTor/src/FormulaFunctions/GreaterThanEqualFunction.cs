/*
 * Implements a greater-than-or-equal test between two operand expressions. It can be built in two
 * ways: by reading a comma-separated, ')'-closed argument list from an ExpressionParser, or by
 * popping two already-built operands off an ArrayList. Both evaluation forms, plain and
 * cursor-driven, compare the operands' decimal values with decimal.Compare. Null tests and
 * StoreValue are passed through to both operands, and a static matcher recognises the three-letter
 * keyword in any case.
 */
using System.Collections;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class GreaterThanEqualFunction : BooleanExpression
    {

        private Expression leftOperand;
        private Expression rightOperand;


        internal GreaterThanEqualFunction(ExpressionParser parser)
        {
            // Steps one character past where the caller left the parser, then skips whitespace so
            // the first argument starts on a token.
            parser.Position++;
            parser.SkipWhitespace();
            // When the parser reports an operator ahead, the argument is read as a full expression
            // so that something like a+b stays whole; otherwise a single operand is read.
            if(parser.ContainsOperator)
            {
                leftOperand = parser.ParseExpression();
            }
            else
            {
                leftOperand = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // Only a comma may separate the two arguments; any other character makes construction
            // fail with FormulaException.
            if(parser.Current != ',')
            {
                throw new FormulaException("Invalid Greater Than Equal function detected.");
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
            // The closing ')' is required and consumed, leaving the parser just after this call
            // for whoever resumes parsing.
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid Greater Than Equal function detected.");
            }
            parser.Position++;
        }


        internal GreaterThanEqualFunction(ArrayList operands)
        {
            // Pops from the end of the list, so the last item is the right side and the one before
            // it the left: [a, b] becomes a >= b. Both items are removed. A list with fewer than
            // two entries makes the ArrayList indexer throw ArgumentOutOfRangeException.
            rightOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
            leftOperand = (Expression) operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
        }


        /// <summary>
        /// IsNull is the OR of the operands' own IsNull results, not the comparison.
        /// The comparison lives in GetBoolean.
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
            // decimal.Compare yields zero or more when the left is not below the right: 5 vs 5
            // gives 0 (true), 4 vs 5 gives a negative value (false).
            return decimal.Compare(leftOperand.GetDecimal(context), rightOperand.GetDecimal(context)) >= 0;
        }


        internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
        {
            return decimal.Compare(leftOperand.GetDecimal(context, cursor), rightOperand.GetDecimal(context, cursor)) >= 0;
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            // The left operand stores first, then the right, both with the same cursor and
            // element.
            leftOperand.StoreValue(context, cursor, element);
            rightOperand.StoreValue(context, cursor, element);
        }


        internal static bool MatchesGteKeyword(char[] chars, int start, int length)
        {
            // The length test runs first, so only three-character tokens are inspected. "gte",
            // "GTE" and "gTe" match, while the two-character "gt" falls to the greater-than
            // matcher.
            if (length == 3 && (chars[start +1] == 't' || chars[start + 1] == 'T') && (chars[start +2] == 'e' || chars[start + 2] == 'E'))
            {
                return chars[start] == 'G' || chars[start] == 'g';
            }
            return false;
        }
    }
}
