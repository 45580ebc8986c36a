using System;
using System.Diagnostics.Contracts;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// A laid-out section of a DocumentLayout. For sections reporting HasAggregateFunctionLists,
	/// LayoutSectionList.ApplyAggregates calls FinishAggregates in the order the sections were
	/// added.
	/// </summary>
	internal abstract class LayoutSection
	{
		private DocumentLayout documentLayout;

		internal LayoutSection(DocumentLayout documentLayout)
		{
			this.documentLayout = documentLayout;
		}

		public DocumentLayout DocumentLayout {
			[Pure]
			get {
				return documentLayout;
			}
		}

		internal abstract void ApplyLayout(App.Pagination.LayoutContext context);

		internal abstract DataBinding.AggregateFunctionList AggregateFunctionLists {
			[Pure]
			get;
		}

		internal abstract Boolean HasAggregateFunctionLists {
			[Pure]
			get;
		}

		internal abstract void FinishAggregates();
	}
}
