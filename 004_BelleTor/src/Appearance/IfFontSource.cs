/*
 * Parses a conditional font formula and chooses a font at layout time. Cases are separated by
 * commas; each is a condition and a quoted font, read through the parser's ParseFont with the
 * given DlexDocument, while a bare quoted font becomes the default. GetFont walks the cases in
 * source order and returns the first font whose condition is true, falling back to the default.
 * Any deviation from this shape throws a FormulaException.
 */
using BelleTor.LayoutEngine;
using System.Collections.Generic;
using Graphics.BelleTor;

namespace Appearance
{
    /// <summary>
    /// Represents a conditional/FX Font function.
    /// </summary>
    internal class IfFontSource:FontSource
    {
        private PdfFont defaultFont;
        private List<IfFontSource.FontCase> cases = new List<IfFontSource.FontCase>();
        /// <summary>
        /// Keeps parsing while the next character is a comma; the first other character ends the
        /// list and is left for the caller. Example: cond1, "F1", cond2, "F2" gives two cases and a
        /// null default.
        /// </summary>
        internal IfFontSource(App.Pagination.ExpressionParser lParser, DlexDocument value)

            
        {
            ParseCase(lParser, value);
            while (lParser.Current == ',')
            {
                lParser.Position++;

                lParser.SkipWhitespace();
                ParseCase(lParser, value);
            }

        }

        private void ParseCase(App.Pagination.ExpressionParser parser, DlexDocument value)
        {
            // A case that opens with a quote is the default font; if several appear, the last one
            // read wins.
            if (parser.Current == '\"')
            {
                parser.Position++;
                parser.SkipWhitespace();
                defaultFont = parser.ParseFont(value);
                parser.SkipWhitespace();

                if (parser.Current != '\"')
                {
                    throw new FormulaException("Invalid IF font function detected.");
                }
                parser.Position++;
                parser.SkipWhitespace();
                return;
            }


            IfFontSource.FontCase lTemp = new IfFontSource.FontCase();
            // ContainsOperator chooses between parsing the condition as an expression and as a
            // single operand.
            if (parser.ContainsOperator)
            {
                lTemp.Variable = parser.ParseExpression();
            }
            else
            {
                lTemp.Variable = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // The condition must be followed by a comma and then a font enclosed in quotes.
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid IF font function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();


            if (parser.Current != '\"')
            {
                throw new FormulaException("Invalid IF font function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            lTemp.Font = parser.ParseFont(value);
            parser.SkipWhitespace();
            if (parser.Current != '\"')
            {
                throw new FormulaException("Invalid IF font function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // Appended in the order written, which fixes the test order in GetFont.
            cases.Add(lTemp);


        }

        /// <summary>
        /// Stops at the first condition that evaluates true, so later conditions are not evaluated;
        /// returns defaultFont, possibly null, when none matches.
        /// </summary>
        internal override PdfFont GetFont(LayoutContext context)
        {
            foreach (IfFontSource.FontCase lTemp in cases)
            {
                bool v = lTemp.Variable.GetBoolean(context);
                if (v == true)
                {
                    return lTemp.Font;
                }
            }
            return defaultFont;
        }

        /// <summary>
        /// Represents a font for a conditional/FX Font function.
        /// </summary>
        internal class FontCase
        {
            private DataBinding.Expression variable;
            private PdfFont font;
            public DataBinding.Expression Variable
            {
                get
                {
                    return variable;
                }
                set
                {
                    variable = value;
                }
            }
            public PdfFont Font
            {
                get
                {
                    return font;
                }
                set
                {
                    font = value;
                }
            }

        }

    }


}
