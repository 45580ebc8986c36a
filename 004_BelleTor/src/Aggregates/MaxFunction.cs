using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Returns the largest numeric value of an expression.
	/// </summary>
internal class MaxFunction : AggregateFunction
	{
		private Expression expression;

		/// <summary>
		/// Initializes a new instance of a MaxFunction class.
		/// </summary>
		/// <param name="parser">The expression parser.</param>
		internal MaxFunction(ExpressionParser parser)
		{
			// Aggregate functions are turned off while the argument is parsed and turned back on
			// at the end of the constructor.
			parser.AllowAggregateFunctions = false;
			parser.Position++;
			parser.SkipWhitespace();
			
			// A '*' argument leaves the expression null.
			if(parser.Current == '*')
			{
				this.expression = null;
				parser.AdvanceOne();
			}
			else
			{
				if(parser.ContainsOperator)
				{
					this.expression = parser.ParseExpression();
				}
				else
				{
					this.expression = parser.ParseOperand();
				}
			}

			parser.SkipWhitespace();

			this.ParseFormat(parser);

			// Any character other than ')' here ends parsing with an exception.
			if( parser.Current != ')' ) 
			{
				throw new FormulaException("Invalid Max function detected.");
			}
			else
			{
				parser.Position++;
			}
			
			// When page aggregates are not allowed, a function scoped to CurrentPage or
			// PreviousPage is not added to the parser's list.
			if(parser.AllowPageAggregateFunctions)
			{
				parser.AggregateFunctions.Add(this);
			}
			else if(this.Scope != "CurrentPage" && this.Scope != "PreviousPage")
			{
				parser.AggregateFunctions.Add(this);
			}
			parser.AllowAggregateFunctions = true;
		}

		/// <summary>
		/// Creates a MaxAccumulator object.
		/// </summary>
		internal override AggregateAccumulator CreateAccumulator()
		{
			return new MaxAccumulator(this.expression);
		}

		/// <summary>
		/// Checks if the expression contains a Max function.
		/// </summary>
		/// <param name="expressionChars">An array containing the characters.</param>
		/// <param name="startPosition">The starting position.</param>
		/// <param name="functionLength">The length of the function.</param>		
		internal static bool MatchesMaxName(char[] expressionChars, int startPosition, int functionLength)
		{
			//AggregateFunction: Max
			if(functionLength == 3)
			{
				// The length is checked first, so every index stays inside the name. Each letter
				// matches in either case.
				if(expressionChars[startPosition+1] == 'a' ||  expressionChars[startPosition+1] == 'A')
				{
					if(expressionChars[startPosition+2] == 'x' ||  expressionChars[startPosition+2] == 'X')
					{
						if(expressionChars[startPosition] == 'M' || expressionChars[startPosition] == 'm')
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
