using BelleTor.LayoutEngine;

namespace Layout.PageBreaks
{
    /// <summary>
    /// Wraps one parsed condition so it can be used wherever a boolean expression is expected.
    /// </summary>
    internal class ExpressionEvaluator:DataBinding.BooleanExpression
    {
        DataBinding.Expression expression;
        DataBinding.AggregateFunction2 aggregateFunctions;
        /// <summary>
        /// Parses count characters starting at offset. Both ordinary and page aggregate functions
        /// are allowed in the text.
        /// </summary>
        internal ExpressionEvaluator(char[] value, int offset, int count)
        {
            App.Pagination.ExpressionParser lParser = new App.Pagination.ExpressionParser(value, offset, count);
            lParser.AllowAggregateFunctions = true;
            lParser.AllowPageAggregateFunctions = true;
            // When an operator follows the first operand, the whole sub-expression is parsed.
            // Otherwise the text is a single operand.
            if (lParser.HasOperatorAhead(false))
            {
                expression = lParser.ParseSubExpression(false);
            }
            else
            {
                expression = lParser.ParseOperand();
            }

            // Read after parsing, so it holds every aggregate function found anywhere in the
            // expression.
            aggregateFunctions = lParser.AggregateFunctions;
        }

        internal bool HasAggregateFunctions
        {
            get
            {
                // False both when the parser returned no list and when the list is empty.
                return (aggregateFunctions != null && aggregateFunctions.Count != 0);
            }
        }

        internal DataBinding.AggregateFunction2 AggregateFunctions
        {
            get { return aggregateFunctions; }
        }

        internal override bool GetBoolean(LayoutContext context)
        {
            return expression.GetBoolean(context);
        }

        internal override bool GetBoolean(LayoutContext context, DataBinding.DataValueCursor cursor)
        {
            return expression.GetBoolean(context, cursor);
        }

        internal override void StoreValue(LayoutContext context, DataBinding.DataValueCursor cursor, Graphics.BelleTor.DocumentElement element)
        {
            expression.StoreValue(context, cursor, element);
        }

    }
}
