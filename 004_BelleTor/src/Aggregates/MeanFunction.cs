using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Returns the average of the values of an expression that are not null.
	/// </summary>
internal class MeanFunction : AggregateFunction
	{
		private Expression expression;

		/// <summary>
		/// Initializes a new instance of a MeanFunction class.
		/// </summary>
		/// <param name="parser">The expression parser.</param>
		internal MeanFunction(ExpressionParser parser)
		{
			// Aggregate functions are turned off while the argument is parsed and turned back on
			// at the end of the constructor.
			parser.AllowAggregateFunctions = false;
			parser.Position++;
			parser.SkipWhitespace();
			
			// A '*' argument leaves the expression null. The accumulator then counts rows but adds
			// nothing to the sum.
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
				throw new FormulaException("Invalid Mean function detected.");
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
		/// Creates a MeanAccumulator object.
		/// </summary>
		internal override AggregateAccumulator CreateAccumulator()
		{
			return new MeanAccumulator(this.expression);
		}

		/// <summary>
		/// Checks if the expression contains a Mean function.
		/// </summary>
		/// <param name="expressionChars">An array containing the characters.</param>
		/// <param name="startPosition">The starting position.</param>
		/// <param name="functionLength">The length of the function.</param>		
		internal static bool MatchesMeanName(char[] expressionChars, int startPosition, int functionLength)
		{
			//AggregateFunction: Mean
			if(functionLength == 4)
			{
				// The length is checked first, so every index stays inside the name. Each letter
				// matches in either case.
				if(expressionChars[startPosition+1] == 'e' ||  expressionChars[startPosition+1] == 'E')
				{
					if(expressionChars[startPosition+2] == 'a' ||  expressionChars[startPosition+2] == 'A')
					{
						if(expressionChars[startPosition+3] == 'n' || expressionChars[startPosition+3] == 'N')
						{
							if(expressionChars[startPosition] == 'M' || expressionChars[startPosition] == 'm')
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
	}
}
