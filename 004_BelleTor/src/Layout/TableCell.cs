/*
 * Holds the layout data for one table cell: a shared border width and one width per side, the cell
 * width, row height, colour, border style, grid position, spans and a few flags. Every member is a
 * plain get/set pair with no checks and no derived values. Callers must keep the side widths,
 * spans and indexes consistent themselves. No call order is enforced, and any value that is never
 * set keeps its field default.
 */
namespace Layout {
    internal class TableCell {
        /// <summary>
        /// BorderWidth is stored apart from the four side widths. Nothing here copies it into them
        /// or derives it from them, so setting one leaves the others unchanged.
        /// </summary>
        private Units.Length2 borderWidth;

        private Units.Length2 cellWidth;

        private Units.Length2 rowHeight;

        private Graphics.BelleTor.Color2 color;

        private App.Html.Styling.BorderStyleKind style;

        private Units.Length2 leftBorderWidth;

        private Units.Length2 rightBorderWidth;

        private Units.Length2 topBorderWidth;

        private Units.Length2 bottomBorderWidth;

        /// <summary>
        /// ColumnIndex and RowIndex start at -1, while OriginalRowIndex and OriginalColumnIndex
        /// start at 1. Until a caller assigns them, the current and original positions differ and
        /// cannot be treated as equal.
        /// </summary>
        private int columnIndex = -1;

        private int rowIndex = -1;

        private int originalRowIndex = 1;

        private int originalColumnIndex = 1;

        /// <summary>
        /// Both spans start at 1, meaning one column and one row. The setters accept any int,
        /// including zero or negative values.
        /// </summary>
        private int colSpan = 1;

        private int rowSpan = 1;

        /// <summary>
        /// Starts at zero and changes only through the MergedElementCount setter. Nothing here
        /// increments it or ties it to the spans.
        /// </summary>
        private int mergedElementCount = 0;

        private bool parentStyle = false;

        private bool isRightBorder = false;

        internal Units.Length2 BorderWidth {
            get {
                return borderWidth;
            }
            set {
                borderWidth = value;
            }
        }

        internal Units.Length2 LeftBorderWidth {
            get {
                return leftBorderWidth;
            }
            set {
                leftBorderWidth = value;
            }
        }

        internal Units.Length2 RightBorderWidth {
            get {
                return rightBorderWidth;
            }
            set {
                rightBorderWidth = value;
            }
        }

        internal Units.Length2 TopBorderWidth {
            get {
                return topBorderWidth;
            }
            set {
                topBorderWidth = value;
            }
        }

        internal Units.Length2 BottomBorderWidth {
            get {
                return bottomBorderWidth;
            }
            set {
                bottomBorderWidth = value;
            }
        }

        internal Units.Length2 CellWidth {
            get {
                return cellWidth;
            }
            set {
                cellWidth = value;
            }
        }

        internal Units.Length2 RowHeight {
            get {
                return rowHeight;
            }
            set {
                rowHeight = value;
            }
        }

        internal int RowIndex {
            get {
                return rowIndex;
            }
            set {
                rowIndex = value;
            }
        }

        internal int OriginalRowIndex {
            get {
                return originalRowIndex;
            }
            set {
                originalRowIndex = value;
            }
        }

        internal int OriginalColumnIndex {
            get {
                return originalColumnIndex;
            }
            set {
                originalColumnIndex = value;
            }
        }

        internal int ColumnIndex {
            get {
                return columnIndex;
            }
            set {
                columnIndex = value;
            }
        }

        internal int RowSpan {
            get {
                return rowSpan;
            }
            set {
                rowSpan = value;
            }
        }

        internal int ColSpan {
            get {
                return colSpan;
            }
            set {
                colSpan = value;
            }
        }

        internal Graphics.BelleTor.Color2 Color {
            get {
                return color;
            }
            set {
                color = value;
            }
        }

        internal App.Html.Styling.BorderStyleKind Style {
            get {
                return style;
            }
            set {
                style = value;
            }
        }

        /// <summary>
        /// Backed by displayTop, which is declared after the properties. Its initializer still runs
        /// at construction, so DisplayTop reads true until it is set.
        /// </summary>
        internal bool DisplayTop {
            get {
                return displayTop;
            }
            set {
                displayTop = value;
            }
        }

        internal int MergedElementCount {
            get {
                return mergedElementCount;
            }
            set {
                mergedElementCount = value;
            }
        }

        internal bool ParentStyle {
            get {
                return parentStyle;
            }
            set {
                parentStyle = value;
            }
        }

        internal bool IsRightBorder {
            get {
                return isRightBorder;
            }
            set {
                isRightBorder = value;
            }
        }

        private bool displayTop = true;

        /// <summary>
        /// Sets nothing itself, so every field keeps its initializer or its type's default. The
        /// Length2 and Color2 fields hold their default value until assigned.
        /// </summary>
        public TableCell() {
        }
    }
}
