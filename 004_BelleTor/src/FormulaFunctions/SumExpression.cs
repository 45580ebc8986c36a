/*
 * Represents a binary + node built from the last two entries of an operand list. It concatenates
 * when either side is a string, and otherwise adds both sides as decimals. The result is returned
 * as an object.
 */
using System.Collections;
using DataBinding;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace FormulaFunctions
{
	internal class SumExpression : DataValueBase
	{
		private Expression left;

		private Expression right;

		/// <summary>
		/// Takes operands from the end of the list: the last becomes the right side and the one
		/// before it the left. Both are removed, so the list shrinks by two. With fewer than two
		/// entries, the indexing throws an ArgumentOutOfRangeException.
		/// </summary>
		internal SumExpression(ArrayList operands)
		{
			right = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
			left = (Expression)operands[operands.Count - 1];
			operands.RemoveAt(operands.Count - 1);
		}

		/// <summary>
		/// The result is null when either side is null. The right side is checked only if the left
		/// is not null.
		/// </summary>
		internal override bool IsNull(LayoutContext context)
		{
			if (!left.IsNull(context))
			{
				return right.IsNull(context);
			}
			return true;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			if (!left.IsNull(context, cursor))
			{
				return right.IsNull(context, cursor);
			}
			return true;
		}

		internal override object GetObject(LayoutContext context)
		{
			object obj = left.GetObject(context);
			object obj2 = right.GetObject(context);
			// A string on either side switches to concatenation, so 2 and A give 2A, while 2 and 3
			// give the decimal 5. string.Concat writes a null side as empty text.
			if (obj is string || obj2 is string)
			{
				return string.Concat(obj, obj2);
			}
			return Expression.AsDecimal(obj) + Expression.AsDecimal(obj2);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			object obj = left.GetObject(context, cursor);
			object obj2 = right.GetObject(context, cursor);
			if (obj is string || obj2 is string)
			{
				return string.Concat(obj, obj2);
			}
			return Expression.AsDecimal(obj) + Expression.AsDecimal(obj2);
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			left.StoreValue(context, cursor, element);
			right.StoreValue(context, cursor, element);
		}
	}
}
