/*
 * Supplies the current date and time as a formula value that takes no arguments. The constructor
 * accepts only a closing parenthesis after the character it starts on, and leaves the parser past
 * it. Neither GetDateTime overload reads bound data. Both return the CurrentDateTime held by the
 * context's layout state, so the value depends on that state and never on the cursor. The static
 * name matcher lets a caller recognize the function name in a character buffer before it
 * constructs this node.
 */
using System;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using DataBinding;
using App.Pagination;
using Graphics.BelleTor;

namespace FormulaFunctions
{
    internal class CurrentDateTimeFunction : DateExpression
    {
        // Methods
        internal CurrentDateTimeFunction(ExpressionParser parser)
        {
            // Steps over the character the parser stands on at entry, then skips blanks, so blanks
            // are allowed before the closing parenthesis.
            parser.Position++;
            parser.SkipWhitespace();
            // Any argument is rejected: the first non-blank character after the opening one must
            // be ')'.
            if (parser.Current != ')')
            {
                throw new FormulaException("Invalid CurrentDateTime variable detected.");
            }
            // Leaves the parser past ')' and any blanks after it, ready for whatever follows the
            // call.
            parser.Position++;
            parser.SkipWhitespace();
        }

        /// <summary>
        /// The value never depends on data, so both IsNull overloads report false and callers
        /// always go on to read the date.
        /// </summary>
        internal override bool IsNull(LayoutContext context)
        {
            return false;
        }

        internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
        {
            return false;
        }

        internal override DateTime GetDateTime(LayoutContext context)
        {
            // Reads the time from the layout state rather than the system clock, so the result
            // follows whatever that state holds. The cursor overload below ignores its cursor and
            // returns the same value.
            return context.GetLayoutState().CurrentDateTime;
        }

        internal override DateTime GetDateTime(LayoutContext context, DataValueCursor cursor)
        {
            return context.GetLayoutState().CurrentDateTime;
        }

        /// <summary>
        /// This node has no operand to pass the call on to, so nothing is stored.
        /// </summary>
        internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
        {
        }

        /// <summary>
        /// Returns true when the length characters starting at start spell "CurrentDateTime" in any
        /// letter case. For example, "currentdatetime", "CURRENTDATETIME" and any per-letter mix of
        /// cases all match.
        /// </summary>
        internal static bool MatchesCurrentDateTimeName(char[] text, int start, int length)
        {
            // Length is checked first, so no array element is read unless exactly 15 characters
            // are claimed. The caller must ensure start + 15 fits inside text.
            if (length == 15)
            {
                // Letters are tested at offsets 8 to 14 and then 0 to 7 rather than left to right.
                // The outcome is the same, because every position must match.
                if (((text[start + 8] == 'a') || (text[start + 8] == 'A')))
                {
                    if (((text[start + 9] == 't') || (text[start + 9] == 'T')))
                    {
                        if (((text[start + 10] == 'e') || (text[start + 10] == 'E')))
                        {
                            if (((text[start + 11] == 'T') || (text[start + 11] == 't')))
                            {
                                if (((text[start + 12] == 'i') || (text[start + 12] == 'I')))
                                {
                                    if (((text[start + 13] == 'm') || (text[start + 13] == 'M')))
                                    {
                                        if (((text[start + 14] == 'e') || (text[start + 14] == 'E')))
                                        {
                                            if (((text[start] == 'C') || (text[start] == 'c')))
                                            {
                                                if (((text[start + 1] == 'u') || (text[start + 1] == 'U')))
                                                {
                                                    if (((text[start + 2] == 'r') || (text[start + 2] == 'R')))
                                                    {
                                                        if (((text[start + 3] == 'r') || (text[start + 3] == 'R')))
                                                        {
                                                            if (((text[start + 4] == 'e') || (text[start + 4] == 'E')))
                                                            {
                                                                if (((text[start + 5] == 'n') || (text[start + 5] == 'N')))
                                                                {
                                                                    if (((text[start + 6] == 't') || (text[start + 6] == 'T')))
                                                                    {
                                                                        return ((text[start + 7] == 'D') || (text[start + 7] == 'd'));
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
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
