using System;
using DataBinding;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// A page of a layout without data (a fixed page): its elements are laid out once, on one
	/// page, over the area's PDF page when it has one. Aggregate functions of its elements total
	/// over the whole document and are written once every part is laid out; a fixed page cannot
	/// hold sub-reports or be the scope of functions inside a report.
	/// </summary>
	internal class AggregatePageLayout : LayoutSection, ILayoutItem
	{
		private string id;
		private Graphics.BelleTor.PageDimensions pageDimensions;
		private Core.BelleTor.Merger.ConditionalPdfPage template;
		private ElementCollection elements;
		private AggregateFunctionList aggregateFunctionLists;
		private AggregateFunction2 aggregateFunctions;
		private AggregatePageElements aggregatePageElements;
		private bool preserveTemplateLinks;

		internal AggregatePageLayout(Native.Constants.ColumnLayout layout, DocumentLayout documentLayout) : base(documentLayout)
		{
			this.id = layout.Id;
			this.pageDimensions = layout.PageDimensions;
			this.pageDimensions.SetMargins(layout.Margins);
			this.template = layout.PdfPage;
			documentLayout.RegisterId(this.id, this);
			this.elements = new ElementCollection(this, layout.Elements);
		}

		internal string Id
		{
			get { return this.id; }
		}

		internal Graphics.BelleTor.PageDimensions PageDimensions
		{
			get { return this.pageDimensions; }
		}

		/// <summary>
		/// The PDF page drawn under the page's elements; null when there is none.
		/// </summary>
		internal Core.BelleTor.Merger.ConditionalPdfPage Template
		{
			get { return this.template; }
		}

		/// <summary>
		/// Whether the links of the PDF page are copied onto the page.
		/// </summary>
		internal bool PreserveTemplateLinks
		{
			get { return this.preserveTemplateLinks; }
			set { this.preserveTemplateLinks = value; }
		}

		/// <summary>
		/// Elements whose values wait for the document's totals.
		/// </summary>
		internal AggregatePageElements AggregatePageElements
		{
			get
			{
				if (this.aggregatePageElements == null)
				{
					this.aggregatePageElements = new AggregatePageElements();
				}
				return this.aggregatePageElements;
			}
		}

		internal AggregateFunction2 AggregateFunctions
		{
			get
			{
				if (this.aggregateFunctions == null)
				{
					this.aggregateFunctions = new AggregateFunction2();
				}
				return this.aggregateFunctions;
			}
		}

		/// <summary>
		/// Lays the elements out on one page, added to the document; the elements waiting for
		/// totals are written by the run once every part is laid out.
		/// </summary>
		internal override void ApplyLayout(App.Pagination.LayoutContext context)
		{
			ReportRendering.ElementCollection pageElements = new ReportRendering.ElementCollection();
			this.elements.Render(pageElements, context);
			ReportRendering.FixedPageContainer page = this.template == null
				? new ReportRendering.FixedPageContainer(this, pageElements)
				: new ReportRendering.TemplatePage(this, pageElements);
			context.Document.Pages.Add(page);
		}

		internal override AggregateFunctionList AggregateFunctionLists
		{
			get
			{
				if (this.aggregateFunctionLists == null)
				{
					this.aggregateFunctionLists = new AggregateFunctionList();
				}
				return this.aggregateFunctionLists;
			}
		}

		internal override bool HasAggregateFunctionLists
		{
			get { return this.aggregateFunctionLists != null && this.aggregateFunctionLists.Count > 0; }
		}

		/// <summary>
		/// Routes the page's aggregate functions to the queries they read and the scopes they
		/// total over; a function scoped to this page totals over the whole document.
		/// </summary>
		internal override void FinishAggregates()
		{
			for (AggregateFunctionList.ListNode list = this.aggregateFunctionLists.First; list != null; list = list.Next)
			{
				for (AggregateFunction2.AggregateFunctionNode node = list.Functions.First; node != null; node = node.Next)
				{
					if (node.Function.IsPageLevel)
					{
						throw new LayoutException("Page aggregate functions cannot be used on a fixed page.");
					}
					DocumentLayout.GetQuery(node.Function.Query).AggregateFunctions.Add(node.Function);
					if (node.Function.Scope == this.id)
					{
						this.AggregateFunctions.Add(node.Function);
					}
					else
					{
						DocumentLayout.GetScope(node.Function.Scope).AggregateFunctions.Add(node.Function);
					}
				}
			}
		}

		AggregateFunction2 ILayoutItem.AggregateFunctions
		{
			get { return this.AggregateFunctions; }
		}

		string ILayoutItem.Id
		{
			get { return this.id; }
		}

		LayoutSection ILayoutItem.LayoutPart
		{
			get { return this; }
		}

		bool ILayoutItem.AllowPageAggregateFunctions
		{
			get { return false; }
		}

		void ILayoutItem.Register(LayoutElements.LayoutBody subReport)
		{
			throw new LayoutException("A fixed page cannot hold the sub-report " + subReport.Id + ".");
		}
	}
}
