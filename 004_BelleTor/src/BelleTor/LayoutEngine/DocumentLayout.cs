using System;
using System.Collections.Generic;
using System.Globalization;
using BelleTor.LayoutEngine.Data;
using DataBinding;
using Graphics.BelleTor;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// A report layout read from a DLEX document, ready to be run over data: Layout lays out
	/// every page area of the layout over the data and returns the document. The page areas
	/// register their ids here while they are built, so expressions and aggregate functions can
	/// name the report parts, scopes and elements they refer to. Data the data source lacks is
	/// asked for through the ReportDataRequired event.
	/// </summary>
	internal class DocumentLayout
	{
		private DlexDocument dlexDocument;
		private LayoutSectionList layoutParts;
		private Dictionary<string, object> scopes = new Dictionary<string, object>(StringComparer.Ordinal);
		private Dictionary<string, ReportElement> elements = new Dictionary<string, ReportElement>(StringComparer.Ordinal);
		private Dictionary<string, AggregateQuery> queries = new Dictionary<string, AggregateQuery>(StringComparer.Ordinal);
		private IFormatProvider formatProvider = CultureInfo.CurrentCulture;
		private ReportDataRequiredEventHandler reportDataRequired;

		public DocumentLayout(DlexDocument dlexDocument)
		{
			this.dlexDocument = dlexDocument;
			this.layoutParts = new LayoutSectionList(this, dlexDocument.DocumentParts.Count);
			dlexDocument.DocumentParts.Render(this.layoutParts);
		}

		/// <summary>
		/// Raised when a report or sub-report names data that the data source does not hold.
		/// </summary>
		public event ReportDataRequiredEventHandler ReportDataRequired
		{
			add { this.reportDataRequired += value; }
			remove { this.reportDataRequired -= value; }
		}

		internal DlexDocument DlexDocument
		{
			get { return this.dlexDocument; }
		}

		internal string Id
		{
			get { return this.dlexDocument.Id; }
		}

		internal LayoutSectionList LayoutParts
		{
			get { return this.layoutParts; }
		}

		/// <summary>
		/// The culture used by Format functions.
		/// </summary>
		public IFormatProvider FormatProvider
		{
			get { return this.formatProvider; }
			set { this.formatProvider = value; }
		}

		/// <summary>
		/// Lays the report out over the data and returns the document, with the layout's title,
		/// author, subject and keywords.
		/// </summary>
		public PdfResources Layout(ObjectDataSource data)
		{
			PdfResources document = new PdfResources();
			document.Title = this.dlexDocument.Title;
			document.Author = this.dlexDocument.Author;
			document.Subject = this.dlexDocument.Subject;
			document.Keywords = this.dlexDocument.Keywords;
			App.Pagination.LayoutContext context = new App.Pagination.LayoutContext(document, this, data);
			context.ApplyLayout();
			return document;
		}

		/// <summary>
		/// Lays the report out with no data source: all data comes through ReportDataRequired.
		/// </summary>
		public PdfResources Layout()
		{
			return this.Layout(new ObjectDataSource());
		}

		/// <summary>
		/// Registers the report part, header, footer or template that an id names (report parts
		/// are the scopes aggregate functions may name).
		/// </summary>
		internal void RegisterId(string id, object item)
		{
			if (id == null || id.Length == 0)
			{
				return;
			}
			if (this.scopes.ContainsKey(id) || this.elements.ContainsKey(id))
			{
				throw new LayoutException("The id " + id + " is used by more than one element of the layout.");
			}
			this.scopes[id] = item;
		}

		/// <summary>
		/// The report part an id names, or the sub-report (registered among the elements).
		/// </summary>
		internal ILayoutItem GetScope(string id)
		{
			object item = null;
			if (id != null && !this.scopes.TryGetValue(id, out item))
			{
				item = this.GetLayoutElementById(id);
			}
			if (!(item is ILayoutItem))
			{
				throw new LayoutException("The scope " + id + " does not exist in the layout.");
			}
			return (ILayoutItem)item;
		}

		/// <summary>
		/// Registers a layout element under its id; elements without an id are not registered.
		/// </summary>
		internal void RegisterElement(string id, ReportElement element)
		{
			if (id == null || id.Length == 0)
			{
				return;
			}
			if (this.scopes.ContainsKey(id) || this.elements.ContainsKey(id))
			{
				throw new LayoutException("The id " + id + " is used by more than one element of the layout.");
			}
			this.elements[id] = element;
		}

		internal ReportElement GetLayoutElementById(string id)
		{
			ReportElement element;
			this.elements.TryGetValue(id, out element);
			return element;
		}

		/// <summary>
		/// Registers the aggregate query of a report part (its records feed the functions).
		/// </summary>
		internal void AddQuery(AggregateQuery query)
		{
			this.queries[query.Id] = query;
		}

		internal bool HasQuery(string id)
		{
			return id != null && this.queries.ContainsKey(id + "^ForQuery");
		}

		/// <summary>
		/// The aggregate query of the report part with that id (the data an aggregate function
		/// names).
		/// </summary>
		internal AggregateQuery GetQuery(string id)
		{
			AggregateQuery query;
			if (id == null || !this.queries.TryGetValue(id + "^ForQuery", out query))
			{
				throw new LayoutException("The query " + id + " does not exist in the layout.");
			}
			return query;
		}

		/// <summary>
		/// Asks the ReportDataRequired handlers for a report part's records; null when there is
		/// no handler or none supplies them.
		/// </summary>
		internal object ResolveData(string id, string dataName, LayoutContext context)
		{
			if (this.reportDataRequired == null)
			{
				return null;
			}
			ReportDataRequiredEventArgs args = new ReportDataRequiredEventArgs(dataName == null || dataName.Length == 0 ? id : dataName, null, context.Data);
			this.reportDataRequired(this, args);
			return args.ReportData;
		}
	}
}
