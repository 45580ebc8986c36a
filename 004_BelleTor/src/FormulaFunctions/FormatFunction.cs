/*
 * Turns the value of another expression into text using a format string fixed in the formula.
 * Parsing reads one operand, a comma and a double-quoted literal, then a closing parenthesis; the
 * literal's characters become the format string. At evaluation, the operand is read as an object.
 * FormatValue applies the format with the layout's format provider when the value implements
 * IFormattable.
 */
using System;

using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class FormatFunction : StringExpression
    {
        // Fields
        private Expression valueExpression;

        /// <summary>
        /// Holds the characters between the quotes, copied from the parser's data as they appear.
        /// </summary>
        private string formatString;

        // Methods
        internal FormatFunction(ExpressionParser parser)
        {
            parser.Position++;
            parser.SkipWhitespace();
            this.valueExpression = parser.ParseOperand();
            parser.SkipWhitespace();
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid Format function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // The second argument must be a quoted literal; a field or expression in that position
            // fails with FormulaException.
            if (parser.Current != '"')
            {
                throw new FormulaException("Invalid Format function detected.");
            }
            parser.Position++;
            // Records the first character after the opening quote. SkipToQuote then moves Position
            // onto the closing quote, so the difference between the two positions is the literal's
            // length.
            int position = parser.Position;
            parser.SkipToQuote();
            this.formatString = new string(parser.Data, position, parser.Position - position);
            // Steps over the closing quote before looking for ')'.
            parser.Position++;
            parser.SkipWhitespace();
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid Format function detected.");
            }
            parser.Position++;
        }

        /// <summary>
        /// A null value formats as an empty string, while IsNull still reports the operand's own
        /// null state.
        /// </summary>
        private string FormatValue(LayoutContext context, object value)
        {
            if (value == null)
            {
                return string.Empty ;
            }
            // Example: a decimal 1234.5 with format "0.00" gives "1234.50" under a provider that
            // uses a period as the decimal separator. The provider comes from
            // context.DocumentLayout, so separators follow the document's layout settings.
            if (value is IFormattable)
            {
                return (value as IFormattable).ToString(this.formatString, context.DocumentLayout.FormatProvider);
            }
            // Values that do not implement IFormattable ignore the format string and use their
            // plain ToString.
            return value.ToString();
        }

        internal override bool IsNull(LayoutContext context)
        {
            return this.valueExpression.IsNull(context);
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return this.valueExpression.IsNull(context, cursor);
        }

        internal override string GetString(LayoutContext context)
        {
            return this.FormatValue(context, this.valueExpression.GetObject(context));
        }

        internal override string GetString(LayoutContext context, DataValueCursor cursor)
        {
            return this.FormatValue(context, this.valueExpression.GetObject(context, cursor));
        }

        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
            this.valueExpression.StoreValue(context, cursor, element);
        }

        /// <summary>
        /// Matches "Format" in any letter case over exactly six characters.
        /// </summary>
        internal static bool MatchesFormatName(char[] text, int start, int length)
        {
            if (length == 6)
            {
                if (((text[start + 3] == 'm') || (text[start + 3] == 'M')))
                {
                    if (((text[start + 4] == 'a') || (text[start + 4] == 'A')))
                    {
                        if (((text[start + 5] == 't') || (text[start + 5] == 'T')))
                        {
                            if (((text[start] == 'F') || (text[start] == 'f')))
                            {
                                if (((text[start + 1] == 'o') || (text[start + 1] == 'O')))
                                {
                                    return ((text[start + 2] == 'r') || (text[start + 2] == 'R'));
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
