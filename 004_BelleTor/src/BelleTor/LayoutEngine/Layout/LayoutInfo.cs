/*
 * Read-only contract for how a layout part arranges its detail elements into columns and rows, and
 * whether that part may be split.
 */
using BelleTor.LayoutEngine;
using Native.Constants;
using Units;

namespace BelleTor.LayoutEngine.Layout
{
    #region Text Layout

    internal interface LayoutInfo
    {
        int ColumnCount { get; }
        Length2 ColumnSpacing { get; }
        Length2 RowSpacing { get; }
        bool Splittable { get; }
        ElementCollection DetailPart { get; }
        NativeCodes ColumnLayout { get; }
    }
    #endregion
}
