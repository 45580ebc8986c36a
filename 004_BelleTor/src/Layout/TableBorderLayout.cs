/*
 * Computes the border segments of a laid-out table: the vertical and horizontal lines between
 * cells, the outer left, right, top and bottom edges, and a list of per-cell heights. The
 * constructor reads column widths, per-row heights and the row-by-column cell grid from the table
 * and the resolver. When at least one row height is known, it runs BuildLines, which fills every
 * list in a fixed order. Each segment is a TableCell that carries its position (row, column,
 * spans), its length (RowHeight for vertical segments, CellWidth for horizontal ones), and a
 * border width, colour and style. The Set*Border helpers choose which cell side a segment takes
 * its look from, the Apply* helpers add the half-widths of crossing borders to its length, the
 * Adjust* methods trim lengths where two segments meet, and the Merge* methods join touching
 * segments that look the same.
 */
using System.Collections.Generic;
using Units;

namespace Layout
{
    /// <summary>
    /// All the work happens inside the constructor, and no method rebuilds the lists later. The
    /// internal properties therefore expose a snapshot taken from the table and resolver at
    /// construction time.
    /// </summary>
    internal class TableBorderLayout
    {
        /// <summary>
        /// Holds column widths keyed by integer column index. Each value is cast to Length2 when
        /// read. SetBottomBorder skips a key whose value is null, which leaves that column's width
        /// out of the sum.
        /// </summary>
        private System.Collections.Hashtable columnWidths;
        /// <summary>
        /// Number of grid columns, taken from the resolver. Index columnCount - 1 is the rightmost
        /// column: it receives the outer right border, and BuildColumnLines never creates an inner
        /// vertical line for it.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Holds the vertical segments between horizontally adjacent cells, one per cell right edge
        /// that is not on the last column. Overlaps are trimmed, then segments that continue each
        /// other down the same column are merged.
        /// </summary>
        private List<TableCell> columnLines;
        /// <summary>
        /// Holds the horizontal segments between a cell and the cell below its row span. No segment
        /// is built for the bottom edge of the last row; that edge comes from tableRowLines.
        /// </summary>
        private List<TableCell> rowLines;
        /// <summary>
        /// Holds the outer left and right edge segments, one per row-starting cell or empty slot in
        /// column 0 and in the last column. Right-edge segments are flagged with IsRightBorder.
        /// </summary>
        private List<TableCell> tableColumnLines;
        /// <summary>
        /// Holds the outer top-edge segments, built from row startRowIndex, and the outer
        /// bottom-edge segments, built from the last row used. Segments on the same row are trimmed
        /// and then merged.
        /// </summary>
        private List<TableCell> tableRowLines;
        /// <summary>
        /// Initialised here rather than in BuildLines, so it is an empty list, not null, when the
        /// table has no row heights and nothing gets built.
        /// </summary>
        private List<TableCell> rowHeights = new List<TableCell>();
        /// <summary>
        /// Cell grid indexed [row][column]. A slot may be null. The code expects a spanning cell to
        /// occupy several slots, which is why it compares cell.RowIndex and cell.ColumnIndex with
        /// the loop position to find where the cell starts.
        /// </summary>
        private LayoutElement[][] cellList;
        /// <summary>
        /// Maps row index to row height for the rows this layout covers. Every builder skips rows
        /// missing from it, and SetLeftBorder and SetRightBorder count only rows present in it when
        /// summing a span.
        /// </summary>
        private Dictionary<int, Length2> rowsHeight;
        private int startRowIndex;
        private int lastRowIndex;
        /// <summary>
        /// Filled only when startRowIndex is non-zero. It maps each column index to the cell
        /// element found in the first line of the table's content, or else falls back to the grid
        /// row at startRowIndex.
        /// </summary>
        private LayoutElement[] startRowCells;
        /// <summary>
        /// Copies the layout inputs into fields and builds every segment list. If rowsHeight is
        /// empty, BuildLines is never called: ColumnLines, RowLines, TableColumnLines and
        /// TableRowLines stay null, and GetRowHeights stays empty.
        /// </summary>
        internal TableBorderLayout(TableElement2 table, ColumnWidthResolver resolver)
        {
            columnWidths = table.ColumnWidths;
            rowsHeight = table.RowsHeight;
            columnCount = resolver.GetColumnCount();
            cellList = resolver.CellList;
            startRowIndex = table.StartRowIndex;
            // The keys are copied into a list so that the last one can be read by index.
            List<int> rowKeys = new List<int>(rowsHeight.Keys);
            if (rowKeys.Count > 0)
            {
                // This is the last key in the order the dictionary enumerates its keys. Every row
                // loop uses it as the inclusive or exclusive upper bound, so it only matches the
                // highest row if rows were inserted in ascending order.
                lastRowIndex = rowKeys[rowKeys.Count - 1];
                if (startRowIndex != 0)
                {
                    // The array is sized from the grid row at startRowIndex, so that row must
                    // exist in cellList before CollectStartRowCells writes into it by column
                    // index.
                    startRowCells = new LayoutElement[cellList[startRowIndex].Length];
                    CollectStartRowCells(table.Lines.Head);
                }
                BuildLines(table);
            }
        }

        /// <summary>
        /// Returns null unless BuildLines has run. BuildLines only runs when the table has at least
        /// one row height. The same holds for the next three list properties.
        /// </summary>
        internal List<TableCell> ColumnLines { get { return columnLines; } }

        internal List<TableCell> RowLines { get { return rowLines; } }

        internal List<TableCell> TableColumnLines { get { return tableColumnLines; } }
        internal List<TableCell> TableRowLines { get { return tableRowLines; } }
        internal List<TableCell> GetRowHeights { get { return rowHeights; } }

        internal LayoutElement[][] CellList { get { return cellList; } }

        /// <summary>
        /// Finds the cells that begin the layout at startRowIndex by walking the first line of the
        /// table's content. It recurses into nested boxes and places each cell element it meets at
        /// its ColumnIndex. If the line node, its line or its element list is missing, it uses the
        /// grid row at startRowIndex instead.
        /// </summary>
        private void CollectStartRowCells(LineNode lineNode)
        {
            int columnIndex = 0;
            if (lineNode != null)
            {
                LayoutLine line = lineNode.Line;
                if (line != null && line.Elements != null)
                {
                    ElementNode node = line.Elements.Head;
                    while (node != null)
                    {
                        // Elements are classified by their Id. The first group of Id values is
                        // handled as BoxLayoutElement containers, the second as TableCellElement,
                        // and any other Id is passed over.
                        switch (node.Element.Id)
                        {
                            case 1946:
                            case 442866842:
                            case 718642778:
                            case 889490394:
                                // For a box, the method descends into the box's first line only,
                                // then sets node to null so the rest of the current line is not
                                // scanned. Only the first line at each nesting level is ever
                                // inspected.
                                if (((BoxLayoutElement)node.Element).Lines != null)
                                {
                                    CollectStartRowCells(((BoxLayoutElement)node.Element).Lines.Head);
                                }
                                node = null;
                                break;
                            case 3034:
                            case 3418:
                                // A cell is stored at its own ColumnIndex. A second cell with the
                                // same index overwrites the first one, and an index outside the
                                // array throws.
                                columnIndex = ((TableCellElement)node.Element).ColumnIndex;
                                startRowCells[columnIndex] = node.Element;
                                node = node.Next;
                                break;
                            default:
                                node = node.Next;
                                break;
                        }
                    }
                    // Returns here whenever the line had an element list, even if no cell was
                    // found. In that case entries that were never assigned stay null instead of
                    // falling back to cellList.
                    return;
                }
                // Reached only when the line or its element list is null. startRowCells then
                // becomes the grid row itself, not a copy.
                startRowCells = cellList[startRowIndex];
            }
            else
            {
                startRowCells = cellList[startRowIndex];
            }
        }

        /// <summary>
        /// The order of the steps is fixed. Vertical lines are built, trimmed and then merged
        /// before the horizontal lines are built. Next come the outer left and right edges and the
        /// outer top and bottom edges, each trimmed and merged inside its own builder. The inner
        /// horizontal lines are merged last, and the per-cell heights do not depend on any of the
        /// segment lists.
        /// </summary>
        private void BuildLines(TableElement2 table)
        {
            columnLines = new System.Collections.Generic.List<TableCell>();
            BuildColumnLines();
            // This runs after BuildColumnLines has already called AdjustColumnLineOverlaps.
            // Overlaps are therefore trimmed on single segments, and a merged segment's RowHeight
            // is the sum of heights that are already trimmed.
            MergeColumnLines();
            rowLines = new System.Collections.Generic.List<TableCell>();
            BuildRowLines();
            tableColumnLines = new System.Collections.Generic.List<TableCell>();
            BuildTableColumnLines(table);
            tableRowLines = new System.Collections.Generic.List<TableCell>();
            BuildTableRowLines(table);
            // BuildRowLines has already run AdjustRowLineOverlaps, so this merges segments whose
            // widths are already trimmed. Merging afterwards keeps the trim calculated per
            // adjacent pair rather than per merged run.
            MergeRowLines();
            CalculateRowHeights();
        }

        /// <summary>
        /// Adds one entry to rowHeights for each non-null grid slot visited. The entry's height is
        /// the cell's Height minus the border half-widths above and below it, plus the
        /// BoxAreaHeight of the cell's parent box when it has one. Slots covered by a spanning cell
        /// produce their own entries, each labelled with the slot's row and column.
        /// </summary>
        private void CalculateRowHeights()
        {
            Length2 previousHeight = Length2.Zero;
            for (int i = 0; i < cellList.Length; i++)
            {
                // previousHeight is reset for each row. A multi-row cell can therefore only borrow
                // the height of an earlier cell in the same grid row.
                previousHeight = Length2.Zero;
                for (int j = 0; j < columnCount - 1; j++)
                {
                    TableCellElement cell = (TableCellElement)cellList[i][j];
                    Length2 boxAreaHeight = Length2.Zero;
                    if (cell != null)
                    {
                        if (cell.ParentLayoutElement != null)
                        {
                            boxAreaHeight = ((BoxLayoutElement)cell.ParentLayoutElement).BoxAreaHeight;
                        }
                        TableCell entry = new TableCell();
                        entry.RowIndex = i;
                        entry.ColumnIndex = j;
                        entry.RowHeight = cell.Height;
                        // Case for a cell at its own starting column with ColSpan 1: it loses its
                        // own top and bottom half-widths. Example: Height 20 with top and bottom
                        // half-widths of 1 each gives 18, before the box area height is added.
                        if (cell.ColumnIndex == j && ((TextStyle)cell.Styles).ColSpan == 1)
                        {
                            entry.RowHeight = entry.RowHeight - cell.BoxStyles.Border.OriginalTopWidth;
                            entry.RowHeight = entry.RowHeight - cell.BoxStyles.Border.OriginalBottomWidth;
                        }
                        else
                        {
                            // Case for a slot covered by a cell starting further left, or a cell
                            // spanning several columns: the top border comes from the bottom
                            // half-width of the slot above when there is one, otherwise from the
                            // cell's own top half-width. The bottom border is chosen the same way
                            // from the slot below.
                            if (i - 1 >= 0 && cellList[i - 1][j] != null)
                            {
                                entry.RowHeight = entry.RowHeight - cellList[i - 1][j].BoxStyles.Border.OriginalBottomWidth;
                            }
                            else
                            {
                                entry.RowHeight = entry.RowHeight - cell.BoxStyles.Border.OriginalTopWidth;
                            }
                            if (i + 1 < cellList.Length && cellList[i + 1][j] != null)
                            {
                                entry.RowHeight = entry.RowHeight - cellList[i + 1][j].BoxStyles.Border.OriginalTopWidth;
                            }
                            else
                            {
                                entry.RowHeight = entry.RowHeight - cell.BoxStyles.Border.OriginalBottomWidth;
                            }
                        }

                        // The parent's BoxAreaHeight is zero when the cell has no parent layout
                        // element.
                        entry.RowHeight = entry.RowHeight + boxAreaHeight;

                        // A cell spanning rows does not keep its own height. It takes the height
                        // recorded for the previous cell in this row, when there is one. Example:
                        // the row's first cell yields 18 and a later RowSpan 2 cell yields 40, so
                        // that entry becomes 18. If the spanning cell is the first in the row, its
                        // own value becomes the reference for the cells after it.
                        if (((TextStyle)cell.Styles).RowSpan > 1)
                        {
                            if (previousHeight != Length2.Zero)
                            {
                                entry.RowHeight = previousHeight;
                            }
                            else
                            {
                                previousHeight = entry.RowHeight;
                            }
                        }
                        else
                        {
                            previousHeight = entry.RowHeight;
                        }

                        rowHeights.Add(entry);
                    }
                }
            }
        }


        /// <summary>
        /// Builds one vertical segment at the right edge of each cell that does not reach the last
        /// column, for every row present in rowsHeight. The segment's border look comes from either
        /// this cell's right side or its right neighbour's left side. Its RowHeight is the covered
        /// row heights plus the top and bottom border half-widths, and overlapping segments are
        /// trimmed at the end.
        /// </summary>
        private void BuildColumnLines()
        {
            int colSpan = 1;
            for (int row = startRowIndex; row <= lastRowIndex; row++)
            {
                // Rows missing from rowsHeight are not part of this layout and produce no
                // segments.
                if (rowsHeight.ContainsKey(row))
                {
                    for (int column = 0; column < columnCount - 1;)
                    {
                        TableCellElement cell = (TableCellElement)cellList[row][column];
                        if (cell != null)
                        {
                            // A slot covered by a cell that starts further left is skipped. In
                            // later rows of a vertical span the cell still starts in this column,
                            // so it yields another, shorter segment that starts at that row.
                            if (cell.ColumnIndex == column)
                            {
                                colSpan = ((TextStyle)cell.Styles).ColSpan;
                                TableCellElement nextCell = null;
                                // nextCell is the slot just past this cell's span. If the span
                                // would run past the grid, the last column's slot is used; such
                                // cells are rejected by the check below anyway.
                                if (column + colSpan < columnCount)
                                {
                                    nextCell = (TableCellElement)cellList[row][column + colSpan];
                                }
                                else
                                {
                                    nextCell = (TableCellElement)cellList[row][columnCount - 1];
                                }

                                // A cell whose span ends at the last column borders the outer
                                // right edge, which BuildRightTableBorder handles, so no inner
                                // segment is made for it.
                                if (cell.ColumnIndex + colSpan < columnCount)
                                {
                                    int rowSpan = ((TextStyle)cell.Styles).RowSpan;
                                    TableCell line = new TableCell();
                                    // The segment sits in the last column the cell covers, while
                                    // OriginalColumnIndex keeps the cell's starting column.
                                    // Example: a cell at column 1 with ColSpan 2 gives ColumnIndex
                                    // 2.
                                    line.ColumnIndex = cell.ColumnIndex + colSpan - 1;
                                    line.OriginalColumnIndex = cell.ColumnIndex;
                                    line.ColSpan = colSpan;
                                    // CellWidth sums the widths of all spanned columns. Example: a
                                    // cell at column 1 with ColSpan 2 and widths 30 and 40 gives
                                    // 70.
                                    for (int spanned = cell.ColumnIndex; spanned < colSpan + cell.ColumnIndex; spanned++)
                                    {
                                        line.CellWidth = line.CellWidth + (Length2)columnWidths[spanned];
                                    }

                                    // The cell whose span ends later is taken as the owner of the
                                    // shared edge: its right or left border sets the segment's
                                    // width, colour and style. A taller current cell wins at once,
                                    // and a single-row neighbour wins when the current cell is not
                                    // taller. Otherwise the two last rows, RowIndex + RowSpan - 1,
                                    // are compared.
                                    if (nextCell != null)
                                    {
                                        int nextRowSpan = ((TextStyle)nextCell.Styles).RowSpan;
                                        if (rowSpan > nextRowSpan)
                                        {
                                            SetRightBorder(line, cell, rowSpan, row);
                                        }
                                        else if (nextRowSpan == 1)
                                        {
                                            SetLeftBorder(line, nextCell, nextRowSpan, row);
                                        }
                                        else if (rowSpan + cell.RowIndex - 1 < nextRowSpan + nextCell.RowIndex - 1)
                                        {
                                            SetRightBorder(line, cell, rowSpan, row);
                                        }
                                        else
                                        {
                                            SetLeftBorder(line, nextCell, nextRowSpan, row);
                                        }
                                        // Adds the top and bottom border half-widths of the two
                                        // cells to RowHeight. Which side wins depends on the row
                                        // spans of both cells.
                                        ApplyColumnLineBorders(cell, nextCell, line, row);
                                    }
                                    else
                                    {
                                        // With no neighbour cell, this cell's right border is
                                        // used, and RowHeight gains twice its bottom half-width
                                        // and twice its top half-width.
                                        SetRightBorder(line, cell, rowSpan, row);
                                        line.RowHeight = line.RowHeight + (cell.BoxStyles.Border.OriginalBottomWidth + cell.BoxStyles.Border.OriginalBottomWidth);
                                        line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                                        line.RowHeight = line.RowHeight + (cell.BoxStyles.Border.OriginalTopWidth + cell.BoxStyles.Border.OriginalTopWidth);
                                        line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                                    }
                                    // Since colSpan is at least 1 for any real cell, a segment is
                                    // kept for every non-empty cell. An empty cell keeps its
                                    // segment only when it spans more than one row.
                                    if ((colSpan >= 1 && !cell.EmptyElement))
                                    {
                                        columnLines.Add(line);
                                    }
                                    else if (rowSpan > 1)
                                    {
                                        columnLines.Add(line);
                                    }
                                }
                            }
                            // The walk skips the columns this cell covers. colSpan keeps the span
                            // last read from a starting cell, because a slot covered by a cell
                            // starting further left does not update it.
                            column += colSpan;
                        }
                        else
                        {
                            column++;
                        }
                    }
                }
            }

            // Trimming runs once all segments exist, because it compares each segment with every
            // later segment in the list.
            AdjustColumnLineOverlaps();
        }

        /// <summary>
        /// Builds horizontal segments column by column for every row except lastRowIndex. A segment
        /// is placed below each non-empty cell at the row where that cell starts, provided a grid
        /// row exists below its span. Its look comes from the upper cell's bottom side or the lower
        /// cell's top side, and its CellWidth gains the left and right border half-widths.
        /// </summary>
        private void BuildRowLines()
        {
            for (int column = 0; column < columnCount; column++)
            {
                // The bound is exclusive. The bottom edge of lastRowIndex is the outer bottom
                // border, built by BuildTableRowLines.
                for (int row = startRowIndex; row < lastRowIndex; row++)
                {
                    if (rowsHeight.ContainsKey(row))
                    {
                        TableCellElement cell = (TableCellElement)cellList[row][column];
                        if (cell != null && !cell.EmptyElement)
                        {
                            int rowSpan = ((TextStyle)cell.Styles).RowSpan;
                            // The segment is only made when the loop reaches the row where the
                            // cell starts, so a multi-row cell yields a single segment. The check
                            // against cellList.Length prevents reading past the grid for a cell
                            // whose span ends in the last row.
                            if (cell.RowIndex == row && cell.RowIndex + rowSpan < cellList.Length)
                            {
                                // belowCell is the slot in this column on the first row after the
                                // upper cell's span.
                                TableCellElement belowCell = (TableCellElement)cellList[row + rowSpan][column];
                                TableCell line = null;
                                if (belowCell != null)
                                {
                                    int colSpan = ((TextStyle)cell.Styles).ColSpan;
                                    // Either cell must start in this column, so a segment is only
                                    // emitted where one of the two cells begins. This avoids one
                                    // segment per covered column.
                                    if (cell.ColumnIndex == column || belowCell.ColumnIndex == column)
                                    {
                                        line = new TableCell();
                                        // The segment belongs to the upper cell's last row, and
                                        // its RowHeight is that row's height when the row is
                                        // present.
                                        line.RowIndex = cell.RowIndex + rowSpan - 1;
                                        if (rowsHeight.ContainsKey(line.RowIndex))
                                        {
                                            line.RowHeight = rowsHeight[line.RowIndex];
                                        }
                                        if (belowCell != null && !belowCell.EmptyElement)
                                        {
                                            int belowColSpan = ((TextStyle)belowCell.Styles).ColSpan;
                                            bool useUpperCell = true;
                                            // Rule for choosing whose border defines the segment.
                                            // A single-column upper cell uses its own bottom side,
                                            // and otherwise a single-column lower cell uses its
                                            // top side. When both span columns, the cell whose
                                            // span ends further left supplies the border, and
                                            // ColSpan is cut to run from this column to that right
                                            // edge. Example: column 1, upper cell at columns 0 to
                                            // 2 and lower cell at columns 1 to 3 gives ColSpan 0 +
                                            // 3 - 1 = 2 from the upper cell.
                                            if (colSpan == 1)
                                            {
                                                SetBottomBorder(line, cell, colSpan, column);
                                            }
                                            else if (belowColSpan == 1)
                                            {
                                                line.ColSpan = belowColSpan;
                                                SetTopBorder(line, belowCell, belowColSpan, column);
                                                useUpperCell = false;
                                            }
                                            else if (colSpan + cell.ColumnIndex - 1 < belowColSpan + belowCell.ColumnIndex - 1)
                                            {
                                                line.ColSpan = colSpan + cell.ColumnIndex - column;
                                                SetBottomBorder(line, cell, colSpan + cell.ColumnIndex - column, column);
                                            }
                                            else
                                            {
                                                line.ColSpan = belowColSpan + belowCell.ColumnIndex - column;
                                                SetTopBorder(line, belowCell, belowColSpan + belowCell.ColumnIndex - column, column);
                                                useUpperCell = false;
                                            }
                                            // useUpperCell tells ApplyRowLineBorders whose left or
                                            // right half-width to remove when an outer edge is
                                            // being hidden.
                                            ApplyRowLineBorders(line, cell, belowCell, column, useUpperCell);
                                        }
                                        else
                                        {
                                            // An empty lower cell contributes nothing, so only the
                                            // upper cell's bottom side and its own left and right
                                            // half-widths are used.
                                            SetBottomBorder(line, cell, colSpan, column);
                                            ApplySingleRowLineBorders(line, cell, column);
                                        }
                                        rowLines.Add(line);
                                    }
                                }
                                else if (cell.ColumnIndex == column)
                                {
                                    // With no cell below at all, the segment is the upper cell's
                                    // bottom border, and it is only made in the cell's starting
                                    // column.
                                    int colSpan = ((TextStyle)cell.Styles).ColSpan;
                                    line = new TableCell();
                                    line.RowIndex = cell.RowIndex + rowSpan - 1;
                                    if (rowsHeight.ContainsKey(line.RowIndex))
                                    {
                                        line.RowHeight = rowsHeight[line.RowIndex];
                                    }
                                    SetBottomBorder(line, cell, colSpan, column);
                                    ApplySingleRowLineBorders(line, cell, column);
                                    rowLines.Add(line);
                                }
                            }
                        }
                    }
                }
            }
            // Trimming needs the full list because it pairs each segment with every later segment
            // on the same row.
            AdjustRowLineOverlaps();
        }

        /// <summary>
        /// Joins vertical segments in the same column when the second starts exactly where the
        /// first ends and both share width, colour and style. The first segment absorbs the
        /// second's RowHeight and grows MergedElementCount by the second's RowSpan. The second is
        /// then removed, and j steps back so the element shifted into its place is still checked.
        /// </summary>
        private void MergeColumnLines()
        {

            for (int i = 0; i < columnLines.Count; i++)
            {
                if (columnLines[i] != null)
                {
                    for (int j = i + 1; j < columnLines.Count; j++)
                    {
                        // The end row counts rows already absorbed. Example: a segment at row 2
                        // with RowSpan 1 and MergedElementCount 0 absorbs one at row 3. Its count
                        // becomes 1, so the next candidate must start at row 4. A null Color never
                        // merges.
                        if (columnLines[j] != null && columnLines[i].ColumnIndex == columnLines[j].ColumnIndex && columnLines[i].RowIndex + columnLines[i].RowSpan + columnLines[i].MergedElementCount == columnLines[j].RowIndex && columnLines[i].Color != null
                            && columnLines[i].BorderWidth == columnLines[j].BorderWidth && columnLines[i].Color.Equals(columnLines[j].Color) && columnLines[i].Style == columnLines[j].Style)
                        {
                            TableCell merged = columnLines[i];
                            merged.RowHeight = merged.RowHeight + columnLines[j].RowHeight;
                            columnLines[i].MergedElementCount += columnLines[j].RowSpan;
                            columnLines.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins horizontal segments on the same row when the second starts at the column where the
        /// first ends and both share width, colour and style. CellWidth values are added, ColSpan
        /// grows, and MergedElementCount ends up as ColSpan minus 1 whether or not a merge
        /// happened.
        /// </summary>
        private void MergeRowLines()
        {
            bool flag = false;
            for (int i = 0; i < rowLines.Count; i++)
            {
                if (rowLines[i] != null)
                {
                    flag = false;
                    for (int j = i + 1; j < rowLines.Count; j++)
                    {
                        if (rowLines[j] != null && rowLines[i].ColumnIndex + rowLines[i].ColSpan == rowLines[j].ColumnIndex && rowLines[i].RowIndex == rowLines[j].RowIndex
                            && rowLines[i].Color != null && rowLines[i].BorderWidth == rowLines[j].BorderWidth && rowLines[i].Color.Equals(rowLines[j].Color) && rowLines[i].Style == rowLines[j].Style)
                        {
                            TableCell merged = rowLines[i];
                            merged.CellWidth = merged.CellWidth + rowLines[j].CellWidth;
                            // Example: a segment at column 0 with ColSpan 2 absorbs one at column
                            // 2 with ColSpan 1. MergedElementCount becomes 2 + 1 - 1 = 2, and
                            // ColSpan becomes 3, so the next candidate must start at column 3.
                            rowLines[i].MergedElementCount = rowLines[i].ColSpan + rowLines[j].ColSpan - 1;
                            rowLines[i].ColSpan += rowLines[j].ColSpan;
                            flag = true;
                            rowLines.RemoveAt(j);
                            j--;
                        }
                    }
                    // Segments that absorbed nothing still get MergedElementCount set to ColSpan
                    // minus 1, so every entry carries the value on a consistent basis.
                    if (!flag)
                    {
                        rowLines[i].MergedElementCount = rowLines[i].ColSpan - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the outer left and right edge segments. For each segment, every later segment in
        /// the same column that starts exactly where it ends has one of the two trimmed by twice
        /// its border half-width at the joint. Segments that continue each other are then merged.
        /// </summary>
        private void BuildTableColumnLines(TableElement2 table)
        {
            BuildLeftTableBorder();
            BuildRightTableBorder(table);
            int rowIndex = startRowIndex;
            int columnIndex = 0;
            for (int i = 0; i < tableColumnLines.Count; i++)
            {
                rowIndex = tableColumnLines[i].RowIndex;
                // Segments whose RowIndex is -1 are left out of the joint trimming.
                if (rowIndex != -1)
                {
                    columnIndex = tableColumnLines[i].ColumnIndex;
                    for (int next = i + 1; next < tableColumnLines.Count; next++)
                    {
                        // Only a segment starting exactly at RowIndex + RowSpan of the current one
                        // in the same column counts as touching. Left segments (column 0) and
                        // right segments (the last column, or 1 for a single-column table) are
                        // never paired.
                        if (tableColumnLines[next].RowIndex > rowIndex && rowIndex + tableColumnLines[i].RowSpan == tableColumnLines[next].RowIndex && tableColumnLines[next].ColumnIndex == columnIndex)
                        {
                            // The wider segment loses twice its BottomBorderWidth when it is the
                            // upper one. When the lower segment is wider, it loses twice its
                            // TopBorderWidth. On equal widths, a segment flagged ParentStyle is
                            // trimmed, the upper one first, and otherwise the upper one.
                            if (tableColumnLines[i].BorderWidth > tableColumnLines[next].BorderWidth)
                            {
                                TableCell adjusted = tableColumnLines[i];
                                adjusted.RowHeight = adjusted.RowHeight - (tableColumnLines[i].BottomBorderWidth + tableColumnLines[i].BottomBorderWidth);
                            }
                            else if (tableColumnLines[i].BorderWidth < tableColumnLines[next].BorderWidth)
                            {
                                TableCell adjusted = tableColumnLines[next];
                                adjusted.RowHeight = adjusted.RowHeight - (tableColumnLines[next].TopBorderWidth + tableColumnLines[next].TopBorderWidth);
                            }
                            else if (tableColumnLines[i].ParentStyle)
                            {
                                TableCell adjusted = tableColumnLines[i];
                                adjusted.RowHeight = adjusted.RowHeight - (tableColumnLines[i].BottomBorderWidth + tableColumnLines[i].BottomBorderWidth);
                            }
                            else if (tableColumnLines[next].ParentStyle)
                            {
                                TableCell adjusted = tableColumnLines[next];
                                adjusted.RowHeight = adjusted.RowHeight - (tableColumnLines[next].TopBorderWidth + tableColumnLines[next].TopBorderWidth);
                            }
                            else
                            {
                                TableCell adjusted = tableColumnLines[i];
                                adjusted.RowHeight = adjusted.RowHeight - (tableColumnLines[i].BottomBorderWidth + tableColumnLines[i].BottomBorderWidth);
                            }
                        }
                    }
                }
            }
            // Merging follows the trimming, so merged heights are sums of heights already trimmed.
            MergeTableColumnLines();
        }

        /// <summary>
        /// Walks column 0 from startRowIndex and makes one segment per row-starting cell, or per
        /// empty slot, until lastRowIndex or the end of the grid. The segment takes the cell's left
        /// border and the rows it covers. It adds top and bottom half-widths chosen between this
        /// cell and the slots above and below. Rows missing from rowsHeight are stepped over
        /// without a segment.
        /// </summary>
        private void BuildLeftTableBorder()
        {
            int column = 0;
            int row = startRowIndex;
            int rowSpan = 1;
            TableCellElement cell = null;
            TableCell line = null;
            int colSpan = 1;
            int count = 0;
            // The walk also stops when a grid row is null. The count check below adds a stop once
            // as many segments as rowsHeight entries exist.
            while (row <= lastRowIndex && (row < cellList.Length && cellList[row] != null))
            {
                if (rowsHeight.ContainsKey(row))
                {
                    cell = (TableCellElement)cellList[row][column];
                    line = new TableCell();
                    line.ColumnIndex = column;
                    // An empty slot yields a segment with only ColumnIndex set, and the walk moves
                    // one row down.
                    if (cell != null)
                    {
                        rowSpan = ((TextStyle)cell.Styles).RowSpan;
                        line.RowSpan = rowSpan;
                        colSpan = ((TextStyle)cell.Styles).ColSpan;
                        SetLeftBorder(line, cell, rowSpan, row);

                        // For the top joint, the cell's own top half-width is used when it spans
                        // one column or its span ends before the span of the cell above. Otherwise
                        // the cell above supplies its bottom half-width.
                        if (row - 1 >= 0 && cellList[row - 1][column] != null)
                        {
                            if (colSpan == 1 || row - 1 < 0 || cell.ColumnIndex + colSpan < ((TableCellElement)cellList[row - 1][column]).ColumnIndex + ((TextStyle)cellList[row - 1][column].Styles).ColSpan)
                            {
                                line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                                line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                            }
                            else
                            {
                                line.RowHeight = line.RowHeight + cellList[row - 1][column].BoxStyles.Border.OriginalBottomWidth;
                                line.TopBorderWidth = cellList[row - 1][column].BoxStyles.Border.OriginalBottomWidth;
                            }
                        }
                        else if (row == 0 && cellList[row][column] != null)
                        {
                            line.RowHeight = line.RowHeight + cellList[row][column].BoxStyles.Border.OriginalBottomWidth;
                            line.TopBorderWidth = cellList[row][column].BoxStyles.Border.OriginalBottomWidth;
                        }

                        // The bottom joint is chosen the same way against the slot below. When
                        // there is no row or cell below, no bottom width is added.
                        if (row + 1 < cellList.Length && cellList[row + 1][column] != null)
                        {
                            if (colSpan == 1 || row + 1 >= cellList.Length || cell.ColumnIndex + colSpan < ((TableCellElement)cellList[row + 1][column]).ColumnIndex + ((TextStyle)cellList[row + 1][column].Styles).ColSpan)
                            {
                                line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalBottomWidth;
                                line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                            }
                            else
                            {
                                line.RowHeight = line.RowHeight + cellList[row + 1][column].BoxStyles.Border.OriginalTopWidth;
                                line.BottomBorderWidth = cellList[row + 1][column].BoxStyles.Border.OriginalTopWidth;
                            }
                        }

                        // ParentStyle is false only when the cell's current left width is exactly
                        // twice its original half-width and both style and colour are unchanged.
                        // Any difference marks the edge as styled by the table. The flag then
                        // decides ties when BuildTableColumnLines trims joints.
                        if (cell.BoxStyles.Border.OriginalLeftWidth == (Length2)((float)cell.BoxStyles.Border.LeftWidth / 2.0f) &&
                            cell.BoxStyles.Border.LeftStyle == cell.BoxStyles.Border.OriginalLeftStyle && cell.BoxStyles.Border.LeftColor == cell.BoxStyles.Border.OriginalLeftColor)
                        {
                            line.ParentStyle = false;
                        }
                        else
                        {
                            line.ParentStyle = true;
                        }

                        // The walk jumps past the cell's row span. When it reaches a cell that
                        // started on an earlier row, it jumps from that cell's start row, so
                        // covered rows are not visited again.
                        if (row == cell.RowIndex)
                        {
                            row += rowSpan;
                        }
                        else
                        {
                            row = cell.RowIndex + rowSpan;
                        }
                    }
                    else
                    {
                        row++;
                    }
                    tableColumnLines.Add(line);
                    count++;
                    // Stops once one segment per rowsHeight entry has been added, even if rows up
                    // to lastRowIndex remain.
                    if (count >= rowsHeight.Count)
                    {
                        break;
                    }
                }
                else
                {
                    row++;
                }
            }
        }

        /// <summary>
        /// Mirror of BuildLeftTableBorder for the last column, using each cell's right border. An
        /// empty slot gets a one-row segment styled from the table's own right border and marked
        /// ParentStyle. Every segment is flagged IsRightBorder.
        /// </summary>
        private void BuildRightTableBorder(TableElement2 table)
        {
            int column = 0;
            int row = startRowIndex;
            int rowSpan = 1;
            TableCellElement cell = null;
            TableCell line = null;
            int colSpan = 1;
            int count = 0;
            column = columnCount - 1;
            count = 0;
            row = startRowIndex;
            while (row <= lastRowIndex && (row < cellList.Length && cellList[row] != null))
            {
                if (rowsHeight.ContainsKey(row))
                {
                    cell = (TableCellElement)cellList[row][column];
                    line = new TableCell();
                    line.ColumnIndex = column;
                    if (cell != null)
                    {
                        rowSpan = ((TextStyle)cell.Styles).RowSpan;
                        line.RowSpan = rowSpan;
                        colSpan = ((TextStyle)cell.Styles).ColSpan;
                        SetRightBorder(line, cell, rowSpan, row);

                        if (row - 1 >= 0 && cellList[row - 1][column] != null)
                        {
                            // Here the own top half-width is chosen when the cell spans one column
                            // or starts further right than the cell above. Otherwise the cell
                            // above supplies its bottom half-width. The bottom joint below uses
                            // the same test.
                            if (colSpan == 1 || row - 1 < 0 || cell.ColumnIndex > ((TableCellElement)cellList[row - 1][column]).ColumnIndex)
                            {
                                line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                                line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                            }
                            else
                            {
                                line.RowHeight = line.RowHeight + cellList[row - 1][column].BoxStyles.Border.OriginalBottomWidth;
                                line.TopBorderWidth = cellList[row - 1][column].BoxStyles.Border.OriginalBottomWidth;
                            }
                        }
                        else if (row == 0 && cellList[row][column] != null)
                        {
                            line.RowHeight = line.RowHeight + cellList[row][column].BoxStyles.Border.OriginalBottomWidth;
                            line.TopBorderWidth = cellList[row][column].BoxStyles.Border.OriginalBottomWidth;
                        }

                        if (row + 1 < cellList.Length && cellList[row + 1][column] != null)
                        {
                            if (colSpan == 1 || row + 1 >= cellList.Length || cell.ColumnIndex > ((TableCellElement)cellList[row + 1][column]).ColumnIndex)
                            {
                                line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalBottomWidth;
                                line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                            }
                            else
                            {
                                line.RowHeight = line.RowHeight + cellList[row + 1][column].BoxStyles.Border.OriginalTopWidth;
                                line.BottomBorderWidth = cellList[row + 1][column].BoxStyles.Border.OriginalTopWidth;
                            }

                        }

                        if (cell.BoxStyles.Border.OriginalRightWidth == (Length2)((float)cell.BoxStyles.Border.RightWidth / 2.0f) &&
                            cell.BoxStyles.Border.RightStyle == cell.BoxStyles.Border.OriginalRightStyle && cell.BoxStyles.Border.RightColor == cell.BoxStyles.Border.OriginalRightColor)
                        {
                            line.ParentStyle = false;
                        }
                        else
                        {
                            line.ParentStyle = true;
                        }
                        if (cell.RowIndex == row)
                        {
                            row += rowSpan;
                        }
                        else
                        {
                            row = cell.RowIndex + rowSpan;
                        }
                    }
                    else
                    {
                        // An empty slot takes the table's right border width, colour and style
                        // directly. These are not doubled, unlike cell borders set through
                        // SetRightBorder.
                        line.RowSpan = 1;
                        line.OriginalRowIndex = row;
                        line.RowIndex = row;
                        line.ParentStyle = true;
                        line.BorderWidth = table.BoxStyles.Border.RightWidth;
                        line.Color = table.BoxStyles.Border.RightColor;
                        line.Style = table.BoxStyles.Border.RightStyle;
                        row++;
                    }
                    line.IsRightBorder = true;
                    // In a one-column table the right edge is given column 1, so it never shares a
                    // column with the left edge at column 0. The trimming and merging that follow
                    // require equal ColumnIndex, so they never mix the two edges.
                    if (columnCount == 1)
                    {
                        line.ColumnIndex = 1;
                    }
                    tableColumnLines.Add(line);
                    count++;
                    if (count >= rowsHeight.Count)
                    {
                        break;
                    }
                }
                else
                {
                    row++;
                }
            }
        }

        /// <summary>
        /// Builds the outer top edge from row startRowIndex and the outer bottom edge from the last
        /// row used. Each cell contributes a segment with its top or bottom border and its left and
        /// right half-widths, and each empty slot takes the table's own border and its column
        /// width. Neighbouring segments on the same row are trimmed at their joints and then
        /// merged.
        /// </summary>
        private void BuildTableRowLines(TableElement2 table)
        {
            int column = 0;
            int row = startRowIndex;
            int colSpan = 1;
            TableCell line = null;
            TableCellElement cell = null;
            column = 0;
            // cellList[startRowIndex] is read without a bounds check, so that row must exist. The
            // walk advances by each cell's ColSpan, or by one column for an empty slot.
            while (column < columnCount)
            {
                cell = (TableCellElement)cellList[row][column];
                if (cell != null)
                {
                    colSpan = ((TextStyle)cell.Styles).ColSpan;
                    line = new TableCell();
                    line.ColSpan = colSpan;
                    SetTopBorder(line, cell, colSpan, column);

                    // The left and right half-widths are added so the line reaches the middle of
                    // the crossing vertical borders.
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;

                    // ParentStyle is false when the top width equals twice the original half-width
                    // and style and colour are unchanged, as for the vertical edges. It breaks
                    // width ties in the joint trimming below.
                    if (cell.BoxStyles.Border.OriginalTopWidth == (Length2)((float)cell.BoxStyles.Border.TopWidth / 2.0f) &&
                            cell.BoxStyles.Border.TopStyle == cell.BoxStyles.Border.OriginalTopStyle && cell.BoxStyles.Border.TopColor == cell.BoxStyles.Border.OriginalTopColor)
                    {
                        line.ParentStyle = false;
                    }
                    else
                    {
                        line.ParentStyle = true;
                    }

                    tableRowLines.Add(line);
                    column += colSpan;
                }
                else
                {
                    // An empty slot gets a segment one column wide, styled from the table's top
                    // border, with the table's right width as RightBorderWidth for joint trimming.
                    line = new TableCell();
                    line.ColumnIndex = column;
                    line.ColSpan = 1;

                    line.CellWidth = (Length2)columnWidths[column];
                    line.RightBorderWidth = table.BoxStyles.Border.RightWidth;
                    line.ParentStyle = true;
                    line.BorderWidth = table.BoxStyles.Border.TopWidth;
                    line.Color = table.BoxStyles.Border.TopColor;
                    line.Style = table.BoxStyles.Border.TopStyle;

                    tableRowLines.Add(line);
                    column++;
                }
            }

            // For a split fragment whose lastRowIndex is inside the grid, the bottom edge is read
            // from row lastRowIndex - 1. Otherwise it is read from the grid's last row.
            if (table.IsSplittedElement && lastRowIndex > 0 && lastRowIndex < cellList.Length)
            {
                row = lastRowIndex - 1;
            }
            else
            {
                row = cellList.Length - 1;
            }

            column = 0;
            while (column < columnCount && row < cellList.Length)
            {
                cell = (TableCellElement)cellList[row][column];
                if (cell != null)
                {
                    colSpan = ((TextStyle)cell.Styles).ColSpan;
                    line = new TableCell();
                    line.ColSpan = colSpan;
                    SetBottomBorder(line, cell, colSpan, column);

                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;

                    if (cell.BoxStyles.Border.OriginalBottomWidth == (Length2)((float)cell.BoxStyles.Border.BottomWidth / 2.0f) &&
                            cell.BoxStyles.Border.BottomStyle == cell.BoxStyles.Border.OriginalBottomStyle && cell.BoxStyles.Border.BottomColor == cell.BoxStyles.Border.OriginalBottomColor)
                    {
                        line.ParentStyle = false;
                    }
                    else
                    {
                        line.ParentStyle = true;
                    }
                    // Segments from cells are stamped with lastRowIndex whichever grid row
                    // supplied them, so they count as one row in the adjacency checks below.
                    line.RowIndex = lastRowIndex;
                    tableRowLines.Add(line);
                    column += colSpan;
                }
                else
                {
                    line = new TableCell();
                    line.ColumnIndex = column;
                    // Empty bottom slots are stamped with rowsHeight.Count rather than
                    // lastRowIndex. They only pair with neighbours stamped the same way.
                    line.RowIndex = rowsHeight.Count;
                    line.ColSpan = 1;

                    line.CellWidth = (Length2)columnWidths[column];
                    line.RightBorderWidth = table.BoxStyles.Border.RightWidth;
                    line.ParentStyle = true;
                    line.BorderWidth = table.BoxStyles.Border.BottomWidth;
                    line.Color = table.BoxStyles.Border.BottomColor;
                    line.Style = table.BoxStyles.Border.BottomStyle;

                    tableRowLines.Add(line);
                    column++;
                }
            }

            // For each pair where the second segment starts at the column where the first ends, on
            // the same row, the wider segment loses twice its half-width at the joint. The first
            // loses twice its RightBorderWidth, or the second twice its LeftBorderWidth. On a tie,
            // a first segment flagged ParentStyle is trimmed, and otherwise the second one.
            for (int i = 0; i < tableRowLines.Count; i++)
            {
                row = tableRowLines[i].RowIndex;
                column = tableRowLines[i].ColumnIndex;
                for (int next = i + 1; next < tableRowLines.Count; next++)
                {
                    if (column + tableRowLines[i].ColSpan == tableRowLines[next].ColumnIndex && tableRowLines[next].RowIndex == row)
                    {
                        if (tableRowLines[i].BorderWidth > tableRowLines[next].BorderWidth)
                        {
                            TableCell adjusted = tableRowLines[i];
                            adjusted.CellWidth = adjusted.CellWidth - (tableRowLines[i].RightBorderWidth + tableRowLines[i].RightBorderWidth);
                        }
                        else if (tableRowLines[i].BorderWidth < tableRowLines[next].BorderWidth)
                        {
                            TableCell adjusted = tableRowLines[next];
                            adjusted.CellWidth = adjusted.CellWidth - (tableRowLines[next].LeftBorderWidth + tableRowLines[next].LeftBorderWidth);
                        }
                        else if (tableRowLines[i].ParentStyle)
                        {
                            TableCell adjusted = tableRowLines[i];
                            adjusted.CellWidth = adjusted.CellWidth - (tableRowLines[i].RightBorderWidth + tableRowLines[i].RightBorderWidth);
                        }
                        else
                        {
                            TableCell adjusted = tableRowLines[next];
                            adjusted.CellWidth = adjusted.CellWidth - (tableRowLines[next].LeftBorderWidth + tableRowLines[next].LeftBorderWidth);
                        }
                    }
                }
            }
            // Merging follows the trimming, so merged widths are sums of widths already trimmed.
            MergeTableRowLines();
        }

        /// <summary>
        /// Joins outer vertical segments in the same column when the second starts where the first
        /// ends and both share width, colour and style. The first absorbs the second's RowHeight,
        /// and the second is removed, with j stepping back to recheck the shifted entry. A null
        /// Color on the first segment prevents any merge.
        /// </summary>
        private void MergeTableColumnLines()
        {
            for (int i = 0; i < tableColumnLines.Count; i++)
            {
                for (int j = i + 1; j < tableColumnLines.Count; j++)
                {
                    if (tableColumnLines[i].RowIndex + tableColumnLines[i].RowSpan + tableColumnLines[i].MergedElementCount == tableColumnLines[j].RowIndex && tableColumnLines[i].ColumnIndex == tableColumnLines[j].ColumnIndex &&
                        tableColumnLines[i].BorderWidth == tableColumnLines[j].BorderWidth && tableColumnLines[i].Color != null && tableColumnLines[i].Color.Equals(tableColumnLines[j].Color))
                    {
                        if (tableColumnLines[i].Style.Equals(tableColumnLines[j].Style))
                        {
                            TableCell merged = tableColumnLines[i];
                            merged.RowHeight = merged.RowHeight + tableColumnLines[j].RowHeight;
                            // MergedElementCount and RowSpan each grow by the absorbed RowSpan
                            // minus 1, so the end row used in the match above moves on by the same
                            // total.
                            tableColumnLines[i].MergedElementCount = tableColumnLines[i].MergedElementCount + tableColumnLines[j].RowSpan - 1;
                            tableColumnLines[i].RowSpan = tableColumnLines[i].RowSpan + tableColumnLines[j].RowSpan - 1;
                            tableColumnLines.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins outer horizontal segments on the same row when the second starts where the first
        /// ends and both share width, colour and style. It follows the same counting as
        /// MergeRowLines. Entries here are assumed non-null because the builders never add null.
        /// </summary>
        private void MergeTableRowLines()
        {
            bool flag = false;
            for (int i = 0; i < tableRowLines.Count; i++)
            {
                flag = false;
                for (int j = i + 1; j < tableRowLines.Count; j++)
                {
                    if (tableRowLines[i].ColumnIndex + tableRowLines[i].ColSpan == tableRowLines[j].ColumnIndex && tableRowLines[i].RowIndex == tableRowLines[j].RowIndex && tableRowLines[i].BorderWidth == tableRowLines[j].BorderWidth
                        && tableRowLines[i].Color != null && tableRowLines[i].Color.Equals(tableRowLines[j].Color))
                    {
                        if (tableRowLines[i].Style.Equals(tableRowLines[j].Style))
                        {
                            TableCell merged = tableRowLines[i];
                            merged.CellWidth = merged.CellWidth + tableRowLines[j].CellWidth;
                            tableRowLines[i].MergedElementCount = tableRowLines[i].ColSpan + tableRowLines[j].ColSpan - 1;
                            tableRowLines[i].ColSpan += tableRowLines[j].ColSpan;
                            flag = true;
                            tableRowLines.RemoveAt(j);
                            j--;

                        }
                    }
                }
                // A segment that absorbed nothing gets MergedElementCount of ColSpan minus 1,
                // matching merged entries.
                if (!flag)
                {
                    tableRowLines[i].MergedElementCount = tableRowLines[i].ColSpan - 1;
                }
            }
        }

        /// <summary>
        /// Positions a vertical segment at rowIndex and takes its look from the cell's right side.
        /// For a multi-row cell, RowSpan and RowHeight cover only the rows from rowIndex to the
        /// cell's last row that are present in rowsHeight. Example: a cell starting at row 2 with
        /// RowSpan 3, called for row 3, covers rows 3 and 4, giving RowSpan 2 when both are
        /// present.
        /// </summary>
        private void SetRightBorder(TableCell line, TableCellElement cell, int rowSpan, int rowIndex)
        {
            line.RowIndex = rowIndex;
            line.RowSpan = 0;
            // RowHeight is added to, not reset, so the caller must pass a fresh segment.
            if (rowSpan > 1)
            {
                for (int k = rowIndex; k < rowSpan + cell.RowIndex; k++)
                {
                    if (rowsHeight.ContainsKey(k))
                    {
                        line.RowHeight = line.RowHeight + rowsHeight[k];
                        line.RowSpan = line.RowSpan + 1;
                    }
                }
            }
            else
            {
                // A single-row cell always counts RowSpan 1, even when its row height is missing
                // and nothing is added to RowHeight.
                if (rowsHeight.ContainsKey(rowIndex))
                {
                    line.RowHeight = line.RowHeight + rowsHeight[rowIndex];
                }
                line.RowSpan = line.RowSpan + 1;
            }

            // Original widths are treated as half of the full border width, so the segment's
            // BorderWidth is twice the cell's original right width. Example: a half-width of 1.5
            // gives 3.
            line.BorderWidth = (Length2)((float)cell.BoxStyles.Border.OriginalRightWidth * 2.0f);
            line.Color = cell.BoxStyles.Border.OriginalRightColor;
            line.Style = cell.BoxStyles.Border.OriginalRightStyle;
        }

        /// <summary>
        /// Same as SetRightBorder, but the look comes from the cell's left side. It is used when
        /// the cell to the right owns the shared edge, and for the outer left edge.
        /// </summary>
        private void SetLeftBorder(TableCell line, TableCellElement cell, int rowSpan, int rowIndex)
        {
            line.RowIndex = rowIndex;
            line.RowSpan = 0;
            if (rowSpan > 1)
            {
                for (int k = rowIndex; k < rowSpan + cell.RowIndex; k++)
                {
                    if (rowsHeight.ContainsKey(k))
                    {
                        line.RowHeight = line.RowHeight + rowsHeight[k];
                        line.RowSpan = line.RowSpan + 1;
                    }
                }
            }
            else
            {
                if (rowsHeight.ContainsKey(rowIndex))
                {
                    line.RowHeight = line.RowHeight + rowsHeight[rowIndex];
                }
                line.RowSpan = line.RowSpan + 1;
            }
            line.BorderWidth = (Length2)((float)cell.BoxStyles.Border.OriginalLeftWidth * 2.0f);
            line.Color = cell.BoxStyles.Border.OriginalLeftColor;
            line.Style = cell.BoxStyles.Border.OriginalLeftStyle;
        }

        /// <summary>
        /// Positions a horizontal segment at columnIndex and takes its look from the cell's bottom
        /// side. ColSpan counts every column from columnIndex for colSpan columns. CellWidth sums
        /// only the columns with a width in columnWidths. BorderWidth is twice the original bottom
        /// half-width.
        /// </summary>
        private void SetBottomBorder(TableCell line, TableCellElement cell, int colSpan, int columnIndex)
        {
            line.ColumnIndex = columnIndex;
            line.ColSpan = 0;
            if (colSpan > 1)
            {
                for (int j = columnIndex; j < colSpan + columnIndex; j++)
                {
                    // The Hashtable indexer returns null for a missing key, so such a column adds
                    // no width but still counts toward ColSpan.
                    if (columnWidths[j] != null)
                    {
                        line.CellWidth = line.CellWidth + (Length2)columnWidths[j];
                    }
                    line.ColSpan = line.ColSpan + 1;
                }
            }
            else
            {
                if (columnWidths[columnIndex] != null)
                {
                    line.CellWidth = (Length2)columnWidths[columnIndex];
                }
                line.ColSpan = line.ColSpan + 1;
            }
            line.BorderWidth = (Length2)((float)cell.BoxStyles.Border.OriginalBottomWidth * 2.0f);
            line.Color = cell.BoxStyles.Border.OriginalBottomColor;
            line.Style = cell.BoxStyles.Border.OriginalBottomStyle;
        }

        /// <summary>
        /// Positions a horizontal segment at columnIndex and takes its look from the cell's top
        /// side. For one column, CellWidth is the cell's own Width rather than a column width.
        /// BorderWidth is twice the original top half-width.
        /// </summary>
        private void SetTopBorder(TableCell line, TableCellElement cell, int colSpan, int columnIndex)
        {
            line.ColumnIndex = columnIndex;
            line.ColSpan = 0;
            if (colSpan > 1)
            {
                // The loop ends at colSpan + cell.ColumnIndex rather than colSpan + columnIndex.
                // It skips columns at or past columnWidths.Count, so that count is used as the
                // bound for integer keys.
                for (int j = columnIndex; j < colSpan + cell.ColumnIndex; j++)
                {
                    if (j < columnWidths.Count)
                    {
                        line.CellWidth = line.CellWidth + (Length2)columnWidths[j];
                    }
                    line.ColSpan = line.ColSpan + 1;
                }
            }
            else
            {
                line.CellWidth = cell.Width;
                line.ColSpan = line.ColSpan + 1;
            }
            line.BorderWidth = (Length2)((float)cell.BoxStyles.Border.OriginalTopWidth * 2.0f);
            line.Color = cell.BoxStyles.Border.OriginalTopColor;
            line.Style = cell.BoxStyles.Border.OriginalTopStyle;
        }

        /// <summary>
        /// Adds to a vertical segment's RowHeight the bottom and top half-widths of the horizontal
        /// borders it meets, and records them as BottomBorderWidth and TopBorderWidth. Between two
        /// single-row cells, the smaller of each pair is used; ties go to nextCell. With row spans,
        /// the values come from whichever cell actually has an edge at that end.
        /// </summary>
        private void ApplyColumnLineBorders(TableCellElement cell, TableCellElement nextCell, TableCell line, int rowIndex)
        {
            int rowSpan = ((TextStyle)cell.Styles).RowSpan;
            int nextRowSpan = ((TextStyle)nextCell.Styles).RowSpan;
            // Example: both cells span one row, cell bottom 1 and next bottom 2, cell top 2 and
            // next top 2. RowHeight gains 1 at the bottom and 2 at the top (the tie goes to
            // nextCell), so 3 in total.
            if (rowSpan == 1 && nextRowSpan == 1)
            {
                if (cell.BoxStyles.Border.OriginalBottomWidth < nextCell.BoxStyles.Border.OriginalBottomWidth)
                {
                    line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalBottomWidth;
                    line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                }
                else
                {
                    line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalBottomWidth;
                    line.BottomBorderWidth = nextCell.BoxStyles.Border.OriginalBottomWidth;
                }

                if (cell.BoxStyles.Border.OriginalTopWidth < nextCell.BoxStyles.Border.OriginalTopWidth)
                {
                    line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                }
                else
                {
                    line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                }
            }
            else if (rowSpan == 1 && nextRowSpan > 1)
            {
                // Only the current cell ends on this row, so its bottom half-width is used. The
                // top is compared only when nextCell starts in the very next column; otherwise the
                // current cell's top is used.
                line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalBottomWidth;
                line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                if (cell.ColumnIndex + 1 == nextCell.ColumnIndex)
                {
                    if (cell.BoxStyles.Border.OriginalTopWidth < nextCell.BoxStyles.Border.OriginalTopWidth)
                    {
                        line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                    }
                    else
                    {
                        line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                    }
                }
                else
                {
                    line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                }
            }
            else if (rowSpan > 1 && nextRowSpan == 1)
            {
                // RowHeight is replaced, not added to: the spanning cell's full Height plus the
                // neighbour's bottom half-width overwrites the row sum set by SetRightBorder or
                // SetLeftBorder.
                line.RowHeight = cell.Height + nextCell.BoxStyles.Border.OriginalBottomWidth;
                line.BottomBorderWidth = nextCell.BoxStyles.Border.OriginalBottomWidth;
                if (cell.ColumnIndex + 1 == nextCell.ColumnIndex)
                {
                    if (cell.BoxStyles.Border.OriginalTopWidth < nextCell.BoxStyles.Border.OriginalTopWidth)
                    {
                        line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                    }
                    else
                    {
                        line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                    }
                }
                else
                {
                    line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                }
            }
            else
            {
                // When both cells span rows, the bottom comes from whichever cell ends on the
                // earlier row. The top is the smaller of the two when they start together, the
                // current cell's when it starts on this row, and nextCell's otherwise.
                if (rowSpan + cell.RowIndex - 1 < nextRowSpan + nextCell.RowIndex - 1)
                {
                    line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalBottomWidth;
                    line.BottomBorderWidth = cell.BoxStyles.Border.OriginalBottomWidth;
                }
                else
                {
                    line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalBottomWidth;
                    line.BottomBorderWidth = nextCell.BoxStyles.Border.OriginalBottomWidth;
                }

                if (cell.RowIndex == nextCell.RowIndex)
                {
                    if (cell.BoxStyles.Border.OriginalTopWidth < nextCell.BoxStyles.Border.OriginalTopWidth)
                    {
                        line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                    }
                    else
                    {
                        line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                        line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                    }
                }
                else if (cell.RowIndex == rowIndex)
                {
                    line.RowHeight = line.RowHeight + cell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = cell.BoxStyles.Border.OriginalTopWidth;
                }
                else
                {
                    line.RowHeight = line.RowHeight + nextCell.BoxStyles.Border.OriginalTopWidth;
                    line.TopBorderWidth = nextCell.BoxStyles.Border.OriginalTopWidth;
                }
            }
        }
        /// <summary>
        /// Adds to a horizontal segment's CellWidth the left and right half-widths of the vertical
        /// borders at its ends, recording LeftBorderWidth and RightBorderWidth. Separate branches
        /// handle the left table edge (column 0), a span reaching the last column, and inner
        /// positions. At each end, the smaller width wins when both cells have an edge there;
        /// otherwise the cell with the edge wins.
        /// </summary>
        private void ApplyRowLineBorders(TableCell line, TableCellElement cell, TableCellElement belowCell, int columnIndex, bool useUpperCell)
        {
            // At column 0 the left end lies on the outer left edge.
            if (columnIndex == 0)
            {
                if (cell.BoxStyles.Border.OriginalLeftWidth < belowCell.BoxStyles.Border.OriginalLeftWidth)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = belowCell.BoxStyles.Border.OriginalLeftWidth;
                }
                // When both cells' left widths exceed twice their original half-widths, DisplayTop
                // is cleared. The full original left width of the cell chosen by useUpperCell is
                // then subtracted from CellWidth.
                if ((cell.BoxStyles.Border.OriginalLeftWidth + cell.BoxStyles.Border.OriginalLeftWidth) < cell.BoxStyles.Border.LeftWidth
                    && (belowCell.BoxStyles.Border.OriginalLeftWidth + belowCell.BoxStyles.Border.OriginalLeftWidth) < belowCell.BoxStyles.Border.LeftWidth)
                {
                    line.DisplayTop = false;
                    if (useUpperCell)
                    {
                        line.CellWidth = line.CellWidth - (cell.BoxStyles.Border.OriginalLeftWidth + cell.BoxStyles.Border.OriginalLeftWidth);

                    }
                    else
                    {
                        line.CellWidth = line.CellWidth - (belowCell.BoxStyles.Border.OriginalLeftWidth + belowCell.BoxStyles.Border.OriginalLeftWidth);
                    }
                }

                if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan == belowCell.ColumnIndex + ((TextStyle)belowCell.Styles).ColSpan)
                {
                    // When both cells end on the same column and the upper cell has no right
                    // border, a width beyond the first column's width is clamped to it. The method
                    // then returns without adding a right half-width.
                    if (cell.BoxStyles.Border.OriginalRightWidth == Length2.Zero && line.CellWidth > (Length2)columnWidths[line.ColumnIndex])
                    {
                        line.CellWidth = (Length2)columnWidths[line.ColumnIndex];
                        return;
                    }
                    if (cell.BoxStyles.Border.OriginalRightWidth < belowCell.BoxStyles.Border.OriginalRightWidth)
                    {
                        line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                    }
                    else
                    {
                        line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                    }
                }
                else if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan < belowCell.ColumnIndex + ((TextStyle)belowCell.Styles).ColSpan)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                }
            }
            else if (columnIndex + ((TextStyle)cell.Styles).ColSpan >= columnCount)
            {
                // The left end uses the smaller half-width when both cells start here, and
                // otherwise the half-width of whichever cell starts in this column.
                if (cell.ColumnIndex == columnIndex && belowCell.ColumnIndex == columnIndex)
                {
                    if (cell.BoxStyles.Border.OriginalLeftWidth < belowCell.BoxStyles.Border.OriginalLeftWidth)
                    {
                        line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                        line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                    }
                    else
                    {
                        line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalLeftWidth;
                        line.LeftBorderWidth = belowCell.BoxStyles.Border.OriginalLeftWidth;
                    }
                }
                else if (cell.ColumnIndex == columnIndex)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = belowCell.BoxStyles.Border.OriginalLeftWidth;
                }
                if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan - 1 == columnIndex && belowCell.ColumnIndex + ((TextStyle)belowCell.Styles).ColSpan - 1 == columnIndex)
                {
                    if (cell.BoxStyles.Border.OriginalRightWidth < belowCell.BoxStyles.Border.OriginalRightWidth)
                    {
                        line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                    }
                    else
                    {
                        line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                    }
                    // As on the left edge, when both cells' right widths exceed twice their
                    // originals, DisplayTop is cleared. The full original right width of the
                    // chosen cell is then subtracted, and RightBorderWidth stays that cell's
                    // half-width.
                    if ((cell.BoxStyles.Border.OriginalRightWidth + cell.BoxStyles.Border.OriginalRightWidth) < cell.BoxStyles.Border.RightWidth
                        && (belowCell.BoxStyles.Border.OriginalRightWidth + belowCell.BoxStyles.Border.OriginalRightWidth) < belowCell.BoxStyles.Border.RightWidth)
                    {
                        line.DisplayTop = false;
                        if (useUpperCell)
                        {
                            line.CellWidth = line.CellWidth - (cell.BoxStyles.Border.OriginalRightWidth + cell.BoxStyles.Border.OriginalRightWidth);
                            line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                        }
                        else
                        {
                            line.CellWidth = line.CellWidth - (belowCell.BoxStyles.Border.OriginalRightWidth + belowCell.BoxStyles.Border.OriginalRightWidth);
                            line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                        }
                    }
                }
                else if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan - 1 == columnIndex)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                }
            }
            else
            {
                // For an inner position, the left end takes the smaller half-width when both cells
                // start here, and otherwise the half-width of the cell starting further right. The
                // right end takes the smaller one when both spans end together, and otherwise the
                // one belonging to the cell whose span ends at this column, or the lower cell.
                if (cell.ColumnIndex == columnIndex && belowCell.ColumnIndex == columnIndex)
                {
                    if (cell.BoxStyles.Border.OriginalLeftWidth < belowCell.BoxStyles.Border.OriginalLeftWidth)
                    {
                        line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                        line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                    }
                    else
                    {
                        line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalLeftWidth;
                        line.LeftBorderWidth = belowCell.BoxStyles.Border.OriginalLeftWidth;
                    }
                }
                else if (cell.ColumnIndex > belowCell.ColumnIndex)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = belowCell.BoxStyles.Border.OriginalLeftWidth;
                }
                if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan - 1 == belowCell.ColumnIndex + ((TextStyle)belowCell.Styles).ColSpan - 1)
                {
                    if (cell.BoxStyles.Border.OriginalRightWidth < belowCell.BoxStyles.Border.OriginalRightWidth)
                    {
                        line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                    }
                    else
                    {
                        line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                        line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                    }
                }
                else if (cell.ColumnIndex + ((TextStyle)cell.Styles).ColSpan - 1 == columnIndex)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth + belowCell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = belowCell.BoxStyles.Border.OriginalRightWidth;
                }
            }
        }
        /// <summary>
        /// Adds left and right half-widths to a horizontal segment that has only an upper cell. On
        /// an outer edge, the half-width is added only if the cell's width there is exactly twice
        /// its original with the same colour and style; otherwise that half-width is subtracted.
        /// Inner positions always add both.
        /// </summary>
        private void ApplySingleRowLineBorders(TableCell line, TableCellElement cell, int columnIndex)
        {
            if (columnIndex == 0)
            {
                if (cell.BoxStyles.Border.LeftWidth == (cell.BoxStyles.Border.OriginalLeftWidth + cell.BoxStyles.Border.OriginalLeftWidth)
                     && cell.BoxStyles.Border.LeftColor == cell.BoxStyles.Border.OriginalLeftColor && cell.BoxStyles.Border.LeftStyle == cell.BoxStyles.Border.OriginalLeftStyle)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                    line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                }
                else
                {
                    // Here LeftBorderWidth is left untouched, while CellWidth is reduced by the
                    // original left half-width.
                    line.CellWidth = line.CellWidth - cell.BoxStyles.Border.OriginalLeftWidth;
                }
                line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
            }
            else if (columnIndex == columnCount - 1)
            {
                line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                if (cell.BoxStyles.Border.RightWidth == (cell.BoxStyles.Border.OriginalRightWidth + cell.BoxStyles.Border.OriginalRightWidth)
                    && cell.BoxStyles.Border.RightColor == cell.BoxStyles.Border.OriginalRightColor && cell.BoxStyles.Border.RightStyle == cell.BoxStyles.Border.OriginalRightStyle)
                {
                    line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                    line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
                }
                else
                {
                    line.CellWidth = line.CellWidth - cell.BoxStyles.Border.OriginalRightWidth;
                }
            }
            else
            {
                line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalLeftWidth;
                line.LeftBorderWidth = cell.BoxStyles.Border.OriginalLeftWidth;
                line.CellWidth = line.CellWidth + cell.BoxStyles.Border.OriginalRightWidth;
                line.RightBorderWidth = cell.BoxStyles.Border.OriginalRightWidth;
            }
        }

        /// <summary>
        /// Trims vertical segments in the same column where a later segment starts below the
        /// current one, either exactly at its end or inside its row range. The wider segment loses
        /// twice its half-width at the joint. Equal widths are decided by comparing the current
        /// segment's BottomBorderWidth with the next one's TopBorderWidth.
        /// </summary>
        private void AdjustColumnLineOverlaps()
        {
            for (int i = 0; i < columnLines.Count; i++)
            {
                int rowIndex = columnLines[i].RowIndex;
                int columnIndex = columnLines[i].ColumnIndex;
                for (int next = i + 1; next < columnLines.Count; next++)
                {
                    if (columnLines[next].RowIndex > rowIndex)
                    {
                        // The second test catches segments that start inside the current one's
                        // rows. These come from a multi-row cell, which BuildColumnLines revisits
                        // on each of its rows.
                        if (rowIndex + columnLines[i].RowSpan == columnLines[next].RowIndex || (rowIndex <= columnLines[next].RowIndex && rowIndex + columnLines[i].RowSpan > columnLines[next].RowIndex))
                        {
                            if (columnLines[next].ColumnIndex == columnIndex)
                            {
                                // Example: the upper segment has BorderWidth 4 and
                                // BottomBorderWidth 2, and the lower has BorderWidth 2. The upper
                                // segment's RowHeight loses 2 + 2 = 4.
                                if (columnLines[i].BorderWidth > columnLines[next].BorderWidth)
                                {
                                    TableCell adjusted = columnLines[i];
                                    adjusted.RowHeight = adjusted.RowHeight - (columnLines[i].BottomBorderWidth + columnLines[i].BottomBorderWidth);
                                    if (columnLines[i].BottomBorderWidth > columnLines[next].TopBorderWidth)
                                    {
                                        TableCell again = columnLines[i];
                                        again.RowHeight = again.RowHeight - (columnLines[next].TopBorderWidth - columnLines[i].BottomBorderWidth);
                                    }
                                }
                                else if (columnLines[i].BorderWidth < columnLines[next].BorderWidth)
                                {
                                    TableCell adjusted = columnLines[next];
                                    adjusted.RowHeight = adjusted.RowHeight - (columnLines[next].TopBorderWidth + columnLines[next].TopBorderWidth);
                                }
                                else if (columnLines[i].BottomBorderWidth > columnLines[next].TopBorderWidth)
                                {
                                    TableCell adjusted = columnLines[i];
                                    adjusted.RowHeight = adjusted.RowHeight - (columnLines[i].BottomBorderWidth + columnLines[i].BottomBorderWidth);
                                    TableCell again = columnLines[i];
                                    again.RowHeight = again.RowHeight - (columnLines[next].TopBorderWidth - columnLines[i].BottomBorderWidth);
                                }
                                else if (columnLines[i].BottomBorderWidth < columnLines[next].TopBorderWidth)
                                {
                                    TableCell adjusted = columnLines[next];
                                    adjusted.RowHeight = adjusted.RowHeight - (columnLines[next].TopBorderWidth + columnLines[next].TopBorderWidth);
                                    TableCell again = columnLines[next];
                                    again.RowHeight = again.RowHeight - (Length2)((float)(columnLines[i].BottomBorderWidth - columnLines[next].TopBorderWidth) / 2f);
                                }
                                else
                                {
                                    TableCell adjusted = columnLines[i];
                                    adjusted.RowHeight = adjusted.RowHeight - (columnLines[i].BottomBorderWidth + columnLines[i].BottomBorderWidth);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims horizontal segments on the same row that touch end to start. The first loses twice
        /// its RightBorderWidth when it is wider, or when widths tie and its right half-width is
        /// larger. Otherwise the second loses twice its LeftBorderWidth.
        /// </summary>
        private void AdjustRowLineOverlaps()
        {
            for (int i = 0; i < rowLines.Count; i++)
            {
                int rowIndex = rowLines[i].RowIndex;
                int columnIndex = rowLines[i].ColumnIndex;
                for (int next = i + 1; next < rowLines.Count; next++)
                {
                    // Only the very next column after the first segment's ColSpan counts as
                    // touching, so segments with a gap between them are never trimmed.
                    if (columnIndex + rowLines[i].ColSpan == rowLines[next].ColumnIndex && rowLines[next].RowIndex == rowIndex)
                    {
                        if (rowLines[i].BorderWidth > rowLines[next].BorderWidth)
                        {
                            TableCell adjusted = rowLines[i];
                            adjusted.CellWidth = adjusted.CellWidth - (rowLines[i].RightBorderWidth + rowLines[i].RightBorderWidth);
                        }
                        else if (rowLines[i].BorderWidth < rowLines[next].BorderWidth)
                        {
                            TableCell adjusted = rowLines[next];
                            adjusted.CellWidth = adjusted.CellWidth - (rowLines[next].LeftBorderWidth + rowLines[next].LeftBorderWidth);
                        }
                        else if (rowLines[i].RightBorderWidth > rowLines[next].LeftBorderWidth)
                        {
                            TableCell adjusted = rowLines[i];
                            adjusted.CellWidth = adjusted.CellWidth - (rowLines[i].RightBorderWidth + rowLines[i].RightBorderWidth);
                        }
                        else
                        {
                            TableCell adjusted = rowLines[next];
                            adjusted.CellWidth = adjusted.CellWidth - (rowLines[next].LeftBorderWidth + rowLines[next].LeftBorderWidth);
                        }
                    }
                }
            }
        }
    }

}
