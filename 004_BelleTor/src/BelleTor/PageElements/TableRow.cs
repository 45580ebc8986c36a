/*
 * Holds one table row's heights, cells, per-overflow cell formats and tags, and runs the row's
 * layout and drawing passes. The height methods start from the requested height and raise
 * calculatedHeight to fit cell content. When a cell spans several rows and needs more room than
 * those rows give, they spread the extra height over the rows of the shared TableLayout.
 * PlaceCells writes each cell into a column-by-row grid, and the layout and draw passes later look
 * cells up by column and row. Those passes walk any repeated row-header columns, then the visible
 * column range: with drawing false they lay out or draw borders, with drawing true they draw
 * content, and at the end they move the cursor down by the row height. The tagged passes wrap the
 * same walk in a structure-tree row element or an artifact section, and the dictionaries keyed by
 * overFlowCount keep a separate format and tag for each piece of a split row.
 */
using System;
using System.Collections.Generic;
using App.Tables;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	internal class TableRow
	{
		/// <summary>
		/// True when the row was built with a positive height or Height was assigned; false for
		/// rows built with a non-positive height, which are the only rows that span-height sharing
		/// grows when other spanned rows are fixed.
		/// </summary>
		private bool initialHeightSet = true;

		/// <summary>
		/// Requested height; UpdateRowHeight resets both computed heights to this value before
		/// raising them to fit cell content.
		/// </summary>
		private float rowHeight;

		/// <summary>
		/// Height that an unsplit row advances the cursor by; the height methods raise it from cell
		/// content and from row-span sharing.
		/// </summary>
		private float calculatedHeight;

		private TableLayout tableData;

		private CellCollection cells;

		private CellFormat cellDefault;

		/// <summary>
		/// Default tag, returned by Tag when the tags dictionary has no entry for the current
		/// overFlowCount.
		/// </summary>
		private Graphics.BelleTor.PdfDocumentHelper tag;

		/// <summary>
		/// Becomes the Order of the row structure element that BeginRowTag creates when the row has
		/// no tag.
		/// </summary>
		private int tagOrder;

		/// <summary>
		/// Borders collected by the border-layout passes, one entry per cell whose border was laid
		/// out; rebuilt from empty on each of those passes.
		/// </summary>
		private CellBorders[] lineList;

		private bool splitted;

		private int maxSpanned = 1;

		/// <summary>
		/// Height used to advance the cursor when a row is drawn together with a split row; the
		/// height methods keep it equal to calculatedHeight whenever they raise it.
		/// </summary>
		private float reCalculatedHeight;

		/// <summary>
		/// Cell formats keyed by overflow count, so each piece of a split row can keep its own
		/// default format.
		/// </summary>
		private Dictionary<int, CellFormat> cellDefaults;

		private Dictionary<int, Graphics.BelleTor.PdfDocumentHelper> tags;

		/// <summary>
		/// Key that selects the current entry in cellDefaults and tags.
		/// </summary>
		private int overFlowCount;

		internal int MaxSpanned
		{
			get
			{
				return maxSpanned;
			}
			set
			{
				maxSpanned = value;
			}
		}

		internal TableRow()
		{
		}

		/// <summary>
		/// tableData is assigned before the font and color settings because each of them goes
		/// through CellDefault, which creates the format from tableData on first use. The cell
		/// collection is created last, sized to the table's column count.
		/// </summary>
		internal TableRow(TableLayout tableData2, float height, PdfFont font, float? size, Color2 textColor, Color2 backColor)
		{
			// A non-positive height means automatic height; for example, -5 is stored as 0 with
			// initialHeightSet false.
			if (height <= 0f)
			{
				height = 0f;
				initialHeightSet = false;
			}
			rowHeight = height;
			calculatedHeight = height;
			reCalculatedHeight = height;
			tableData = tableData2;
			// Only the values supplied here are written into the default format; null or missing
			// values leave it untouched and do not create it.
			if (font != null)
			{
				CellDefault.Font = font;
			}
			if (size.HasValue)
			{
				CellDefault.FontSize = size;
			}
			if (textColor != null)
			{
				CellDefault.TextColor = textColor;
			}
			if (backColor != null)
			{
				CellDefault.BackgroundColor = backColor;
			}
			cells = new CellCollection(this, tableData2.Columns.Count);
		}

		/// <summary>
		/// Builds a row that starts with the given cell format as its default, stored under key 0
		/// because overFlowCount still has its default value here. The same instance is stored, so
		/// later changes to it are shared with the caller.
		/// </summary>
		internal TableRow(TableLayout tableData2, float height, CellFormat splittedRowCellDefault)
		{
			if (height <= 0f)
			{
				height = 0f;
				initialHeightSet = false;
			}
			rowHeight = height;
			calculatedHeight = height;
			reCalculatedHeight = height;
			tableData = tableData2;
			// With a null format, cellDefaults stays null, and CellDefault creates a format on
			// first access.
			if (splittedRowCellDefault != null)
			{
				cellDefault = splittedRowCellDefault;
				cellDefaults = new Dictionary<int, CellFormat>();
				cellDefaults.Add(overFlowCount, cellDefault);
			}
			cells = new CellCollection(this, tableData2.Columns.Count);
		}

		/// <summary>
		/// With drawing false, each cell whose head is at this column and row lays out its border,
		/// and the result is appended to lineList; with drawing true, its content is drawn. A cell
		/// covered by a span from an earlier row is handled as if it started here only on the
		/// slice's first row with no split row pending. Otherwise the cursor just moves past its
		/// column. The method ends by moving Y down by the row height plus cell spacing and moving
		/// X back to the table's left edge.
		/// </summary>
		internal void LayoutRowTopBorders(TableCursor2 cursor, bool drawing, int row)
		{
			// The list starts empty and grows by one slot for each recorded cell.
			lineList = new CellBorders[0];
			int lineCount = 0;
			// The table's left border width is added to the X step of a skipped column until it is
			// zeroed, so only the first step includes it.
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			if (cursor.Table2.TableData2.RepeatRowHeaderCount > 0 && cursor.Table2.StartColumn > 0)
			{
				// Repeated header columns are walked only when the slice starts after column 0.
				// lastHeaderColumn grows when a header column's span reaches past it: with
				// RepeatRowHeaderCount 2 and column 1 spanning 3 columns, spanColumn becomes 3 and
				// the loop runs through column 3.
				int lastHeaderColumn = cursor.Table2.TableData2.RepeatRowHeaderCount - 1;
				for (int i = 0; i <= lastHeaderColumn; i++)
				{
					int spanColumn = i;
					int columnIndex = i;
					// Stops at the table's column count even when spans pushed lastHeaderColumn
					// further.
					if (i >= cursor.Table2.TableData2.Columns.Count)
					{
						break;
					}
					cursor.Table2.TableData2.GetColumnWidthSpan(spanColumn);
					spanColumn += cursor.Table2.TableData2.Columns[spanColumn].MaxSpanned - 1;
					if (spanColumn > lastHeaderColumn)
					{
						lastHeaderColumn = spanColumn;
					}
					TableCell cell = cursor.Table2.TableData2.CellPositionTable[i, row];
					// A head cell is placed (HeadX not -1) and starts at exactly this column and
					// row; PlaceCells sets HeadX -1 for cells that found no free column.
					if (cell != null && cell.HeadX != -1 && cell.HeadX == i && cell.HeadY == row)
					{
						if (!drawing)
						{
							cell.LayoutBorder(cursor, columnIndex, null);
							if (lineCount >= lineList.Length)
							{
								lineList = GrowLineList(lineList);
							}
							lineList[lineCount] = new CellBorders(cell.Left, cell.Right, cell.Top, cell.Bottom);
							lineCount++;
						}
						else
						{
							cell.DrawContent(cursor, columnIndex);
						}
					}
					else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
					{
						// On the slice's first row with no split row pending, the span's head row
						// lies above the slice. HeadY is therefore moved to this row for the
						// layout call and restored afterward, so LayoutBorder treats the cell as
						// starting here. When drawing, the column is only stepped over.
						if (row == cursor.Table2.StartRow && cursor.Table2.SplittedRow == null)
						{
							int headY = cell.HeadY;
							cell.HeadY = row;
							if (!drawing)
							{
								cell.LayoutBorder(cursor, columnIndex, null);
								if (lineCount >= lineList.Length)
								{
									lineList = GrowLineList(lineList);
								}
								lineList[lineCount] = new CellBorders(cell.Left, cell.Right, cell.Top, cell.Bottom);
								lineCount++;
							}
							else
							{
								cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
							}
							cell.HeadY = headY;
						}
						else
						{
							// Steps over the covered column: with column width 50, spacing 2 and
							// left border 1, X moves by 53 the first time and by 52 once
							// borderWidth is zero.
							cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
						}
						// In the header walk, only covered columns clear the border width; head
						// cells leave it in place.
						borderWidth = 0f;
					}
				}
			}
			for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
			{
				TableCell cell2 = cursor.Table2.TableData2.CellPositionTable[j, row];
				int columnIndex2 = j;
				// When no header columns come before it, the first visible column is passed as
				// index 0; for example, with StartColumn 3 and no repeated headers, the cell gets
				// 0 rather than 3.
				if (j == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
				{
					columnIndex2 = 0;
				}
				if (cell2 != null && cell2.HeadX != -1 && cell2.HeadX == j && cell2.HeadY == row)
				{
					if (!drawing)
					{
						cell2.LayoutBorder(cursor, columnIndex2, null);
						if (lineCount >= lineList.Length)
						{
							lineList = GrowLineList(lineList);
						}
						lineList[lineCount] = new CellBorders(cell2.Left, cell2.Right, cell2.Top, cell2.Bottom);
						lineCount++;
					}
					else
					{
						cell2.DrawContent(cursor, columnIndex2);
					}
					borderWidth = 0f;
				}
				else if (cell2 != null && cell2.HeadX != -1 && cell2.HeadY != row)
				{
					if (row == cursor.Table2.StartRow && cursor.Table2.SplittedRow == null)
					{
						int headY2 = cell2.HeadY;
						cell2.HeadY = row;
						if (!drawing)
						{
							cell2.LayoutBorder(cursor, columnIndex2, null);
							if (lineCount >= lineList.Length)
							{
								lineList = GrowLineList(lineList);
							}
							lineList[lineCount] = new CellBorders(cell2.Left, cell2.Right, cell2.Top, cell2.Bottom);
							lineCount++;
						}
						else
						{
							cursor.CurrentX += tableData.Columns[j].Width + tableData.CellSpacing + borderWidth;
						}
						cell2.HeadY = headY2;
					}
					else
					{
						cursor.CurrentX += tableData.Columns[j].Width + tableData.CellSpacing + borderWidth;
					}
					borderWidth = 0f;
				}
			}
			// Y moves by calculatedHeight even when no cell in the row was handled.
			cursor.CurrentY += calculatedHeight + cursor.Table2.CellSpacing;
			cursor.CurrentX = cursor.Table2.X;
		}

		/// <summary>
		/// Same column walk as LayoutRowTopBorders, but content is drawn under the row element that
		/// BeginRowTag returns, and covered cells are always stepped over, with no temporary HeadY
		/// change. RestoreTag at the end closes what BeginRowTag opened, so the two calls must stay
		/// paired around the walk.
		/// </summary>
		internal void LayoutTaggedRow(TableCursor2 cursor, bool drawing, int row, StructureElement tableElement)
		{
			StructureElement rowElement;
			StructureElement savedTag;
			BeginRowTag(cursor, drawing, tableElement, out rowElement, out savedTag);
			lineList = new CellBorders[0];
			int lineCount = 0;
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			if (cursor.Table2.TableData2.RepeatRowHeaderCount > 0 && cursor.Table2.StartColumn > 0)
			{
				int lastHeaderColumn = cursor.Table2.TableData2.RepeatRowHeaderCount - 1;
				for (int i = 0; i <= lastHeaderColumn; i++)
				{
					int spanColumn = i;
					int columnIndex = i;
					if (i >= cursor.Table2.TableData2.Columns.Count)
					{
						break;
					}
					cursor.Table2.TableData2.GetColumnWidthSpan(spanColumn);
					spanColumn += cursor.Table2.TableData2.Columns[spanColumn].MaxSpanned - 1;
					if (spanColumn > lastHeaderColumn)
					{
						lastHeaderColumn = spanColumn;
					}
					TableCell cell = cursor.Table2.TableData2.CellPositionTable[i, row];
					if (cell != null && cell.HeadX != -1 && cell.HeadX == i && cell.HeadY == row)
					{
						if (!drawing)
						{
							cell.LayoutBorder(cursor, columnIndex, null);
							if (lineCount >= lineList.Length)
							{
								lineList = GrowLineList(lineList);
							}
							lineList[lineCount] = new CellBorders(cell.Left, cell.Right, cell.Top, cell.Bottom);
							lineCount++;
						}
						else
						{
							cell.DrawTaggedContent(cursor, columnIndex, rowElement);
						}
					}
					else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
					{
						cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
						borderWidth = 0f;
					}
				}
			}
			for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
			{
				// BeginRowTag clears the row-header flag; drawing sets it again at the first
				// column at or past the repeated header count, e.g. at j = 2 when
				// RepeatRowHeaderCount is 2.
				if (cursor.Writer.Document.Tag != null && !tableData.IsRowHeaderElementCreated && drawing && tableData.RepeatRowHeaderCount - j <= 0)
				{
					tableData.IsRowHeaderElementCreated = true;
				}
				TableCell cell2 = cursor.Table2.TableData2.CellPositionTable[j, row];
				int columnIndex2 = j;
				if (j == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
				{
					columnIndex2 = 0;
				}
				if (cell2 != null && cell2.HeadX != -1 && cell2.HeadX == j && cell2.HeadY == row)
				{
					if (!drawing)
					{
						cell2.LayoutBorder(cursor, columnIndex2, null);
						if (lineCount >= lineList.Length)
						{
							lineList = GrowLineList(lineList);
						}
						lineList[lineCount] = new CellBorders(cell2.Left, cell2.Right, cell2.Top, cell2.Bottom);
						lineCount++;
					}
					else
					{
						cell2.DrawTaggedContent(cursor, columnIndex2, rowElement);
					}
					borderWidth = 0f;
				}
				else if (cell2 != null && cell2.HeadX != -1 && cell2.HeadY != row)
				{
					cursor.CurrentX += tableData.Columns[j].Width + tableData.CellSpacing + borderWidth;
					borderWidth = 0f;
				}
			}
			cursor.CurrentY += calculatedHeight + cursor.Table2.CellSpacing;
			cursor.CurrentX = cursor.Table2.X;
			// Ends the artifact section and restores the document tag if BeginRowTag had replaced
			// it.
			RestoreTag(cursor, drawing, savedTag);
		}

		/// <summary>
		/// With drawing false, each head cell draws a uniform border when its style's width, color
		/// and style are all equal on every side, and a mixed border otherwise. With drawing true,
		/// its content is drawn. When splitRow is given, the visible columns are handled by
		/// DrawSplitRowBorders and Y advances by reCalculatedHeight instead of calculatedHeight.
		/// </summary>
		internal void DrawRowBorders(TableCursor2 cursor, bool drawing, int row, TableRow splitRow)
		{
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			if (cursor.Table2.TableData2.RepeatRowHeaderCount > 0 && cursor.Table2.StartColumn > 0)
			{
				int lastHeaderColumn = cursor.Table2.TableData2.RepeatRowHeaderCount - 1;
				for (int i = 0; i <= lastHeaderColumn; i++)
				{
					int spanColumn = i;
					int columnIndex = i;
					if (i >= cursor.Table2.TableData2.Columns.Count)
					{
						break;
					}
					cursor.Table2.TableData2.GetColumnWidthSpan(spanColumn);
					spanColumn += cursor.Table2.TableData2.Columns[spanColumn].MaxSpanned - 1;
					if (spanColumn > lastHeaderColumn)
					{
						lastHeaderColumn = spanColumn;
					}
					TableCell cell = cursor.Table2.TableData2.CellPositionTable[i, row];
					if (cell != null && cell.HeadX != -1 && cell.HeadX == i && cell.HeadY == row)
					{
						if (!drawing)
						{
							// CellStyles is indexed by column then row, like the position table;
							// all three equality checks must hold for the uniform path.
							if (Table2Data.CellStyles[i, row].Border.IsWidthEqual && Table2Data.CellStyles[i, row].Border.IsColorEqual && Table2Data.CellStyles[i, row].Border.IsStyleEqual)
							{
								cell.DrawUniformBorder(cursor, columnIndex, null);
							}
							else
							{
								cell.DrawMixedBorder(cursor, columnIndex, null);
							}
						}
						else
						{
							cell.DrawContent(cursor, columnIndex);
						}
					}
					else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
					{
						cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
						borderWidth = 0f;
					}
				}
			}
			if (splitRow == null)
			{
				for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
				{
					TableCell cell2 = cursor.Table2.TableData2.CellPositionTable[j, row];
					int columnIndex2 = j;
					if (j == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
					{
						columnIndex2 = 0;
					}
					if (cell2 != null && cell2.HeadX != -1 && cell2.HeadX == j && cell2.HeadY == row)
					{
						if (!drawing)
						{
							if (Table2Data.CellStyles[j, row].Border.IsWidthEqual && Table2Data.CellStyles[j, row].Border.IsColorEqual && Table2Data.CellStyles[j, row].Border.IsStyleEqual)
							{
								cell2.DrawUniformBorder(cursor, columnIndex2, null);
							}
							else
							{
								cell2.DrawMixedBorder(cursor, columnIndex2, null);
							}
						}
						else
						{
							cell2.DrawContent(cursor, columnIndex2);
						}
						borderWidth = 0f;
					}
					else if (cell2 != null && cell2.HeadX != -1 && cell2.HeadY != row)
					{
						cursor.CurrentX += tableData.Columns[j].Width + tableData.CellSpacing + borderWidth;
						borderWidth = 0f;
					}
				}
			}
			else
			{
				DrawSplitRowBorders(cursor, drawing, row, splitRow);
			}
			// A row drawn with a split row advances by reCalculatedHeight.
			if (splitRow != null)
			{
				cursor.CurrentY += reCalculatedHeight + cursor.Table2.CellSpacing;
			}
			else
			{
				cursor.CurrentY += calculatedHeight + cursor.Table2.CellSpacing;
			}
			cursor.CurrentX = cursor.Table2.X;
		}

		/// <summary>
		/// For each visible column, a cell of splitRow whose head column matches is preferred over
		/// the position table entry. Such a cell counts as a head here even when its HeadY is an
		/// earlier row, and its border call receives the highest head row among the split row's
		/// cells.
		/// </summary>
		private void DrawSplitRowBorders(TableCursor2 cursor, bool drawing, int row, TableRow splitRow)
		{
			int maxHeadY = GetMaxHeadY(splitRow);
			// The cell styles are dropped and rebuilt with the table's StartRow at 0 before the
			// loop indexes them with this row.
			Table2Data.CellStyles = null;
			tableData.StartRow = 0;
			Table2Data.EnsureCellStyles();
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			for (int i = cursor.Table2.StartColumn; i <= cursor.Table2.EndColumn; i++)
			{
				TableCell cell = null;
				bool fromSplitRow = true;
				// Scans the split row's cells in the visible range for one whose head column
				// equals i; the first match wins.
				for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
				{
					if (splitRow.Cells[j] != null && splitRow.Cells[j].HeadX == i)
					{
						cell = splitRow.Cells[j];
						break;
					}
				}
				if (cell == null)
				{
					fromSplitRow = false;
					cell = cursor.Table2.TableData2.CellPositionTable[i, row];
				}
				int columnIndex = i;
				if (i == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
				{
					columnIndex = 0;
				}
				// fromSplitRow lets a split-row cell pass the head test regardless of its HeadY.
				if (cell != null && cell.HeadX != -1 && cell.HeadX == i && (cell.HeadY == row || fromSplitRow))
				{
					if (!drawing)
					{
						if (Table2Data.CellStyles[i, row].Border.IsWidthEqual && Table2Data.CellStyles[i, row].Border.IsColorEqual && Table2Data.CellStyles[i, row].Border.IsStyleEqual)
						{
							cell.DrawUniformBorder(cursor, columnIndex, maxHeadY);
						}
						else
						{
							cell.DrawMixedBorder(cursor, columnIndex, maxHeadY);
						}
					}
					else
					{
						cell.DrawContent(cursor, columnIndex);
					}
					borderWidth = 0f;
				}
				else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
				{
					cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
					borderWidth = 0f;
				}
			}
		}

		/// <summary>
		/// Tagged form of DrawRowBorders. BeginRowTag runs first and RestoreTag runs last; content
		/// is drawn under the row element, and split rows go to DrawTaggedSplitRowBorders.
		/// </summary>
		internal void DrawTaggedRowBorders(TableCursor2 cursor, bool drawing, int row, StructureElement tableElement, TableRow splitRow)
		{
			StructureElement rowElement;
			StructureElement savedTag;
			BeginRowTag(cursor, drawing, tableElement, out rowElement, out savedTag);
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			if (cursor.Table2.TableData2.RepeatRowHeaderCount > 0 && cursor.Table2.StartColumn > 0)
			{
				int lastHeaderColumn = cursor.Table2.TableData2.RepeatRowHeaderCount - 1;
				for (int i = 0; i <= lastHeaderColumn; i++)
				{
					int spanColumn = i;
					int columnIndex = i;
					if (i >= cursor.Table2.TableData2.Columns.Count)
					{
						break;
					}
					cursor.Table2.TableData2.GetColumnWidthSpan(spanColumn);
					spanColumn += cursor.Table2.TableData2.Columns[spanColumn].MaxSpanned - 1;
					if (spanColumn > lastHeaderColumn)
					{
						lastHeaderColumn = spanColumn;
					}
					TableCell cell = cursor.Table2.TableData2.CellPositionTable[i, row];
					if (cell != null && cell.HeadX != -1 && cell.HeadX == i && cell.HeadY == row)
					{
						if (!drawing)
						{
							if (Table2Data.CellStyles[i, row].Border.IsWidthEqual && Table2Data.CellStyles[i, row].Border.IsColorEqual && Table2Data.CellStyles[i, row].Border.IsStyleEqual)
							{
								cell.DrawUniformBorder(cursor, columnIndex, null);
							}
							else
							{
								cell.DrawMixedBorder(cursor, columnIndex, null);
							}
						}
						else
						{
							cell.DrawTaggedContent(cursor, columnIndex, rowElement);
						}
					}
					else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
					{
						cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
						borderWidth = 0f;
					}
				}
			}
			if (splitRow == null)
			{
				for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
				{
					// Sets the row-header flag at the first column at or past the repeated header
					// count, as in LayoutTaggedRow.
					if (cursor.Writer.Document.Tag != null && !tableData.IsRowHeaderElementCreated && drawing && tableData.RepeatRowHeaderCount - j <= 0)
					{
						tableData.IsRowHeaderElementCreated = true;
					}
					TableCell cell2 = cursor.Table2.TableData2.CellPositionTable[j, row];
					int columnIndex2 = j;
					if (j == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
					{
						columnIndex2 = 0;
					}
					if (cell2 != null && cell2.HeadX != -1 && cell2.HeadX == j && cell2.HeadY == row)
					{
						if (!drawing)
						{
							if (Table2Data.CellStyles[j, row].Border.IsWidthEqual && Table2Data.CellStyles[j, row].Border.IsColorEqual && Table2Data.CellStyles[j, row].Border.IsStyleEqual)
							{
								cell2.DrawUniformBorder(cursor, columnIndex2, null);
							}
							else
							{
								cell2.DrawMixedBorder(cursor, columnIndex2, null);
							}
						}
						else
						{
							cell2.DrawTaggedContent(cursor, columnIndex2, rowElement);
						}
						borderWidth = 0f;
					}
					else if (cell2 != null && cell2.HeadX != -1 && cell2.HeadY != row)
					{
						cursor.CurrentX += tableData.Columns[j].Width + tableData.CellSpacing + borderWidth;
						borderWidth = 0f;
					}
				}
			}
			else
			{
				DrawTaggedSplitRowBorders(cursor, drawing, row, splitRow, rowElement);
			}
			if (splitRow != null)
			{
				cursor.CurrentY += reCalculatedHeight + cursor.Table2.CellSpacing;
			}
			else
			{
				cursor.CurrentY += calculatedHeight + cursor.Table2.CellSpacing;
			}
			cursor.CurrentX = cursor.Table2.X;
			RestoreTag(cursor, drawing, savedTag);
		}

		/// <summary>
		/// When drawing into a tagged document, the table structure element comes from this table's
		/// tag, else from the parent table's tag. Failing both, a new Table element is created and
		/// stored on the parent table if there is one. It is then attached under the writer's
		/// container tag. The column walk afterward follows DrawSplitRowBorders, drawing content
		/// with tagged calls.
		/// </summary>
		private void DrawTaggedSplitRowBorders(TableCursor2 cursor, bool drawing, int row, TableRow splitRow, StructureElement rowElement)
		{
			ContentWriter writer = cursor.Writer;
			StructureElement tableElement = null;
			if (drawing && writer.Document.Tag != null)
			{
				if (cursor.Table2.Tag == null)
				{
					if (cursor.Table2.ParentTable != null && cursor.Table2.ParentTable.Tag != null)
					{
						tableElement = (StructureElement)cursor.Table2.ParentTable.Tag;
					}
					else
					{
						tableElement = new StructureElement(StructureTagType.Table);
						if (cursor.Table2.ParentTable != null)
						{
							cursor.Table2.ParentTable.Tag = tableElement;
						}
					}
				}
				else
				{
					tableElement = (StructureElement)cursor.Table2.Tag;
				}
				if (writer.ContainerTag != null)
				{
					tableElement.Parent = writer.ContainerTag;
				}
				// Clears the column-header flag only for tables with repeated column headers.
				if (tableData.RepeatColumnHeaderCount > 0)
				{
					tableData.IsColumnHeaderElementCreated = false;
				}
			}
			// Unlike DrawSplitRowBorders, this variant does not rebuild the cell styles before
			// indexing them.
			int maxHeadY = GetMaxHeadY(splitRow);
			float borderWidth = (float)tableData.Border.Left.Width.Value;
			for (int i = cursor.Table2.StartColumn; i <= cursor.Table2.EndColumn; i++)
			{
				if (cursor.Writer.Document.Tag != null && !tableData.IsRowHeaderElementCreated && drawing && tableData.RepeatRowHeaderCount - i <= 0)
				{
					tableData.IsRowHeaderElementCreated = true;
				}
				TableCell cell = null;
				bool fromSplitRow = true;
				for (int j = cursor.Table2.StartColumn; j <= cursor.Table2.EndColumn; j++)
				{
					if (splitRow.Cells[j] != null && splitRow.Cells[j].HeadX == i)
					{
						cell = splitRow.Cells[j];
						break;
					}
				}
				if (cell == null)
				{
					fromSplitRow = false;
					cell = cursor.Table2.TableData2.CellPositionTable[i, row];
				}
				int columnIndex = i;
				if (i == cursor.Table2.StartColumn && (cursor.Table2.TableData2.RepeatRowHeaderCount <= 0 || cursor.Table2.StartColumn <= 0))
				{
					columnIndex = 0;
				}
				if (cell != null && cell.HeadX != -1 && cell.HeadX == i && (cell.HeadY == row || fromSplitRow))
				{
					if (!drawing)
					{
						if (Table2Data.CellStyles[i, row].Border.IsWidthEqual && Table2Data.CellStyles[i, row].Border.IsColorEqual && Table2Data.CellStyles[i, row].Border.IsStyleEqual)
						{
							cell.DrawUniformBorder(cursor, columnIndex, maxHeadY);
						}
						else
						{
							cell.DrawMixedBorder(cursor, columnIndex, maxHeadY);
						}
					}
					else
					{
						cell.DrawTaggedContent(cursor, columnIndex, rowElement);
					}
					borderWidth = 0f;
				}
				else if (cell != null && cell.HeadX != -1 && cell.HeadY != row)
				{
					cursor.CurrentX += tableData.Columns[i].Width + tableData.CellSpacing + borderWidth;
					borderWidth = 0f;
				}
			}
		}

		/// <summary>
		/// Gives the highest head row among the split row's cells; for heads at rows 4, 6 and 5, it
		/// returns 6.
		/// </summary>
		private int GetMaxHeadY(TableRow row)
		{
			int result = -1;
			// Empty slots in the split row are skipped. Returns -1 for an empty row.
			for (int i = 0; i < row.Cells.Count; i++)
			{
				if (row.Cells[i] != null && row.Cells[i].HeadY > result)
				{
					result = row.Cells[i].HeadY;
				}
			}
			return result;
		}

		/// <summary>
		/// Resets both computed heights to rowHeight, then raises them to the tallest single-row
		/// placed cell. Spanning cells are left to ExpandRowSpanHeights. For example, with
		/// rowHeight 0 and cells of heights 12 and 18, the row becomes 18.
		/// </summary>
		internal void UpdateRowHeight()
		{
			calculatedHeight = rowHeight;
			reCalculatedHeight = rowHeight;
			if (cells.Count > 0)
			{
				// The table's end column is clamped to the last cell: EndCol 9 with 6 cells gives
				// 5.
				int lastColumn = ((Table2Data.EndCol >= cells.Count) ? (cells.Count - 1) : Table2Data.EndCol);
				for (int i = Table2Data.StartCol; i <= lastColumn; i++)
				{
					TableCell cell = cells[i];
					if (cell != null && cell.HeadX != -1 && cell.RowSpan == 1)
					{
						float cellHeight = cell.CalculateHeight(true);
						if (cellHeight > calculatedHeight)
						{
							calculatedHeight = cellHeight;
							reCalculatedHeight = cellHeight;
						}
					}
				}
			}
		}

		/// <summary>
		/// Single-row cells raise this row's height. For a spanning cell, any content height beyond
		/// the summed heights of its spanned rows is shared out. The share goes over all spanned
		/// rows in proportion to their heights, or only over the automatic-height rows, as
		/// SumSpannedHeights decides. Rows past the table's end are ignored.
		/// </summary>
		internal void ExpandRowSpanHeights(int rowIndex)
		{
			for (int i = Table2Data.StartCol; i < cells.Count; i++)
			{
				TableCell cell = cells[i];
				if (cell != null && cell.HeadX != -1)
				{
					if (cell.RowSpan == 1)
					{
						float cellHeight = cell.CalculateHeight(false);
						if (cellHeight > calculatedHeight)
						{
							calculatedHeight = cellHeight;
							reCalculatedHeight = calculatedHeight;
						}
						continue;
					}
					float spanHeight = cell.CalculateHeight(true);
					float totalHeight = 0f;
					float flexibleHeight = 0f;
					bool spreadOverAll = SumSpannedHeights(cell, rowIndex, out totalHeight, out flexibleHeight);
					if (spanHeight > totalHeight)
					{
						float extraHeight = spanHeight - totalHeight;
						if (spreadOverAll)
						{
							for (int j = rowIndex; j < rowIndex + cell.RowSpan; j++)
							{
								if (j < tableData.Rows.Count)
								{
									// Proportional share: rows of 10 and 30 (total 40) under a
									// span needing 60 get +5 and +15, becoming 15 and 45. With a
									// total of 0, each row gets 1/min(RowSpan, rows left) of the
									// extra; a span of 3 with 2 rows left gives each row half.
									tableData.Rows[j].CalculatedHeight += ((totalHeight > 0f) ? (tableData.Rows[j].CalculatedHeight / totalHeight) : (1f / Math.Min(cell.RowSpan, tableData.Rows.Count - rowIndex))) * extraHeight;
									tableData.Rows[j].ReCalculatedHeight = tableData.Rows[j].CalculatedHeight;
								}
							}
						}
						else
						{
							for (int k = rowIndex; k < rowIndex + cell.RowSpan; k++)
							{
								if (k < tableData.Rows.Count && !tableData.Rows[k].InitialHeightSet)
								{
									// Only automatic-height rows grow. flexibleHeight includes one
									// cell spacing per such row: with spacing 2, flexible rows of
									// 10 and 20 and extra 17, flexibleHeight is 34, and the rows
									// grow by 5 and 10. The division is reached only when
									// flexibleHeight is non-zero, because a zero value makes
									// SumSpannedHeights return true.
									tableData.Rows[k].CalculatedHeight += tableData.Rows[k].CalculatedHeight / flexibleHeight * extraHeight;
									tableData.Rows[k].ReCalculatedHeight = tableData.Rows[k].CalculatedHeight;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same height sharing as ExpandRowSpanHeights, but over every cell and only for cells that
		/// are not splittable, with spanning cells measured by CalculateHeight(false).
		/// </summary>
		internal void ApplySplittableHeights(int rowIndex)
		{
			foreach (TableCell cell in cells)
			{
				if (cell != null && cell.HeadX != -1)
				{
					if (!cell.Splittable)
					{
						if (cell.RowSpan == 1)
						{
							float cellHeight = cell.CalculateHeight(false);
							if (cellHeight > calculatedHeight)
							{
								calculatedHeight = cellHeight;
								reCalculatedHeight = calculatedHeight;
							}
						}
						else
						{
							float spanHeight = cell.CalculateHeight(false);
							float totalHeight = 0f;
							float flexibleHeight = 0f;
							bool spreadOverAll = SumSpannedHeights(cell, rowIndex, out totalHeight, out flexibleHeight);
							if (spanHeight > totalHeight)
							{
								float extraHeight = spanHeight - totalHeight;
								if (spreadOverAll)
								{
									for (int i = rowIndex; i < rowIndex + cell.RowSpan; i++)
									{
										if (i < tableData.Rows.Count)
										{
											tableData.Rows[i].CalculatedHeight += ((totalHeight > 0f) ? (tableData.Rows[i].CalculatedHeight / totalHeight) : (1f / Math.Min(cell.RowSpan, tableData.Rows.Count - rowIndex))) * extraHeight;
											tableData.Rows[i].ReCalculatedHeight = tableData.Rows[i].CalculatedHeight;
										}
									}
								}
								else
								{
									for (int j = rowIndex; j < rowIndex + cell.RowSpan; j++)
									{
										if (j < tableData.Rows.Count && !tableData.Rows[j].InitialHeightSet)
										{
											tableData.Rows[j].CalculatedHeight += tableData.Rows[j].CalculatedHeight / flexibleHeight * extraHeight;
											tableData.Rows[j].ReCalculatedHeight = tableData.Rows[j].CalculatedHeight;
										}
									}
								}
							}
						}
					}
					else
					{
						// Splittable cells are still measured, but their height does not change
						// row heights here.
						cell.CalculateHeight(false);
					}
				}
			}
		}

		/// <summary>
		/// Places the row's non-null cells in order, each at the first free column of this row in
		/// the grid, so columns already covered by spans from earlier rows are passed over. A cell
		/// that finds no free column gets head -1,-1, which the other passes treat as unplaced.
		/// </summary>
		internal void PlaceCells(int rowIndex, TableCell[,] positionTable)
		{
			foreach (TableCell cell in cells)
			{
				if (cell == null)
				{
					continue;
				}
				// For example, if a span from row 0 fills column 0 of row 1, the first cell of row
				// 1 gets column 1.
				int column = FindFreeColumn(rowIndex, positionTable);
				if (column == -1)
				{
					cell.HeadX = -1;
					cell.HeadY = -1;
					continue;
				}
				if (cell.RowSpan == 1 && cell.ColumnSpan == 1)
				{
					cell.HeadX = column;
					cell.HeadY = rowIndex;
					positionTable[column, rowIndex] = cell;
				}
				else if (cell.RowSpan > 1 || cell.ColumnSpan > 1)
				{
					cell.HeadX = column;
					cell.HeadY = rowIndex;
					// The loop steps column itself from the head column across the span; grid
					// slots past the table's column or row count are skipped, so a span at the
					// table's edge is clipped.
					for (int startColumn = column; column < startColumn + cell.ColumnSpan; column++)
					{
						if (column >= tableData.Columns.Count)
						{
							continue;
						}
						for (int j = rowIndex; j < rowIndex + cell.RowSpan; j++)
						{
							if (j < tableData.Rows.Count)
							{
								positionTable[column, j] = cell;
							}
						}
					}
				}
				cell.UpdateLayout();
			}
		}

		/// <summary>
		/// Builds a copy of the row tied to another table. Each cell is cloned against the copy and
		/// that table. The default format is rebuilt with cloned text style, padding and border,
		/// and stored under key 0 as the copy's only entry. The copy's tags dictionary stays null,
		/// so its Tag returns the copied default tag.
		/// </summary>
		internal TableRow CloneRow(TableLayout table)
		{
			TableRow clone = new TableRow();
			clone.rowHeight = rowHeight;
			clone.calculatedHeight = calculatedHeight;
			clone.tableData = table;
			clone.cells = new CellCollection(clone, table.Columns.Count);
			for (int i = 0; i < Cells.Count; i++)
			{
				clone.cells.Add((Cells[i] != null) ? Cells[i].Clone(clone, table) : null);
			}
			clone.initialHeightSet = initialHeightSet;
			clone.maxSpanned = maxSpanned;
			if (cellDefault != null)
			{
				clone.cellDefault = new CellFormat(table);
				if (cellDefault.TextStyle != null)
				{
					clone.cellDefault.TextStyle = cellDefault.TextStyle.Clone();
				}
				if (cellDefault._Padding != null)
				{
					clone.cellDefault._Padding = cellDefault._Padding.Clone(table);
				}
				if (cellDefault._Border != null)
				{
					clone.cellDefault._Border = cellDefault._Border.Clone(table);
				}
				// Only the current default format is carried over, not the other overflow entries.
				clone.cellDefaults = new Dictionary<int, CellFormat>();
				clone.cellDefaults.Add(clone.overFlowCount, clone.cellDefault);
			}
			clone.tag = tag;
			clone.tagOrder = tagOrder;
			if (lineList != null)
			{
				clone.lineList = new CellBorders[lineList.Length];
				for (int j = 0; j < lineList.Length; j++)
				{
					clone.lineList[j] = new CellBorders(lineList[j].LeftLine, lineList[j].RightLine, lineList[j].TopLine, lineList[j].BottomLine);
				}
			}
			clone.splitted = splitted;
			clone.reCalculatedHeight = reCalculatedHeight;
			return clone;
		}

		/// <summary>
		/// Creates a format holding copies of the current default's text style, padding and border,
		/// and makes it current under the given overflow key. cellDefault and cellDefaults must
		/// already exist, and a key that is already present makes Dictionary.Add throw.
		/// </summary>
		internal void SetSplitCellDefault(TableLayout table, int overflow)
		{
			CellFormat format = new CellFormat(table);
			if (cellDefault.TextStyle != null)
			{
				format.TextStyle = cellDefault.TextStyle.Clone();
			}
			if (cellDefault._Padding != null)
			{
				format._Padding = cellDefault._Padding.Clone(table);
			}
			if (cellDefault._Border != null)
			{
				format._Border = cellDefault._Border.Clone(table);
			}
			cellDefaults.Add(overflow, format);
			overFlowCount = overflow;
			cellDefault = format;
		}

		/// <summary>
		/// totalHeight sums every spanned row inside the table. flexibleHeight sums only the
		/// automatic-height rows, each with one cell spacing added.
		/// </summary>
		private bool SumSpannedHeights(TableCell cell, int startRow, out float totalHeight, out float flexibleHeight)
		{
			// Both totals start at zero. If every spanned row has height zero, totalHeight stays 0
			// and the callers then share the growth equally.
			totalHeight = 0f;
			flexibleHeight = 0f;
			for (int i = startRow; i < startRow + cell.RowSpan; i++)
			{
				if (i < tableData.Rows.Count)
				{
					totalHeight += tableData.Rows[i].CalculatedHeight;
					if (!tableData.Rows[i].InitialHeightSet)
					{
						flexibleHeight += tableData.Rows[i].CalculatedHeight + tableData.CellSpacing;
					}
				}
			}
			// True means the extra height goes over all spanned rows. That happens when no row is
			// automatic-height, or when flexibleHeight equals the total, e.g. all rows automatic
			// with spacing 0. With a fixed row of 10 and an automatic row of 20 at spacing 0, the
			// total is 30, flexibleHeight is 20, and the result is false.
			if (flexibleHeight == 0f || flexibleHeight == totalHeight)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Scans this row's grid slots from column 0 and returns the first empty one, or -1 once
		/// the scan reaches the column count.
		/// </summary>
		private int FindFreeColumn(int rowIndex, TableCell[,] positionTable)
		{
			int column = 0;
			while (positionTable[column, rowIndex] != null)
			{
				column++;
				if (column == tableData.Columns.Count)
				{
					return -1;
				}
			}
			return column;
		}

		/// <summary>
		/// Acts only after BeginRowTag took the artifact branch, i.e. when a saved tag exists and
		/// the row's tag is not a structure element; it then ends the marked content and puts the
		/// saved document tag back.
		/// </summary>
		private void RestoreTag(TableCursor2 cursor, bool drawing, StructureElement savedTag)
		{
			if (drawing && savedTag != null && Tag != null && !Tag.IsStructureElement())
			{
				Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(cursor.Writer);
				cursor.Writer.Document.Tag = savedTag;
			}
		}

		/// <summary>
		/// Does nothing unless drawing into a tagged document. With no row tag, a new TableRow
		/// element is created under tableElement with TagOrder as its order and added to the
		/// structure tree. A structure-element tag is reused, and its parent, the table tag, tree
		/// entry and attributes are filled in when its null attribute values are not specified. Any
		/// other tag opens artifact marked content and clears the document tag until RestoreTag.
		/// </summary>
		private void BeginRowTag(TableCursor2 cursor, bool drawing, StructureElement tableElement, out StructureElement rowElement, out StructureElement savedTag)
		{
			rowElement = null;
			savedTag = null;
			if (!drawing)
			{
				return;
			}
			ContentWriter writer = cursor.Writer;
			if (writer.Document.Tag == null)
			{
				return;
			}
			if (Tag == null)
			{
				rowElement = new StructureElement(StructureTagType.TableRow)
				{
					AddUnderDocumentTag = false,
					Parent = tableElement,
					Order = tagOrder
				};
				writer.Document.StructureTreeRoot.AddElement(rowElement);
			}
			else if (Tag.IsStructureElement())
			{
				rowElement = (StructureElement)Tag;
				if (!rowElement.AttributeNullValuesSpecified)
				{
					if (rowElement.Parent == null)
					{
						rowElement.Parent = tableElement;
					}
					// Gives the table the passed element as its tag when it has none yet.
					if (cursor.Table2.Tag == null)
					{
						cursor.Table2.Tag = tableElement;
					}
					writer.Document.StructureTreeRoot.AddElement(rowElement);
					rowElement.ApplyAttributesWriterBox(cursor, this);
				}
				else if (((StructureElement)Tag).CommonAttributes != null && ((StructureElement)tag).CommonAttributes.Count > 0)
				{
					rowElement.ApplyAttributesWriterBox(cursor, this);
				}
			}
			else
			{
				// The document tag is saved and set to null, so cells drawn inside the artifact
				// section are written without structure tags.
				writer.SetTextMode();
				ArtifactElement.BeginMarkedContent(writer);
				savedTag = writer.Document.Tag;
				writer.Document.Tag = null;
			}
			// Clears the row-header flag so the column walk can set it again for this row.
			if (tableData.RepeatRowHeaderCount > 0)
			{
				tableData.IsRowHeaderElementCreated = false;
			}
		}

		/// <summary>
		/// Returns a new array one slot longer with the old entries copied in; callers must assign
		/// the result back.
		/// </summary>
		private CellBorders[] GrowLineList(CellBorders[] lines)
		{
			CellBorders[] array = new CellBorders[lines.Length + 1];
			Array.Copy(lines, 0, array, 0, lines.Length);
			lines = array;
			return lines;
		}

		/// <summary>
		/// On first access it creates a format for the table, takes the table's current
		/// OverFlowCount as the key, stores the format and flags the table to clone row styles. It
		/// then returns the entry for the current overFlowCount, or null if OverFlowCount was later
		/// set to a key with no entry.
		/// </summary>
		public CellFormat CellDefault
		{
			get
			{
				if (cellDefault == null)
				{
					cellDefault = new CellFormat(tableData);
					overFlowCount = tableData.OverFlowCount;
					if (cellDefaults == null)
					{
						cellDefaults = new Dictionary<int, CellFormat>();
					}
					cellDefaults.Add(overFlowCount, cellDefault);
					tableData.NeedToCloneRowStyles = true;
				}
				if (cellDefaults.ContainsKey(overFlowCount))
				{
					return cellDefaults[overFlowCount];
				}
				return null;
			}
		}

		public float Height
		{
			get
			{
				return rowHeight;
			}
			set
			{
				rowHeight = value;
				tableData.RowEndUpdate = true;
				tableData.RowHeightUpdate = true;
				// Any assigned value, including 0, marks the row as fixed height, unlike a
				// non-positive height passed to a constructor.
				initialHeightSet = true;
			}
		}

		public CellCollection Cells => cells;

		/// <summary>
		/// When the table is flagged for a height update, the cell positions are rebuilt if flagged
		/// and the row heights recomputed before the computed height is returned.
		/// </summary>
		public float ActualRowHeight
		{
			get
			{
				if (tableData.RowHeightUpdate)
				{
					if (tableData.CellPositionTableUpdate)
					{
						tableData.BuildCellPositions(0, 0);
					}
					tableData.UpdateRowHeights();
				}
				return calculatedHeight;
			}
		}

		/// <summary>
		/// The getter prefers the tag stored for the current overflow key. The setter stores the
		/// value both as the default and under that key, and flags a structure element not to be
		/// added under the document tag.
		/// </summary>
		public Graphics.BelleTor.PdfDocumentHelper Tag
		{
			get
			{
				if (tags != null && tags.ContainsKey(overFlowCount))
				{
					return tags[overFlowCount];
				}
				return tag;
			}
			set
			{
				tag = value;
				if (tag != null && tag.IsStructureElement())
				{
					((StructureElement)tag).AddUnderDocumentTag = false;
				}
				if (tags == null)
				{
					tags = new Dictionary<int, Graphics.BelleTor.PdfDocumentHelper>();
				}
				if (tags.ContainsKey(overFlowCount))
				{
					tags[overFlowCount] = tag;
				}
				else
				{
					tags.Add(overFlowCount, tag);
				}
			}
		}

		public int TagOrder
		{
			get
			{
				return tagOrder;
			}
			set
			{
				tagOrder = value;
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

		/// <summary>
		/// Unlike CellDefault, this never creates a format and returns null when none is stored for
		/// the current key.
		/// </summary>
		internal CellFormat _CellDefault
		{
			get
			{
				if (cellDefaults != null && cellDefaults.ContainsKey(overFlowCount))
				{
					return cellDefaults[overFlowCount];
				}
				return null;
			}
		}

		internal TableLayout Table2Data
		{
			get
			{
				return tableData;
			}
			set
			{
				tableData = value;
			}
		}

		internal float CalculatedHeight
		{
			get
			{
				return calculatedHeight;
			}
			set
			{
				calculatedHeight = value;
			}
		}

		internal float ReCalculatedHeight
		{
			get
			{
				return reCalculatedHeight;
			}
			set
			{
				reCalculatedHeight = value;
			}
		}

		internal bool InitialHeightSet => initialHeightSet;

		internal CellBorders[] LineList => lineList;

		/// <summary>
		/// Changing this value switches which cellDefaults and tags entries the accessors return.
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
			}
		}
	}
}
