/*
 * Lays out a table grid for paged output. It places cells into a grid of slots, resolves each
 * slot's style from layered defaults, sums span-group heights and widths, and decides where a page
 * or column break falls, cutting cell content when a row does not fit. BuildCellPositions fills
 * the grid, EnsureCellStyles turns column, row and cell defaults into slot styles, and
 * UpdateRowHeights measures rows. FindSplitRow, FindPageBreakRow and GetColumnFitIndex rerun those
 * steps lazily through boolean stale flags before walking rows or columns. Fields such as
 * splitted, hasRowList, availableHeight and isContinuation carry results between the fitting
 * methods, so callers read them right after the call that sets them. PushStyleLayer appends a
 * cloned layer of default border and cell format and advances overFlowCount, which picks the layer
 * that Border, CellDefault and the style build read.
 */
using BelleTor.PageElements;
using Graphics.BelleTor;
using System.Collections.Generic;

namespace App.Tables
{
    internal class TableLayout
    {
        /// <summary>
        /// Grid indexed [column, row] holding the cell at each slot. CalculateColumnSpans checks
        /// HeadX/HeadY so that a cell is counted only at its origin slot. It stays null until
        /// BuildCellPositions first runs.
        /// </summary>
        private TableCell[,] cellPositionTable;

        /// <summary>
        /// Number of leading columns requested as a repeated row header; CalculateRowHeaderWidth
        /// sums their widths.
        /// </summary>
        private int repeatRowHeaderCount;

        /// <summary>
        /// Leading columns actually repeated: the requested count widened to the end of any column
        /// span group and capped at the column count.
        /// </summary>
        private int actualRepeatRowHeaderCount;

        /// <summary>
        /// Cached width of the repeated header columns, recomputed only while rowHeaderWidthUpdate
        /// is set.
        /// </summary>
        private float rowHeaderWidth;

        /// <summary>
        /// Number of leading rows requested as a repeated header. They are placed first in the
        /// position grid, and their height counts before body rows.
        /// </summary>
        private int repeatColumnHeaderCount;

        /// <summary>
        /// Header rows actually repeated, after widening to whole row span groups. When the table
        /// starts at row 0, body fitting begins at this index.
        /// </summary>
        private int actualRepeatColumnHeaderCount;

        /// <summary>
        /// Cached total height of the repeated header rows. It is added into fit passes that
        /// measure from the top of a page.
        /// </summary>
        private float columnHeaderHeight;

        /// <summary>
        /// Gap added once per column group in GetColumnFitIndex and between rows in span height
        /// sums. FindPageBreakRow subtracts it twice from the page height.
        /// </summary>
        private float cellSpacing;

        /// <summary>
        /// Layer 0 border; it is also the first entry of borders.
        /// </summary>
        private CellBorder defaultBorder;

        /// <summary>
        /// Layer 0 cell format; it is also the first entry of cellDefaults. Later layers are clones
        /// added by PushStyleLayer.
        /// </summary>
        private CellFormat defaultCellFormat;

        /// <summary>
        /// Per-column styles that exist only while EnsureCellStyles builds cellStyles; afterwards
        /// the field is set back to null.
        /// </summary>
        private CellStyle[] columnStyles;

        /// <summary>
        /// Resolved style for each [column, row] slot. Null marks it stale: EnsureCellStyles
        /// rebuilds it, and both SplitRow and the OverFlowCount setter clear it to force a rebuild.
        /// </summary>
        private CellStyle[,] cellStyles;

        /// <summary>
        /// Set by the fit methods when the last break falls inside a row's content rather than
        /// between rows.
        /// </summary>
        private bool splitted;

        /// <summary>
        /// Written through the ref argument of CanSplitRow and cleared at the start of
        /// FindPageBreakRow.
        /// </summary>
        private int? maxSpannedRow;

        /// <summary>
        /// Row span of the splittable cell that CanSplitRow used to size a cut; cleared by
        /// FindPageBreakRow.
        /// </summary>
        private int? splittedCellRowSpan;

        /// <summary>
        /// True while FindSplitRow fits the rows after a continued split row. FindPageBreakRow then
        /// leaves out the header height unless header rows repeat. When an overflowing row cannot
        /// be cut, it also returns that row's own index instead of the row before it.
        /// </summary>
        private bool isContinuation;

        /// <summary>
        /// Height given to the latest fit call. TryGetSplitHeight uses it as the upper limit for
        /// the height a split row keeps.
        /// </summary>
        private float availableHeight;

        /// <summary>
        /// First row of the positioned and styled range. FindPageBreakRow sets it,
        /// BuildCellPositions replaces it only with a nonzero argument, and PushStyleLayer moves it
        /// past the header rows.
        /// </summary>
        private int startRow;

        /// <summary>
        /// First column of the styled range. Only a nonzero argument to BuildCellPositions, the
        /// StartCol setter or PushStyleLayer changes it.
        /// </summary>
        private int startCol;

        /// <summary>
        /// Last row of the styled range, inclusive. A value of 0 is treated as unset and replaced
        /// with the last row index when styles are built; SplitRow sets it to the row being cut.
        /// </summary>
        private int endRow;

        /// <summary>
        /// Last column of the styled range, inclusive. BuildColumnStyles treats 0 as unset and
        /// replaces it with the last column index.
        /// </summary>
        private int endCol;

        /// <summary>
        /// When set, PushStyleLayer calls SetSplitCellDefault on each body column in the styled
        /// range that has its own defaults.
        /// </summary>
        private bool needToCloneColumnStyles;

        /// <summary>
        /// When set, PushStyleLayer calls SetSplitCellDefault on each row in the styled range that
        /// has its own defaults.
        /// </summary>
        private bool needToCloneRowStyles;

        /// <summary>
        /// When set, PushStyleLayer calls CloneStyles on each splittable cell in the styled range
        /// before it advances the layer.
        /// </summary>
        private bool needToCloneCellStyles;

        private ColumnCollection columns = new ColumnCollection();

        private RowCollection rows = new RowCollection();

        /// <summary>
        /// Stale flags follow: true means the cached value must be recomputed before use. This one
        /// is cleared when a vertical fit pass starts and is otherwise changed only through
        /// RowEndUpdate.
        /// </summary>
        private bool rowEndUpdate = true;

        /// <summary>
        /// Cleared when GetColumnFitIndex runs; otherwise changed only through ColumnEndUpdate.
        /// </summary>
        private bool columnEndUpdate = true;

        /// <summary>
        /// While true, FindPageBreakRow and GetColumnFitIndex call UpdateRowHeights before they
        /// measure.
        /// </summary>
        private bool rowHeightUpdate = true;

        /// <summary>
        /// While true, fitting rebuilds the position grid first; BuildCellPositions clears it.
        /// </summary>
        private bool cellPositionTableUpdate = true;

        /// <summary>
        /// While true, column MaxSpanned values are recomputed by CalculateColumnSpans, which reads
        /// the position grid.
        /// </summary>
        private bool columnSpanUpdate = true;

        /// <summary>
        /// While true, row MaxSpanned values are recomputed by CalculateRowSpans before any row
        /// height sum.
        /// </summary>
        private bool rowSpanUpdate = true;

        /// <summary>
        /// While true, ColumnHeaderHeight and FindPageBreakRow recompute the header height.
        /// </summary>
        private bool columnHeaderHeightUpdate = true;

        /// <summary>
        /// While true, RowHeaderWidth and GetColumnFitIndex recompute the header width.
        /// </summary>
        private bool rowHeaderWidthUpdate = true;

        /// <summary>
        /// Read and written only through IsRowHeaderElementCreated within this class.
        /// </summary>
        private bool rowHeaderElementCreated = true;

        private bool columnHeaderElementCreated = true;

        /// <summary>
        /// Cleared by the fit methods when a pass places no whole row after its starting point, for
        /// example when only part of a single row fits.
        /// </summary>
        private bool hasRowList = true;

        /// <summary>
        /// When false, FindSplitRow re-measures rows before fitting and resets a continued row's
        /// ReCalculatedHeight to its ActualRowHeight.
        /// </summary>
        private bool newTableData = true;

        /// <summary>
        /// Cell format for each style layer, indexed by overFlowCount.
        /// </summary>
        private List<CellFormat> cellDefaults = new List<CellFormat>();

        /// <summary>
        /// Border for each style layer, indexed by overFlowCount.
        /// </summary>
        private List<CellBorder> borders = new List<CellBorder>();

        /// <summary>
        /// Index of the active style layer in borders and cellDefaults. It starts at -1, and the
        /// constructor raises it to 0 after adding layer 0.
        /// </summary>
        private int overFlowCount = -1;

        /// <summary>
        /// Builds style layer 0. The border is 1 unit wide, solid and black; padding is 2; text is
        /// left and top aligned, Helvetica at size 12, black, with automatic leading. Both
        /// collections are then linked back to this layout.
        /// </summary>
        internal TableLayout()
        {
            defaultBorder = new CellBorder(this);
            defaultBorder.Width = 1f;
            defaultBorder.LineStyle = DashPattern.Solid;
            defaultBorder.Color = GrayColor.Black;
            borders.Add(defaultBorder);
            // The new, still empty collections get their reference back to this layout before any
            // row or column exists.
            rows.TableData2 = this;
            columns.TableData2 = this;
            defaultCellFormat = new CellFormat(this);
            defaultCellFormat.Border.Width = 1f;
            defaultCellFormat.Border.Color = GrayColor.Black;
            defaultCellFormat.Border.LineStyle = DashPattern.Solid;
            defaultCellFormat.Padding.Value = 2f;
            defaultCellFormat.Align = TextAlignment.Left;
            defaultCellFormat.VAlign = VerticalAlign.Top;
            defaultCellFormat.Font = PdfFont.Helvetica;
            defaultCellFormat.FontSize = 12f;
            defaultCellFormat.TextColor = GrayColor.Black;
            defaultCellFormat.RightToLeft = false;
            defaultCellFormat.Underline = false;
            defaultCellFormat.Leading = null;
            defaultCellFormat.AutoLeading = true;
            defaultCellFormat.ParagraphIndent = 0f;
            defaultCellFormat.ParagraphSpacing = 0f;
            cellDefaults.Add(defaultCellFormat);
            // -1 becomes 0, so Border and CellDefault return the entries just added.
            overFlowCount++;
        }

        internal bool HasRowList
        {
            get
            {
                return hasRowList;
            }
        }

        internal ColumnCollection Columns
        {
            get
            {
                return columns;
            }
        }

        internal RowCollection Rows
        {
            get
            {
                return rows;
            }
        }

        /// <summary>
        /// Null before the first BuildCellPositions call.
        /// </summary>
        internal TableCell[,] CellPositionTable
        {
            get
            {
                return cellPositionTable;
            }
        }

        internal int RepeatRowHeaderCount
        {
            get
            {
                return repeatRowHeaderCount;
            }

            set
            {
                repeatRowHeaderCount = value;
            }
        }

        /// <summary>
        /// Meaningful only after CalculateRowHeaderWidth has run.
        /// </summary>
        internal int ActualRepeatRowHeaderCount
        {
            get
            {
                return actualRepeatRowHeaderCount;
            }
        }

        internal int RepeatColumnHeaderCount
        {
            get
            {
                return repeatColumnHeaderCount;
            }

            set
            {
                repeatColumnHeaderCount = value;
            }
        }

        /// <summary>
        /// Meaningful only after CalculateColumnHeaderHeight has run.
        /// </summary>
        internal int ActualRepeatColumnHeaderCount
        {
            get
            {
                return actualRepeatColumnHeaderCount;
            }
        }

        internal bool RowEndUpdate
        {
            get
            {
                return rowEndUpdate;
            }

            set
            {
                rowEndUpdate = value;
            }
        }

        internal bool ColumnEndUpdate
        {
            get
            {
                return columnEndUpdate;
            }

            set
            {
                columnEndUpdate = value;
            }
        }

        internal bool RowHeightUpdate
        {
            get
            {
                return rowHeightUpdate;
            }

            set
            {
                rowHeightUpdate = value;
            }
        }

        internal bool CellPositionTableUpdate
        {
            get
            {
                return cellPositionTableUpdate;
            }

            set
            {
                cellPositionTableUpdate = value;
            }
        }

        /// <summary>
        /// Setting this to true makes the next ColumnHeaderHeight read or fit pass recompute the
        /// header height.
        /// </summary>
        internal bool IsUpdateColumnHeaderHeight
        {
            set
            {
                columnHeaderHeightUpdate = value;
            }
        }

        internal bool IsUpdateRowHeaderWidth
        {
            set
            {
                rowHeaderWidthUpdate = value;
            }
        }

        /// <summary>
        /// Border of the active style layer; changing overFlowCount changes which entry is
        /// returned.
        /// </summary>
        internal CellBorder Border
        {
            get
            {
                return borders[overFlowCount];
            }
        }

        internal float CellSpacing
        {
            get
            {
                return cellSpacing;
            }

            set
            {
                cellSpacing = value;
            }
        }

        /// <summary>
        /// Cell format of the active style layer, selected by overFlowCount.
        /// </summary>
        internal CellFormat CellDefault
        {
            get
            {
                return cellDefaults[overFlowCount];
            }
        }

        internal bool IsRowHeaderElementCreated
        {
            get
            {
                return rowHeaderElementCreated;
            }

            set
            {
                rowHeaderElementCreated = value;
            }
        }

        internal bool IsColumnHeaderElementCreated
        {
            get
            {
                return columnHeaderElementCreated;
            }

            set
            {
                columnHeaderElementCreated = value;
            }
        }

        /// <summary>
        /// Recomputes lazily: column spans first when they are stale, then the header height;
        /// otherwise it returns the cached value.
        /// </summary>
        internal float ColumnHeaderHeight
        {
            get
            {
                if (columnHeaderHeightUpdate)
                {
                    if (columnSpanUpdate)
                    {
                        CalculateColumnSpans();
                    }
                    CalculateColumnHeaderHeight();
                }
                return columnHeaderHeight;
            }
        }

        /// <summary>
        /// Recomputes lazily: row spans first when they are stale, then the header width.
        /// </summary>
        internal float RowHeaderWidth
        {
            get
            {
                if (rowHeaderWidthUpdate)
                {
                    if (rowSpanUpdate)
                    {
                        CalculateRowSpans();
                    }
                    CalculateRowHeaderWidth();
                }
                return rowHeaderWidth;
            }
        }

        internal CellStyle[,] CellStyles
        {
            get
            {
                return cellStyles;
            }

            set
            {
                cellStyles = value;
            }
        }

        internal bool Splitted
        {
            get
            {
                return splitted;
            }

            set
            {
                splitted = value;
            }
        }

        internal int? MaxSpannedRow
        {
            get
            {
                return maxSpannedRow;
            }
        }

        internal int? SplittedCellRowSpan
        {
            get
            {
                return splittedCellRowSpan;
            }
        }

        internal bool NewTableData
        {
            set
            {
                newTableData = value;
            }
        }

        /// <summary>
        /// Sums whole row span groups from row 0 until repeatColumnHeaderCount rows are covered, so
        /// a header row whose cells span further pulls those rows in. Example: with
        /// RepeatColumnHeaderCount 1, row 0 of height 20 with MaxSpanned 2, and row 1 of height 15,
        /// the result is height 35 and an actual count of 2.
        /// </summary>
        internal void CalculateColumnHeaderHeight()
        {
            float height = 0f;
            int row = 0;
            while (row < repeatColumnHeaderCount)
            {
                // Stops at the table end when more header rows are requested than exist.
                if (row >= rows.Count)
                {
                    break;
                }
                height += GetRowHeightSpan(row);
                // Together with the increment below, this jumps to the first row after the span
                // group.
                row += rows[row].MaxSpanned - 1;
                row++;
            }
            columnHeaderHeight = height;
            // row now points just past the last header row, so it equals the number of header rows
            // actually repeated.
            actualRepeatColumnHeaderCount = row;
            columnHeaderHeightUpdate = false;
        }

        /// <summary>
        /// Column counterpart of CalculateColumnHeaderHeight. Example: RepeatRowHeaderCount 2 with
        /// unspanned columns of width 50, 40 and 30 gives width 90 and an actual count of 2.
        /// </summary>
        internal void CalculateRowHeaderWidth()
        {
            float width = 0f;
            int column = 0;
            while (column < repeatRowHeaderCount)
            {
                if (column >= columns.Count)
                {
                    break;
                }
                width += GetColumnWidthSpan(column);
                column += columns[column].MaxSpanned - 1;
                column++;
            }
            rowHeaderWidth = width;
            actualRepeatRowHeaderCount = column;
            rowHeaderWidthUpdate = false;
        }

        /// <summary>
        /// Sets each row's MaxSpanned to the number of rows, itself included, that must stay
        /// together because cells span across them. A group that starts at row first keeps growing
        /// while any cell in rows first through i reaches further. The rows inside the group then
        /// get the count of rows left to the group's end.
        /// </summary>
        internal void CalculateRowSpans()
        {
            for (int i = 0; i < rows.Count; i++)
            {
                TableRow row = rows[i];
                // A group starts with only its own row.
                row.MaxSpanned = 1;
                int first = i;
                // The bound reads i, which grows below when a cell spans further, so the later
                // rows of the group are scanned in the same pass.
                for (int j = i; j <= i; j++)
                {
                    foreach (TableCell cell in rows[j].Cells)
                    {
                        // Cells whose HeadX is -1 are skipped.
                        if (cell != null && cell.HeadX != -1)
                        {
                            int rowSpan = cell.RowSpan;
                            // Clamps the span so that its last row, j + rowSpan - 1, stays inside
                            // the table. Example: a cell declaring 5 rows that starts at the
                            // second-to-last row counts as 2.
                            while (j - 1 + rowSpan > rows.Count - 1)
                            {
                                rowSpan--;
                            }

                            // j - first + rowSpan counts the rows from the group's first row to
                            // the end of this cell.
                            if (j - first + rowSpan > row.MaxSpanned)
                            {
                                row.MaxSpanned = j - first + rowSpan;
                                if (first + row.MaxSpanned - 1 > i)
                                {
                                    i = first + row.MaxSpanned - 1;
                                }
                            }
                        }
                    }
                }

                // Rows after the group head get the number of rows left to the group end. Example:
                // a cell in row 0 spanning 3 gives rows 0, 1 and 2 the values 3, 2 and 1, and the
                // outer loop resumes at row 3.
                if (i > first)
                {
                    int remaining = row.MaxSpanned - 1;
                    for (int k = first + 1; k <= i; k++)
                    {
                        rows[k].MaxSpanned = remaining--;
                    }
                }
            }
            rowSpanUpdate = false;
        }

        /// <summary>
        /// Column counterpart of CalculateRowSpans. It reads cells from the position grid, so
        /// BuildCellPositions must have run first.
        /// </summary>
        internal void CalculateColumnSpans()
        {
            for (int i = 0; i <= columns.Count - 1; i++)
            {
                TableColumn column = columns[i];
                column.MaxSpanned = 1;
                int first = i;
                for (int j = i; j <= i; j++)
                {
                    for (int k = 0; k < rows.Count; k++)
                    {
                        TableCell cell = cellPositionTable[j, k];
                        // Counts a cell only at its origin slot, so a spanning cell met again in
                        // later columns or rows is not counted twice.
                        if (cell != null && cell.HeadX != -1 && cell.HeadX == j && cell.HeadY == k)
                        {
                            int columnSpan = cell.ColumnSpan;
                            // Clamps the span to the last column, as the row version does.
                            while (j - 1 + columnSpan > columns.Count - 1)
                            {
                                columnSpan--;
                            }

                            if (j - first + columnSpan > column.MaxSpanned)
                            {
                                column.MaxSpanned = j - first + columnSpan;
                                if (first + column.MaxSpanned - 1 > i)
                                {
                                    i = first + column.MaxSpanned - 1;
                                }
                            }
                        }
                    }
                }

                // Columns after the group head get the number of columns left. Example: a head
                // with MaxSpanned 4 gives the next three columns 3, 2 and 1.
                if (i > first)
                {
                    int remaining = column.MaxSpanned - 1;
                    for (int l = first + 1; l <= i; l++)
                    {
                        columns[l].MaxSpanned = remaining--;
                    }
                }
            }
            columnSpanUpdate = false;
        }

        /// <summary>
        /// Fills a fresh columns × rows grid by asking rows to place their cells. Repeated header
        /// rows go first at their own indexes. Rows between the headers and firstRow follow only
        /// when they hold a cell spanning more than one row, and then every row from firstRow to
        /// the end. Styles are ensured afterwards.
        /// </summary>
        internal void BuildCellPositions(int firstRow, int firstColumn)
        {
            // A zero argument leaves the stored start unchanged, so passing 0 cannot reset a range
            // set earlier.
            if (firstRow != 0)
            {
                startRow = firstRow;
            }
            if (firstColumn != 0)
            {
                startCol = firstColumn;
            }
            cellPositionTable = new TableCell[columns.Count, rows.Count];
            if (repeatColumnHeaderCount > 0)
            {
                for (int i = 0; i < repeatColumnHeaderCount; i++)
                {
                    if (i < rows.Count)
                    {
                        rows[i].PlaceCells(i, cellPositionTable);
                    }
                }
                // When the table starts at row 0, the body begins after the header rows.
                if (firstRow == 0)
                {
                    firstRow += repeatColumnHeaderCount;
                }
            }

            // A skipped row before firstRow is placed only if one of its cells spans more than one
            // row; other skipped rows are not placed.
            for (int j = repeatColumnHeaderCount; j < firstRow; j++)
            {
                foreach (TableCell cell in rows[j].Cells)
                {
                    if (cell != null && cell.RowSpan > 1)
                    {
                        rows[j].PlaceCells(j, cellPositionTable);
                        break;
                    }
                }
            }

            for (int k = firstRow; k < rows.Count; k++)
            {
                // k and the position both start at firstRow and rise together, so each row is
                // placed at its own index.
                rows[k].PlaceCells(firstRow++, cellPositionTable);
            }
            cellPositionTableUpdate = false;
            // Styles are built from the grid, so this must follow placement. It builds only when
            // cellStyles is null.
            EnsureCellStyles();
        }

        /// <summary>
        /// Measures rows from startRow in two passes. Every row gets UpdateRowHeight before any
        /// ExpandRowSpanHeights call, so the second pass sees updated heights for all later rows.
        /// </summary>
        internal void UpdateRowHeights()
        {
            // Cell styles are created before any row is measured.
            EnsureCellStyles();
            int position = startRow;
            for (int i = startRow; i < rows.Count; i++)
            {
                rows[i].UpdateRowHeight();
            }
            for (int j = startRow; j < rows.Count; j++)
            {
                rows[j].ExpandRowSpanHeights(position++);
            }
            rowHeightUpdate = false;
        }

        /// <summary>
        /// Main entry for vertical breaking. With no splitRow, it fits whole rows from firstRow.
        /// With a splitRow, it first places the rest of that row and its span group, then fills any
        /// height left with the following rows. The return value is the last row index placed, and
        /// the Splitted and HasRowList fields carry the rest of the outcome.
        /// </summary>
        internal int FindSplitRow(int firstRow, float height, TableRow splitRow, int? lastRow, ref int? firstSplitRow)
        {
            availableHeight = height;
            int rowIndex;
            if (splitRow == null)
            {
                isContinuation = false;
                if (cellPositionTableUpdate)
                {
                    BuildCellPositions(firstRow, startCol);
                }
                // Heights are refreshed from firstRow only when the data is not marked new.
                if (!newTableData)
                {
                    UpdateRowHeightsFrom(firstRow);
                }
                rowIndex = FindPageBreakRow(firstRow, height, ref firstSplitRow);
                hasRowList = true;
            }
            else
            {
                // The continued row starts from its measured height instead of the height left by
                // the previous cut.
                if (!newTableData)
                {
                    splitRow.ReCalculatedHeight = splitRow.ActualRowHeight;
                }
                hasRowList = false;
                float usedHeight = 0f;
                // lastRow must hold a value here, because Value on a null int? throws
                // InvalidOperationException.
                rowIndex = FindRowFitIndex(splitRow, height, lastRow.Value, ref usedHeight);
                bool continued = false;
                // The fit reached past lastRow into a span group. Once every splittable cell of
                // the row at the result is finished, the index moves to the row after that row's
                // deepest cell origin.
                if (rowIndex > lastRow)
                {
                    if (AreCellsComplete(rows[rowIndex]))
                    {
                        int completedRow = rowIndex;
                        rowIndex = GetNextRowAfterHead(rows[rowIndex]);
                        // A row without cells yields a negative index, so the completed row is
                        // returned as the last one.
                        if (rowIndex < 0)
                        {
                            return completedRow;
                        }
                    }
                }
                else if (AreCellsComplete(splitRow))
                {
                    // The split row is finished. The next candidate is the row after its cells'
                    // deepest origin, or simply the next row when it has no cells.
                    if (splitRow.Cells.Count > 0)
                    {
                        rowIndex = GetNextRowAfterHead(splitRow);
                    }
                    else
                    {
                        rowIndex++;
                    }
                    // Every row has been placed, so nothing remains to split.
                    if (rowIndex == rows.Count)
                    {
                        splitted = false;
                        return rowIndex - 1;
                    }
                }
                // hasRowList is still false when no span group was fitted. If the split row
                // finished with height to spare, more rows are pulled onto the same page.
                if (!hasRowList)
                {
                    if (!splitted && usedHeight < height)
                    {
                        hasRowList = true;
                        if (rowIndex == rows.Count)
                        {
                            hasRowList = false;
                            return rowIndex - 1;
                        }

                        // isContinuation stays set while the following rows are fitted. When the
                        // split row has cells, FitSpannedRows fills the height it left; otherwise
                        // FindPageBreakRow measures from rowIndex against the full height.
                        isContinuation = true;
                        if (splitRow.Cells.Count > 0)
                        {
                            rowIndex = FitSpannedRows(rowIndex, height - usedHeight, ref firstSplitRow);
                            return rowIndex;
                        }

                        rowIndex = FindPageBreakRow(rowIndex, height, ref firstSplitRow);
                        continued = true;
                    }
                    else
                    {
                        hasRowList = false;
                    }
                    // Cleared so that later fresh calls treat their first row normally.
                    isContinuation = false;
                }
                else if (!splitted && usedHeight < height)
                {
                    // A span group was fitted without a split, so the rows after it are fitted
                    // into the remaining height, unless the table has ended.
                    if (rowIndex == rows.Count)
                    {
                        return rowIndex - 1;
                    }

                    isContinuation = true;
                    rowIndex = FindPageBreakRow(rowIndex, height - usedHeight, ref firstSplitRow);
                    isContinuation = false;
                    continued = true;
                }
                // A span group fitted whole and nothing was appended. rowIndex points at the next
                // row, so the last row placed is the one before it.
                if (hasRowList && !splitted && !continued)
                {
                    return rowIndex - 1;
                }
            }
            // Reaching the table end means the last row completes the table, so the split state is
            // cleared.
            if (rowIndex == rows.Count)
            {
                splitted = false;
                return rowIndex - 1;
            }

            return rowIndex;
        }

        /// <summary>
        /// Fits the rest of a continued row into height, either alone or together with the rows its
        /// cells span into, and writes the height used to usedHeight when it fits. A row whose
        /// cells end within itself is placed or cut on its own. Otherwise the whole span group is
        /// measured, and FitRowGroup decides where to cut it.
        /// </summary>
        internal int FindRowFitIndex(TableRow row, float height, int rowIndex, ref float usedHeight)
        {
            availableHeight = height;
            splitted = false;
            rowEndUpdate = false;
            float total = 0f;
            float splitHeight = 0f;
            // Uses the cached header height without recomputing it.
            total += columnHeaderHeight;
            bool fits = true;
            // Null means that no cell of this row reaches past rowIndex.
            int? extraRows = GetExtraSpannedRows(row, rowIndex);
            if (!extraRows.HasValue)
            {
                total += row.ReCalculatedHeight;
                // The 0.001 margin keeps float rounding from turning an exact fill into overflow.
                // Example: with height 200 and header 30, a row of 180 totals 210 and is cut,
                // while a row of 170 totals exactly 200 and fits.
                if (total > height + 0.001f)
                {
                    splitted = true;
                    int? spanCount = null;
                    // With every cell splittable, the text is cut line by line starting below the
                    // header, since the used height passed in is the header height.
                    if (AllCellsSplittable(row))
                    {
                        SplitRow(row, total - row.ReCalculatedHeight, height, true, rowIndex, ref fits);
                    }
                    else if (TryGetSplitHeight(row, ref spanCount, ref splitHeight))
                    {
                        // Mixed cells: the row keeps the height that TryGetSplitHeight derived
                        // from its fixed and splittable cells.
                        row.ReCalculatedHeight = splitHeight;
                        // A zero split height sizes the cut against the height left under the
                        // header instead of the full height.
                        if (splitHeight == 0f)
                        {
                            SplitCells(splitHeight, row, height - columnHeaderHeight);
                        }
                        else
                        {
                            SplitCells(splitHeight, row, height);
                        }
                    }
                }
                else
                {
                    // The row fits, so each cell is marked finished with all its lines consumed.
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        if (row.Cells[i] != null)
                        {
                            row.Cells[i].CellEnd = true;
                            if (row.Cells[i].Lines != null)
                            {
                                row.Cells[i].EndLine = row.Cells[i].Lines.Count;
                            }
                        }
                    }
                    usedHeight = total;
                }
                return rowIndex;
            }
            // The span-group path reports whole rows unless FitRowGroup clears the flag.
            hasRowList = true;
            total += GetSpannedGroupHeight(row, extraRows.Value);
            if (total > height + 0.001f)
            {
                // FitRowGroup's first split row is kept local and not passed back.
                int? firstSplitRow = null;
                int result = FitRowGroup(row, rowIndex, height, columnHeaderHeight, ref firstSplitRow);
                usedHeight = total;
                return result;
            }
            usedHeight = total;
            // The group fits whole, so the result is the deepest row that any of the row's cells
            // reaches.
            return GetLastSpannedRow(row);
        }

        /// <summary>
        /// Adds whole span groups from firstRow into height, which is the space left after a
        /// continued row, and returns the last row index placed. The first group that overflows is
        /// cut when all its cells are splittable; otherwise the break falls before it. Example:
        /// with height 100 and single rows of 30, 30 and 50, where row 2 has a non-splittable cell,
        /// rows 0 and 1 (60) are placed and the result is 1.
        /// </summary>
        internal int FitSpannedRows(int firstRow, float height, ref int? firstSplitRow)
        {
            splitted = false;
            rowEndUpdate = false;
            float total = 0f;
            bool fits = true;
            int row = firstRow;
            int fittedCount = 0;
            while (row < rows.Count)
            {
                total += GetRowHeightSpan(row);
                if (total > height + 0.001f)
                {
                    if (AllCellsSplittable(rows[row]))
                    {
                        if (rows[row].MaxSpanned > 1)
                        {
                            splitted = true;
                            return SplitSpannedRow(row, height, total - GetRowHeightSpan(row), false, ref firstSplitRow);
                        }

                        row = SplitRow(rows[row], total - GetRowHeightSpan(row), height, false, row, ref fits);
                        // A cell could not fit even its first part, so the row is not placed. If
                        // it was the first row tried, HasRowList reports that no whole row fits.
                        if (!fits)
                        {
                            if (firstRow == row)
                            {
                                hasRowList = false;
                            }
                            return row - 1;
                        }

                        splitted = true;
                        return row;
                    }

                    // Nothing fitted before the unsplittable group, so HasRowList goes false and
                    // firstRow - 1 is returned.
                    if (fittedCount == 0)
                    {
                        hasRowList = false;
                    }
                    return row - 1;
                }

                // An exact fill ends the page after this group without checking the next one.
                if (total == height)
                {
                    return row + rows[row].MaxSpanned - 1;
                }
                fittedCount++;
                row = row + rows[row].MaxSpanned - 1;
                row++;
            }

            // row still equals firstRow only when firstRow was already at or past the end.
            if (row == firstRow)
            {
                hasRowList = false;
            }
            return row - 1;
        }

        /// <summary>
        /// Returns the last row index that fits on a page of the given height starting at firstRow,
        /// cutting the overflowing row when its content allows. Grid, heights and header height are
        /// brought up to date first, then whole span groups are added until one overflows. An
        /// overflowing first body row is always placed, either cut or whole, so each page advances.
        /// A later overflowing group is cut only when all its cells are splittable; otherwise the
        /// break falls before it.
        /// </summary>
        internal int FindPageBreakRow(int firstRow, float height, ref int? firstSplitRow)
        {
            availableHeight = height;
            splitted = false;
            hasRowList = true;
            // Clears split details from earlier calls, so the caller reads only this call's
            // result.
            maxSpannedRow = null;
            splittedCellRowSpan = null;
            if (cellPositionTableUpdate)
            {
                BuildCellPositions(firstRow, startCol);
            }
            // Sets startRow through the property, so the height update and style build start at
            // this row.
            StartRow = firstRow;
            if (rowHeightUpdate)
            {
                UpdateRowHeights();
            }
            rowEndUpdate = false;
            float total = 0f;
            if (columnHeaderHeightUpdate)
            {
                if (columnSpanUpdate)
                {
                    CalculateColumnSpans();
                }
                CalculateColumnHeaderHeight();
            }
            // The header height counts on the first page and on any page that repeats header rows;
            // a continuation without repeated headers starts at 0.
            if (!isContinuation || repeatColumnHeaderCount > 0)
            {
                total += columnHeaderHeight;
            }
            // CellSpacing is taken off the usable height twice. Example: height 500 with spacing 2
            // leaves 496.
            height -= CellSpacing * 2f;

            float splitHeight = 0f;
            bool fits = true;
            int row;
            // A table that starts at row 0 with repeated headers fits its body from the first row
            // after the header rows.
            if (repeatColumnHeaderCount > 0 && firstRow == 0)
            {
                row = actualRepeatColumnHeaderCount;
                while (row < rows.Count)
                {
                    total += GetRowHeightSpan(row);
                    if (total > height + 0.001f)
                    {
                        // The first body row overflows. It is placed in some form so the page
                        // makes progress.
                        if (row == actualRepeatColumnHeaderCount)
                        {
                            // A spanning group is cut across the rows it covers.
                            if (rows[row].MaxSpanned > 1)
                            {
                                splitted = true;
                                return SplitSpannedRow(row, height, total - GetRowHeightSpan(row), true, ref firstSplitRow);
                            }
                            if (AllCellsSplittable(rows[row]))
                            {
                                // The header height is removed from both the used and the
                                // available height, so SplitRow measures the row alone.
                                row = SplitRow(rows[row], total - GetRowHeightSpan(row) - columnHeaderHeight, height - columnHeaderHeight, true, row, ref fits);
                                if (!fits)
                                {
                                    return row - 1;
                                }

                                splitted = true;
                                return row;
                            }

                            // Mixed cells: splittable cells are cut to the split height, and the
                            // result ends where the shortest non-splittable cell span ends.
                            if (TryGetSplitHeight(ref splitHeight, row))
                            {
                                SplitCells(splitHeight, rows[row], height);
                                // Splitted stays true only if some splittable cell still has
                                // content left.
                                if (!AreCellsComplete(rows[row]))
                                {
                                    splitted = true;
                                }
                                else
                                {
                                    splitted = false;
                                }
                                return GetMinUnsplittableSpanEnd(rows[row], row);
                            }
                            // The row cannot be cut, so the whole span group is placed even though
                            // it overflows.
                            return row + rows[row].MaxSpanned - 1;
                        }
                        // A later spanning group that overflows is cut only when every cell is
                        // splittable; otherwise control falls through to break before it.
                        if (rows[row].MaxSpanned > 1)
                        {
                            if (AllCellsSplittable(rows[row]))
                            {
                                splitted = true;
                                return SplitSpannedRow(row, height, total - GetRowHeightSpan(row), false, ref firstSplitRow);
                            }
                        }
                        else if (AllCellsSplittable(rows[row]))
                        {
                            // A later single row with all cells splittable is cut. If a cell
                            // cannot fit, the break falls before the row.
                            row = SplitRow(rows[row], total - GetRowHeightSpan(row) - columnHeaderHeight, height - columnHeaderHeight, false, row, ref fits);
                            if (!fits)
                            {
                                return row - 1;
                            }

                            splitted = true;
                            return row;
                        }
                        return row - 1;
                    }
                    // An exact fill ends the page after this group.
                    if (total == height)
                    {
                        return row + rows[row].MaxSpanned - 1;
                    }

                    row = row + rows[row].MaxSpanned - 1;
                    row++;
                }

                // Every row fits, so the last index is returned.
                return row - 1;
            }

            // Without repeated headers at the table start, fitting begins at firstRow itself.
            row = firstRow;
            while (row < rows.Count)
            {
                total += GetRowHeightSpan(row);
                if (total > height + 0.001f)
                {
                    // The same forced placement as above applies to the first row of a normal
                    // page. Continuation pages skip this block and go to the checks below.
                    if (row == firstRow && !isContinuation)
                    {
                        if (rows[row].MaxSpanned > 1)
                        {
                            splitted = true;
                            return SplitSpannedRow(row, height, total - GetRowHeightSpan(row), true, ref firstSplitRow);
                        }

                        if (AllCellsSplittable(rows[row]))
                        {
                            row = SplitRow(rows[row], total - GetRowHeightSpan(row), height, true, row, ref fits);
                            splitted = true;
                            return row;
                        }

                        if (TryGetSplitHeight(ref splitHeight, row))
                        {
                            SplitCells(splitHeight, rows[row], height);
                            if (!AreCellsComplete(rows[row]))
                            {
                                splitted = true;
                            }
                            else
                            {
                                splitted = false;
                            }
                            return GetMinUnsplittableSpanEnd(rows[row], row);
                        }
                        return row + rows[row].MaxSpanned - 1;
                    }
                    if (AllCellsSplittable(rows[row]))
                    {
                        if (rows[row].MaxSpanned > 1)
                        {
                            splitted = true;
                            return SplitSpannedRow(row, height, total - GetRowHeightSpan(row), false, ref firstSplitRow);
                        }
                        else
                        {
                            row = SplitRow(rows[row], total - GetRowHeightSpan(row), height, false, row, ref fits);
                            if (!fits)
                            {
                                return row - 1;
                            }

                            splitted = true;
                            return row;
                        }
                    }

                    // When the row cannot be cut, a continuation returns the overflowing row's
                    // index as its last row, while a normal page breaks before it. Example:
                    // overflow at row 7 returns 7 on a continuation and 6 otherwise.
                    if (isContinuation)
                    {
                        return row;
                    }
                    return row - 1;
                }

                // An exact fill ends the page after this group.
                if (total == height)
                {
                    return row + rows[row].MaxSpanned - 1;
                }
                row = row + rows[row].MaxSpanned - 1;
                row++;
            }

            return row - 1;
        }

        /// <summary>
        /// Height of the span group that starts at row: the sum of ActualRowHeight over its
        /// MaxSpanned rows, with spans recomputed first when stale. Example: MaxSpanned 2 with rows
        /// of 15 and 25 gives 40. For a row inside a group, MaxSpanned counts only the rows left to
        /// the group end.
        /// </summary>
        internal float GetRowHeightSpan(int row)
        {
            if (rowSpanUpdate)
            {
                CalculateRowSpans();
            }
            float height = 0f;
            int span = rows[row].MaxSpanned;
            for (int i = row; i < row + span; i++)
            {
                height += rows[i].ActualRowHeight;
            }
            return height;
        }

        /// <summary>
        /// Horizontal counterpart of FindPageBreakRow. It returns the last column index that fits
        /// in width from firstColumn, adding the row header width and one cellSpacing per column
        /// group. Columns are never cut: an overflowing first group is placed whole, and any later
        /// one is left for the next pass. Example: header 0, spacing 0, width 100 and columns of
        /// 40, 40, 40 return 1.
        /// </summary>
        internal int GetColumnFitIndex(int firstColumn, float width)
        {
            if (cellPositionTableUpdate)
            {
                // The grid is rebuilt with the stored startRow and the new first column.
                BuildCellPositions(startRow, firstColumn);
            }
            if (rowHeightUpdate)
            {
                UpdateRowHeights();
            }
            columnEndUpdate = false;
            float total = 0f;
            if (rowHeaderWidthUpdate)
            {
                if (rowSpanUpdate)
                {
                    CalculateRowSpans();
                }
                CalculateRowHeaderWidth();
            }
            total += rowHeaderWidth;

            int column;
            if (repeatRowHeaderCount > 0 && firstColumn == 0)
            {
                column = actualRepeatRowHeaderCount;
                while (column < columns.Count)
                {
                    total += GetColumnWidthSpan(column) + cellSpacing;
                    if (total > width + 0.001f)
                    {
                        // The first body group is placed even when it is too wide, so each pass
                        // advances.
                        if (column == actualRepeatRowHeaderCount)
                        {
                            return column + (columns[column].MaxSpanned - 1);
                        }
                        return column - 1;
                    }
                    if (total == width)
                    {
                        return column + columns[column].MaxSpanned - 1;
                    }

                    column = column + columns[column].MaxSpanned - 1;
                    column++;
                }

                return column - 1;
            }

            column = firstColumn;
            while (column < columns.Count)
            {
                total += GetColumnWidthSpan(column) + cellSpacing;
                if (total > width + 0.001f)
                {
                    if (column == firstColumn)
                    {
                        return column + (columns[column].MaxSpanned - 1);
                    }

                    return column - 1;
                }

                if (total == width)
                {
                    return column + columns[column].MaxSpanned - 1;
                }

                column = column + columns[column].MaxSpanned - 1;
                column++;
            }

            return column - 1;
        }

        /// <summary>
        /// Width of the column span group that starts at column, with spans recomputed first when
        /// stale. Example: MaxSpanned 3 over widths 20, 30 and 10 gives 60.
        /// </summary>
        internal float GetColumnWidthSpan(int column)
        {
            if (columnSpanUpdate)
            {
                CalculateColumnSpans();
            }
            float width = 0f;
            int span = columns[column].MaxSpanned;
            for (int i = column; i < column + span; i++)
            {
                width += columns[i].Width;
            }
            return width;
        }

        /// <summary>
        /// Builds slot styles only when cellStyles is null. Column styles must come first, because
        /// BuildCellStyles copies or merges them. They are dropped afterwards, since only that
        /// build reads them.
        /// </summary>
        internal void EnsureCellStyles()
        {
            if (cellStyles == null)
            {
                BuildColumnStyles();
                BuildCellStyles();
                columnStyles = null;
            }
        }

        /// <summary>
        /// Resolves styles for the body range startRow..endRow × startCol..endCol. When the range
        /// does not start at the table edge, it also styles the repeated header rows, the header
        /// columns and their corner, so every slot drawn with the body has a style. endCol must
        /// already be set; BuildColumnStyles sets it when it is 0.
        /// </summary>
        internal void BuildCellStyles()
        {
            cellStyles = new CellStyle[columns.Count, rows.Count];
            // With startRow and startCol both 0, the range covers every row, even if SplitRow set
            // endRow earlier.
            if (endRow == 0 || (startRow == 0 && startCol == 0))
            {
                endRow = rows.Count - 1;
            }
            int firstRow = startRow;
            int lastRow = endRow;
            int firstColumn = startCol;
            int lastColumn = endCol;
            ApplyCellStyles(cellStyles, firstRow, firstColumn, lastRow, lastColumn);
            // The body starts below row 0, so the header rows are styled over the same columns.
            if (startRow > 0 && repeatColumnHeaderCount > 0)
            {
                firstRow = 0;
                lastRow = repeatColumnHeaderCount - 1;
                ApplyCellStyles(cellStyles, firstRow, firstColumn, lastRow, lastColumn);
            }

            // The body starts right of column 0, so the header columns are styled over the body
            // rows.
            if (startCol > 0 && repeatRowHeaderCount > 0)
            {
                firstRow = startRow;
                firstColumn = 0;
                lastRow = endRow;
                lastColumn = repeatRowHeaderCount - 1;
                ApplyCellStyles(cellStyles, firstRow, firstColumn, lastRow, lastColumn);
            }

            // Both headers repeat, so the block where they cross is styled as well.
            if (startRow > 0 && startCol > 0 && repeatColumnHeaderCount > 0 && repeatRowHeaderCount > 0)
            {
                firstRow = 0;
                firstColumn = 0;
                lastRow = repeatColumnHeaderCount - 1;
                lastColumn = repeatRowHeaderCount - 1;
                ApplyCellStyles(cellStyles, firstRow, firstColumn, lastRow, lastColumn);
            }
        }

        /// <summary>
        /// True when no splittable cell still has content left. Non-splittable cells are ignored,
        /// and a row without cells counts as complete.
        /// </summary>
        internal bool AreCellsComplete(TableRow row)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].Splittable && !row.Cells[i].CellEnd)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same two passes as UpdateRowHeights, but starting from firstRow without changing
        /// startRow.
        /// </summary>
        internal void UpdateRowHeightsFrom(int firstRow)
        {
            EnsureCellStyles();
            int position = firstRow;
            for (int i = firstRow; i < rows.Count; i++)
            {
                rows[i].UpdateRowHeight();
            }
            for (int j = firstRow; j < rows.Count; j++)
            {
                rows[j].ExpandRowSpanHeights(position++);
            }
            rowHeightUpdate = false;
        }

        /// <summary>
        /// Deepest row that any of the row's cells reaches, HeadY + RowSpan - 1, or -1 for a row
        /// without cells. Example: a cell at HeadY 4 spanning 3 gives 6.
        /// </summary>
        private int GetLastSpannedRow(TableRow row)
        {
            int lastRow = -1;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].HeadY + row.Cells[i].RowSpan - 1 > lastRow)
                {
                    lastRow = row.Cells[i].RowSpan + row.Cells[i].HeadY - 1;
                }
            }
            return lastRow;
        }

        /// <summary>
        /// Places a span group that does not fit whole. usedHeight is the header height; the
        /// continued row is added first, then following rows one by one while they fit.
        /// Non-splittable cells crossing the cut push it down to their last row, and splittable
        /// cells crossing it are cut at the height of their rows down to the cut. Returns the last
        /// row placed, or the group end when fixed cells pushed the cut to or past it.
        /// </summary>
        private int FitRowGroup(TableRow row, int rowIndex, float height, float usedHeight, ref int? firstSplitRow)
        {
            int lastRow = rowIndex;
            float total = usedHeight;
            float splitHeight = 0f;
            bool fits = false;
            int initialLastRow = 0;
            total += row.ReCalculatedHeight;
            if (total < height)
            {
                // The bound uses the MaxSpanned of the row after rowIndex, so rowIndex + 1 must
                // exist. Example: height 100, header 20, continued row 30, then rows of 25, 25 and
                // 40 with MaxSpanned 3: the two 25s fit (total 100) and the 40 stops the loop.
                for (int i = rowIndex + 1; i < rowIndex + 1 + rows[rowIndex + 1].MaxSpanned; i++)
                {
                    if (!(total + rows[i].ActualRowHeight <= height))
                    {
                        break;
                    }
                    total += rows[i].ActualRowHeight;
                    lastRow = i;
                }
            }
            // Nothing after the continued row fits, so the row itself is cut if its cells allow.
            if (rowIndex == lastRow)
            {
                if (AllCellsSplittable(row))
                {
                    rowIndex = SplitRow(row, usedHeight, height, true, rowIndex, ref fits);
                    splitted = true;
                    hasRowList = false;
                    return rowIndex;
                }
                // Mixed cells: CanSplitRow sets the height the row keeps, and the split cells are
                // then cut against the height left under the header.
                if (CanSplitRow(row, ref maxSpannedRow, rowIndex, ref splitHeight))
                {
                    if (!maxSpannedRow.HasValue && splitHeight == 0f)
                    {
                        splitHeight = GetRequiredHeight(row);
                    }
                    row.ReCalculatedHeight = splitHeight;
                    SplitCells(splitHeight, row, height - usedHeight);
                    splitted = true;
                    hasRowList = false;
                    return rowIndex;
                }
                // The row cannot be cut, so the next row is taken as well.
                lastRow = rowIndex + 1;
            }

            initialLastRow = lastRow;
            // lastRow grows inside this loop, so newly included rows are scanned too. Reaching the
            // table end clears splitted, because the rest of the table is taken.
            for (int j = rowIndex + 1; j <= lastRow; j++)
            {
                for (int k = 0; k < rows[j].Cells.Count; k++)
                {
                    TableCell cell = rows[j].Cells[k];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + j - 1 > lastRow && !cell.Splittable)
                    {
                        lastRow = cell.RowSpan + j - 1;
                        if (lastRow >= rows.Count - 1)
                        {
                            lastRow = rows.Count - 1;
                            j = lastRow + 1;
                            splitted = false;
                            break;
                        }
                    }
                }
            }

            // The cut stayed where the fit put it, or stayed inside the group, so splittable cells
            // crossing it are cut there.
            if (initialLastRow == lastRow || lastRow < rowIndex + row.MaxSpanned)
            {
                for (int l = rowIndex + 1; l <= lastRow; l++)
                {
                    for (int m = 0; m < rows[l].Cells.Count; m++)
                    {
                        TableCell cell = rows[l].Cells[m];
                        if (cell.ColumnIndex != -1 && cell.RowSpan + l - 1 > lastRow && cell.Splittable)
                        {
                            if (!firstSplitRow.HasValue)
                            {
                                firstSplitRow = l;
                            }
                            // The cell is cut at the combined CalculatedHeight of its rows from l
                            // down to lastRow.
                            splitHeight = GetCalculatedHeight(l, lastRow);
                            cell.SplitCell(splitHeight, height - usedHeight, false);
                            cell.ReCalculatedHeight = splitHeight;
                        }
                    }
                }

                if (lastRow == rowIndex)
                {
                    hasRowList = false;
                }

                return lastRow;
            }
            // Fixed cells moved the cut to or past the end of the group, so the whole group is
            // placed.
            return rowIndex + rows[rowIndex].MaxSpanned - 1;
        }

        /// <summary>
        /// Height of a continued row plus extraRows rows below the deepest cell origin in it, each
        /// with one cellSpacing. Example: ReCalculatedHeight 40, deepest HeadY 5, extraRows 2, rows
        /// 6 and 7 of 20 and 30, and spacing 2 give 94.
        /// </summary>
        private float GetSpannedGroupHeight(TableRow row, int extraRows)
        {
            float height = 0f;
            height += row.ReCalculatedHeight;
            int lastHead = -1;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].HeadY > lastHead)
                {
                    lastHead = row.Cells[i].HeadY;
                }
            }

            for (int j = lastHead + 1; j <= lastHead + extraRows; j++)
            {
                height += rows[j].ActualRowHeight + cellSpacing;
            }

            return height;
        }

        /// <summary>
        /// Counts how many rows past rowIndex the row's spanning cells reach, and checks the last
        /// row reached for spanning cells of its own. Returns null when nothing reaches past
        /// rowIndex, and the result is capped at the last table row. Example: at rowIndex 3, a cell
        /// with HeadY 3 and RowSpan 3 reaches row 5; if row 5 holds no cell spanning more than one
        /// row, the result is 2.
        /// </summary>
        private int? GetExtraSpannedRows(TableRow row, int rowIndex)
        {
            int maxExtra = 0;
            int extra = 0;
            int lastRow = rowIndex;
            TableRow group = row;
            // The bound reads lastRow, which grows as spans are found, so the loop keeps going
            // until an iteration ends on lastRow.
            for (int i = lastRow; i <= lastRow; i++)
            {
                int current = lastRow;
                for (int j = 0; j < group.Cells.Count; j++)
                {
                    if (group.Cells[j].RowSpan > 1 && group.Cells[j].RowSpan + group.Cells[j].HeadY > current)
                    {
                        extra = group.Cells[j].RowSpan + group.Cells[j].HeadY - 1 - current;
                        if (maxExtra < extra)
                        {
                            maxExtra = extra;
                        }
                        lastRow = current + maxExtra;
                    }
                }

                // Spans are capped at the last table row.
                if (lastRow >= rows.Count)
                {
                    lastRow = rows.Count - 1;
                }

                // The next pass inspects the cells of the last row reached.
                if (lastRow > rowIndex)
                {
                    group = rows[lastRow];
                }
                if (i == lastRow)
                {
                    break;
                }
            }
            if (lastRow > rowIndex)
            {
                return lastRow - rowIndex;
            }

            return null;
        }

        /// <summary>
        /// Chooses the height a mixed row keeps on this page and stores it as the row's
        /// ReCalculatedHeight. Returns false when the tallest non-splittable cell is at least as
        /// tall as the tallest splittable one, since the row cannot shrink below it. Otherwise it
        /// returns true with availableHeight, or with the fixed height when that exceeds the space.
        /// Example: fixed 40, splittable 120 and available 80 give 80; fixed 90 there gives 90.
        /// </summary>
        private bool TryGetSplitHeight(ref float height, int rowIndex)
        {
            float maxSplittable = 0f;
            float splittable = 0f;
            float maxFixed = 0f;
            float fixedHeight = 0f;
            // GetRequiredHeight also marks empty and unplaced cells as finished.
            height = GetRequiredHeight(rows[rowIndex]);
            rows[rowIndex].ReCalculatedHeight = height;
            for (int i = 0; i < rows[rowIndex].Cells.Count; i++)
            {
                if (rows[rowIndex].Cells[i].Splittable)
                {
                    splittable = rows[rowIndex].Cells[i].RequiredHeight;
                    if (splittable >= maxSplittable)
                    {
                        maxSplittable = splittable;
                    }
                }
                else
                {
                    fixedHeight = rows[rowIndex].Cells[i].RequiredHeight;
                    if (fixedHeight >= maxFixed)
                    {
                        maxFixed = fixedHeight;
                    }
                }
            }

            if (maxFixed >= maxSplittable)
            {
                height = maxFixed;
                rows[rowIndex].ReCalculatedHeight = height;
                return false;
            }

            if (maxSplittable > maxFixed)
            {
                if (maxFixed >= availableHeight)
                {
                    height = maxFixed;
                    rows[rowIndex].ReCalculatedHeight = height;
                    return true;
                }
                height = availableHeight;
                rows[rowIndex].ReCalculatedHeight = height;
                return true;
            }
            height = 0f;
            return true;
        }

        /// <summary>
        /// Cuts an overflowing span group. It counts how many of the group's rows fit whole after
        /// usedHeight, then tries in turn to cut at the first row that does not fit, at the row
        /// before it, and at the end of any non-splittable span, returning the last row placed. If
        /// none applies, the whole group is returned. When no row fits, SplitSingleRow is tried on
        /// the head first.
        /// </summary>
        private int SplitSpannedRow(int rowIndex, float height, float usedHeight, bool isFirst, ref int? firstSplitRow)
        {
            float total = usedHeight;
            int? result = null;
            int fitRow = rowIndex;
            // fitRow ends as the first row of the group that does not fit whole.
            for (int i = rowIndex; i < rowIndex + rows[rowIndex].MaxSpanned; i++)
            {
                if (!(total + rows[i].ActualRowHeight <= height))
                {
                    break;
                }
                total += rows[i].ActualRowHeight;
                fitRow = i + 1;
            }

            // Not even the head row fits whole, so cutting the head alone is tried first.
            if (rowIndex == fitRow)
            {
                result = SplitSingleRow(rowIndex, height, usedHeight, isFirst);
                if (result.HasValue)
                {
                    return result.Value;
                }
            }
            int lastRow = fitRow;
            // No non-splittable cell reaches into fitRow, and fitRow has none of its own, so the
            // cut can go at or through that row.
            if (CanSplitBefore(fitRow, rowIndex))
            {
                // A row with no cells of its own is handled by cutting the splittable cells from
                // above that pass it.
                if (rows[lastRow].Cells.Count == 0)
                {
                    result = SplitEmptyRowGroup(rowIndex, lastRow, height - usedHeight, ref firstSplitRow);
                    if (result.HasValue)
                    {
                        return result.Value;
                    }
                }
                else
                {
                    return SplitRowWithSpans(rowIndex, fitRow, ref firstSplitRow, height - usedHeight);
                }
            }
            else
            {
                // A non-splittable cell reaches fitRow, so the cut is tried one row higher.
                if (lastRow > rowIndex)
                {
                    lastRow--;
                }
                if (rows[lastRow].Cells.Count == 0)
                {
                    result = SplitEmptyRowGroup(rowIndex, lastRow, height - usedHeight, ref firstSplitRow);
                    if (result.HasValue)
                    {
                        return result.Value;
                    }
                }
                else
                {
                    result = SplitSpanningCellsIfAllowed(rowIndex, height, usedHeight, lastRow, ref firstSplitRow);
                    if (result.HasValue)
                    {
                        return result.Value;
                    }
                }
            }

            // Last resort: the cut moves down to where the non-splittable spans end and is made
            // there if that is still inside the group.
            fitRow = ExtendToUnsplittableSpan(rowIndex, fitRow);
            lastRow = fitRow;

            if (fitRow < rowIndex + rows[rowIndex].MaxSpanned - 1)
            {
                if (rows[lastRow].Cells.Count == 0)
                {
                    result = SplitEmptyRowGroup(rowIndex, lastRow, height - usedHeight, ref firstSplitRow);
                    if (result.HasValue)
                    {
                        return result.Value;
                    }
                }
                else
                {
                    result = SplitSpanningCells(rowIndex, height - usedHeight, lastRow, ref firstSplitRow);
                    if (result.HasValue)
                    {
                        return result.Value;
                    }
                }
            }
            // The whole group goes on the page.
            return rowIndex + rows[rowIndex].MaxSpanned - 1;
        }

        /// <summary>
        /// Walks the cut upward from lastRow until some splittable cell spans past it. Those cells
        /// are cut, and the result moves down over rows that their leftover height already covers.
        /// Returns null when no row from firstRow works.
        /// </summary>
        private int? SplitEmptyRowGroup(int firstRow, int lastRow, float height, ref int? firstSplitRow)
        {
            int? result = null;
            while (lastRow >= firstRow)
            {
                result = SplitCellsSpanningPast(firstRow, lastRow, ref firstSplitRow, height);
                if (result.HasValue)
                {
                    splitted = true;
                    result = AdvancePastFilledRows(result, lastRow);
                    return result.Value;
                }
                lastRow--;
            }

            return null;
        }

        /// <summary>
        /// Pushes lastRow down to the end of every non-splittable cell that reaches it, scanning
        /// the rows added on the way. Hitting the table end clamps to the last row and clears
        /// splitted. Example: for rows 2..4, a fixed cell in row 3 spanning 4 moves lastRow to 6.
        /// </summary>
        private int ExtendToUnsplittableSpan(int firstRow, int lastRow)
        {
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCell cell = rows[i].Cells[j];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + i - 1 >= lastRow && !cell.Splittable)
                    {
                        lastRow = cell.RowSpan + i - 1;
                        if (lastRow >= rows.Count - 1)
                        {
                            lastRow = rows.Count - 1;
                            i = lastRow + 1;
                            splitted = false;
                            break;
                        }
                    }
                }
            }

            return lastRow;
        }

        /// <summary>
        /// Cuts the splittable cells that reach lastRow or beyond. SplitCellsCoveringRow returns
        /// lastRow, so the first pass with lastRow at or above firstRow returns. Rows before the
        /// result then get Splitted cleared.
        /// </summary>
        private int? SplitSpanningCells(int firstRow, float height, int lastRow, ref int? firstSplitRow)
        {
            int? result = null;
            while (lastRow >= firstRow)
            {
                result = SplitCellsCoveringRow(firstRow, lastRow, ref firstSplitRow, height);
                if (result.HasValue)
                {
                    splitted = true;
                    result = AdvancePastFilledRows(result, lastRow);
                    if (result > firstRow)
                    {
                        for (int i = firstRow; i < result; i++)
                        {
                            rows[i].Splitted = false;
                        }
                    }
                    return result.Value;
                }
                lastRow--;
            }

            return null;
        }

        /// <summary>
        /// Like SplitSpanningCells, but it cuts only at a row where CanSplitAt allows, walking
        /// upward. height - usedHeight is the space left for the cut cells.
        /// </summary>
        private int? SplitSpanningCellsIfAllowed(int firstRow, float height, float usedHeight, int lastRow, ref int? firstSplitRow)
        {
            int? result = null;
            while (lastRow >= firstRow)
            {
                if (CanSplitAt(lastRow, firstRow))
                {
                    result = SplitCellsCoveringRow(firstRow, lastRow, ref firstSplitRow, height - usedHeight);
                    if (result.HasValue)
                    {
                        splitted = true;
                        result = AdvancePastFilledRows(result, lastRow);
                        if (result > firstRow)
                        {
                            for (int i = firstRow; i < result; i++)
                            {
                                rows[i].Splitted = false;
                            }
                        }

                        return result.Value;
                    }
                }
                lastRow--;
            }

            return null;
        }

        /// <summary>
        /// Tries to cut the head row of a span group when not even that row fits. An all-splittable
        /// row is cut line by line. If a cell reports no fit, a non-first row breaks before itself,
        /// while a first row returns null so the caller can try other cuts. Mixed rows are cut
        /// through CanSplitRow and end where the shortest non-splittable span ends.
        /// </summary>
        private int? SplitSingleRow(int rowIndex, float height, float usedHeight, bool isFirst)
        {
            float splitHeight = 0f;
            bool fits = false;
            if (AllCellsSplittable(rows[rowIndex]))
            {
                rowIndex = SplitRow(rows[rowIndex], usedHeight, height, isFirst, rowIndex, ref fits);
                if (!fits)
                {
                    if (!isFirst)
                    {
                        return rowIndex - 1;
                    }
                    return null;
                }
                splitted = true;
                return rowIndex;
            }
            if (CanSplitRow(rows[rowIndex], ref maxSpannedRow, rowIndex, ref splitHeight))
            {
                if (!maxSpannedRow.HasValue && splitHeight == 0f)
                {
                    splitHeight = GetRequiredHeight(rows[rowIndex]);
                }
                rows[rowIndex].ReCalculatedHeight = splitHeight;
                SplitCells(splitHeight, rows[rowIndex], height - usedHeight);
                splitted = true;
                return GetMinUnsplittableSpanEnd(rows[rowIndex], rowIndex);
            }
            return null;
        }

        /// <summary>
        /// False when a non-splittable cell from an earlier group row reaches row. Also false when
        /// row holds any placed non-splittable cell of its own, since RowSpan + row - 1 &gt;= row
        /// holds for any span of 1 or more.
        /// </summary>
        private bool CanSplitBefore(int row, int firstRow)
        {
            for (int i = firstRow; i < row; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCell cell = rows[i].Cells[j];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + i - 1 >= row && !cell.Splittable)
                    {
                        return false;
                    }
                }
            }
            for (int k = 0; k < rows[row].Cells.Count; k++)
            {
                TableCell cell = rows[row].Cells[k];
                if (cell.ColumnIndex != -1 && cell.RowSpan + row - 1 >= row && !cell.Splittable)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same as CanSplitBefore, except that row's own non-splittable cells block only when they
        /// span past it. Example: a fixed cell in row with RowSpan 1 blocks CanSplitBefore but not
        /// CanSplitAt.
        /// </summary>
        private bool CanSplitAt(int row, int firstRow)
        {
            for (int i = firstRow; i < row; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCell cell = rows[i].Cells[j];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + i - 1 >= row && !cell.Splittable)
                    {
                        return false;
                    }
                }
            }
            for (int k = 0; k < rows[row].Cells.Count; k++)
            {
                TableCell cell = rows[row].Cells[k];
                if (cell.ColumnIndex != -1 && cell.RowSpan + row - 1 > row && !cell.Splittable)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When a cut cell in the split row spans further down and the row keeps more height than
        /// its own ActualRowHeight, the surplus covers the rows that follow. Each following row
        /// that fits in the surplus and has no spanning cell keeps its full height, and the result
        /// moves past it. Example: kept 100, actual 30, next rows 25, 25, 25: two rows are absorbed
        /// (70, 45, then 20 left), so the result rises by 2.
        /// </summary>
        private int AdvancePastFilledRows(int? splitRow, int lastRow)
        {
            int result = splitRow.Value;
            TableRow row = rows[splitRow.Value];
            for (int i = 0; i < row.Cells.Count; i++)
            {
                // The surplus is measured again for each cell.
                float remaining = row.ReCalculatedHeight;
                if (row.Cells[i].Splitted && row.Cells[i].RowSpan + row.Cells[i].HeadY - 1 > splitRow.Value && remaining > row.ActualRowHeight)
                {
                    remaining -= row.ActualRowHeight;
                    for (int j = splitRow.Value + 1; j <= lastRow; j++)
                    {
                        if (remaining >= rows[j].ActualRowHeight && !HasRowSpan(j))
                        {
                            remaining -= rows[j].ActualRowHeight;
                            rows[j].ReCalculatedHeight = rows[j].ActualRowHeight;
                            result++;
                        }
                        else
                        {
                            // Setting i past the end also ends the outer loop, so only the first
                            // qualifying cell advances the result.
                            i = row.Cells.Count;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// True if any cell in the row spans more than one row.
        /// </summary>
        private bool HasRowSpan(int row)
        {
            for (int i = 0; i < rows[row].Cells.Count; i++)
            {
                if (rows[row].Cells[i].RowSpan > 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cuts the row at splitRow inside a span group, with the rows above it already used. It
        /// then cuts the splittable cells from those rows that reach into splitRow so they end
        /// level with it. Returns splitRow, or the row above when splitRow's cells could not fit.
        /// </summary>
        private int SplitRowWithSpans(int firstRow, int splitRow, ref int? firstSplitRow, float height)
        {
            float total = 0f;
            bool fits = false;
            // Sums the heights of the rows above, with one spacing each. Example: rows of 20 and
            // 30 with spacing 2 give 54, and removing the last spacing below leaves 52.
            for (int i = firstRow; i < splitRow; i++)
            {
                total += rows[i].ActualRowHeight + cellSpacing;
            }

            total -= cellSpacing;
            SplitRow(rows[splitRow], total, height, false, splitRow, ref fits);
            splitted = true;
            float splitHeight = 0f;
            for (int j = firstRow; j < splitRow; j++)
            {
                for (int k = 0; k < rows[j].Cells.Count; k++)
                {
                    TableCell cell = rows[j].Cells[k];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + j - 1 >= splitRow && cell.Splittable)
                    {
                        if (!firstSplitRow.HasValue)
                        {
                            firstSplitRow = j;
                        }
                        // When splitRow did not fit, the spanning cells stop at the row above it.
                        if (!fits)
                        {
                            splitHeight = GetHeightWithRecalculated(j, splitRow - 1);
                        }
                        else
                        {
                            splitHeight = GetHeightWithRecalculated(j, splitRow);
                        }
                        cell.SplitCell(splitHeight, height, false);
                    }
                }
            }

            if (!fits)
            {
                return splitRow - 1;
            }
            return splitRow;
        }

        /// <summary>
        /// CalculatedHeight of rows firstRow up to, but not including, lastRow, plus the
        /// ReCalculatedHeight that lastRow keeps after a cut. Example: rows of 10 and 12, then a
        /// last row keeping 7, give 29.
        /// </summary>
        private float GetHeightWithRecalculated(int firstRow, int lastRow)
        {
            float height = 0f;
            for (int i = firstRow; i < lastRow; i++)
            {
                height += rows[i].CalculatedHeight;
            }

            return height + rows[lastRow].ReCalculatedHeight;
        }

        /// <summary>
        /// Cuts every splittable cell from firstRow..lastRow that reaches lastRow or further, each
        /// at the CalculatedHeight of its rows down to lastRow. firstSplitRow records the earliest
        /// row holding such a cell.
        /// </summary>
        private int? SplitCellsCoveringRow(int firstRow, int lastRow, ref int? firstSplitRow, float height)
        {
            float splitHeight = 0f;
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCell cell = rows[i].Cells[j];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + i - 1 >= lastRow && cell.Splittable)
                    {
                        if (!firstSplitRow.HasValue)
                        {
                            firstSplitRow = i;
                        }
                        splitHeight = GetCalculatedHeight(i, lastRow);
                        cell.SplitCell(splitHeight, height, false);
                    }
                }
            }

            return lastRow;
        }

        /// <summary>
        /// Like SplitCellsCoveringRow, but only for cells that reach strictly past lastRow. Returns
        /// the highest starting row among the cells cut, or null when none qualified.
        /// </summary>
        private int? SplitCellsSpanningPast(int firstRow, int lastRow, ref int? firstSplitRow, float height)
        {
            float splitHeight = 0f;
            int? lastSplitRow = null;
            for (int i = firstRow; i <= lastRow; i++)
            {
                for (int j = 0; j < rows[i].Cells.Count; j++)
                {
                    TableCell cell = rows[i].Cells[j];
                    if (cell.ColumnIndex != -1 && cell.RowSpan + i - 1 > lastRow && cell.Splittable)
                    {
                        if (!firstSplitRow.HasValue)
                        {
                            firstSplitRow = i;
                        }
                        splitHeight = GetCalculatedHeight(i, lastRow);
                        cell.SplitCell(splitHeight, height, false);
                        if (!lastSplitRow.HasValue || lastSplitRow < i)
                        {
                            lastSplitRow = i;
                        }
                    }
                }
            }

            return lastSplitRow;
        }

        /// <summary>
        /// Sum of CalculatedHeight over rows firstRow..lastRow, inclusive.
        /// </summary>
        private float GetCalculatedHeight(int firstRow, int lastRow)
        {
            float height = 0f;
            for (int i = firstRow; i <= lastRow; i++)
            {
                height += rows[i].CalculatedHeight;
            }
            return height;
        }

        /// <summary>
        /// Index of the row where the shortest non-splittable span in row ends. Example: at row 5,
        /// fixed cells spanning 3 and 2 give 6.
        /// </summary>
        private int GetMinUnsplittableSpanEnd(TableRow row, int rowIndex)
        {
            int minSpan = int.MaxValue;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (!row.Cells[i].Splittable && minSpan > row.Cells[i].RowSpan)
                {
                    minSpan = row.Cells[i].RowSpan;
                }
            }
            return rowIndex + minSpan - 1;
        }

        /// <summary>
        /// Row after the deepest cell origin in row. A row without cells returns int.MinValue,
        /// which FindSplitRow tests for with a negative check after its first call.
        /// </summary>
        private int GetNextRowAfterHead(TableRow row)
        {
            int lastHead = int.MinValue;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (lastHead < row.Cells[i].HeadY)
                {
                    lastHead = row.Cells[i].HeadY;
                }
            }
            if (lastHead >= 0)
            {
                return lastHead + 1;
            }
            return lastHead;
        }

        /// <summary>
        /// Tallest height among placed non-splittable text cells and element cells. Splittable text
        /// does not count, since it can be cut. Empty or unplaced cells are marked finished along
        /// the way.
        /// </summary>
        private float GetRequiredHeight(TableRow row)
        {
            float maxHeight = 0f;
            float cellHeight = 0f;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                TableCell cell = row.Cells[i];
                if (cell.ColumnIndex != -1)
                {
                    if ((!cell.Splittable && cell.Text != null) || cell.Element != null)
                    {
                        cellHeight = cell.RequiredHeight;
                        if (maxHeight < cellHeight)
                        {
                            maxHeight = cellHeight;
                        }
                    }
                }
                if ((cell.Text == null && cell.Element == null) || cell.ColumnIndex == -1)
                {
                    cell.CellEnd = true;
                }
            }
            return maxHeight;
        }

        /// <summary>
        /// Decides whether a mixed row can be cut, and at what height. It needs a splittable cell
        /// that spans at least as far as the non-splittable ones; TryGetSplitHeight may then settle
        /// it. Otherwise, a splittable cell matching spanCount has its rows re-measured. If the
        /// cell needs more than their total height plus spacing, that total becomes the cut height.
        /// </summary>
        private bool CanSplitRow(TableRow row, ref int? spanCount, int rowIndex, ref float height)
        {
            bool hasSplittable = false;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].Splittable)
                {
                    hasSplittable = true;
                    break;
                }
            }
            if (!hasSplittable)
            {
                return false;
            }

            if (!HasDominantSplittableCell(row))
            {
                return false;
            }

            // spanCount is written by TryGetSplitHeight. Callers pass maxSpannedRow here, so that
            // field receives it.
            if (TryGetSplitHeight(row, ref spanCount, ref height))
            {
                return true;
            }

            float spannedHeight = 0f;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                spannedHeight = 0f;
                TableCell cell = row.Cells[i];
                if (cell.Splittable && (cell.RowSpan == spanCount || (cell.RowSpan > spanCount && spanCount > 1)))
                {
                    splittedCellRowSpan = cell.RowSpan;
                    for (int j = rowIndex; j < rowIndex + spanCount; j++)
                    {
                        rows[j].UpdateRowHeight();
                    }
                    // Rows are measured again before the splittable heights are applied from
                    // rowIndex, so the sum below reads the new ReCalculatedHeight values.
                    row.ApplySplittableHeights(rowIndex);
                    for (int k = rowIndex; k < rowIndex + spanCount; k++)
                    {
                        spannedHeight += rows[k].ReCalculatedHeight + cellSpacing;
                    }
                    // Spacing is counted only between rows. Example: rows of 20 and 30 with
                    // spacing 2 give 52.
                    spannedHeight -= cellSpacing;
                    if (cell.RequiredHeight > spannedHeight)
                    {
                        height = spannedHeight;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the longest span among non-splittable cells, then scans splittable cells in order.
        /// A longer splittable span returns true, and an equal one ends the scan with true.
        /// Example: fixed span 2 with splittable spans 1 then 3 gives true at the 3. A row with
        /// only a splittable span of 1 against fixed 2 gives false.
        /// </summary>
        private bool HasDominantSplittableCell(TableRow row)
        {
            int maxFixedSpan = 0;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (!row.Cells[i].Splittable && maxFixedSpan < row.Cells[i].RowSpan)
                {
                    maxFixedSpan = row.Cells[i].RowSpan;
                }
            }
            bool equalSpan = false;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].Splittable)
                {
                    if (row.Cells[i].RowSpan > maxFixedSpan)
                    {
                        return true;
                    }
                    if (row.Cells[i].RowSpan == maxFixedSpan)
                    {
                        equalSpan = true;
                        break;
                    }
                }
            }

            return equalSpan;
        }

        /// <summary>
        /// Row-object form of the index overload above, with the same rules. It also sets spanCount
        /// to 0.
        /// </summary>
        private bool TryGetSplitHeight(TableRow row, ref int? spanCount, ref float height)
        {
            spanCount = 0;
            float maxSplittable = 0f;
            float splittable = 0f;
            float maxFixed = 0f;
            float fixedHeight = 0f;
            height = GetRequiredHeight(row);
            row.ReCalculatedHeight = height;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (row.Cells[i].Splittable)
                {
                    splittable = row.Cells[i].RequiredHeight;
                    if (splittable >= maxSplittable)
                    {
                        maxSplittable = splittable;
                    }
                }
                else
                {
                    fixedHeight = row.Cells[i].RequiredHeight;
                    if (fixedHeight >= maxFixed)
                    {
                        maxFixed = fixedHeight;
                    }
                }
            }

            if (maxFixed >= maxSplittable)
            {
                height = maxFixed;
                row.ReCalculatedHeight = height;
                return false;
            }

            if (maxSplittable > maxFixed)
            {
                if (maxFixed >= availableHeight)
                {
                    height = maxFixed;
                    row.ReCalculatedHeight = height;
                    return true;
                }
                height = availableHeight;
                row.ReCalculatedHeight = height;
                return true;
            }
            height = 0f;
            return true;
        }

        /// <summary>
        /// All placed and unplaced cells must be splittable, and a row without cells counts as not
        /// splittable.
        /// </summary>
        private bool AllCellsSplittable(TableRow row)
        {
            for (int i = 0; i < row.Cells.Count; i++)
            {
                if (!row.Cells[i].Splittable)
                {
                    return false;
                }
            }
            if (row.Cells.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Cuts the splittable cells of a mixed row to splitHeight within height. Text cells that
        /// keep lines for the next page stay unfinished. Element cells raise the row's kept height
        /// to their own when larger; otherwise they are finished. Empty and unplaced cells are
        /// finished.
        /// </summary>
        private void SplitCells(float splitHeight, TableRow row, float height)
        {
            bool first = true;
            float elementHeight = 0f;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                TableCell cell = row.Cells[i];
                if (cell.ColumnIndex != -1)
                {
                    if (cell.Splittable)
                    {
                        if (cell.Lines != null)
                        {
                            cell.SplitCell(splitHeight, height, first);
                            cell.Splitted = true;
                            // EndLine short of the line count means some lines go to the next
                            // page.
                            if (cell.EndLine != cell.Lines.Count)
                            {
                                cell.CellEnd = false;
                            }
                            first = false;
                        }
                        else if (cell.Element != null)
                        {
                            // Element cells are not cut. The row grows to hold the element, or the
                            // element ends here when the row is already tall enough.
                            elementHeight = cell.RequiredHeight;
                            cell.Splitted = true;
                            if (row.ReCalculatedHeight < elementHeight)
                            {
                                row.ReCalculatedHeight = elementHeight;
                            }
                            else
                            {
                                cell.CellEnd = true;
                            }
                        }
                    }
                    if (cell.Element == null && cell.Lines == null)
                    {
                        cell.CellEnd = true;
                    }
                }
                else
                {
                    cell.CellEnd = true;
                }
            }
        }

        /// <summary>
        /// Cuts every text cell in the row at the space left after usedHeight, tracks the tallest
        /// resulting part, then cuts shorter cells again at that height so the row ends level. fits
        /// reports a cell that could not fit at all, and the method returns rowIndex in every case.
        /// </summary>
        private int SplitRow(TableRow row, float usedHeight, float height, bool isFirst, int rowIndex, ref bool fits)
        {
            float maxHeight = 0f;
            float cellHeight = 0f;
            // Styles are rebuilt with endRow at this row, so the cells being cut have styles.
            // BuildCellStyles still widens the range when it starts at 0, 0.
            endRow = rowIndex;
            cellStyles = null;
            EnsureCellStyles();
            for (int i = 0; i < row.Cells.Count; i++)
            {
                TableCell cell = row.Cells[i];
                if (cell.ColumnIndex != -1)
                {
                    if (cell.Text != null)
                    {
                        // SplitCell returns the height that the cell's fitted lines take and sets
                        // fits.
                        cellHeight = cell.SplitCell(usedHeight, height, isFirst, ref fits);
                        if (!fits)
                        {
                            // A cell that cannot fit stops the whole row, and cells already cut
                            // keep their new state.
                            return rowIndex;
                        }
                        cell.Splitted = true;
                        if (cell.EndLine != cell.Lines.Count)
                        {
                            cell.CellEnd = false;
                        }
                    }
                    else if (cell.Element != null)
                    {
                        // An element cell is not cut and counts with its full height.
                        cellHeight = cell.RequiredHeight;
                        cell.Splitted = true;
                        cell.CellEnd = true;
                    }
                    if (maxHeight < cellHeight)
                    {
                        maxHeight = cellHeight;
                    }
                    if (cell.Text == null && cell.Element == null)
                    {
                        cell.CellEnd = true;
                    }
                }
                else
                {
                    cell.CellEnd = true;
                }
            }

            bool first = true;
            // Cells shorter than the tallest are cut again from their first line at the tallest
            // height. Example: cells needing 30 and 45 are both cut at 45, and the row keeps 45.
            if (isFirst || maxHeight != 0f)
            {
                for (int i = 0; i < row.Cells.Count; i++)
                {
                    TableCell cell = row.Cells[i];
                    if (cell.ColumnIndex != -1 && cell.Text != null && cell.SplittedHeight < maxHeight)
                    {
                        cell.StartLine = 0;
                        cell.SplitCell(maxHeight, height, first);
                        first = false;
                    }
                }
                row.ReCalculatedHeight = maxHeight;
                return rowIndex;
            }
            return rowIndex;
        }

        private void BuildColumnStyles()
        {
            // Copies of the active layer's text style, border and padding. Columns without their
            // own defaults share this one instance.
            CellStyle defaultStyle = new CellStyle();
            defaultStyle.TextStyle = CellDefault.TextStyle.Copy(true);
            defaultStyle.Border = CellDefault.Border.Copy(true);
            defaultStyle.Padding = CellDefault.Padding.Copy(true);
            columnStyles = new CellStyle[Columns.Count];
            // Treats 0 as unset, so the style build covers every column.
            if (endCol == 0)
            {
                endCol = Columns.Count - 1;
            }
            int firstColumn = startCol;
            // Header columns are styled first, because they repeat even when the styled range
            // starts further right.
            if (repeatRowHeaderCount > 0)
            {
                for (int i = 0; i < repeatRowHeaderCount; i++)
                {
                    // Tags each column with the active layer index before its defaults are read.
                    Columns[i].OverFlowCount = overFlowCount;
                    if (Columns[i]._CellDefault == null)
                    {
                        columnStyles[i] = defaultStyle;
                    }
                    else
                    {
                        columnStyles[i] = new CellStyle();
                        columnStyles[i].TextStyle = MergeTextStyle(columns[i]._CellDefault.TextStyle, defaultStyle.TextStyle);
                        columnStyles[i].Padding = MergePadding(columns[i]._CellDefault._Padding, defaultStyle.Padding);
                        columnStyles[i].Border = MergeBorder(columns[i]._CellDefault._Border, defaultStyle.Border);
                    }
                }
                // A range starting at column 0 continues after the header columns.
                if (firstColumn == 0)
                {
                    firstColumn += repeatRowHeaderCount;
                }
            }
            for (int i = firstColumn; i <= endCol; i++)
            {
                Columns[i].OverFlowCount = overFlowCount;
                if (Columns[i]._CellDefault == null)
                {
                    columnStyles[i] = defaultStyle;
                }
                else
                {
                    columnStyles[i] = new CellStyle();
                    columnStyles[i].TextStyle = MergeTextStyle(columns[i]._CellDefault.TextStyle, defaultStyle.TextStyle);
                    columnStyles[i].Padding = MergePadding(columns[i]._CellDefault._Padding, defaultStyle.Padding);
                    columnStyles[i].Border = MergeBorder(columns[i]._CellDefault._Border, defaultStyle.Border);
                }
            }
        }

        /// <summary>
        /// Returns fallback itself when border is null; otherwise a new border built from border
        /// and fallback, in that order.
        /// </summary>
        private CellBorder MergeBorder(CellBorder border, CellBorder fallback)
        {
            if (border == null)
            {
                return fallback;
            }
            return new CellBorder(border, fallback);
        }

        private CellPadding MergePadding(CellPadding padding, CellPadding fallback)
        {
            if (padding == null)
            {
                return fallback;
            }
            return new CellPadding(padding, fallback);
        }

        private static CellTextStyle MergeTextStyle(CellTextStyle textStyle, CellTextStyle fallback)
        {
            if (textStyle == null)
            {
                return fallback;
            }
            return new CellTextStyle(textStyle, fallback);
        }

        /// <summary>
        /// Builds a slot border from the column, row and cell borders, passing the cell value first
        /// and the row value second, with the column value merged in last. When both cell and row
        /// are null, the column border instance is returned as is.
        /// </summary>
        private static CellBorder CombineBorder(CellBorder columnBorder, CellBorder rowBorder, CellBorder cellBorder)
        {
            if (cellBorder == null && rowBorder == null)
            {
                return columnBorder;
            }
            if (cellBorder == null)
            {
                return new CellBorder(rowBorder, columnBorder);
            }
            if (rowBorder == null)
            {
                return new CellBorder(cellBorder, columnBorder);
            }
            CellBorder border = new CellBorder(cellBorder, rowBorder);
            border.MergeWith(columnBorder);
            return border;
        }

        /// <summary>
        /// Same combination order as CombineBorder, applied to padding.
        /// </summary>
        private static CellPadding CombinePadding(CellPadding columnPadding, CellPadding rowPadding, CellPadding cellPadding)
        {
            if (cellPadding == null && rowPadding == null)
            {
                return columnPadding;
            }
            if (cellPadding == null)
            {
                return new CellPadding(rowPadding, columnPadding);
            }
            if (rowPadding == null)
            {
                return new CellPadding(cellPadding, columnPadding);
            }
            CellPadding padding = new CellPadding(cellPadding, rowPadding);
            padding.MergeWith(columnPadding);
            return padding;
        }

        /// <summary>
        /// Same combination order as CombineBorder, applied to text style.
        /// </summary>
        private static CellTextStyle CombineTextStyle(CellTextStyle columnStyle, CellTextStyle rowStyle, CellTextStyle cellStyle)
        {
            if (cellStyle == null && rowStyle == null)
            {
                return columnStyle;
            }
            if (cellStyle == null)
            {
                return new CellTextStyle(rowStyle, columnStyle);
            }
            if (rowStyle == null)
            {
                return new CellTextStyle(cellStyle, columnStyle);
            }
            CellTextStyle textStyle = new CellTextStyle(cellStyle, rowStyle);
            textStyle.MergeWith(columnStyle);
            return textStyle;
        }

        /// <summary>
        /// Resolves the style of each placed cell in the inclusive rectangle and stamps the active
        /// layer on its row and cell. Every column in range must already have a column style; empty
        /// slots get no style.
        /// </summary>
        private void ApplyCellStyles(CellStyle[,] styles, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                for (int row = firstRow; row <= lastRow; row++)
                {
                    TableCell cell = cellPositionTable[column, row];
                    if (cell != null)
                    {
                        rows[row].OverFlowCount = overFlowCount;
                        cell.OverFlowCount = overFlowCount;
                        CellFormat rowDefault = rows[row]._CellDefault;
                        // Slots with no row default and no cell-level text style, border or
                        // padding share the column's style object.
                        if (cell.TextStyle == null && cell._Border == null && cell._Padding == null && rowDefault == null)
                        {
                            styles[column, row] = columnStyles[column];
                        }
                        else
                        {
                            styles[column, row] = new CellStyle();
                            styles[column, row].TextStyle = CombineTextStyle(columnStyles[column].TextStyle, rowDefault == null ? null : rowDefault.TextStyle, cell.TextStyle);
                            styles[column, row].Padding = CombinePadding(columnStyles[column].Padding, rowDefault == null ? null : rowDefault._Padding, cell._Padding);
                            styles[column, row].Border = CombineBorder(columnStyles[column].Border, rowDefault == null ? null : rowDefault._Border, cell._Border);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a style layer copied from the current one, optionally clones the styles of
        /// splittable cells in the range, and then makes the new layer active. Header columns and
        /// rows with their own defaults get defaults for the new layer. The range start moves past
        /// the headers when it was 0, and body columns or rows are updated when their clone flags
        /// are set.
        /// </summary>
        internal void PushStyleLayer()
        {
            // Border and format are cloned from the layer that is still active.
            CellBorder border = borders[overFlowCount].Clone(this);
            borders.Add(border);
            CellFormat cellDefault = new CellFormat(this);
            cellDefaults.Add(cellDefault);
            cellDefault.TextStyle = cellDefaults[overFlowCount].TextStyle.Clone();
            cellDefault._Border = cellDefaults[overFlowCount]._Border.Clone(this);
            cellDefault._Padding = cellDefaults[overFlowCount]._Padding.Clone(this);
            // Cell styles are cloned while overFlowCount still names the previous layer.
            if (NeedToCloneCellStyles)
            {
                for (int i = startRow; i <= endRow; i++)
                {
                    for (int j = startCol; j <= endCol; j++)
                    {
                        if (rows[i].Cells.Count > 0 && rows[i].Cells[j] != null && rows[i].Cells[j].Splittable)
                        {
                            rows[i].Cells[j].CloneStyles(this, overFlowCount);
                        }
                    }
                }
            }

            // From here on, Border and CellDefault return the new layer.
            overFlowCount++;
            if (actualRepeatRowHeaderCount > 0)
            {
                for (int i = 0; i < actualRepeatRowHeaderCount; i++)
                {
                    if (columns[i]._CellDefault != null)
                    {
                        columns[i].SetSplitCellDefault(this, overFlowCount);
                    }
                }
                // A range starting at column 0 now begins after the header columns.
                if (startCol == 0)
                {
                    startCol += actualRepeatRowHeaderCount;
                }
            }
            if (actualRepeatColumnHeaderCount > 0)
            {
                for (int i = 0; i < actualRepeatColumnHeaderCount; i++)
                {
                    if (rows[i]._CellDefault != null)
                    {
                        rows[i].SetSplitCellDefault(this, overFlowCount);
                    }
                }
                // A range starting at row 0 now begins after the header rows.
                if (startRow == 0)
                {
                    startRow += actualRepeatColumnHeaderCount;
                }
            }
            if (NeedToCloneColumnStyles)
            {
                for (int i = startCol; i <= endCol; i++)
                {
                    if (columns[i]._CellDefault != null)
                    {
                        columns[i].SetSplitCellDefault(this, overFlowCount);
                    }
                }
            }
            if (NeedToCloneRowStyles)
            {
                for (int i = startRow; i <= endRow; i++)
                {
                    if (rows[i]._CellDefault != null)
                    {
                        rows[i].SetSplitCellDefault(this, overFlowCount);
                    }
                }
            }
        }

        internal int EndRow
        {
            get
            {
                return endRow;
            }

            set
            {
                endRow = value;
            }
        }

        internal int EndCol
        {
            get
            {
                return endCol;
            }

            set
            {
                endCol = value;
            }
        }

        internal int StartCol
        {
            get
            {
                return startCol;
            }

            set
            {
                startCol = value;
            }
        }

        internal int StartRow
        {
            set
            {
                startRow = value;
            }
        }

        /// <summary>
        /// Choosing a layer clears cellStyles, so the next build uses that layer's defaults.
        /// </summary>
        internal int OverFlowCount
        {
            get
            {
                return overFlowCount;
            }

            set
            {
                overFlowCount = value;
                cellStyles = null;
            }
        }

        internal List<CellFormat> CellDefaults
        {
            get
            {
                return cellDefaults;
            }
        }

        internal List<CellBorder> Borders
        {
            get
            {
                return borders;
            }
        }

        internal bool NeedToCloneColumnStyles
        {
            get
            {
                return needToCloneColumnStyles;
            }

            set
            {
                needToCloneColumnStyles = value;
            }
        }

        internal bool NeedToCloneRowStyles
        {
            get
            {
                return needToCloneRowStyles;
            }

            set
            {
                needToCloneRowStyles = value;
            }
        }

        internal bool NeedToCloneCellStyles
        {
            get
            {
                return needToCloneCellStyles;
            }

            set
            {
                needToCloneCellStyles = value;
            }
        }
    }
}
