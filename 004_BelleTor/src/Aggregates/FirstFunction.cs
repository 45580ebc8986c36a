using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Returns the first value of an expression that is not null.
	/// </summary>
internal class FirstFunction : AggregateFunction
	{
		private Expression expression;

		/// <summary>
		/// Initializes a new instance of a FirstFunction class.
		/// </summary>
		/// <param name="parser">The expression parser.</param>
		internal FirstFunction(ExpressionParser parser)
		{
			// Aggregate functions are turned off while the argument is parsed and turned back on
			// at the end of the constructor.
			parser.AllowAggregateFunctions = false;
			// Steps past the opening parenthesis.
			parser.Position++;
			parser.SkipWhitespace();
			
			// A full expression is parsed only when the argument contains an operator. Otherwise a
			// single operand is read.
			if(parser.ContainsOperator)
			{
				this.expression = parser.ParseExpression();
			}
			else
			{
				this.expression = parser.ParseOperand();
			}

			parser.SkipWhitespace();

			this.ParseFormat(parser);

			// Any character other than ')' here ends parsing with an exception.
			if( parser.Current != ')' ) 
			{
				throw new FormulaException("Invalid First function detected.");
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
		/// Creates a FirstAccumulator object.
		/// </summary>
		internal override AggregateAccumulator CreateAccumulator()
		{
			return new FirstAccumulator(this.expression);
		}

		/// <summary>
		/// Checks if the expression contains a First function.
		/// </summary>
		/// <param name="expressionChars">An array containing the characters.</param>
		/// <param name="startPosition">The starting position.</param>
		/// <param name="functionLength">The length of the function.</param>		
		internal static bool MatchesFirstName(char[] expressionChars, int startPosition, int functionLength)
		{
			//AggregateFunction: First
			if(functionLength == 5)
			{
				// The length is checked first, so every index stays inside the name. Each letter
				// matches in either case.
				if(expressionChars[startPosition+1] == 'i' ||  expressionChars[startPosition+1] == 'I')
				{
					if(expressionChars[startPosition+2] == 'r' ||  expressionChars[startPosition+2] == 'R')
					{
						if(expressionChars[startPosition+3] == 's' || expressionChars[startPosition+3] == 'S')
						{
							if(expressionChars[startPosition+4] == 't' || expressionChars[startPosition+4] == 'T')
							{
								if(expressionChars[startPosition] == 'F' || expressionChars[startPosition] == 'f')
								{
									return true;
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
