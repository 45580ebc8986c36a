/*
 * Abstract view of the state available while a layout is applied. It exposes the page width, the
 * bound data and named parameters, the PDF resources, aggregate values and page elements, and the
 * current template section. It also holds the alternating-row state that NextRow advances and
 * ResetRowState manages.
 */
using System;
using Graphics.BelleTor;
using BelleTor.LayoutEngine.Data;
using Layout.PageBreaks;
using ReportRendering;
using System.Diagnostics.Contracts;

namespace BelleTor.LayoutEngine
{
	internal abstract partial class LayoutContext
	{
		internal abstract void ApplyLayout();

		internal abstract DataBinding.AggregateFunctionValues AggregateFunctionValues { get;}

		internal abstract App.Pagination.LayoutContext GetLayoutState();

		internal abstract DataBinding.AggregatePageElements AggregatePageElements { get;}

		internal abstract float PageWidth {[Pure] get;}

		public abstract LayoutData Data { get;}

		public abstract PdfResources Document { get;}

		internal abstract NamedParameters Parameters {
			[Pure]
			get;
		}

		/// <summary>
		/// DataSource.GetDataList falls back to this layout's ResolveData for a name that is null,
		/// empty or unknown to the source.
		/// </summary>
		public abstract DocumentLayout DocumentLayout {
			[Pure]
			get;
		}

		internal abstract void ResetRowState();

		/// <summary>
		/// Moves the row alternation on to the next record.
		/// </summary>
		internal abstract void NextRow();

		internal abstract AlternateRowKind AlternateRow {
			[Pure]
			get;
			set;
		}

		internal abstract TemplateSection Template {[Pure] get;}
	}
}
