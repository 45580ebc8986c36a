/*
 * Report footer definition read from a PageFooterInfo: it keeps the id and height, creates default
 * elements and conditional footers against the given scope, and registers itself under its id with
 * the scope's document layout.
 */
namespace BelleTor.LayoutEngine
{
using BelleTor.LayoutEngine.Layout;
    /// <summary>
    /// Represents a report footer.
    /// </summary>
    internal class PageFooter
    {
        private string id;
        private Units.Length2 height;
        private ElementCollection defaultElements;
        private global::Layout.PageBreaks.ConditionList conditionalFooters;


        internal PageFooter(ILayoutItem scope, Native.Constants.PageFooterInfo footer)
        {
            id = footer.Id;
            height = footer.Height;
            // An absent or empty element list leaves defaultElements null rather than holding an
            // empty collection.
            if (footer.DefaultElements != null && footer.DefaultElements.Count > 0)
            {
                defaultElements = new ElementCollection(scope, footer.DefaultElements);
            }
            scope.LayoutPart.DocumentLayout.RegisterId(id, this);
            // Null when the source has no conditional footers, so readers must check before use.
            if (footer.ConditionalFooters != null)
            {
                conditionalFooters = new global::Layout.PageBreaks.ConditionList(scope, footer.ConditionalFooters);
            }
        }

        /// <summary>
        /// Returns the height of the report footer.
        /// </summary>
        public float Height
        {
            get
            {
                // Each read converts the stored length to points and casts the result to float.
                return (float)height.ToPoints();
            }

        }

        internal ElementCollection DefaultElements
        {
            get
            {
                return defaultElements;
            }
        }

        internal global::Layout.PageBreaks.ConditionList ConditionalFooters
        {
            get
            {
                return conditionalFooters;
            }
        }

        internal string Id
        {
            get
            {
                return id;
            }
        }
    }
}
