/*
 * Divides one numeric expression by another using decimal arithmetic. It can be built in two ways:
 * from the parser as a call with two comma-separated arguments, or from an operand list by taking
 * its last two entries. Evaluation reads both sides as decimals and calls decimal.Divide. The null
 * check combines both sides, and StoreValue forwards to the dividend and then the divisor.
 */
using System.Collections;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class DivideFunction : DecimalExpression
    {
        // Fields
        private Expression dividend;

        private Expression divisor;

        // Methods
        internal DivideFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // When the parser reports ContainsOperator, the argument is parsed as a full
            // expression; otherwise it is parsed as a single operand. The divisor below makes the
            // same choice independently.
            if (parser.ContainsOperator)
            {
                this.dividend = parser.ParseExpression();
            }
            else
            {
                this.dividend = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid Divide function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            if (parser.ContainsOperator)
            {
                this.divisor = parser.ParseExpression();
            }
            else
            {
                this.divisor = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid Divide function detected.");
            }
            parser.Position++;
        }

        /// <summary>
        /// Takes entries from the end of the list: for operands [a, b], the dividend is a and the
        /// divisor is b, and both entries are removed. The list must hold at least two expressions;
        /// any entries before them are left for the caller.
        /// </summary>
        internal DivideFunction(ArrayList operands)
        {
            // The divisor is taken first because it is the last entry. Reversing the two removals
            // would swap the operands.
            this.divisor = (Expression)operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
            this.dividend = (Expression)operands[operands.Count - 1];
            operands.RemoveAt(operands.Count - 1);
        }

        internal override bool IsNull(LayoutContext context)
        {
            // A null dividend makes the result null without checking the divisor.
            if (!this.dividend.IsNull(context))
            {
                return this.divisor.IsNull(context);
            }
            return true;
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (!this.dividend.IsNull(context, cursor))
            {
                return this.divisor.IsNull(context, cursor);
            }
            return true;
        }

        /// <summary>
        /// Decimal arithmetic keeps results such as 7 / 2 = 3.5 exact, while 1 / 3 is rounded to
        /// the precision decimal can hold. A divisor of zero makes decimal.Divide throw
        /// DivideByZeroException.
        /// </summary>
        internal override decimal GetDecimal(LayoutContext context)
        {
            return decimal.Divide(this.dividend.GetDecimal(context), this.divisor.GetDecimal(context));
        }

        internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
        {
            return decimal.Divide(this.dividend.GetDecimal(context, cursor), this.divisor.GetDecimal(context, cursor));
        }

        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.dividend.StoreValue(context, cursor, element);
            this.divisor.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "Divide" in any letter case over exactly six characters, testing offsets 2 to 5
        /// before offsets 0 and 1.
        /// </summary>
        internal static bool MatchesDivideName(char[] text, int start, int length)
        {
            if (length == 6)
            {
                if (((text[start + 2] == 'v') || (text[start + 2] == 'V')))
                {
                    if (((text[start + 3] == 'i') || (text[start + 3] == 'I')))
                    {
                        if (((text[start + 4] == 'd') || (text[start + 4] == 'D')))
                        {
                            if (((text[start + 5] == 'e') || (text[start + 5] == 'E')))
                            {
                                if (((text[start] == 'D') || (text[start] == 'd')))
                                {
                                    return ((text[start + 1] == 'i') || (text[start + 1] == 'I'));
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
