using System.Data.Common;

namespace Graphics.BelleTor
{
    #region PageArea Enums

    /// <summary>
    /// Pagination is 0, so an unset scope means Pagination rather than None; None is last and must
    /// be assigned to mean none of the areas.
    /// </summary>
    internal enum ProcessingScope
    {
        /// <summary>
        /// Identifies the PaginationArea; an area for page elements that appears only once in the
        /// DocumentLayout.
        /// </summary>
        Pagination,
        /// <summary>
        /// Identifies the LayoutArea; an area for page elements that appears throughout the
        /// extent of the DocumentLayout.
        /// </summary>
        Layout,
        /// <summary>
        /// Identifies the PageArea; an area for page elements that appears on the individual
        /// PageLayout in the DocumentLayout.
        /// </summary>
        Page,
        /// <summary>
        /// Identifies the BackgroundArea; an area for page elements that appears under the
        /// individual page areas in the layout.
        /// </summary>
        Background,
        /// <summary>
        /// The page area is none of the above.
        /// </summary>
        None
    }

    #endregion
}
