/*
 * Holds the definition of one fixed-page report and wires it into the document layout. Initialize
 * copies page, column and template settings from a PageLayout, registers the report id and an
 * aggregate query with DocumentLayout, and builds the header, detail, footer and optional template
 * in that order. FinishAggregates then routes every collected aggregate function to its data query
 * and to the scope that totals it, ApplyLayout hands rendering to a new ReportPart, and
 * CreatePartHandler picks a plain or template-backed page for a record list. Members that read the
 * sections or the query depend on Initialize having run.
 */
using System;
using System.Collections;
using CoreMerger = Core.BelleTor.Merger;
namespace BelleTor.LayoutEngine
{
using BelleTor.LayoutEngine.Layout;
    /// <summary>
    /// Represents a report definition.
    /// </summary>
    internal class FixedLayout : LayoutSection, ILayoutItem, LayoutInfo
    {
        private PageHeader header;
        private PageFooter footer;
        private DetailSection detail;
        private Graphics.BelleTor.PageDimensions pageDimensions;
        private CoreMerger.ConditionalPdfPage pdfPage;
        private DataBinding.AggregateQuery query;
        private DataBinding.AggregateFunctionList aggregateFunctionLists;
        private DataBinding.AggregateFunction2 aggregateFunctions;
        private global::Layout.PageBreaks.PageTemplate template;
        private string id;
        private string dataName;
        private int columnCount;
        private Units.Length2 columnSpacing;
        private Units.Length2 rowSpacing;
        private Native.Constants.NativeCodes columnLayout;
        /// <summary>
        /// Kept true except while the detail section is built in Initialize, and exposed through
        /// ILayoutItem.AllowPageAggregateFunctions so code reading it during that step sees false.
        /// </summary>
        private bool allowPageAggregateFunctions = true;
        /// <summary>
        /// Stays null until FinishAggregates meets a function list with a page-level scope.
        /// </summary>
        private global::Layout.PageBreaks.PageScope pageAggregateFunctions;
        /// <summary>
        /// Null until a sub-report registers through ILayoutItem.Register, which passes the field
        /// by reference to LayoutBody.AddSubReport.
        /// </summary>
        private System.Collections.ArrayList subReportList;
        /// <summary>
        /// Collects element ids added through AddDetailElementId; five is only the starting
        /// capacity.
        /// </summary>
        private System.Collections.ArrayList detailPartElementIdList = new System.Collections.ArrayList(5);
        private bool preserveTemplateLinks;
        private Graphics.BelleTor.PdfObjectBase[] templateImportedAnnotations;
        private Graphics.BelleTor.PdfObjectBase[] conditionTemplateImportedAnnotations;

        internal FixedLayout(DocumentLayout documentLayout)
            : base(documentLayout)
        {
        }

        /// <summary>
        /// Lays out a report.
        /// </summary>
        internal override void ApplyLayout(App.Pagination.LayoutContext context)
        {
            // Each call builds a fresh ReportPart over this definition and the given context.
            new App.Pagination.ReportPart(this, context).ApplyLayout();
        }

        internal void Initialize(Native.Constants.PageLayout layout)
        {
            id = layout.Id;
            dataName = layout.DataName;
            pageDimensions = layout.PageDimensions;
            pdfPage = layout.PdfPage;
            // The query is named by the report id and registered before the sections are built, so
            // FinishAggregates can add functions whose Query equals Id straight to this instance.
            query = new DataBinding.AggregateQuery(id);
            DocumentLayout.AddQuery(query);
            DocumentLayout.RegisterId(id, this);
            columnCount = layout.ColumnCount;
            columnSpacing = layout.ColumnSpacing;
            rowSpacing = layout.RowSpacing;
            columnLayout = layout.ColumnLayout;
            header = new PageHeader(this, layout.Header);
            // Turning the flag off only around the detail constructor means elements built there
            // see page aggregate functions as disallowed, while the header, footer and template
            // see true.
            allowPageAggregateFunctions = false;
            detail = new DetailSection(layout.Detail, this);
            allowPageAggregateFunctions = true;
            footer = new PageFooter(this, layout.Footer);
            // Without a template Template2 stays null, and PdfPage and Template fall back to the
            // page taken from the layout.
            if (layout.Template != null)
            {
                template = new global::Layout.PageBreaks.PageTemplate(this, layout.Template);
            }
        }

        internal Graphics.BelleTor.PdfObjectBase[] ConditionTemplateImportedAnnotations
        {
            get
            {
                return conditionTemplateImportedAnnotations;
            }

            set
            {
                conditionTemplateImportedAnnotations = value;
            }
        }

        internal Graphics.BelleTor.PdfObjectBase[] TemplateImportedAnnotations
        {
            get
            {
                return templateImportedAnnotations;
            }
            set
            {
                templateImportedAnnotations = value;
            }
        }

        /// <summary>
        /// The identifier for the report.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }

        internal string DataName
        {
            get
            {
                return dataName;
            }
        }

        LayoutSection ILayoutItem.LayoutPart
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Forwards to the lazily created property, so interface callers never receive null.
        /// </summary>
        DataBinding.AggregateFunction2 ILayoutItem.AggregateFunctions
        {
            get
            {
                return AggregateFunctions;
            }
        }

        /// <summary>
        /// Created on first read, so the value is never null even when no function is scoped to
        /// this report.
        /// </summary>
        internal DataBinding.AggregateFunction2 AggregateFunctions
        {
            get
            {
                if (aggregateFunctions == null)
                {
                    aggregateFunctions = new DataBinding.AggregateFunction2();
                }
                return aggregateFunctions;
            }
        }

        /// <summary>
        /// Created on first read through this property; FinishAggregates and
        /// HasAggregateFunctionLists read the field directly instead.
        /// </summary>
        internal override DataBinding.AggregateFunctionList AggregateFunctionLists
        {
            get
            {
                if (aggregateFunctionLists == null)
                {
                    aggregateFunctionLists = new DataBinding.AggregateFunctionList();
                }
                return aggregateFunctionLists;
            }
        }

        /// <summary>
        /// Reads the list field directly, so the lists are expected to exist already. In a list
        /// flagged with a page-level scope, CurrentPage and PreviousPage functions go to a page
        /// scope and their query, and all other functions take the normal query-and-scope routing;
        /// in an unflagged list every function takes the normal routing.
        /// </summary>
        internal override void FinishAggregates()
        {
            for (DataBinding.AggregateFunctionList.ListNode lTemp1 = aggregateFunctionLists.First; lTemp1 != null; lTemp1 = lTemp1.Next)
            {
                DataBinding.AggregateFunction2.AggregateFunctionNode lTemp2 = lTemp1.Functions.First;
                for (; lTemp2 != null; lTemp2 = lTemp2.Next)
                {
                    
                    // The page-level test is made per list, so every function in a flagged list
                    // enters this branch, including those with ordinary scopes.
                    if (lTemp1.Functions.ContainsPageLevelScope == true)
                    {
                        if (lTemp2 != null)
                        {
                            // The report-level PageScope is created even when every page-scoped
                            // function belongs to a sub-report.
                            if (pageAggregateFunctions == null)
                            {
                                pageAggregateFunctions = new global::Layout.PageBreaks.PageScope();
                            }
                            // Scope names are matched case-insensitively here, so "currentpage"
                            // counts, whereas the comparison with the report id below is
                            // case-sensitive.
                            if (String.Compare(lTemp2.Function.Scope, "CurrentPage", true) == 0 || String.Compare(lTemp2.Function.Scope, "PreviousPage", true) == 0)
                            {
                                // A list owned by a sub-report keeps its page aggregates on that
                                // sub-report's PageAggregateFunctions instead of the report's.
                                LayoutElements.LayoutBody lSubReport = lTemp1.Functions.SubReport;
                                if (lSubReport == null)
                                {
                                    pageAggregateFunctions.AggregateFunctions.Add(lTemp2.Function);
                                }
                                else
                                {
                                    lSubReport.PageAggregateFunctions.AggregateFunctions.Add(lTemp2.Function);
                                }
                                // Page-scoped functions always find their query through
                                // DocumentLayout.GetQuery, even when it is this report's own
                                // query.
                                DocumentLayout.GetQuery(lTemp2.Function.Query).AggregateFunctions.Add(lTemp2.Function);
                            }
                            else
                            {
                                // Functions querying this report's data go to the query created in
                                // Initialize; any other query name is resolved through
                                // DocumentLayout.
                                if (lTemp2.Function.Query == Id)
                                {
                                    query.AggregateFunctions.Add(lTemp2.Function);
                                }
                                else
                                {
                                    DocumentLayout.GetQuery(lTemp2.Function.Query).AggregateFunctions.Add(lTemp2.Function);
                                }

                                // A scope equal to the report id totals at report level; any other
                                // scope is looked up, and an AggregatePageLayout found there
                                // raises LayoutException.
                                if (lTemp2.Function.Scope == id)
                                {
                                    AggregateFunctions.Add(lTemp2.Function);
                                }
                                else
                                {
                                    ILayoutItem lTemp3 = DocumentLayout.GetScope(lTemp2.Function.Scope);
                                    lTemp3.AggregateFunctions.Add(lTemp2.Function);
                                    if (lTemp3 is AggregatePageLayout)
                                    {
                                        throw new LayoutException("FixedPage cannot be a scope for an aggregate function inside the report.");
                                    }

                                }

                            }
                        }
                    }
                    else
                    {
                        // Same routing as the ordinary-scope branch above, used for every function
                        // of a list without a page-level scope.
                        if (lTemp2.Function.Query == Id)
                        {
                            query.AggregateFunctions.Add(lTemp2.Function);
                        }
                        else
                        {
                            DocumentLayout.GetQuery(lTemp2.Function.Query).AggregateFunctions.Add(lTemp2.Function);
                        }

                        if (lTemp2.Function.Scope == id)
                        {
                            AggregateFunctions.Add(lTemp2.Function);
                        }
                        else
                        {
                            ILayoutItem lTemp3 = DocumentLayout.GetScope(lTemp2.Function.Scope);
                            lTemp3.AggregateFunctions.Add(lTemp2.Function);
                            if (lTemp3 is AggregatePageLayout)
                            {
                                throw new LayoutException("FixedPage cannot be a scope for an aggregate function inside the report.");
                            }

                        }

                    }

                }
            }
        }

        /// <summary>
        /// Returns the template used as the background of the report.
        /// </summary>
        internal CoreMerger.ConditionalPdfPage PdfPage
        {
            // A template's default PDF page takes precedence over the page supplied by the layout
            // or the Template setter.
            get
            {
                if ((template != null) && (template.DefaultPdfPage != null))
                {
                    return template.DefaultPdfPage;
                }
                return pdfPage;
            }
        }

        /// <summary>
        /// Sets or returns the template used as the default background of the report.
        /// </summary>
        public CoreMerger.ConditionalPdfPage Template
        {
            get
            {
                if ((template != null) && (template.DefaultPdfPage != null))
                {
                    return template.DefaultPdfPage;
                }
                return pdfPage;
            }
            // The value is stored only when there is no template or the template has no default
            // page; otherwise it is dropped, because the getter returns the template's page in
            // that case.
            set
            {
                if ((template != null) && (template.DefaultPdfPage == null))
                {
                    pdfPage = value;
                }
                else if (template == null)
                {
                    pdfPage = value;
                }
            }
        }

        /// <summary>
        /// Returns the page dimensions of the report.
        /// </summary>
        internal Graphics.BelleTor.PageDimensions PageDimensions
        {
            get
            {
                return pageDimensions;
            }
        }

        /// <summary>
        /// Sets or returns whether to preserve the page links in the source template.
        /// </summary>
        public bool PreserveTemplateLinks
        {
            get
            {
                return preserveTemplateLinks;
            }
            set
            {
                preserveTemplateLinks = value;
            }
        }

        internal ReportRendering.ReportPage CreatePartHandler(ReportRendering.RecordList records, App.Pagination.ReportPart part)
        {
            ReportRendering.ReportPage bTempResult17;
            // The second clause always holds when Template2 is null, so a plain ReportPage is
            // chosen only when there is neither a layout PDF page nor a PageTemplate; any
            // template, even one without PDF pages, yields TemplatePage2.
            if (((pdfPage == null) && (Template2 == null)) && ((Template2 == null) || (template.IsConditionalPartHasPdfPage == false)))
            {
                bTempResult17 = new ReportRendering.ReportPage(records, part);
            }
            else
            {
                bTempResult17 = new ReportRendering.TemplatePage2(records, part);
            }
            // The part's template is applied after the page is created, whichever page type was
            // chosen.
            if (part.Template != null)
            {
                bTempResult17.ApplyTemplate(part);
            };
            return bTempResult17;
        }

        internal override bool HasAggregateFunctionLists
        {
            get
            {
                // True only once the lists exist and hold at least one entry.
                return (aggregateFunctionLists != null) && ((aggregateFunctionLists.Count < 1) == false);
            }
        }

        internal global::Layout.PageBreaks.PageScope PageAggregateFunctions
        {
            get
            {
                return pageAggregateFunctions;
            }
        }

        public PageHeader Header
        {
            get
            {
                return header;
            }
        }

        /// <summary>
        /// returns the footer for the report.
        /// </summary>
        public PageFooter Footer
        {
            get
            {
                return footer;
            }
        }

        /// <summary>
        /// Returns the detail part for the report.
        /// </summary>
        public DetailSection Detail
        {
            get
            {
                return detail;
            }
        }

        int LayoutInfo.ColumnCount
        {
            get
            {
                return columnCount;
            }
        }

        Units.Length2 LayoutInfo.ColumnSpacing
        {
            get
            {
                return columnSpacing;
            }
        }

        Units.Length2 LayoutInfo.RowSpacing
        {
            get
            {
                return rowSpacing;
            }
        }

        Native.Constants.NativeCodes LayoutInfo.ColumnLayout
        {
            get
            {
                return columnLayout;
            }
        }

        /// <summary>
        /// Reports the detail section's AutoSplit setting, so Initialize must have built the detail
        /// first.
        /// </summary>
        bool LayoutInfo.Splittable
        {
            get
            {
                return detail.AutoSplit;
            }
        }

        bool ILayoutItem.AllowPageAggregateFunctions
        {
            get
            {
                return allowPageAggregateFunctions;
            }
        }

        ElementCollection LayoutInfo.DetailPart
        {
            get
            {
                return detail.Elements;
            }
        }

        internal global::Layout.PageBreaks.PageTemplate Template2
        {
            get
            {
                return template;
            }
        }

        /// <summary>
        /// The field is passed by reference, letting AddSubReport write to it; it is null before
        /// the first registration.
        /// </summary>
        void ILayoutItem.Register(LayoutElements.LayoutBody body)
        {
            LayoutElements.LayoutBody.AddSubReport(body, ref subReportList);
        }

        internal System.Collections.ArrayList SubReportList
        {
            get
            {
                return subReportList;
            }
        }

        internal System.Collections.ArrayList DetailPartElementIdList
        {
            get
            {
                return detailPartElementIdList;
            }
        }

        /// <summary>
        /// Items that are neither a FixedLayout nor a LayoutBody are ignored, and ids are not
        /// checked for duplicates.
        /// </summary>
        internal static void AddDetailElementId(ILayoutItem item, string elementId)
        {
            if (item is FixedLayout)
            {
                ((FixedLayout)item).DetailPartElementIdList.Add(elementId);
            }
            if (item is LayoutElements.LayoutBody)
            {
                ((LayoutElements.LayoutBody)item).DetailPartElementIdList.Add(elementId);
            }
        }

    }
}
