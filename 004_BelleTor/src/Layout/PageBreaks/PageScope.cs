using System.Collections.Specialized;
using DataBinding;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;

namespace Layout.PageBreaks
{

	/// <summary>
	/// Layout scope for page-level content, whose Id is "Page"; its members are created lazily on
	/// first access.
	/// </summary>
	internal class PageScope : LayoutScope
	{
		private AggregateFunction2 aggregateFunctions;

		private gaf aggregatePageElements;

		private frq layoutPart;

		private HybridDictionary relationships;

		internal PageScope()
		{
		}

		/// <summary>
		/// Reached through the interface, this creates the functions, while HasAggregateFunctions
		/// does not create them and only reports a non-empty set.
		/// </summary>
		AggregateFunction2 LayoutScope.AggregateFunctions => AggregateFunctions;

		string LayoutScope.Id => "Page";

		frq LayoutScope.LayoutPart => layoutPart;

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
			if (aggregateFunctions != null && aggregateFunctions.Count != 0)
			{
				return true;
			}
			return false;
		}

		internal gaf AggregatePageElements
		{
			get
			{
				if (aggregatePageElements == null)
				{
					aggregatePageElements = new gaf();
				}
				return aggregatePageElements;
			}
			set
			{
				aggregatePageElements = value;
			}
		}

		/// <summary>
		/// Unlike the other dictionaries, this one compares keys case-sensitively.
		/// </summary>
		internal HybridDictionary RelationShips
		{
			get
			{
				if (relationships == null)
				{
					relationships = new HybridDictionary();
					return relationships;
				}
				return relationships;
			}
		}

		/// <summary>
		/// Page aggregates are disallowed within a page scope itself.
		/// </summary>
		bool LayoutScope.AllowPageAggregateFunctions => false;
		void LayoutScope.__nf34535b3b8e9229546d097b4(LayoutBody parentElement)
		{
		}
	}

}
