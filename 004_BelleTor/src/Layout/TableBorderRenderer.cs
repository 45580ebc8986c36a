/*
 * Draws the border lines of a laid-out table onto a content writer as vector strokes and glyph
 * dots, using the line lists of a TableBorderLayout and a hashtable of column widths. DrawBorders
 * is the entry point: it runs two sort passes, then four drawing passes in a fixed order: interior
 * vertical lines, interior horizontal lines, outer horizontal lines, then outer vertical lines.
 * Each pass turns a line's row and column indices into coordinates by summing column widths and
 * row heights from the layout's lists, and shifts them by half border widths. It then sends each
 * line with a positive width and a colour to a drawing helper chosen by its style. The helpers
 * share only the writer, and they set its line width, dash pattern, font and colours before they
 * draw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;
namespace Layout;

internal class TableBorderRenderer
{
	/// <summary>
	/// Supplies ColumnLines, RowLines, TableColumnLines, TableRowLines, GetRowHeights and CellList;
	/// every position lookup in this class reads from these lists.
	/// </summary>
	private readonly TableBorderLayout _layout;

	/// <summary>
	/// Column widths as Length2, read by zero-based column index. Its Count serves as the column
	/// count in GetTableWidth, GetTopBorderOffsets and SortRowLines, so those lookups expect keys 0
	/// to Count - 1.
	/// </summary>
	private readonly Hashtable _columnWidths;

	/// <summary>
	/// Sizes the per-row offset array in DrawRowLines to rowCount + 1 slots, so row indices there
	/// run from 0 to rowCount. It also bounds the fallback scan in GetFirstColumnBorderWidth and
	/// the row passes in SortColumnLines.
	/// </summary>
	private readonly int _rowCount;

	private readonly int _columnCount;

	/// <summary>
	/// Set from the constructor's startColumnIndex; GetColumnLineY begins its walk over rows at
	/// this index instead of at zero.
	/// </summary>
	private int _startIndex;

	internal TableBorderRenderer(TableBorderLayout emu, Hashtable widthHT, int colCount, int rowCount, int startColumnIndex)
	{
		_layout = emu;
		_columnWidths = widthHT;
		_rowCount = rowCount;
		_columnCount = colCount;
		_startIndex = startColumnIndex;
	}

	private void DrawColumnLines(ContentWriter writer, Length2 xLocation, Length2 yLocation)
	{
		List<TableCell> columnLines = _layout.ColumnLines;
		Length2 firstBorderWidth = GetTableColumnBorderWidth(0, 0);
		// Interior vertical lines start half of the outer border width at row 0, column 0 to the
		// right of the given x; a 2-unit outer border shifts them all right by 1.
		Length2 startX = Length2.Add(xLocation, Length2.FromDouble((float)Length2.FromDouble(firstBorderWidth) / 2f));
		Length2 startY = yLocation;
		// Per-column y corrections built from the row-0 lines, indexed below by each line's
		// column.
		Length2[] topOffsets = GetTopBorderOffsets();
		for (int i = 0; i < columnLines.Count; i++)
		{
			// y is rebuilt from startY for every line by summing the heights of the rows above it,
			// so the order of the list does not affect where a line is placed.
			yLocation = GetColumnLineY(startY, columnLines[i].RowIndex, columnLines[i].ColumnIndex);
			// Each line sits at the right edge of its column: ColumnIndex + 1 sums the widths of
			// columns 0 through ColumnIndex. With widths 50 and 30, a line in column 1 lands 80
			// units from startX.
			xLocation = Length2.Add(startX, GetColumnOffset(columnLines[i].ColumnIndex + 1));
			yLocation = Length2.Add(yLocation, topOffsets[columnLines[i].ColumnIndex]);
			// Lines with zero or negative width or no colour are skipped, and a style not listed
			// in the switch draws nothing.
			if (Length2.GreaterThan(columnLines[i].BorderWidth, Length2.Zero) && columnLines[i].Color != null)
			{
				switch (columnLines[i].Style)
				{
				case BorderStyleKind.Solid:
					DrawSolidVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color);
					break;
				case BorderStyleKind.Double:
					DrawDoubleVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color);
					break;
				case BorderStyleKind.Dashed:
					DrawDashedVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color);
					break;
				case BorderStyleKind.Dotted:
					DrawDottedVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Inset:
					// Groove and inset draw the first half in the given colour and the second
					// darkened; ridge and outset pass false, which swaps the two halves.
					DrawTwoToneVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color, sameStyle: true);
					break;
				case BorderStyleKind.Ridge:
				case BorderStyleKind.Outset:
					DrawTwoToneVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(columnLines[i].BorderWidth), (float)Length2.FromDouble(columnLines[i].RowHeight), columnLines[i].Color, sameStyle: false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Draws interior horizontal lines. rowOffsets stores, per row, the shift applied to a column-0
	/// line without DisplayTop, so later columns in that row can reuse it. firstColumnWidths stores
	/// column 0's left border width for each row.
	/// </summary>
	private void DrawRowLines(ContentWriter writer, Length2 xLocation, Length2 yLocation)
	{
		List<TableCell> rowLines = _layout.RowLines;
		Length2 startX = xLocation;
		int lastRow = -1;
		// Moves all lines down by half the thickest header border, the same starting shift that
		// DrawTableRowLines applies.
		Length2 headerOffset = GetMaxHeaderBorderHalfWidth();
		yLocation = Length2.Add(yLocation, headerOffset);
		Length2 halfBorder = Length2.FromDouble((float)Length2.FromDouble(GetTableColumnBorderWidth(0, 0)) / 2f);
		Length2 startY = yLocation;
		Length2 leftBorderWidth = Length2.Zero;
		Hashtable firstColumnWidths = new Hashtable();
		Length2[] rowOffsets = new Length2[_rowCount + 1];
		float lineY = 0f;
		for (int i = 0; i < rowLines.Count; i++)
		{
			// lineY holds the horizontal length of the stroke, which is the cell's width.
			lineY = (float)Length2.FromDouble(rowLines[i].CellWidth);
			leftBorderWidth = rowLines[i].LeftBorderWidth;
			// Only the first line of each row, in list order, recomputes y; later lines in the
			// same row keep the previous y.
			if (lastRow != rowLines[i].RowIndex)
			{
				if (rowLines[i].ColumnIndex == 0)
				{
					// Keyed by row index. GetFirstColumnBorderWidth reads these entries back
					// for later segments.
					firstColumnWidths[rowLines[i].RowIndex] = leftBorderWidth;
				}
				yLocation = GetRowLineY(startY, rowLines[i], rowLines);
				if (rowLines[i].ColumnIndex == 0)
				{
					if (rowLines[i].DisplayTop)
					{
						// Column 0 with a top border starts left of the outer half-border by its
						// own left border width; a half-border of 1 and a left border of 0.5 give
						// startX + 0.5.
						xLocation = Length2.Subtract(Length2.Add(startX, halfBorder), leftBorderWidth);
					}
					else
					{
						// Without DisplayTop, column 0 starts a full outer border width right of
						// startX, and that shift is stored for the row so later columns of the row
						// line up with it.
						xLocation = Length2.Add(Length2.Add(startX, halfBorder), halfBorder);
						rowOffsets[rowLines[i].RowIndex] = Length2.FromDouble((float)Length2.FromDouble(halfBorder) * 2f);
					}
				}
				else if (rowLines[i].DisplayTop)
				{
					xLocation = Length2.Add(Length2.Add(startX, halfBorder), leftBorderWidth);
				}
				else
				{
					// Uses the row's stored offset, which stays zero unless a column-0 line
					// without DisplayTop was seen for that row.
					xLocation = Length2.Add(Length2.Add(startX, halfBorder), rowOffsets[rowLines[i].RowIndex]);
				}
			}
			else
			{
				xLocation = startX;
				if (rowLines[i].DisplayTop)
				{
					if (rowLines[i].ColumnIndex == 0)
					{
						xLocation = Length2.Subtract(Length2.Add(startX, halfBorder), leftBorderWidth);
					}
					else
					{
						xLocation = Length2.Add(Length2.Add(startX, halfBorder), rowOffsets[rowLines[i].RowIndex]);
						// A later column with a top border is pulled left by column 0's left
						// border width for this row, or by a nearby row's stored width when this
						// row has none.
						xLocation = Length2.Subtract(xLocation, GetFirstColumnBorderWidth(rowLines[i].RowIndex, firstColumnWidths));
					}
				}
				else if (rowLines[i].ColumnIndex == 0)
				{
					xLocation = Length2.Add(Length2.Add(startX, halfBorder), halfBorder);
					rowOffsets[rowLines[i].RowIndex] = Length2.FromDouble((float)Length2.FromDouble(halfBorder) * 2f);
				}
				else
				{
					xLocation = Length2.Add(startX, rowOffsets[rowLines[i].RowIndex]);
				}
			}
			if (rowLines[i].ColumnIndex > 0)
			{
				// Columns after the first move right by the summed widths of all columns to their
				// left.
				xLocation = Length2.Add(xLocation, GetColumnOffset(rowLines[i].ColumnIndex));
			}
			if (Length2.GreaterThan(rowLines[i].BorderWidth, Length2.Zero) && rowLines[i].Color != null)
			{
				switch (rowLines[i].Style)
				{
				case BorderStyleKind.Solid:
					DrawSolidHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color);
					break;
				case BorderStyleKind.Double:
					DrawDoubleHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color);
					break;
				case BorderStyleKind.Dashed:
					DrawDashedHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color);
					break;
				case BorderStyleKind.Dotted:
					DrawDottedHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Inset:
					DrawTwoToneHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color, sameStyle: true);
					break;
				case BorderStyleKind.Ridge:
				case BorderStyleKind.Outset:
					DrawTwoToneHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(rowLines[i].BorderWidth), lineY, rowLines[i].Color, sameStyle: false);
					break;
				}
			}
			// Keeps the previous line's row, so that consecutive lines of one row share a y.
			lastRow = rowLines[i].RowIndex;
		}
	}

	/// <summary>
	/// Draws the outer vertical borders. Their y comes from GetColumnYPosition, which looks in this
	/// same list for the heights of earlier rows in the same column.
	/// </summary>
	private void DrawTableColumnLines(ContentWriter writer, Length2 xLocation, Length2 yLocation)
	{
		List<TableCell> tableColumnLines = _layout.TableColumnLines;
		int columnIndex = 0;
		Length2 startX = xLocation;
		Length2 startY = yLocation;
		Length2 headerOffset = GetMaxHeaderBorderHalfWidth();
		for (int i = 0; i < tableColumnLines.Count; i++)
		{
			// Half of this line's outer border width, looked up by its row and column; it is used
			// only when placing a right border.
			Length2 halfBorder = Length2.FromDouble((float)Length2.FromDouble(GetTableColumnBorderWidth(tableColumnLines[i].RowIndex, tableColumnLines[i].ColumnIndex)) / 2f);
			// Lines with RowIndex -1 belong to the header row and are placed by their
			// OriginalRowIndex instead.
			if (tableColumnLines[i].RowIndex == -1)
			{
				yLocation = GetColumnYPosition(startY, tableColumnLines[i].OriginalRowIndex, tableColumnLines, tableColumnLines[i].ColumnIndex);
			}
			else
			{
				yLocation = GetColumnYPosition(startY, tableColumnLines[i].RowIndex, tableColumnLines, tableColumnLines[i].ColumnIndex);
			}
			columnIndex = tableColumnLines[i].ColumnIndex;
			// With a single column width, column index 1 is the right border of column 0, so the
			// header lookup uses column 0.
			if (tableColumnLines[i].ColumnIndex == 1 && _columnWidths.Count == 1)
			{
				columnIndex = 0;
			}
			Length2 columnHeaderOffset = GetHeaderBorderHalfWidth(columnIndex);
			// Moves a line down by the thickest header half-width minus its own column's header
			// half-width; a maximum of 1.5 against 0.5 moves it down by 1.
			yLocation = Length2.Add(yLocation, Length2.Subtract(headerOffset, columnHeaderOffset));
			if (tableColumnLines[i].IsRightBorder)
			{
				// Right borders go at startX plus the total table width plus their own half width.
				// xLocation is reassigned only here, so other lines use the current value, which
				// starts at the table's left x.
				xLocation = startX;
				xLocation = Length2.Add(xLocation, Length2.Add(GetTableWidth(), halfBorder));
			}
			if (Length2.GreaterThan(tableColumnLines[i].BorderWidth, Length2.Zero) && tableColumnLines[i].Color != null)
			{
				switch (tableColumnLines[i].Style)
				{
				case BorderStyleKind.Solid:
					DrawSolidVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color);
					break;
				case BorderStyleKind.Double:
					DrawDoubleVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color);
					break;
				case BorderStyleKind.Dashed:
					DrawDashedVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color);
					break;
				case BorderStyleKind.Dotted:
					DrawDottedVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Inset:
					DrawTwoToneVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color, sameStyle: true);
					break;
				case BorderStyleKind.Ridge:
				case BorderStyleKind.Outset:
					DrawTwoToneVertical(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocation), (float)Length2.FromDouble(tableColumnLines[i].BorderWidth), (float)Length2.FromDouble(tableColumnLines[i].RowHeight), tableColumnLines[i].Color, sameStyle: false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Draws the outer horizontal borders, including header lines with RowIndex -1. lastRow only
	/// grows, so a line whose row is lower than one already seen resets neither x nor y.
	/// </summary>
	private void DrawTableRowLines(ContentWriter writer, Length2 xLocation, Length2 yLocationBase, Length2 yLocationHeader)
	{
		List<TableCell> tableRowLines = _layout.TableRowLines;
		int lastRow = int.MinValue;
		Length2 startX = xLocation;
		Length2 startY = yLocationBase;
		Length2 headerOffset = GetMaxHeaderBorderHalfWidth();
		yLocationBase = Length2.Add(yLocationBase, headerOffset);
		Length2 halfColumnBorder = Length2.FromDouble((float)Length2.FromDouble(GetTableColumnBorderWidth(0, 0)) / 2f);
		Length2 rowBorderOffset = Length2.Zero;
		Length2 firstCellBorderOffset = Length2.Zero;
		float lineY = 0f;
		for (int i = 0; i < tableRowLines.Count; i++)
		{
			// Skips negative row indices other than the header marker -1.
			if (tableRowLines[i].RowIndex != -1 && tableRowLines[i].RowIndex < 0)
			{
				continue;
			}
			lineY = (float)Length2.FromDouble(tableRowLines[i].CellWidth);
			// Keeps half the width of the latest column-0 line; this value aligns later segments
			// of the bottom row.
			if (tableRowLines[i].ColumnIndex == 0)
			{
				firstCellBorderOffset = Length2.FromDouble((float)Length2.FromDouble(tableRowLines[i].BorderWidth) / 2f);
			}
			// x starts at the line's column offset, found by walking the earlier cells of its row
			// in this list.
			xLocation = Length2.Add(startX, GetColumnOffset(i, tableRowLines));
			if (lastRow == tableRowLines[i].RowIndex)
			{
				// Only later segments of the bottom row (RowIndex == _rowCount) are shifted, by
				// the outer half-border minus the first cell's half width; 1 - 0.75 gives 0.25.
				if (tableRowLines[i].RowIndex == _rowCount)
				{
					xLocation = Length2.Add(xLocation, Length2.Subtract(halfColumnBorder, firstCellBorderOffset));
				}
			}
			else if (lastRow < tableRowLines[i].RowIndex && tableRowLines[i].RowIndex != -1)
			{
				// The first line of a new body row starts at startX, and y becomes startY +
				// yLocationHeader, which drops the header shift added to the base y. Header lines
				// keep startY plus half the thickest header border.
				yLocationBase = Length2.Add(startY, yLocationHeader);
				xLocation = startX;
				// The shift is skipped only when the previous row was the header. With no header
				// lines, lastRow is still int.MinValue, so the first body row is shifted too.
				if (lastRow != -1)
				{
					rowBorderOffset = Length2.FromDouble((float)Length2.FromDouble(tableRowLines[i].BorderWidth) / 2f);
					xLocation = Length2.Add(xLocation, Length2.Subtract(halfColumnBorder, rowBorderOffset));
				}
			}
			if (Length2.GreaterThan(tableRowLines[i].BorderWidth, Length2.Zero) && tableRowLines[i].Color != null)
			{
				switch (tableRowLines[i].Style)
				{
				case BorderStyleKind.Solid:
					DrawSolidHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color);
					break;
				case BorderStyleKind.Double:
					DrawDoubleHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color);
					break;
				case BorderStyleKind.Dashed:
					DrawDashedHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color);
					break;
				case BorderStyleKind.Dotted:
					DrawDottedHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Inset:
					DrawTwoToneHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color, sameStyle: true);
					break;
				case BorderStyleKind.Ridge:
				case BorderStyleKind.Outset:
					DrawTwoToneHorizontal(writer, (float)Length2.FromDouble(xLocation), (float)Length2.FromDouble(yLocationBase), (float)Length2.FromDouble(tableRowLines[i].BorderWidth), lineY, tableRowLines[i].Color, sameStyle: false);
					break;
				}
			}
			if (lastRow < tableRowLines[i].RowIndex)
			{
				lastRow = tableRowLines[i].RowIndex;
			}
		}
	}

	/// <summary>
	/// Returns the stored column-0 left border width for a row, with fallbacks when the row has
	/// none. A row above Count - 1 uses the entry keyed Count - 1, another positive row uses row -
	/// 1, and row 0 scans upward for the first stored row below _rowCount. With entries for rows 0
	/// and 1, a request for row 4 returns row 1's width. Returns zero when nothing is stored.
	/// </summary>
	private Length2 GetFirstColumnBorderWidth(int row, Hashtable cellWidth)
	{
		if (cellWidth.ContainsKey(row))
		{
			return (Length2)cellWidth[row];
		}
		if (cellWidth.Count > 0)
		{
			if (row > cellWidth.Count - 1)
			{
				return (Length2)cellWidth[cellWidth.Count - 1];
			}
			if (row > 0)
			{
				return (Length2)cellWidth[row - 1];
			}
			for (int i = row + 1; i < _rowCount; i++)
			{
				if (cellWidth.ContainsKey(i))
				{
					return (Length2)cellWidth[i];
				}
			}
			return Length2.Zero;
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Adds the heights of the rows above rowIndex in column col. GetRowHeight reports how many
	/// rows the found line covers (RowSpan + MergedElementCount), and those rows are skipped at
	/// once; a row with no line adds zero and advances by one. For rowIndex 3, a row-0 line with
	/// span 2 and height 20 followed by no line in row 2 gives y + 20.
	/// </summary>
	private Length2 GetColumnYPosition(Length2 yPosition, int rowIndex, List<TableCell> rowLine, int col)
	{
		Length2 rowHeight = Length2.Zero;
		int currentRow = 0;
		while (currentRow < rowIndex)
		{
			int row = 0;
			rowHeight = GetRowHeight(currentRow, col, rowLine, ref row);
			currentRow += row;
			if (row == 0)
			{
				currentRow++;
			}
			yPosition = Length2.Add(yPosition, rowHeight);
		}
		return yPosition;
	}

	/// <summary>
	/// The first match wins: a line in the given row and column, or a header line whose
	/// OriginalRowIndex is that row. When nothing matches, row is left as the caller set it, which
	/// is zero.
	/// </summary>
	private Length2 GetRowHeight(int rowIndex, int col, List<TableCell> runningRowHeigth, ref int row)
	{
		for (int i = 0; i < runningRowHeigth.Count; i++)
		{
			if (runningRowHeigth[i].RowIndex == rowIndex && runningRowHeigth[i].ColumnIndex == col)
			{
				row = runningRowHeigth[i].RowSpan + runningRowHeigth[i].MergedElementCount;
				return runningRowHeigth[i].RowHeight;
			}
			if (runningRowHeigth[i].RowIndex == -1 && runningRowHeigth[i].OriginalRowIndex == rowIndex && runningRowHeigth[i].ColumnIndex == col)
			{
				row = runningRowHeigth[i].RowSpan + runningRowHeigth[i].MergedElementCount;
				return runningRowHeigth[i].RowHeight;
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Sums row heights for column col from _startIndex up to, but not including, rowIndex;
	/// int.MaxValue stands for past the last row and becomes _rowCount + 1. A row with a line in
	/// ColumnLines uses that line's RowHeight; a row without one uses the stored height from
	/// GetRowHeights. The first row, and any row after another row without a line, also adds a
	/// top-border offset.
	/// </summary>
	private Length2 GetColumnLineY(Length2 yPosition, int rowIndex, int col)
	{
		Length2? lineHeight = null;
		List<TableCell> columnLines = _layout.ColumnLines;
		if (rowIndex == int.MaxValue)
		{
			rowIndex = _rowCount + 1;
		}
		int row = 0;
		bool previousMissing = false;
		int i = _startIndex;
		while (i < rowIndex)
		{
			lineHeight = FindColumnLineHeight(i, col, columnLines, ref row);
			if (!lineHeight.HasValue)
			{
				yPosition = Length2.Add(yPosition, GetStoredRowHeight(i, col));
				if (i == _startIndex || previousMissing)
				{
					// The offset is twice the top border width of a line further left in this row.
					// When that is zero, twice the cell's OriginalTopWidth from CellList is used,
					// so CellList must hold row i and column col.
					Length2 topOffset = GetTopBorderOffset(i, col, columnLines);
					if (Length2.Equal(topOffset, Length2.Zero))
					{
						topOffset = Length2.Add(_layout.CellList[i][col].BoxStyles.Border.OriginalTopWidth, _layout.CellList[i][col].BoxStyles.Border.OriginalTopWidth);
					}
					yPosition = Length2.Add(yPosition, topOffset);
				}
				previousMissing = true;
			}
			else
			{
				yPosition = Length2.Add(yPosition, lineHeight.Value);
				previousMissing = false;
			}
			// Skips the rows merged into the found line: a row-0 line with MergedElementCount 1
			// covers rows 0 and 1, so i jumps from 0 to 2.
			i += row + 1;
			row = 0;
		}
		return yPosition;
	}

	/// <summary>
	/// For each distinct row index up to the line's row, adds the height of the first line with
	/// that row in list order. Rows still missing are then filled from a line in an earlier row at
	/// or left of this column, searched from position j onward. With lines [row 0 col 0 h10, row 0
	/// col 1 h10, row 2 col 0 h12] and a target in row 2, col 1, the result is 10 + 12, plus 10 for
	/// row 1, giving 32.
	/// </summary>
	private Length2 GetRowLineY(Length2 yPosition, TableCell rowLine, List<TableCell> runningRowHeigth)
	{
		int rowIndex = rowLine.RowIndex;
		int columnIndex = rowLine.ColumnIndex;
		List<int> countedRows = new List<int>();
		int currentRow = 0;
		for (int i = 0; i < runningRowHeigth.Count; i++)
		{
			currentRow = runningRowHeigth[i].RowIndex;
			if (currentRow <= rowIndex && !countedRows.Contains(currentRow))
			{
				yPosition = Length2.Add(yPosition, runningRowHeigth[i].RowHeight);
				countedRows.Add(runningRowHeigth[i].RowIndex);
			}
		}
		if (countedRows.Count < rowIndex + 1)
		{
			for (int j = 0; j < rowIndex + 1; j++)
			{
				if (countedRows.Contains(j))
				{
					continue;
				}
				for (int k = j; k < runningRowHeigth.Count; k++)
				{
					if (runningRowHeigth[k].RowIndex < j && columnIndex + 1 > runningRowHeigth[k].ColumnIndex)
					{
						yPosition = Length2.Add(yPosition, runningRowHeigth[k].RowHeight);
						break;
					}
				}
			}
		}
		return yPosition;
	}

	/// <summary>
	/// Returns null rather than zero when no line matches, so GetColumnLineY can tell a missing row
	/// from a zero-height one; row receives the match's MergedElementCount.
	/// </summary>
	private Length2? FindColumnLineHeight(int rowIndex, int col, List<TableCell> runningRowHeigth, ref int row)
	{
		for (int i = 0; i < runningRowHeigth.Count; i++)
		{
			if (runningRowHeigth[i].RowIndex == rowIndex && col == runningRowHeigth[i].ColumnIndex)
			{
				row = runningRowHeigth[i].MergedElementCount;
				return runningRowHeigth[i].RowHeight;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the height of the first GetRowHeights entry for the row and column, or zero when
	/// there is none.
	/// </summary>
	private Length2 GetStoredRowHeight(int rowIndex, int col)
	{
		List<TableCell> getRowHeights = _layout.GetRowHeights;
		TableCell cell = null;
		for (int i = 0; i < getRowHeights.Count; i++)
		{
			cell = getRowHeights[i];
			if (cell.RowIndex == rowIndex && cell.ColumnIndex == col)
			{
				return cell.RowHeight;
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Scans from the end, so the last matching line in list order wins. It matches a line in the
	/// row strictly left of col; column 0 has nothing to its left and takes any line in the row.
	/// Returns twice TopBorderWidth, so 0.75 gives 1.5.
	/// </summary>
	private Length2 GetTopBorderOffset(int rowIndex, int col, List<TableCell> runningRowHeigth)
	{
		for (int i = runningRowHeigth.Count - 1; i >= 0; i--)
		{
			if (runningRowHeigth[i].RowIndex == rowIndex && col > runningRowHeigth[i].ColumnIndex)
			{
				return Length2.Add(runningRowHeigth[i].TopBorderWidth, runningRowHeigth[i].TopBorderWidth);
			}
		}
		if (col == 0)
		{
			for (int j = runningRowHeigth.Count - 1; j >= 0; j--)
			{
				if (runningRowHeigth[j].RowIndex == rowIndex)
				{
					return Length2.Add(runningRowHeigth[j].TopBorderWidth, runningRowHeigth[j].TopBorderWidth);
				}
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// The sum of all column widths; the right outer border is placed from this total.
	/// </summary>
	private Length2 GetTableWidth()
	{
		Length2 width = Length2.Zero;
		for (int i = 0; i < _columnWidths.Count; i++)
		{
			width = Length2.Add(width, (Length2)_columnWidths[i]);
		}
		return width;
	}

	/// <summary>
	/// a is compared with row indices and b with the column index. A line in column b matches when
	/// a falls in RowIndex to RowIndex + RowSpan - 1; RowIndex 1 with RowSpan 3 covers rows 1 to 3.
	/// The first match wins, and the result is zero when the list is null or nothing matches.
	/// </summary>
	private Length2 GetTableColumnBorderWidth(int a, int b)
	{
		if (_layout.TableColumnLines != null)
		{
			for (int i = 0; i < _layout.TableColumnLines.Count; i++)
			{
				int rowIndex = _layout.TableColumnLines[i].RowIndex;
				int rowSpan = _layout.TableColumnLines[i].RowSpan;
				if (_layout.TableColumnLines[i].ColumnIndex == b && (rowIndex == a || (rowIndex < a && rowIndex + rowSpan - 1 >= a)))
				{
					return _layout.TableColumnLines[i].BorderWidth;
				}
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Returns half the width of the first header line covering column a. A header line at column c
	/// with MergedElementCount m covers columns c to c + m; c 1 and m 2 cover columns 1, 2 and 3.
	/// </summary>
	private Length2 GetHeaderBorderHalfWidth(int a)
	{
		if (_layout.TableRowLines != null)
		{
			for (int i = 0; i < _layout.TableRowLines.Count; i++)
			{
				int rowIndex = _layout.TableRowLines[i].RowIndex;
				int mergedElementCount = _layout.TableRowLines[i].MergedElementCount;
				if (rowIndex == -1 && (_layout.TableRowLines[i].ColumnIndex == a || (_layout.TableRowLines[i].ColumnIndex < a && _layout.TableRowLines[i].ColumnIndex + mergedElementCount >= a)))
				{
					return Length2.FromDouble((float)Length2.FromDouble(_layout.TableRowLines[i].BorderWidth) / 2f);
				}
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Returns half of the thickest header line, or zero when there are no header lines or the list
	/// is null. GetTopBorderOffsets doubles it back to the full width.
	/// </summary>
	private Length2 GetMaxHeaderBorderHalfWidth()
	{
		Length2 maxWidth = Length2.Zero;
		if (_layout.TableRowLines != null)
		{
			for (int i = 0; i < _layout.TableRowLines.Count; i++)
			{
				if (_layout.TableRowLines[i].RowIndex == -1 && Length2.LessThan(maxWidth, _layout.TableRowLines[i].BorderWidth))
				{
					maxWidth = _layout.TableRowLines[i].BorderWidth;
				}
			}
			return Length2.FromDouble((float)Length2.FromDouble(maxWidth) / 2f);
		}
		return maxWidth;
	}

	/// <summary>
	/// Sums the widths of columns 0 to index - 1; widths 50, 30 and 20 with index 2 give 80, and
	/// index 0 gives zero.
	/// </summary>
	private Length2 GetColumnOffset(int index)
	{
		Length2 offset = Length2.Zero;
		for (int i = 0; i < index; i++)
		{
			offset = Length2.Add(offset, (Length2)_columnWidths[i]);
		}
		return offset;
	}

	/// <summary>
	/// Builds the x offset of the line at list position currentIndex from the widths of the cells
	/// to its left. GetCellWidth moves i past merged columns, so a merged cell adds its width once.
	/// When a column has no cell in the current row, rows above are searched upward; if none has
	/// one, the plain width from _columnWidths is used.
	/// </summary>
	private Length2 GetColumnOffset(int currentIndex, List<TableCell> rowLine)
	{
		Length2 offset = Length2.Zero;
		int columnIndex = rowLine[currentIndex].ColumnIndex;
		int rowIndex = rowLine[currentIndex].RowIndex;
		Length2 cellWidth = Length2.Zero;
		int previousRow = 0;
		for (int i = 0; i < columnIndex; i++)
		{
			cellWidth = GetCellWidth(rowIndex, ref i, rowLine);
			if (Length2.Equal(cellWidth, Length2.Zero))
			{
				previousRow = rowIndex - 1;
				int startColumn = i;
				for (; Length2.Equal(cellWidth, Length2.Zero) && previousRow >= 0; previousRow--)
				{
					cellWidth = GetCellWidth(previousRow, ref i, rowLine);
				}
				if (Length2.Equal(cellWidth, Length2.Zero) && previousRow < 0)
				{
					i = startColumn;
					if (Length2.Equal(cellWidth, Length2.Zero))
					{
						cellWidth = (Length2)_columnWidths[i];
					}
				}
			}
			else
			{
				rowIndex++;
			}
			offset = Length2.Add(offset, cellWidth);
		}
		return offset;
	}

	/// <summary>
	/// Matches on OriginalColumnIndex, not ColumnIndex. On a match, col grows by
	/// MergedElementCount: col 1 with 2 merged becomes 3, and the caller's i++ then moves to column
	/// 4.
	/// </summary>
	private Length2 GetCellWidth(int row, ref int col, List<TableCell> rowLine)
	{
		for (int i = 0; i < rowLine.Count; i++)
		{
			if (rowLine[i].RowIndex == row && rowLine[i].OriginalColumnIndex == col)
			{
				col = col + rowLine[i].MergedElementCount;
				return rowLine[i].CellWidth;
			}
		}
		return Length2.Zero;
	}

	/// <summary>
	/// Builds per-column y corrections for interior vertical lines: the full thickest header width
	/// minus twice each row-0 line's TopBorderWidth, for every column the line spans. Columns
	/// passed over without a row-0 line get zero. Lines are consumed in list order, with columns
	/// filled left to right.
	/// </summary>
	private Length2[] GetTopBorderOffsets()
	{
		List<TableCell> columnLines = _layout.ColumnLines;
		Length2 headerBorder = Length2.FromDouble((float)Length2.FromDouble(GetMaxHeaderBorderHalfWidth()) * 2f);
		Length2[] offsets = new Length2[_columnWidths.Count];
		int column = 0;
		for (int i = 0; i < columnLines.Count; i++)
		{
			if (columnLines[i].RowIndex == 0)
			{
				if (columnLines[i].ColumnIndex > column)
				{
					offsets[column] = Length2.Zero;
					column++;
					// Retries the same line after zeroing a skipped column, so a line at column 2
					// with nothing before it first zeroes columns 0 and 1.
					i--;
				}
				else
				{
					Length2 topBorder = Length2.FromDouble((float)Length2.FromDouble(columnLines[i].TopBorderWidth) * 2f);
					// With a thickest header border of 2, a row-0 line at original column 0 with
					// ColSpan 2 and TopBorderWidth 0.5 sets columns 0 and 1 to 2 - 1 = 1.
					for (int j = column; j < columnLines[i].OriginalColumnIndex + columnLines[i].ColSpan; j++)
					{
						offsets[column] = Length2.Subtract(headerBorder, topBorder);
						column++;
					}
				}
			}
		}
		return offsets;
	}

	/// <summary>
	/// Collects lines column by column into a new local list by rescanning the input once per
	/// column index below _columnWidths.Count. The do-while ends only when a pass leaves i past
	/// zero, which needs a non-empty list; DrawBorders checks Count before calling.
	/// </summary>
	private void SortRowLines(List<TableCell> rowLines)
	{
		List<TableCell> sorted = new List<TableCell>();
		int column = 0;
		int i = 0;
		do
		{
			for (; i < rowLines.Count; i++)
			{
				if (rowLines[i].ColumnIndex == column)
				{
					sorted.Add(rowLines[i]);
				}
			}
			column++;
			if (column < _columnWidths.Count)
			{
				i = 0;
			}
		}
		while (i == 0);
		rowLines = sorted;
	}

	/// <summary>
	/// Collects lines row by row, for rows 0 to _rowCount - 1, into a new local list. Like
	/// SortRowLines, it needs a non-empty input for the do-while to end.
	/// </summary>
	private void SortColumnLines(List<TableCell> columnLines)
	{
		List<TableCell> sorted = new List<TableCell>();
		int row = 0;
		int i = 0;
		do
		{
			for (; i < columnLines.Count; i++)
			{
				if (columnLines[i].RowIndex == row)
				{
					sorted.Add(columnLines[i]);
				}
			}
			row++;
			if (row < _rowCount)
			{
				i = 0;
			}
		}
		while (i == 0);
		columnLines = sorted;
	}

	/// <summary>
	/// Strokes one segment from (x, y) to (x, y + cellHeight) at the border width. Write_m_,
	/// Write_l_ and Write_S are named after the PDF move, line and stroke operators.
	/// </summary>
	private void DrawSolidVertical(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellHeight, Color2 borderColor)
	{
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(borderWidth);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation, yLocation + cellHeight);
		graphicPage.SetStrokeColor(borderColor);
		graphicPage.Write_S();
	}

	private void DrawSolidHorizontal(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellWidth, Color2 borderColor)
	{
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(borderWidth);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation);
		graphicPage.SetStrokeColor(borderColor);
		graphicPage.Write_S();
	}

	/// <summary>
	/// Splits the border width w into thirds: two strokes of width w/3, centred at x - w/3 and x +
	/// w/3, leave a w/3 gap. With w = 3, 1-unit lines sit at x - 1 and x + 1, and both subpaths
	/// share one stroke.
	/// </summary>
	private void DrawDoubleVertical(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellHeight, Color2 borderColor)
	{
		xLocation -= borderWidth / 2f;
		float lineWidth = borderWidth / 3f;
		xLocation += lineWidth / 2f;
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(lineWidth);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation, yLocation + cellHeight);
		graphicPage.SetStrokeColor(borderColor);
		graphicPage.Write_m_(xLocation + lineWidth * 2f, yLocation);
		graphicPage.Write_l_(xLocation + lineWidth * 2f, yLocation + cellHeight);
		graphicPage.Write_S();
	}

	/// <summary>
	/// Works the same way as the vertical double line, but offsets the two strokes along y instead
	/// of x.
	/// </summary>
	private void DrawDoubleHorizontal(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellWidth, Color2 borderColor)
	{
		yLocation -= borderWidth / 2f;
		float lineWidth = borderWidth / 3f;
		yLocation += lineWidth / 2f;
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(lineWidth);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation);
		graphicPage.SetStrokeColor(borderColor);
		graphicPage.Write_m_(xLocation, yLocation + lineWidth * 2f);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation + lineWidth * 2f);
		graphicPage.Write_S();
	}

	/// <summary>
	/// Moves x left by half the width and places one glyph at each step of the glyph's own width.
	/// Dots start one border width below y and stop before the original y + cellHeight, and each
	/// dot gets its own text matrix.
	/// </summary>
	private void DrawDottedVertical(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellHeight, Color2 borderColor)
	{
		xLocation -= borderWidth / 2f;
		yLocation += borderWidth;
		cellHeight -= borderWidth;
		char[] textChars = new char[1] { 'l' };
		float dotWidth = SetDotFont(graphicPage, borderWidth, borderColor);
		float characterSpacing = 0f;
		graphicPage.Write_Tc(characterSpacing);
		float dotY = yLocation;
		while (dotY < yLocation + cellHeight)
		{
			graphicPage.Write_Tm(xLocation, dotY);
			graphicPage.ShowText(textChars, 0, textChars.Length, false);
			dotY += characterSpacing + dotWidth;
		}
	}

	/// <summary>
	/// Emits all the dots as one text run. GetDotCount spreads the leftover length as character
	/// spacing, so the run spans cellWidth.
	/// </summary>
	private void DrawDottedHorizontal(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellWidth, Color2 borderColor)
	{
		yLocation += borderWidth / 2f;
		float dotWidth = SetDotFont(graphicPage, borderWidth, borderColor);
		float characterSpacing = 0f;
		int dotCount = GetDotCount(cellWidth, dotWidth, out characterSpacing);
		char[] dots = new char[dotCount];
		for (int i = 0; i < dotCount; i++)
		{
			dots[i] = 'l';
		}
		graphicPage.Write_Tc(characterSpacing);
		graphicPage.Write_Tm(xLocation, yLocation);
		graphicPage.ShowText(dots, 0, dots.Length, false);
	}

	/// <summary>
	/// Sets ZapfDingbats at a size equal to the border width and sets both stroke and fill colours.
	/// Returns the width of one 'l' glyph at that size, which the dotted helpers use as the dot
	/// size.
	/// </summary>
	private float SetDotFont(ContentWriter graphicPage, float borderWidth, Color2 borderColor)
	{
		PdfFont font = PdfFont.ZapfDingbats;
		float fontSize = borderWidth;
		graphicPage.SetFont(font, fontSize);
		graphicPage.SetTextMode();
		graphicPage.SetStrokeColor(borderColor);
		graphicPage.SetFillColor(borderColor);
		return font.GetTextWidth(new char[1] { 'l' }, fontSize);
	}

	/// <summary>
	/// lineWidth carries the line's length and length the glyph width. count = round(lineWidth /
	/// length / 2), so about half the line is glyphs, and the rest is shared as spacing after each
	/// glyph. A 20-unit line with 2-unit dots gives 5 dots and 2 units of spacing, a 4-unit pitch
	/// over 20 units.
	/// </summary>
	private int GetDotCount(float lineWidth, float length, out float xPositionBetweenChar)
	{
		int count = (int)Math.Round(lineWidth / length / 2f);
		float remaining = lineWidth - (float)count * length;
		xPositionBetweenChar = remaining / (float)count;
		return count;
	}

	private void DrawDashedVertical(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellHeight, Color2 borderColor)
	{
		SetDashStyle(graphicPage, borderWidth, borderColor);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation, yLocation + cellHeight);
		graphicPage.Write_S();
	}

	private void DrawDashedHorizontal(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellWidth, Color2 borderColor)
	{
		SetDashStyle(graphicPage, borderWidth, borderColor);
		graphicPage.Write_m_(xLocation, yLocation);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation);
		graphicPage.Write_S();
	}

	/// <summary>
	/// Makes the dash and the gap both twice the border width; a width of 1.5 gives 3 units on and
	/// 3 off.
	/// </summary>
	private void SetDashStyle(ContentWriter graphicPage, float borderWidth, Color2 borderColor)
	{
		float[] dashPattern = new float[2]
		{
			borderWidth * 2f,
			borderWidth * 2f
		};
		graphicPage.SetLineStyle(new DashPattern(dashPattern));
		graphicPage.SetLineWidth(borderWidth);
		graphicPage.SetStrokeColor(borderColor);
	}

	/// <summary>
	/// Halves the width and draws two strokes side by side at x minus and plus a quarter of the
	/// full width; with width 4, strokes of width 2 sit at x - 1 and x + 1. With sameStyle true the
	/// left stroke uses the given colour and the right one is darkened; false reverses them.
	/// </summary>
	private void DrawTwoToneVertical(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellHeight, Color2 borderColor, bool sameStyle)
	{
		borderWidth /= 2f;
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(borderWidth);
		if (sameStyle)
		{
			graphicPage.SetStrokeColor(borderColor);
		}
		else
		{
			SetDarkStrokeColor(graphicPage, borderColor);
		}
		graphicPage.Write_m_(xLocation - borderWidth / 2f, yLocation);
		graphicPage.Write_l_(xLocation - borderWidth / 2f, yLocation + cellHeight);
		graphicPage.Write_S();
		if (sameStyle)
		{
			SetDarkStrokeColor(graphicPage, borderColor);
		}
		else
		{
			graphicPage.SetStrokeColor(borderColor);
		}
		graphicPage.Write_m_(xLocation + borderWidth / 2f, yLocation);
		graphicPage.Write_l_(xLocation + borderWidth / 2f, yLocation + cellHeight);
		graphicPage.Write_S();
	}

	/// <summary>
	/// Works like the vertical two-tone line, with the plain stroke on top and the darkened one
	/// below when sameStyle is true.
	/// </summary>
	private void DrawTwoToneHorizontal(ContentWriter graphicPage, float xLocation, float yLocation, float borderWidth, float cellWidth, Color2 borderColor, bool sameStyle)
	{
		borderWidth /= 2f;
		graphicPage.SetLineStyle(DashPattern.Solid);
		graphicPage.SetLineWidth(borderWidth);
		if (sameStyle)
		{
			graphicPage.SetStrokeColor(borderColor);
		}
		else
		{
			SetDarkStrokeColor(graphicPage, borderColor);
		}
		graphicPage.Write_m_(xLocation, yLocation - borderWidth / 2f);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation - borderWidth / 2f);
		graphicPage.Write_S();
		graphicPage.Write_f();
		if (sameStyle)
		{
			SetDarkStrokeColor(graphicPage, borderColor);
		}
		else
		{
			graphicPage.SetStrokeColor(borderColor);
		}
		graphicPage.Write_m_(xLocation, yLocation + borderWidth / 2f);
		graphicPage.Write_l_(xLocation + cellWidth, yLocation + borderWidth / 2f);
		graphicPage.Write_S();
		graphicPage.Write_f();
	}

	/// <summary>
	/// Only an RgbColor is darkened; for any other colour type the writer's current stroke colour
	/// is left as it was.
	/// </summary>
	private void SetDarkStrokeColor(ContentWriter graphicPage, Color2 borderColor)
	{
		if (!(borderColor is RgbColor rgb))
		{
			return;
		}
		float r = rgb.R;
		float g = rgb.G;
		float b = rgb.B;
		// A grey with equal channels below 0.33 becomes black.
		if (r - g == 0f && g - b == 0f && g - r == 0f && (double)r < 0.33)
		{
			r = 0f;
			g = 0f;
			b = 0f;
			rgb = new RgbColor(r, g, b);
			graphicPage.SetStrokeColor(rgb);
			graphicPage.Write_rg_(rgb);
		}
		else
		{
			if (!(r - g >= 0f) && !(g - b >= 0f) && !(g - r >= 0f))
			{
				return;
			}
			// Scales the colour so that its largest channel drops by 0.333 while the channel
			// ratios hold; (0.9, 0.6, 0.3) becomes (0.567, 0.378, 0.189). A colour whose largest
			// channel is 0.33 or less becomes black. Write_rg_ is named after the PDF fill-colour
			// operator.
			float max = Max(r, g, b);
			if ((double)max > 0.33)
			{
				float darkened = max - 0.333f;
				r = rgb.R / max * darkened;
				g = rgb.G / max * darkened;
				b = rgb.B / max * darkened;
				if (r <= 1f && g <= 1f && b <= 1f)
				{
					rgb = new RgbColor(r, g, b);
					graphicPage.SetStrokeColor(rgb);
					graphicPage.Write_rg_(rgb);
				}
				else
				{
					graphicPage.SetStrokeColor(new RgbColor(r, g, b));
					graphicPage.SetFillColor(new RgbColor(r, g, b));
				}
			}
			else
			{
				r = 0f;
				g = 0f;
				b = 0f;
				rgb = new RgbColor(r, g, b);
				graphicPage.SetStrokeColor(rgb);
				graphicPage.Write_rg_(rgb);
			}
		}
	}

	/// <summary>
	/// Ties favour r, then g; the returned value is the same either way.
	/// </summary>
	private float Max(float r, float g, float b)
	{
		if (r >= g && r >= b)
		{
			return r;
		}
		if (g >= r && g >= b)
		{
			return g;
		}
		return b;
	}

	/// <summary>
	/// Draw order sets the overlap: later passes paint over earlier ones where lines cross, so the
	/// outer vertical borders end up on top. Sorting runs only for non-empty lists. The outer
	/// passes run whenever RowLines or ColumnLines is non-null, even when the list is empty.
	/// </summary>
	internal void DrawBorders(ContentWriter graphicPage, Length2 xLocation, Length2 yLocation, Length2 yLocationHeader)
	{
		if (_layout.RowLines != null && _layout.RowLines.Count > 0)
		{
			SortRowLines(_layout.RowLines);
		}
		if (_layout.ColumnLines != null && _layout.ColumnLines.Count > 0)
		{
			SortColumnLines(_layout.ColumnLines);
		}
		if (_layout.ColumnLines != null)
		{
			DrawColumnLines(graphicPage, xLocation, yLocation);
		}
		if (_layout.RowLines != null && _layout.RowLines.Count > 0)
		{
			DrawRowLines(graphicPage, xLocation, yLocation);
		}
		if (_layout.RowLines != null)
		{
			DrawTableRowLines(graphicPage, xLocation, yLocation, yLocationHeader);
		}
		if (_layout.ColumnLines != null)
		{
			DrawTableColumnLines(graphicPage, xLocation, yLocation);
		}
	}
}
