using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// Counts the rows whose expression value is not null, or every row when the argument is '*'.
	/// </summary>
internal class CountFunction : AggregateFunction
	{
		private Expression expression;

		/// <summary>
		/// Initializes a new instance of a CountFunction class.
		/// </summary>
		/// <param name="parser">The expression parser.</param>
		internal CountFunction(ExpressionParser parser)
		{
			// Aggregate functions are turned off while the argument is parsed, so one cannot sit
			// inside another. They are turned back on at the end of the constructor.
			parser.AllowAggregateFunctions = false;
			// Steps past the opening parenthesis.
			parser.Position++;
			parser.SkipWhitespace();
			
			// A '*' argument leaves the expression null. The accumulator then counts every row,
			// whether or not it holds a value.
			if(parser.Current == '*')
			{
				this.expression = null;
				parser.AdvanceOne();
			}
			else
			{
				// A full expression is parsed only when the argument contains an operator.
				// Otherwise a single operand is read.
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

			// Reads any format part that comes before the closing parenthesis.
			this.ParseFormat(parser);

			// Any character other than ')' here ends parsing with an exception.
			if( parser.Current != ')' ) 
			{
				throw new FormulaException("Invalid Format function detected.");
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
		/// Creates a CountAccumulator object.
		/// </summary>
		internal override AggregateAccumulator CreateAccumulator()
		{
			return new CountAccumulator(this.expression);
		}

		/// <summary>
		/// Checks if the expression contains a Count function.
		/// </summary>
		/// <param name="expressionChars">An array containing the characters.</param>
		/// <param name="startPosition">The starting position.</param>
		/// <param name="functionLength">The length of the function.</param>		
		internal static bool MatchesCountName(char[] expressionChars, int startPosition, int functionLength)
		{
			//AggregateFunction: Count
			if(functionLength == 5)
			{
				// The length is checked first, so every index stays inside the name. Each letter
				// matches in either case, for example "COUNT" or "count".
				if(expressionChars[startPosition+1] == 'o' ||  expressionChars[startPosition+1] == 'O')
				{
					if(expressionChars[startPosition+2] == 'u' ||  expressionChars[startPosition+2] == 'U')
					{
						if(expressionChars[startPosition+3] == 'n' || expressionChars[startPosition+3] == 'N')
						{
							if(expressionChars[startPosition+4] == 't' || expressionChars[startPosition+4] == 'T')
							{
								if(expressionChars[startPosition] == 'C' || expressionChars[startPosition] == 'c')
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
