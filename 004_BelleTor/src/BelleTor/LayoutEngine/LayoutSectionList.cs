/*
 * Fixed-capacity list of the laid-out sections of a document layout. A page layout becomes a
 * FixedLayout that is initialized from it, and a column layout becomes an AggregatePageLayout.
 * While sections are added, the list records whether any of them has aggregate function lists, so
 * callers can check once before calling ApplyAggregates.
 */
using Native.Constants;
using System;

namespace BelleTor.LayoutEngine
{
	internal class LayoutSectionList
	{
		private LayoutSection[] sections;
		private Int32 sectionCount;
		private DocumentLayout documentLayout;
		private Boolean hasAggregateFunctionLists;

		internal LayoutSectionList(DocumentLayout documentLayout, Int32 count)
		{
			this.documentLayout = documentLayout;
			// Capacity is set here and never grows, so adding more than count sections throws
			// IndexOutOfRangeException.
			this.sections = new LayoutSection[count];
		}
		internal void AddSection(PageLayout layout)
		{
			FixedLayout section = new FixedLayout(this.documentLayout);
			section.Initialize(layout);
			this.sections[this.sectionCount++] = section;

			if (section.HasAggregateFunctionLists) {
				// The flag is only ever set, so it stays true once any added section needs
				// aggregates.
				this.hasAggregateFunctionLists = true;
			}
		}

		internal void AddSection(ColumnLayout layout)
		{
			AggregatePageLayout section = new AggregatePageLayout(layout, this.documentLayout);

			this.sections[this.sectionCount++] = section;

			if (section.HasAggregateFunctionLists) {
				this.hasAggregateFunctionLists = true;
			}
		}


		public Int32 Count {
			get {
				return this.sectionCount;
			}
		}


		public LayoutSection this[Int32 index] {
			get {
				return this.sections[index];
			}
		}

		internal Boolean HasAggregateFunctionLists {
			get {
				return hasAggregateFunctionLists;
			}
		}

		internal void ApplyAggregates()
		{
			// Only the first sectionCount slots are filled, so unused array slots are never read.
			for (Int32 i = 0; i < this.sectionCount; i++) {
				LayoutSection section = this.sections[i];
				if (section.HasAggregateFunctionLists) {
					section.FinishAggregates();
				}
			}
		}
	} // Class
} // Namespace
