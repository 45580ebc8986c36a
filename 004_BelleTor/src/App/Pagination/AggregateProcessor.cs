/*
 * Abstract base for applying aggregate values to a segment's character buffer, either from the
 * layout context alone or from the context together with a data value cursor.
 */
using BelleTor.LayoutEngine;

namespace App.Pagination
{
    internal abstract class AggregateProcessor
    {
        internal abstract void ApplyAggregates(BelleTor.LayoutEngine.LayoutContext context, SegmentValues values, char[] text);

        internal abstract void ApplyAggregates(BelleTor.LayoutEngine.LayoutContext context, DataBinding.DataValueCursor cursor, SegmentValues values, char[] text);

        internal AggregateProcessor()
        {
        }

        /// <summary>
        /// Reports false by default; a subclass overrides it when it holds an aggregate function.
        /// </summary>
        internal virtual bool IsAggregateFunctionPresent
        {
            get
            {
                return false;
            }
        }
    }
}
