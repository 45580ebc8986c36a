/*
 * Report header definition read from a PageHeaderInfo: it records the id and height, builds
 * default elements and conditional headers against the given scope, and registers itself by id
 * with the scope's document layout.
 */
namespace BelleTor.LayoutEngine
{
using BelleTor.LayoutEngine.Layout;

    /// <summary>
    /// Specifies a report header.
    /// </summary>
    internal class PageHeader
    {

        private string id;
        private Units.Length2 height;
        private ElementCollection defaultElements;
        private global::Layout.PageBreaks.ConditionList conditionalHeaders;
        internal PageHeader(ILayoutItem scope, Native.Constants.PageHeaderInfo header)
        {
            id = header.Id;
            height = header.Height;
            // Default elements are created only for a non-empty list; a missing or empty one
            // leaves DefaultElements null.
            if (header.DefaultElements != null && header.DefaultElements.Count > 0)
            {
                defaultElements = new ElementCollection(scope, header.DefaultElements);
            }
            scope.LayoutPart.DocumentLayout.RegisterId(id, this);
            // Null when the source carries no conditional headers.
            if (header.ConditionalHeaders != null)
            {
                conditionalHeaders = new global::Layout.PageBreaks.ConditionList(scope, header.ConditionalHeaders);
            }
        }
        /// <summary>
        /// Returns the height of the report header.
        /// </summary>
        public float Height
        {
            get
            {
                // Converts the stored length to points on every read and narrows it to float.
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

        internal global::Layout.PageBreaks.ConditionList ConditionalHeaders
        {
            get
            {
                return conditionalHeaders;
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
