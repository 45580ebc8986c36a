/*
 * Parses one or two arguments. The second argument, when present, is a replacement that every
 * typed getter returns whenever the first operand's IsNull is true; otherwise the first operand's
 * own typed value is returned. With no replacement, GetBoolean reports the first operand's
 * null-ness, and the other typed getters defer to the base class. IsNull follows the same
 * selection rule.
 */
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    /// <summary>
    /// Substitutes the replacement operand when the first operand's IsNull is true. That
    /// boolean acts as the null test for every typed evaluation.
    /// </summary>
    internal class IsNullFunction : BooleanExpression
    {

        /// <summary>
        /// The operand whose null test drives every branch in this class.
        /// </summary>
        private Expression value;
        /// <summary>
        /// Optional; null when the call had a single argument, which switches all getters to their
        /// no-replacement paths.
        /// </summary>
        private Expression replacement;


        internal IsNullFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            // Both arguments are read with ParseOperand only, never as full operator expressions.
            value = parser.ParseOperand();
            parser.SkipWhitespace();
            // A missing comma is not an error here: it means single-argument form, and the ')'
            // check below still applies.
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
                // Thrown when the closing parenthesis is missing after one or two arguments.
                throw new FormulaException("Invalid IsNull function detected.");
            }
            parser.Position++;
        }


        internal override bool IsNull(LayoutContext context)
        {
            // Single-argument form: null-ness is simply the operand's.
            if (replacement == null)
            {
                return value.IsNull(context);
            }
            // With a replacement, a null value defers to the replacement's null test, so the call
            // is null only when both are null.
            if (value.IsNull(context))
            {
                return replacement.IsNull(context);
            }
            // Reached only when value is not null, so this returns false.
            return value.IsNull(context);
        }


        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return value.IsNull(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.IsNull(context, cursor);
            }
            return value.IsNull(context, cursor);
        }


        /// <summary>
        /// With no replacement, the condition is the value's IsNull, not its
        /// GetBoolean.
        /// </summary>
        internal override bool GetBoolean(LayoutContext context)
        {
            if (replacement == null)
            {
                return value.IsNull(context);
            }
            // With a replacement, the boolean comes from the replacement when value is null, and
            // otherwise from value itself.
            if (value.IsNull(context))
            {
                return replacement.GetBoolean(context);
            }
            return value.GetBoolean(context);
        }


        internal override decimal GetDecimal(LayoutContext context)
        {
            // Without a replacement there is nothing to substitute, so the base class handles the
            // decimal conversion.
            if (replacement == null)
            {
                return base.GetDecimal(context);
            }
            // For example, a null value with replacement 0 gives 0, while a value of 12.5 gives
            // 12.5 and the replacement is not evaluated.
            if (value.IsNull(context))
            {
                return replacement.GetDecimal(context);
            }
            return value.GetDecimal(context);
        }


        internal override double GetDouble(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.GetDouble(context);
            }
            // The same substitution as the decimal getter, applied to double results.
            if (value.IsNull(context))
            {
                return replacement.GetDouble(context);
            }
            return value.GetDouble(context);
        }


        internal override int GetInt32(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.GetInt32(context);
            }
            // Int32 form: the replacement's integer is used only when value is null.
            if (value.IsNull(context))
            {
                return replacement.GetInt32(context);
            }
            return value.GetInt32(context);
        }


        internal override object GetObject(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.GetObject(context);
            }
            // Object form: returns the replacement object on a null value, and value's object
            // otherwise.
            if (value.IsNull(context))
            {
                return replacement.GetObject(context);
            }
            return value.GetObject(context);
        }


        internal override string GetString(LayoutContext context)
        {
            if (replacement == null)
            {
                return base.GetString(context);
            }
            // String form: a null value yields the replacement's string, so for example a missing
            // name can show a default text.
            if (value.IsNull(context))
            {
                return replacement.GetString(context);
            }
            return value.GetString(context);
        }


        internal override bool GetBoolean(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                // Cursor form of the single-argument rule: the boolean is value's null test at
                // this cursor.
                return value.IsNull(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.GetBoolean(context, cursor);
            }
            return value.GetBoolean(context, cursor);
        }


        internal override decimal GetDecimal(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.GetDecimal(context, cursor);
            }
            // Each cursor overload repeats the plain rule, passing the cursor to every operand
            // call.
            if (value.IsNull(context, cursor))
            {
                return replacement.GetDecimal(context, cursor);
            }
            return value.GetDecimal(context, cursor);
        }


        internal override double GetDouble(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.GetDouble(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.GetDouble(context, cursor);
            }
            return value.GetDouble(context, cursor);
        }


        internal override int GetInt32(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.GetInt32(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.GetInt32(context, cursor);
            }
            return value.GetInt32(context, cursor);
        }


        internal override object GetObject(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.GetObject(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.GetObject(context, cursor);
            }
            return value.GetObject(context, cursor);
        }


        internal override string GetString(LayoutContext context, DataValueCursor cursor)
        {
            if (replacement == null)
            {
                return base.GetString(context, cursor);
            }
            if (value.IsNull(context, cursor))
            {
                return replacement.GetString(context, cursor);
            }
            return value.GetString(context, cursor);
        }


        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            // The value always stores; the replacement stores only when it was parsed.
            value.StoreValue(context, cursor, element);
            if (replacement != null)
            {
                replacement.StoreValue(context, cursor, element);
            }
        }


        internal static bool MatchesIsNullKeyword(char[] chars, int start, int length)
        {
            // Six-character case-insensitive match, for example "IsNull", "ISNULL" or "isnull".
            if (length == 6 && (chars[start +1] == 's' || chars[start + 1] == 'S') && (chars[start +2] == 'n' || chars[start + 2] == 'N') && (chars[start +3] == 'u' || chars[start + 3] == 'U') && (chars[start +4] == 'l' || chars[start + 4] == 'L') && (chars[start +5] == 'l' || chars[start + 5] == 'L'))
            {
                return chars[start] == 'I' || chars[start] == 'i';
            }
            return false;
        }
    }
}
