/*
 * Supplies the page-level scope for layout items under the id "Page", creating its aggregate
 * functions, aggregate page elements and relationship table only on first access.
 */
using System.Collections.Specialized;
using DataBinding;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;

namespace Layout.PageBreaks
{

	internal class PageScope : ILayoutItem
	{
		private AggregateFunction2 aggregateFunctions;

		private AggregatePageElements aggregatePageElements;

		private LayoutSection layoutPart;

		private HybridDictionary relationships;

		internal PageScope()
		{
		}

		AggregateFunction2 ILayoutItem.AggregateFunctions => AggregateFunctions;

		string ILayoutItem.Id => "Page";

		LayoutSection ILayoutItem.LayoutPart => layoutPart;

		internal AggregateFunction2 AggregateFunctions
		{
			get
			{
				if (aggregateFunctions == null)
				{
					aggregateFunctions = new AggregateFunction2();
				}
				return aggregateFunctions;
			}
		}

		internal bool HasAggregateFunctions()
		{
			// Reads the field instead of the property, so asking does not create an empty
			// aggregate set.
			if (aggregateFunctions != null && aggregateFunctions.Count != 0)
			{
				return true;
			}
			return false;
		}

		internal AggregatePageElements AggregatePageElements
		{
			get
			{
				if (aggregatePageElements == null)
				{
					aggregatePageElements = new AggregatePageElements();
				}
				return aggregatePageElements;
			}
			set
			{
				aggregatePageElements = value;
			}
		}

		internal HybridDictionary RelationShips
		{
			get
			{
				if (relationships == null)
				{
					// Uses the default case-sensitive key comparison.
					relationships = new HybridDictionary();
					return relationships;
				}
				return relationships;
			}
		}

		/// <summary>
		/// Page aggregate functions are refused at this scope, and Register ignores the body it
		/// receives.
		/// </summary>
		bool ILayoutItem.AllowPageAggregateFunctions => false;
		void ILayoutItem.Register(LayoutBody parentElement)
		{
		}
	}

}
