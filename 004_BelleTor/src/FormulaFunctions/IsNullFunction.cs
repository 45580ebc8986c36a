using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    /// <summary>
    /// Substitutes the replacement operand when the first operand's EvaluateBool is true. That
    /// boolean acts as the null test for every typed evaluation.
    /// </summary>
    internal class IsNullFunction : BooleanExpression
    {

        private Expression value;
        private Expression replacement;


        /// <summary>
        /// The replacement is optional and both arguments are single operands. Unlike IIF,
        /// whitespace is skipped before the comma test.
        /// </summary>
        internal IsNullFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            value = parser.ParseOperand();
            parser.SkipWhitespace();
            if(parser.Current != ',')
            {
                replacement = null;
            }
            else
            {
                parser.Position++;
                parser.SkipWhitespace();
                replacement = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            if(parser.Current != ')')
            {
                throw new FormulaException("Invalid IsNull function detected.");
            }
            parser.Position++;
        }


        /// <summary>
        /// The value operand may be evaluated twice: once as the test, and again when the test is
        /// false. Side effects of that evaluation would repeat.
        /// </summary>
        internal override bool EvaluateBool(LayoutContext context)
        {
            if (replacement == null)
            {
                return value.EvaluateBool(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateBool(context);
            }
            return value.EvaluateBool(context);
        }


        internal override bool EvaluateBool(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return value.EvaluateBool(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateBool(context, cursor);
            }
            return value.EvaluateBool(context, cursor);
        }


        /// <summary>
        /// With no replacement, the condition is the value's EvaluateBool, not its
        /// EvaluateCondition.
        /// </summary>
        internal override bool EvaluateCondition(LayoutContext context)
        {
            if (replacement == null)
            {
                return value.EvaluateBool(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateCondition(context);
            }
            return value.EvaluateCondition(context);
        }


        /// <summary>
        /// With no replacement, typed results come from the base class, not from the value operand.
        /// The same holds in every typed overload below.
        /// </summary>
        internal override decimal EvaluateDecimal(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.EvaluateDecimal(context);
            }
            // Example: if the value tests true and the replacement is 0, the result is 0.
            // Otherwise the value's own decimal is returned.
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateDecimal(context);
            }
            return value.EvaluateDecimal(context);
        }


        internal override double EvaluateDouble(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.EvaluateDouble(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateDouble(context);
            }
            return value.EvaluateDouble(context);
        }


        internal override int EvaluateInt(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.EvaluateInt(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateInt(context);
            }
            return value.EvaluateInt(context);
        }


        internal override object EvaluateObject(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.EvaluateObject(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateObject(context);
            }
            return value.EvaluateObject(context);
        }


        internal override string EvaluateString(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.EvaluateString(context);
            }
            if (value.EvaluateBool(context))
            {
                return replacement.EvaluateString(context);
            }
            return value.EvaluateString(context);
        }


        /// <summary>
        /// The cursor overloads repeat the context-only rules for the current data row.
        /// </summary>
        internal override bool EvaluateCondition(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return value.EvaluateBool(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateCondition(context, cursor);
            }
            return value.EvaluateCondition(context, cursor);
        }


        internal override decimal EvaluateDecimal(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.EvaluateDecimal(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateDecimal(context, cursor);
            }
            return value.EvaluateDecimal(context, cursor);
        }


        internal override double EvaluateDouble(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.EvaluateDouble(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateDouble(context, cursor);
            }
            return value.EvaluateDouble(context, cursor);
        }


        internal override int EvaluateInt(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.EvaluateInt(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateInt(context, cursor);
            }
            return value.EvaluateInt(context, cursor);
        }


        internal override object EvaluateObject(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.EvaluateObject(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateObject(context, cursor);
            }
            return value.EvaluateObject(context, cursor);
        }


        internal override string EvaluateString(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.EvaluateString(context, cursor);
            }
            if (value.EvaluateBool(context, cursor))
            {
                return replacement.EvaluateString(context, cursor);
            }
            return value.EvaluateString(context, cursor);
        }


        /// <summary>
        /// Prepares the replacement only when one was parsed.
        /// </summary>
        internal override void Prepare(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            value.Prepare(context, cursor, element);
            if (replacement != null)
            {
                replacement.Prepare(context, cursor, element);
            }
        }


        /// <summary>
        /// Case-insensitive six-letter match for "isnull".
        /// </summary>
        internal static bool MatchesIsNullKeyword(char[] chars, int start, int length)
        {
            if (length == 6 && (chars[start +1] == 's' || chars[start + 1] == 'S') && (chars[start +2] == 'n' || chars[start + 2] == 'N') && (chars[start +3] == 'u' || chars[start + 3] == 'U') && (chars[start +4] == 'l' || chars[start + 4] == 'L') && (chars[start +5] == 'l' || chars[start + 5] == 'L'))
            {
                return chars[start] == 'I' || chars[start] == 'i';
            }
            return false;
        }
    }
}
