using System;
using System.Collections;
using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Aggregates
{
	/// <summary>
	/// The statistic a StatisticAccumulator computes over the values of its rows.
	/// </summary>
	internal enum StatisticKind
	{
		Sum,
		Min,
		StandardDeviation,
		Variance
	}

	/// <summary>
	/// Shared parsing of the summary functions: "Name(argument[, scope[, query]])", the argument
	/// being an operand or an expression. Aggregates are turned off inside the argument.
	/// </summary>
	internal abstract class SummaryFunction : AggregateFunction
	{
		private Expression expression;
		private StatisticKind kind;

		internal SummaryFunction(ExpressionParser parser, StatisticKind kind, string name)
		{
			this.kind = kind;
			parser.AllowAggregateFunctions = false;
			parser.Position++;
			parser.SkipWhitespace();
			if (parser.ContainsOperator)
			{
				this.expression = parser.ParseExpression();
			}
			else
			{
				this.expression = parser.ParseOperand();
			}
			parser.SkipWhitespace();
			this.ParseFormat(parser);
			if (parser.Current != ')')
			{
				throw new FormulaException("Invalid " + name + " function detected.");
			}
			parser.Position++;
			if (parser.AllowPageAggregateFunctions || !this.IsPageLevel)
			{
				parser.AggregateFunctions.Add(this);
			}
			parser.AllowAggregateFunctions = true;
		}

		internal override AggregateAccumulator CreateAccumulator()
		{
			return new StatisticAccumulator(this.expression, this.kind);
		}

		/// <summary>
		/// Case-insensitive comparison of the name at start with a lowercase word.
		/// </summary>
		internal static bool MatchesWord(char[] chars, int start, int length, string word)
		{
			if (length != word.Length)
			{
				return false;
			}
			for (int i = 0; i < length; i++)
			{
				if (char.ToLowerInvariant(chars[start + i]) != word[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Sum(value): the total of the non-null values.
	/// </summary>
	internal class SumFunction : SummaryFunction
	{
		internal SumFunction(ExpressionParser parser) : base(parser, StatisticKind.Sum, "Sum")
		{
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return MatchesWord(chars, start, length, "sum");
		}
	}

	/// <summary>
	/// Min(value): the smallest non-null value.
	/// </summary>
	internal class MinFunction : SummaryFunction
	{
		internal MinFunction(ExpressionParser parser) : base(parser, StatisticKind.Min, "Min")
		{
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return MatchesWord(chars, start, length, "min");
		}
	}

	/// <summary>
	/// StdDev(value): the sample standard deviation of the non-null values.
	/// </summary>
	internal class StdDevFunction : SummaryFunction
	{
		internal StdDevFunction(ExpressionParser parser) : base(parser, StatisticKind.StandardDeviation, "StdDev")
		{
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return MatchesWord(chars, start, length, "stddev");
		}
	}

	/// <summary>
	/// Variance(value): the sample variance of the non-null values.
	/// </summary>
	internal class VarianceFunction : SummaryFunction
	{
		internal VarianceFunction(ExpressionParser parser) : base(parser, StatisticKind.Variance, "Variance")
		{
		}

		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return MatchesWord(chars, start, length, "variance");
		}
	}

	/// <summary>
	/// Keeps the values of the rows (as decimals) and computes a statistic over them; page values
	/// are queued one list per page, as MedianAccumulator does.
	/// </summary>
	internal class StatisticAccumulator : AggregateAccumulator
	{
		private Expression expression;
		private StatisticKind kind;
		private ArrayList values = new ArrayList();
		private ArrayList recorded = new ArrayList();
		private object lastValue;

		internal StatisticAccumulator(Expression expression, StatisticKind kind)
		{
			this.expression = expression;
			this.kind = kind;
		}

		/// <summary>
		/// The statistic of the values; no value gives DBNull (a sum gives zero), and the
		/// deviations need two values.
		/// </summary>
		internal object Compute(ArrayList list)
		{
			if (this.kind == StatisticKind.Sum)
			{
				decimal sum = decimal.Zero;
				foreach (object value in list)
				{
					sum += (decimal)value;
				}
				return sum;
			}
			if (list.Count == 0)
			{
				return DBNull.Value;
			}
			if (this.kind == StatisticKind.Min)
			{
				decimal min = (decimal)list[0];
				foreach (object value in list)
				{
					if ((decimal)value < min)
					{
						min = (decimal)value;
					}
				}
				return min;
			}
			if (list.Count < 2)
			{
				return DBNull.Value;
			}
			double mean = 0;
			foreach (object value in list)
			{
				mean += (double)(decimal)value;
			}
			mean /= list.Count;
			double squares = 0;
			foreach (object value in list)
			{
				double difference = (double)(decimal)value - mean;
				squares += difference * difference;
			}
			double variance = squares / (list.Count - 1);
			if (this.kind == StatisticKind.StandardDeviation)
			{
				return (decimal)Math.Sqrt(variance);
			}
			return (decimal)variance;
		}

		private object ToResult(object entry)
		{
			ArrayList pageValues = entry as ArrayList;
			return pageValues != null ? this.Compute(pageValues) : entry;
		}

		internal override object GetDocumentComputedValue()
		{
			object result = this.Compute(this.values);
			this.values = new ArrayList();
			return result;
		}

		internal override object ReadPageValue(bool isFirstCall)
		{
			object value = decimal.Zero;
			if (this.PageLevelComputedValues.Count != 0 && this.PageLevelComputedValues[0] != null)
			{
				if (isFirstCall)
				{
					object returnValue = this.lastValue == null ? decimal.Zero : this.lastValue;
					this.lastValue = this.ToResult(this.PageLevelComputedValues[0]);
					this.PageLevelComputedValues.RemoveAt(0);
					return returnValue;
				}
				value = this.ToResult(this.PageLevelComputedValues[0]);
				this.PageLevelComputedValues.RemoveAt(0);
			}
			return value;
		}

		internal override object ReadPageValueFor(bool isFirstCall, PdfPage pageArea)
		{
			return this.ToResult(base.GetPageComputedValue(isFirstCall, pageArea, ref this.lastValue));
		}

		internal override void AccumulateRow(LayoutContext layoutElement)
		{
			if (!this.expression.IsNull(layoutElement))
			{
				this.values.Add(this.expression.GetDecimal(layoutElement));
			}
		}

		internal override void OnStartLayout(LayoutContext layoutElement)
		{
			this.recorded.Add(this.expression.GetObject(layoutElement));
		}

		internal override void CommitRow()
		{
			if (this.recorded.Count == 0)
			{
				return;
			}
			object value = this.recorded[0];
			this.recorded.RemoveAt(0);
			if (value != null && !(value is DBNull))
			{
				this.values.Add(Expression.AsDecimal(value));
			}
			this.Index++;
		}

		internal override void OnFinishPage(PdfPage page)
		{
			if (page != this.Page || this.PageLevelComputedValues.Count == 0)
			{
				this.PageLevelComputedValues.Add(this.values);
			}
			else
			{
				((ArrayList)this.PageLevelComputedValues[this.PageLevelComputedValues.Count - 1]).AddRange(this.values);
			}
			this.values = new ArrayList();
			this.Page = page;
		}
	}
}
