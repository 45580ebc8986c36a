/*
 * Template definition read from a TemplateInfo: it keeps an optional default PDF page, builds
 * default elements and conditional templates against the given scope, and registers itself under
 * its id with the scope's document layout. FixedLayout reads DefaultPdfPage ahead of its own page
 * when choosing a background.
 */
using Core.BelleTor.Merger;

namespace Layout.PageBreaks
{
    internal class PageTemplate
    {
        private string id;
        private ConditionalPdfPage pdfPage;
        private BelleTor.LayoutEngine.ElementCollection defaultElements;
        private ConditionList conditionalTemplates;
        private bool hasConditionalPdfPage;


        internal PageTemplate(BelleTor.LayoutEngine.ILayoutItem scope, Native.Constants.TemplateInfo template)
        {
            id = template.Id;
            // Without a PDF page in the source, DefaultPdfPage is null and FixedLayout falls back
            // to its own page.
            if (template.PdfPage != null)
            {
                pdfPage = template.PdfPage;
            }
            // DefaultElements is read without a null check, so the source must supply a list; an
            // empty one leaves defaultElements null.
            if (template.DefaultElements.Count > 0)
            {
                defaultElements = new BelleTor.LayoutEngine.ElementCollection(scope, template.DefaultElements);
            }
            scope.LayoutPart.DocumentLayout.RegisterId(id, this);
            // The ConditionList constructor receives the flag by reference to record it; without
            // conditional templates it stays false.
            if (template.ConditionalTemplates != null)
            {
                conditionalTemplates = new ConditionList(scope, template.ConditionalTemplates, ref hasConditionalPdfPage);
            }
        }


        internal BelleTor.LayoutEngine.ElementCollection DefaultElements
        {
            get
            {
                return defaultElements;
            }
        }

        internal ConditionList ConditionalTemplates
        {
            get
            {
                return conditionalTemplates;
            }
        }

        internal string Id
        {
            get
            {
                return id;
            }
        }

        internal ConditionalPdfPage DefaultPdfPage
        {
            get
            {
                return pdfPage;
            }
        }


        internal bool IsConditionalPartHasPdfPage
        {
            get
            {
                return hasConditionalPdfPage;
            }
        }
    }
}
