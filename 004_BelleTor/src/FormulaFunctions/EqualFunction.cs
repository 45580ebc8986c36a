/*
 * Tests two expressions for numeric equality and yields a Boolean. It is built either from a
 * parsed two-argument call or by taking the last two entries of an operand list. Both sides are
 * compared as decimals. The result is null when either side is null, and StoreValue forwards to
 * the left side and then the right.
 */
using System.Collections;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class EqualFunction : BooleanExpression
    {
        // Fields
        private Expression left;

        private Expression right;

        // Methods
        internal EqualFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // Either side can be a full expression when the parser reports an operator, so an
            // argument such as a sum is accepted.
            if (parser.ContainsOperator)
            {
                this.left = parser.ParseExpression();
            }
            else
            {
                this.left = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid Equal function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            if (parser.ContainsOperator)
            {
                this.right = parser.ParseExpression();
            }
            else
            {
                this.right = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid Equal function detected.");
            }
            parser.Position++;
        }

        /// <summary>
        /// The last list entry becomes the right side and the one before it the left, keeping
        /// source order; both entries are removed.
        /// </summary>
        internal EqualFunction(ArrayList operands)
        {
            this.right = (Expression)operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
            this.left = (Expression)operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
        }

        internal override bool IsNull(LayoutContext context)
        {
            // Null if the left side is null, without reading the right; otherwise the result
            // follows the right side.
            if (!this.left.IsNull(context))
            {
                return this.right.IsNull(context);
            }
            return true;
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (!this.left.IsNull(context, cursor))
            {
                return this.right.IsNull(context, cursor);
            }
            return true;
        }

        /// <summary>
        /// decimal.Compare ignores trailing zeros, so 2 and 2.00 are equal. Values are compared
        /// only through GetDecimal, never as strings or dates.
        /// </summary>
        internal override bool GetBoolean(LayoutContext context)
        {
            return (decimal.Compare(this.left.GetDecimal(context), this.right.GetDecimal(context)) == 0);
        }

        internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
        {
            return (decimal.Compare(this.left.GetDecimal(context, cursor), this.right.GetDecimal(context, cursor)) == 0);
        }

        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.left.StoreValue(context, cursor, element);
            this.right.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches the two-letter name "Eq" in any letter case; the length must be exactly 2.
        /// </summary>
        internal static bool MatchesEqualName(char[] text, int start, int length)
        {
            if (length == 2)
            {
                if (((text[start + 1] == 'q') || (text[start + 1] == 'Q')))
                {
                    return ((text[start] == 'E') || (text[start] == 'e'));
                }
            }
            return false;
        }
    }
}
