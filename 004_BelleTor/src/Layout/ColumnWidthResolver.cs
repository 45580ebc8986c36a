/*
 * Builds a row-by-column grid of a table's cells, resolves the table's collapsed borders, and
 * computes column widths that are stored on the table. FillCellGrid must run for each row first;
 * it places cells, copies column-spanning cells into every slot they cover, and adds placeholder
 * cells below row-spanning ones. InitializeCollapseBorders then fixes columnCount and resolves
 * borders, and ResolveColumnWidths picks a fixed or automatic layout strategy. The layout strategy
 * gets the table's content width: the declared or searched width, minus padding, border spacing
 * and borders. The grid and columnCount are shared state that every later step reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Layout
{
    internal class ColumnWidthResolver
    {
        /// <summary>
        /// Jagged grid indexed [row][column]; a cell with ColSpan n fills n consecutive slots with
        /// the same reference, and slots below a row-spanning cell hold placeholder
        /// TableCellElement objects with EmptyElement set.
        /// </summary>
        private LayoutElement[][] cellList;
        private Units.Length2[] columnWidths;
        /// <summary>
        /// Zero until GetColumnCount or InitializeCollapseBorders runs; GetDeductableWidth and the
        /// top and bottom border scans loop over it, so with zero they add only one spacing gap and
        /// scan no cells.
        /// </summary>
        private int columnCount;
        private int rowCount;
        private TableElement2 table;
        private Units.Length2[] assignedColumnWidths;
        private App.Html.Styling.LengthWithAuto[] assignedPercentageColumnWidths;
        private BorderResolver collapseBorder;
        /// <summary>
        /// Set by FillCellGrid when any placed cell has ColSpan other than 1, and passed to
        /// TableLayout.
        /// </summary>
        private bool hasColSpan;
        private int assignedColWidthCount;

        internal ColumnWidthResolver(TableElement2 table, int rowCount)
        {
            this.table = table;
            this.rowCount = rowCount;
            // Only the outer array is allocated here; each row array is created later by
            // FillCellGrid or AddRowSpanCells.
            cellList = new LayoutElement[rowCount][];
        }

        internal LayoutElement[][] CellList
        {
            get { return cellList; }
        }

        internal Units.Length2[] AssignedColumnWidths
        {
            get { return assignedColumnWidths; }
            set { assignedColumnWidths = value; }
        }

        internal int AssignedColWidthCount
        {
            set { assignedColWidthCount = value; }
        }

        internal App.Html.Styling.LengthWithAuto[] AssignedPercentageColumnWidth
        {
            set { assignedPercentageColumnWidths = value; }
        }

        internal BorderResolver CollapseBorder
        {
            get { return collapseBorder; }
            set { collapseBorder = value; }
        }

        /// <summary>
        /// With a declared width, a percentage is taken of availableWidth (600 at 50 gives 300),
        /// raised to MaxNonBreakableContentWidth if that is larger, then reduced by
        /// GetDeductableWidth. Without a declared width, the search moves to the table's nested
        /// lines.
        /// </summary>
        private Units.Length2? GetTableWidth(Units.Length2 availableWidth)
        {
            Units.Length2? result = null;
            Units.Length2? width = table.BoxStyles.Width;
            if (width.HasValue)
            {
                if (table.BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent)
                {
                    float available = (float)Units.Length2.Convert(availableWidth);
                    width = table.BoxStyles.Width;
                    result = Units.Length2.Convert(available * ((float)Units.Length2.Convert(width.Value) / 100));
                }
                else
                {
                    width = table.BoxStyles.Width;
                    result = width.Value;
                }
                Units.Length2 minWidth = table.MaxNonBreakableContentWidth;
                if (result.HasValue && Units.Length2.GreaterThan(minWidth, result.Value))
                {
                    result = table.MaxNonBreakableContentWidth;
                }
                var deductable = GetDeductableWidth();
                result = result.HasValue ? Units.Length2.Subtract(result.GetValueOrDefault(), deductable) : (Units.Length2?)null;
            }
            else
            {
                return GetTableWidth(table, availableWidth);
            }
            return result;
        }

        /// <summary>
        /// Scans the element's lines in order and stops at the first element whose id is in the
        /// listed set: that element's declared width is used, clamped and reduced the same way as
        /// above, or, if it has none, the search recurses into it. Returns null when no such
        /// element is found. The deduction always uses the outer table's padding, spacing and
        /// borders.
        /// </summary>
        private Units.Length2? GetTableWidth(BoxLayoutElement element, Units.Length2 availableWidth)
        {
            Units.Length2? result = null;
            LineList lines = null;
            LineNode lineNode = null;
            ElementNode elementNode = null;
            lines = element.Lines;
            if (lines != null)
            {
                lineNode = lines.Head;
                for (; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
                {
                    elementNode = lineNode.Line.Elements.Head;
                    while (elementNode != null && elementNode.Element != null)
                    {
                        // 1946 is TableBox's id; the other ids are used as they stand, and any
                        // other element is skipped.
                        int id = elementNode.Element.Id;
                        switch (id)
                        {
                            case 1946:
                            case 3034:
                            case 3418:
                            case 144937050:
                            case 718642778:
                                element = (BoxLayoutElement)elementNode.Element;
                                var width = element.BoxStyles.Width;
                                if (width.HasValue)
                                {
                                    if (element.BoxStyles.WidthMetricType == App.Html.Styling.LengthUnit.Percent)
                                    {
                                        float available = (float)Units.Length2.Convert(availableWidth);
                                        width = element.BoxStyles.Width;
                                        result = Units.Length2.Convert(available * ((float)Units.Length2.Convert(width.Value) / 100));
                                    }
                                    else
                                    {
                                        var fixedWidth = element.BoxStyles.Width;
                                        result = fixedWidth.Value;
                                    }
                                    Units.Length2 minWidth = element.MaxNonBreakableContentWidth;
                                    if (result.HasValue && Units.Length2.GreaterThan(minWidth, result.Value))
                                    {
                                        result = element.MaxNonBreakableContentWidth;
                                    }
                                    var deductable = GetDeductableWidth();
                                    result = result.HasValue ? Units.Length2.Subtract(result.GetValueOrDefault(), deductable) : (Units.Length2?)null;
                                    return result;
                                }
                                return GetTableWidth(element, availableWidth);
                            default:
                                elementNode = elementNode.Next;
                                break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sums the horizontal space that is not available to columns. Padding counts only when
        /// PaddingGiven is set. Border spacing is added columnCount + 1 times, so 3 columns with
        /// spacing 2 add 8. Borders come from the table's own sides in separate mode, or from the
        /// outer cells in collapse mode.
        /// </summary>
        private Units.Length2 GetDeductableWidth()
        {
            Units.Length2 result = Units.Length2.Zero;
            // Reads Value directly, so HorizontalBorderSpacing must already be set on the table
            // styles.
            Units.Length2 spacing = table.TableStyles.HorizontalBorderSpacing.Value;
            if (table.BoxStyles.PaddingGiven)
            {
                result = Units.Length2.Add(result, Units.Length2.Add(table.BoxStyles.Padding.Left, table.BoxStyles.Padding.Right));
            }
            if (Units.Length2.NotEqual(spacing, Units.Length2.Zero))
            {
                // The loop runs columnCount + 1 times: one gap before each column and one after
                // the last.
                for (int i = 0; i <= columnCount; i = i + 1)
                {
                    result = Units.Length2.Add(result, spacing);
                }
            }
            // In separate mode a side adds its width only if its style is not None.
            if (table.TableStyles.BorderCollapse != App.Html.Styling.BorderCollapseKind.Collapse)
            {
                if (table.BoxStyles.Border.LeftStyle != App.Html.Styling.BorderStyleKind.None)
                {
                    result = Units.Length2.Add(result, table.BoxStyles.Border.LeftWidth);
                }
                if (table.BoxStyles.Border.RightStyle != App.Html.Styling.BorderStyleKind.None)
                {
                    result = Units.Length2.Add(result, table.BoxStyles.Border.RightWidth);
                }
            }
            else
            {
                // Called for their side effect of storing the top and bottom widths on the table;
                // the return values are not needed here.
                ResolveTopBorderWidth();
                ResolveBottomBorderWidth();
                // In collapse mode the table's left width comes from the cell in the first column
                // of row 0, and its right width from the cell in the last column of row 0.
                if (cellList.Length > 0)
                {
                    if (cellList[0][0] != null)
                    {
                        table.BoxStyles.Border.OriginalLeftWidth = cellList[0][0].BoxStyles.Border.OriginalLeftWidth;
                    }
                    if (cellList[0][columnCount - 1] != null)
                    {
                        table.BoxStyles.Border.OriginalRightWidth = cellList[0][columnCount - 1].BoxStyles.Border.OriginalRightWidth;
                    }
                }
                result = Units.Length2.Add(result, table.BoxStyles.Border.OriginalLeftWidth);
                result = Units.Length2.Add(result, table.BoxStyles.Border.OriginalRightWidth);
            }
            return result;
        }

        /// <summary>
        /// Takes the largest OriginalTopWidth among the non-null cells of row 0 and stores it on
        /// the table; for widths 1, 3 and 2 the result is 3. It is zero when row 0 has no cells.
        /// </summary>
        private Units.Length2 ResolveTopBorderWidth()
        {
            Units.Length2 result = Units.Length2.Zero;
            for (int i = 0; i < columnCount; i = i + 1)
            {
                if (cellList[0][i] != null && Units.Length2.LessThan(result, cellList[0][i].BoxStyles.Border.OriginalTopWidth))
                {
                    result = cellList[0][i].BoxStyles.Border.OriginalTopWidth;
                }
            }
            table.BoxStyles.Border.OriginalTopWidth = result;
            return result;
        }

        /// <summary>
        /// Does the same as the top scan for the last row (rowCount - 1) using OriginalBottomWidth.
        /// </summary>
        private Units.Length2 ResolveBottomBorderWidth()
        {
            Units.Length2 result = Units.Length2.Zero;
            for (int i = 0; i < columnCount; i = i + 1)
            {
                if (cellList[rowCount - 1][i] != null && Units.Length2.LessThan(result, cellList[rowCount - 1][i].BoxStyles.Border.OriginalBottomWidth))
                {
                    result = cellList[rowCount - 1][i].BoxStyles.Border.OriginalBottomWidth;
                }
            }
            table.BoxStyles.Border.OriginalBottomWidth = result;
            return result;
        }

        /// <summary>
        /// Places the cells from the row's first line into grid row rowIndex, left to right. Each
        /// cell skips past slots already taken, for example by a row-span placeholder. If slot 0
        /// holds a placeholder, the first cell lands in column 1; with ColSpan 2 it also fills
        /// column 2. Cells that find no free slot before `columns` are dropped.
        /// </summary>
        internal void FillCellGrid(TableBox row, int rowIndex, int columns)
        {
            // The row may already exist because AddRowSpanCells created it while a row above was
            // processed.
            if (cellList[rowIndex] == null)
            {
                cellList[rowIndex] = new LayoutElement[columns];
            }
            int column = 0;
            if (row.Lines != null && row.Lines.Head != null)
            {
                LineNode lineNode = row.Lines.Head;
                if (lineNode.Line != null)
                {
                    for (ElementNode elementNode = lineNode.Line.Elements.Head; elementNode != null; elementNode = elementNode.Next)
                    {
                        TableCellElement cell = (TableCellElement)elementNode.Element;
                        while (column < columns && cellList[rowIndex][column] != null)
                        {
                            column = column + 1;
                        }
                        int colSpan = 1;
                        if (column < columns && cell != null)
                        {
                            int id = cell.Id;
                            // Only elements with id 3034 or 3418 are placed; any other element
                            // takes no slot.
                            if (id == 3034 || id == 3418)
                            {
                                cellList[rowIndex][column] = cell;
                                // Keeps the cell's ColumnIndex equal to its grid column, because
                                // TableBox uses ColumnIndex to index its width arrays.
                                if (column != cell.ColumnIndex)
                                {
                                    cell.ColumnIndex = column;
                                }
                                colSpan = ((TextStyle)cellList[rowIndex][column].Styles).ColSpan;
                                column = column + 1;
                                if (colSpan != 1)
                                {
                                    hasColSpan = true;
                                    // Extra slots for the span stop at the grid's right edge.
                                    for (int i = 1; i < colSpan; i++)
                                    {
                                        if (column >= columns)
                                        {
                                            break;
                                        }
                                        cellList[rowIndex][column] = cell;
                                        column = column + 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs after the row is filled, so row spans of this row's cells reserve slots in the
            // rows below before those rows are filled.
            AddRowSpanCells(rowIndex, columns);
        }

        /// <summary>
        /// For each real cell with RowSpan n other than 1, puts a new placeholder in the same
        /// column of the next n - 1 rows, creating those rows if needed. Rows at or past rowCount
        /// are skipped. A cell at row 0, column 2 with RowSpan 3 yields placeholders at (1,2) and
        /// (2,2). Placeholders themselves are skipped, so they do not spread further. A
        /// column-spanning cell occupies several slots, so each covered column gets its own
        /// placeholder.
        /// </summary>
        internal void AddRowSpanCells(int rowIndex, int columns)
        {
            for (int i = 0; i < cellList[rowIndex].Length; i++)
            {
                if (cellList[rowIndex][i] != null && !cellList[rowIndex][i].EmptyElement && ((TextStyle)cellList[rowIndex][i].Styles).RowSpan != 1)
                {
                    int targetRow = rowIndex + 1;
                    for (int j = 1; j < ((TextStyle)cellList[rowIndex][i].Styles).RowSpan; j++)
                    {
                        if (targetRow < rowCount)
                        {
                            if (cellList[targetRow] == null)
                            {
                                cellList[targetRow] = new LayoutElement[columns];
                            }
                            TableCellElement td = new TableCellElement();
                            td.EmptyElement = true;
                            td.ColumnIndex = i;
                            cellList[targetRow][i] = td;
                        }
                        targetRow = targetRow + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Gives each placeholder the BoxStyles object of the slot directly above it. Rows are
        /// processed top-down, so in a three-row span row 1 copies from the real cell and row 2
        /// copies from row 1, and both end up with the same object. AddRowSpanCells only creates
        /// placeholders from row 1 down.
        /// </summary>
        internal void CopyEmptyCellBoxStyles()
        {
            for (int i = 0; i < cellList.Length; i++)
            {
                if (cellList[i] != null)
                {
                    for (int j = 0; j < cellList[i].Length; j++)
                    {
                        if (cellList[i][j] != null && cellList[i][j].EmptyElement)
                        {
                            int previousRow = i - 1;
                            cellList[i][j].BoxStyles = cellList[previousRow][j].BoxStyles;
                            cellList[i][j].EmptyElement = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the longest row array as the column count and caches it; while the result is zero,
        /// every call scans again.
        /// </summary>
        internal int GetColumnCount()
        {
            if (columnCount == 0)
            {
                for (int i = 0; i < cellList.Length; i = i + 1)
                {
                    if (cellList[i] != null && columnCount < cellList[i].Length)
                    {
                        columnCount = cellList[i].Length;
                    }
                }
            }
            return columnCount;
        }

        /// <summary>
        /// Uses FixedTableLayout only when table-layout is exactly "fixed" and the table declares a
        /// width; otherwise TableLayout works from the grid and the column-span flag. The computed
        /// widths replace table.ColumnWidths as a Hashtable keyed by column index 0..n-1.
        /// columnCount must already be set, normally by InitializeCollapseBorders.
        /// </summary>
        internal void ResolveColumnWidths(Units.Length2 availableWidth)
        {
            TableLayoutBase layout = null;
            Units.Length2? tableWidth = GetTableWidth(availableWidth);
            if (table.TableStyles.TableLayout != null && table.TableStyles.TableLayout.Equals("fixed") && table.BoxStyles.Width.HasValue)
            {
                layout = new FixedTableLayout();
                ((FixedTableLayout)layout).AssignedColumnCount = assignedColWidthCount;
            }
            else
            {
                layout = new TableLayout(cellList, hasColSpan);
            }
            // GetDeductableWidth already ran inside GetTableWidth when the table has a width; in
            // collapse mode this second call re-stores the same border widths on the table.
            layout.DeductableValue = GetDeductableWidth();
            layout.TableWidth = tableWidth;
            layout.ColumnCount = columnCount;
            layout.AssignedWidth = assignedColumnWidths;
            layout.AssignedPercentageWidth = assignedPercentageColumnWidths;
            layout.AvailableWidth = availableWidth;
            columnWidths = layout.ComputeColumnWidths();
            table.ColumnWidths = new Hashtable();
            for (int i = 0; i < columnWidths.Length; i = i + 1)
            {
                table.ColumnWidths.Add(i, columnWidths[i]);
            }
        }

        /// <summary>
        /// Must run after every row is filled, since both the column count and the border resolver
        /// read the whole grid.
        /// </summary>
        internal void InitializeCollapseBorders()
        {
            columnCount = GetColumnCount();
            collapseBorder = new BorderResolver(cellList, columnCount, table);
            collapseBorder.ResolveAllBorders();
        }

        /// <summary>
        /// The clone gets the same grid array and assigned width arrays by reference, so changes to
        /// their contents are seen by both. Only the border resolver is cloned, against the new
        /// table. columnCount and columnWidths are not copied, so the clone recomputes its column
        /// count on first use.
        /// </summary>
        internal ColumnWidthResolver CloneFor(TableElement2 newTable)
        {
            ColumnWidthResolver clone = new ColumnWidthResolver(newTable, rowCount);
            clone.AssignedColumnWidths = assignedColumnWidths;
            clone.AssignedPercentageColumnWidth = assignedPercentageColumnWidths;
            clone.cellList = cellList;
            clone.hasColSpan = hasColSpan;
            clone.assignedColWidthCount = assignedColWidthCount;
            if (collapseBorder != null)
            {
                clone.CollapseBorder = collapseBorder.Clone(newTable);
            }
            return clone;
        }
    }
}
