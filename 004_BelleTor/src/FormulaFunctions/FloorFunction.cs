/*
 * Rounds a numeric expression down to a whole number, returned as a double. The constructor
 * accepts exactly one operand before ')' and throws FormulaException otherwise. Null checks and
 * StoreValue go straight to that operand.
 */
using System;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class FloorFunction : DoubleExpression
    {
        // Fields
        private Expression valueExpression;

        // Methods
        internal FloorFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // The single argument is always parsed with ParseOperand; unlike Divide and Equal,
            // there is no ContainsOperator branch here.
            this.valueExpression = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid Floor function detected.");
            }
            parser.Position++;
        }

        internal override bool IsNull(LayoutContext context)
        {
            return this.valueExpression.IsNull(context);
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return this.valueExpression.IsNull(context, cursor);
        }

        internal override double GetDouble(LayoutContext context)
        {
            // Math.Floor rounds toward negative infinity: 2.7 gives 2 and -2.5 gives -3. The
            // result stays a double, so NaN and infinities pass through unchanged.
            return Math.Floor(this.valueExpression.GetDouble(context));
        }

        internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
        {
            // Same as above, with the operand read through the cursor.
            return Math.Floor(this.valueExpression.GetDouble(context, cursor));
        }

        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.valueExpression.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "Floor" in any letter case over exactly five characters.
        /// </summary>
        internal static bool MatchesFloorName(char[] text, int start, int length)
        {
            if (length == 5)
            {
                if (((text[start + 1] == 'l') || (text[start + 1] == 'L')))
                {
                    if (((text[start + 2] == 'o') || (text[start + 2] == 'O')))
                    {
                        if (((text[start + 3] == 'o') || (text[start + 3] == 'O')))
                        {
                            if (((text[start + 4] == 'r') || (text[start + 4] == 'R')))
                            {
                                return ((text[start] == 'F') || (text[start] == 'f'));
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
