using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Returns the value that is the middle number of a given set of values.
	/// </summary>
internal class MedianFunction : AggregateFunction
	{
		private Expression expression;

		/// <summary>
		/// Initializes a new instance of a Median function.
		/// </summary>
		/// <param name="parser">The expression parser.</param>
		internal MedianFunction(ExpressionParser parser)
		{
			// Aggregate functions are turned off while the argument is parsed and turned back on
			// at the end of the constructor.
			parser.AllowAggregateFunctions = false;
			parser.Position++;
			parser.SkipWhitespace();
			
			// A full expression is parsed only when the argument contains an operator. Otherwise a
			// single operand is read. No '*' form is accepted here.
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
				throw new FormulaException("Invalid Median function detected.");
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
		/// Creates a MedianAccumulator object.
		/// </summary>
		internal override AggregateAccumulator CreateAccumulator()
		{
			return new MedianAccumulator(this.expression);
		}

		/// <summary>
		/// Checks if the expression contains a Median function.
		/// </summary>
		/// <param name="expressionChars">An array containing the characters.</param>
		/// <param name="startPosition">The starting position.</param>
		/// <param name="functionLength">The length of the function.</param>		
		internal static bool MatchesMedianName(char[] expressionChars, int startPosition, int functionLength)
		{
			//AggregateFunction: Median
			if(functionLength == 6)
			{
				// The length is checked first, so every index stays inside the name. Each letter
				// matches in either case, for example "MEDIAN".
				if(expressionChars[startPosition+1] == 'e' ||  expressionChars[startPosition+1] == 'E')
				{
					if(expressionChars[startPosition+2] == 'd' ||  expressionChars[startPosition+2] == 'D')
					{
						if(expressionChars[startPosition+3] == 'i' || expressionChars[startPosition+3] == 'I')
						{
							if(expressionChars[startPosition+4] == 'a' || expressionChars[startPosition+4] == 'A')
							{
								if(expressionChars[startPosition+5] == 'n' || expressionChars[startPosition+5] == 'N')
								{
									if(expressionChars[startPosition] == 'M' || expressionChars[startPosition] == 'm')
									{
										return true;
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
