/*
 * Declares the two handler signatures for supplying report data. The older one is marked obsolete
 * with isError false, so code that uses it still compiles, with a warning.
 */
using System;
using System.ComponentModel;

namespace BelleTor.LayoutEngine.Data
{
    #region Data Layout Delegates

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This delegate is obsolete. Use the ceTe.BelleTor.LayoutEngine.DocumentLayout's ReportDataRequired event instead.", false)]
    internal delegate void ReportDataHandler(
        object sender,
        ReportDataArgs args);

    /// <summary>
    /// The current signature, which passes ReportDataRequestArgs instead of ReportDataArgs.
    /// </summary>
    internal delegate void ReportDataRequestHandler(
        object sender,
        ReportDataRequestArgs args);

    #endregion
}
