namespace App.Pagination
{
    /// <summary>
    /// The report layout pass's context. This part holds its clock; the rest of the class (data,
    /// aggregates, parameters, ApplyLayout) is in PageFilters/ClaritySupportClasses.cs and joins the
    /// build with the report engine that it needs.
    /// </summary>
    partial class LayoutContext : global::BelleTor.LayoutEngine.LayoutContext
    {
        /// <summary>
        /// The time is captured once at construction, so every date in one run agrees.
        /// </summary>
        System.DateTime currentDateTime = System.DateTime.Now;

        internal System.DateTime CurrentDateTime
        {
            get
            {
                return currentDateTime;
            }
        }
    }
}
