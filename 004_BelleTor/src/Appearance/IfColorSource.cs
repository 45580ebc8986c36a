/*
 * Parses a conditional color formula from an expression parser and picks a color at layout time.
 * The input is a comma-separated list of cases, each a condition followed by a quoted color, and a
 * bare quoted color sets the default. GetColor tests the conditions in the order they were written
 * and returns the first match's color, or the default when none holds. A malformed case stops
 * construction with a FormulaException.
 */
using BelleTor.LayoutEngine;
using System.Collections.Generic;
using Graphics.BelleTor;

namespace Appearance
{
    /// <summary>
    /// Represents a conditional/FX color function.
    /// </summary>
    internal class IfColorSource:ColorSource
    {
        private Color2 defaultColor;
        private List<ColorCase> cases = new List<ColorCase>();
        /// <summary>
        /// Reads cases while a comma follows the previous one and stops at any other character,
        /// leaving the parser there. Example: cond1, "C1", "C2" gives one case with C1 and the
        /// default C2.
        /// </summary>
        internal IfColorSource (App.Pagination.ExpressionParser lParser)
            
        {
            ParseCase(lParser);
            while (lParser.Current == ',')
            {
                lParser.Position++;

                lParser.SkipWhitespace();
                ParseCase(lParser);
            }

        }

        private void ParseCase(App.Pagination.ExpressionParser parser)
        {
            // A leading quote marks the default color; a later quoted default overwrites an
            // earlier one, and without any defaultColor stays null.
            if (parser.Current == '\"')
            {
                parser.Position++;
                parser.SkipWhitespace();
                defaultColor = parser.ParseColor();
                parser.SkipWhitespace();

                if (parser.Current != '\"')
                {
                    throw new FormulaException("Invalid IF color function detected.");
                }
                parser.Position ++;
                parser.SkipWhitespace();
                return;
            }

            IfColorSource.ColorCase lTemp = new IfColorSource.ColorCase();
            // The parser's ContainsOperator flag decides whether the condition is read as a full
            // expression or as a single operand.
            if (parser.ContainsOperator)
            {
                lTemp.Variable = parser.ParseExpression();
            }
            else
            {
                lTemp.Variable = parser.ParseOperand();
            }
            parser.SkipWhitespace();
            // After the condition the grammar requires a comma and then a color wrapped in quotes,
            // with whitespace skipped around each token.
            if (parser.Current != ',')
            {
                throw new FormulaException("Invalid IF color function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();

            if (parser.Current != '\"')
            {
                throw new FormulaException("Invalid IF color function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            lTemp.Color = parser.ParseColor();
            parser.SkipWhitespace();
            if (parser.Current != '\"')
            {
                throw new FormulaException("Invalid IF color function detected.");
            }
            parser.Position++;
            parser.SkipWhitespace();
            // Cases are appended in source order, which is the order GetColor tests them.
            cases.Add(lTemp);


        }

        /// <summary>
        /// Conditions are evaluated one by one with GetBoolean; once one is true the rest are not
        /// evaluated.
        /// </summary>
        internal override Color2 GetColor(LayoutContext context)
        {
            foreach (IfColorSource.ColorCase lTemp in cases)
            {
                bool v = lTemp.Variable.GetBoolean(context);

                if (v == true)
                {
                    return lTemp.Color;
                }
            }
            return defaultColor;
        }

        /// <summary>
        /// Represents a color for a conditional/FX color function.
        /// </summary>
        internal class ColorCase
        {
            private DataBinding.Expression variable;
            private Color2 color;
            /// <summary>
            /// Sets or returns the expression.
            /// </summary>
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
            /// <summary>
            /// Sets or returns the color.
            /// </summary>
            public Color2 Color
            {
                get
                {
                    return color;
                }
                set
                {
                    color = value;
                }
            }

        }

    }

}
