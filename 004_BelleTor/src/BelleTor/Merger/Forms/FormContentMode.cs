using System;

namespace BelleTor.Merger.Forms
{
    #region FormFieldEditor Enum

    /// <summary>
    /// Specifies the behavior of the form field in the finalized PDF document.
    /// </summary>
    internal enum FormContentMode
    {
        /// <summary>
        /// This value indicates that the FormField is
        /// static (read only) in the final document.
        /// </summary>
        Static,
        /// <summary>
        /// This value indicates that the FormField is
        /// dynamic (read/writable) in the final document.
        /// </summary>
        Dynamic,
        /// <summary>
        /// This value indicates that the FormField is None
        /// </summary>
        None,
    }

    #endregion
}
