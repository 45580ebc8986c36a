/*
 * Lays out a grid whose cells may span several rows or columns, and finds the last row or column
 * that fits a given height or width. Spans merge rows and columns into groups: the first entry of
 * a group stores the group length in MaxSpanned and the following entries count down from it, so
 * GetRowHeight and GetColumnWidth sum a whole group at once. Results are cached behind dirty flags
 * and recomputed only when stale.
 */
using System;

namespace App.Tables
{
	internal class TableLayout2
	{
		internal BelleTor.PageElements.LegacyColumnList columns = new BelleTor.PageElements.LegacyColumnList();
		internal BelleTor.PageElements.TableRowList rows = new BelleTor.PageElements.TableRowList();
		/// <summary>
		/// Indexed [column, row] and sized to the counts at the moment BuildCellGrid ran, so adding
		/// rows or columns needs a rebuild.
		/// </summary>
		internal BelleTor.PageElements.TableCell[,] cellGrid;
		internal Graphics.BelleTor.TextAlignment defaultAlignment = Graphics.BelleTor.TextAlignment.Left;
		internal Graphics.BelleTor.Color2 defaultBackgroundColor;
		internal Graphics.BelleTor.PdfFont defaultFont = Graphics.BelleTor.PdfFont.Helvetica;
		internal float defaultFontSize = 12F;
		internal float defaultPadding = 2F;
		internal Graphics.BelleTor.Color2 defaultTextColor = Graphics.BelleTor.GrayColor.Black;
		internal Graphics.BelleTor.VerticalAlign defaultVAlign = Graphics.BelleTor.VerticalAlign.Top;
		internal int headerColumnCount;
		internal int lastHeaderColumnIndex;
		private float rowHeaderWidth;
		internal int headerRowCount;
		/// <summary>
		/// Index just past the last header row group; GetLastRowWithinHeight starts counting body
		/// rows here on the first page.
		/// </summary>
		internal int lastHeaderRowIndex;
		private float columnHeaderHeight;
		internal float defaultBorderWidth = 1F;
		internal Graphics.BelleTor.Color2 defaultBorderColor = Graphics.BelleTor.GrayColor.Black;
		/// <summary>
		/// All flags start true so the first query computes everything; each compute method clears
		/// only the flag for what it produced.
		/// </summary>
		internal bool rowIndexDirty = true;
		internal bool columnIndexDirty = true;
		internal bool headerRowsDirty = true;
		internal bool gridDirty = true;
		internal bool columnSpansDirty = true;
		internal bool rowSpansDirty = true;
		internal bool columnHeaderHeightDirty = true;
		internal bool rowHeaderWidthDirty = true;
		internal bool layoutDirty = true;
		internal bool cellsDirty = true;

		internal TableLayout2()
		{
			this.rows.TableData = this;
			this.columns.TableData = this;
		}

		internal float ColumnHeaderHeight
		{
			get
			{
				if (this.columnHeaderHeightDirty)
				{
					if (this.columnSpansDirty)
					{
						this.ComputeColumnSpans();
					}
					this.ComputeColumnHeaderHeight();
				}
				return this.columnHeaderHeight;
			}
		}

		internal float RowHeaderWidth
		{
			get
			{
				if (this.rowHeaderWidthDirty)
				{
					if (this.rowSpansDirty)
					{
						this.ComputeRowSpans();
					}
					this.ComputeRowHeaderWidth();
				}
				return this.rowHeaderWidth;
			}
		}

		/// <summary>
		/// Adds row group heights from row 0 until headerRowCount or the end of the rows is
		/// reached. Example: headerRowCount 1, with row 0 grouped with row 1 at heights 10 and 15,
		/// gives 25 and lastHeaderRowIndex 2.
		/// </summary>
		internal void ComputeColumnHeaderHeight()
		{
			float total = 0f;
			int index = 0;
			while (index < this.headerRowCount)
			{
				if (index >= this.rows.Count)
				{
					break;
				}
				total += this.GetRowHeight(index);
				index += this.rows[index].MaxSpanned - 1;
				index++;
			}
			this.columnHeaderHeight = total;
			this.lastHeaderRowIndex = index;
			this.columnHeaderHeightDirty = false;
		}

		internal void ComputeRowHeaderWidth()
		{
			float total = 0f;
			int index = 0;
			while (index < this.headerColumnCount)
			{
				if (index >= this.columns.Count)
				{
					break;
				}
				total += this.GetColumnWidth(index);
				index += this.columns[index].MaxSpanned - 1;
				index++;

			}
			this.rowHeaderWidth = total;
			this.lastHeaderColumnIndex = index;
			this.rowHeaderWidthDirty = false;
		}

		/// <summary>
		/// A group starting at row i grows while any cell inside it reaches further down, and i
		/// moves to the group's end so the for loop resumes after it. Example: rows 0 and 1 each
		/// hold a cell spanning 2; row 0 gives MaxSpanned 2, row 1 then reaches row 2 for
		/// MaxSpanned 3, and rows 1 and 2 get 2 and 1.
		/// </summary>
		internal void ComputeRowSpans()
		{
			for (int i = 0; i < this.rows.Count; i++)
			{
				BelleTor.PageElements.TableElement row = this.rows[i];
				row.MaxSpanned = 1;
				int start = i;
				int j = i;
				while (j <= i)
				{
					foreach (BelleTor.PageElements.TableCell cell in this.rows[j].Cells)
					{
						if (cell != null && cell.HeadX != -1)
						{
							int span = cell.RowSpan;
							// Clamps the span to end at the last row; with 5 rows, a span of 3
							// starting at row 3 becomes 2.
							if (j - 1 + span > this.rows.Count - 1)
							{
								while (j - 1 + span > this.rows.Count - 1)
								{
									span--;
								}
							}
							if (j - start + span > row.MaxSpanned)
							{
								row.MaxSpanned = j - start + span;
								if (start + row.MaxSpanned - 1 > i)
								{
									i = start + row.MaxSpanned - 1;
								}
							}
						}
					}
					j++;
				}
				// Later rows in the group count down, so each one holds how many rows remain in
				// the group from it.
				if (i > start)
				{
					int remaining = row.MaxSpanned - 1;
					for (int k = start + 1; k <= i; k++)
					{
						this.rows[k].MaxSpanned = remaining--;
					}
				}
			}
			this.rowSpansDirty = false;
		}

		/// <summary>
		/// Same grouping for columns, reading column j of cellGrid, which must already be built; a
		/// cell counts only in the slot matching its HeadX and HeadY.
		/// </summary>
		internal void ComputeColumnSpans()
		{
			for (int i = 0; i <= this.columns.Count - 1; i++)
			{
				BelleTor.PageElements.LegacyColumn column = this.columns[i];
				column.MaxSpanned = 1;
				int start = i;
				int j = i;
				while (j <= i)
				{
					for (int k = 0; k < this.rows.Count; k++)
					{
						BelleTor.PageElements.TableCell cell = this.cellGrid[j, k];
						if (cell != null && cell.HeadX != -1 && cell.HeadX == j && cell.HeadY == k)
						{
							int span = cell.ColumnSpan;
							if (j - 1 + span > this.columns.Count - 1)
							{
								while (j - 1 + span > this.columns.Count - 1)
								{
									span--;
								}
							}
							if (j - start + span > column.MaxSpanned)
							{
								column.MaxSpanned = j - start + span;
								if (start + column.MaxSpanned - 1 > i)
								{
									i = start + column.MaxSpanned - 1;
								}
							}
						}
					}
					j++;
				}
				if (i > start)
				{
					int remaining = column.MaxSpanned - 1;
					for (int l = start + 1; l <= i; l++)
					{
						this.columns[l].MaxSpanned = remaining--;
					}
				}
			}
			this.columnSpansDirty = false;
		}

		/// <summary>
		/// Allocates a new grid on each call and lets every row fill its own row index, in list
		/// order.
		/// </summary>
		internal void BuildCellGrid()
		{
			int index = 0;
			this.cellGrid = new BelleTor.PageElements.TableCell[this.columns.Count, this.rows.Count];
			foreach (BelleTor.PageElements.TableElement row in this.rows)
			{
				row.FillGrid(index++, this.cellGrid);
			}
			this.gridDirty = false;
		}

		/// <summary>
		/// Resets every row before updating any, then passes each row its list position.
		/// </summary>
		internal void PrepareRows()
		{
			int index = 0;
			foreach (object item in this.rows)
			{
				BelleTor.PageElements.TableElement row = (BelleTor.PageElements.TableElement)item;
				row.ResetLayout();
			}
			foreach (BelleTor.PageElements.TableElement row2 in this.rows)
			{
				row2.UpdateLayout(index++);
			}
			this.headerRowsDirty = false;
		}

		/// <summary>
		/// Adds row groups after the column header height, which counts whichever row display
		/// starts from. Example: header 20, one header row, rows 1 to 3 each 30 high, VisibleHeight
		/// 100, starting at 0: totals 50, 80, 110, so it returns 2.
		/// </summary>
		internal int GetLastRowWithinHeight(int FirstDisplayedRow, float VisibleHeight)
		{
			if (this.gridDirty)
			{
				this.BuildCellGrid();
			}
			if (this.headerRowsDirty)
			{
				this.PrepareRows();
			}
			this.rowIndexDirty = false;
			float total = 0f;
			if (this.columnHeaderHeightDirty)
			{
				if (this.columnSpansDirty)
				{
					this.ComputeColumnSpans();
				}
				this.ComputeColumnHeaderHeight();
			}
			total += this.columnHeaderHeight;
			int index;
			// On the first page the header rows are already in the total, so counting starts at
			// the first row after them.
			if (this.headerRowCount > 0 && FirstDisplayedRow == 0)
			{
				index = this.lastHeaderRowIndex;
				while (index < this.rows.Count)
				{
					total += this.GetRowHeight(index);
					// A total up to 0.001 over the limit still counts as fitting.
					if (total > VisibleHeight + 0.001f)
					{
						// The first group is returned even when it alone overflows, so each call
						// advances by at least one group.
						if (index == this.lastHeaderRowIndex)
						{
							return index + this.rows[index].MaxSpanned - 1;
						}
						return index - 1;
					}
					else if (total == VisibleHeight)
					{
						return index + this.rows[index].MaxSpanned - 1;
					}
					index += this.rows[index].MaxSpanned - 1;
					index++;
				}
				// Every remaining group fits; index now equals the row count, so this is the last
				// row.
				return index - 1;
			}
			index = FirstDisplayedRow;
			while (index < this.rows.Count)
			{
				total += this.GetRowHeight(index);
				if (total > VisibleHeight + 0.001f)
				{
					if (index == FirstDisplayedRow)
					{
						return index + this.rows[index].MaxSpanned - 1;
					}
					return index - 1;
				}
				else if (total == VisibleHeight)
				{
					return index + this.rows[index].MaxSpanned - 1;
				}
				index += this.rows[index].MaxSpanned - 1;
				index++;
			}
			return index - 1;
		}

		/// <summary>
		/// Sums ActualRowHeight over the rest of the row's group; with MaxSpanned 2 at row 4 and
		/// heights 12 and 18 it returns 30.
		/// </summary>
		internal float GetRowHeight(int RowPosition)
		{
			if (this.rowSpansDirty)
			{
				this.ComputeRowSpans();
			}
			float total = 0f;
			int spanned = this.rows[RowPosition].MaxSpanned;
			for (int i = RowPosition; i < RowPosition + spanned; i++)
			{
				total += this.rows[i].ActualRowHeight;
			}
			return total;
		}

		/// <summary>
		/// Column counterpart of GetLastRowWithinHeight, using the row header width and
		/// GetColumnWidth.
		/// </summary>
		internal int GetLastColumnWithinWidth(int FirstDisplayedColumn, float VisibleWidth)
		{
			if (this.gridDirty)
			{
				this.BuildCellGrid();
			}
			if (this.headerRowsDirty)
			{
				this.PrepareRows();
			}
			this.columnIndexDirty = false;
			float total = 0f;
			if (this.rowHeaderWidthDirty)
			{
				if (this.rowSpansDirty)
				{
					this.ComputeRowSpans();
				}
				this.ComputeRowHeaderWidth();
			}
			total += this.rowHeaderWidth;
			int index;
			if (this.headerColumnCount > 0 && FirstDisplayedColumn == 0)
			{
				index = this.lastHeaderColumnIndex;
				while (index < this.columns.Count)
				{
					total += this.GetColumnWidth(index);
					if (total > VisibleWidth + 0.001f)
					{
						if (index == this.lastHeaderColumnIndex)
						{
							return index += this.columns[index].MaxSpanned - 1;
						}
						return index - 1;
					}
					else if (total == VisibleWidth)
					{
						return index + this.columns[index].MaxSpanned - 1;
					}
					index += this.columns[index].MaxSpanned - 1;
					index++;
				}
				return index - 1;
			}
			index = FirstDisplayedColumn;
			while (index < this.columns.Count)
			{
				total += this.GetColumnWidth(index);
				if (total > VisibleWidth + 0.001f)
				{
					if (index == FirstDisplayedColumn)
					{
						return index += this.columns[index].MaxSpanned - 1;
					}
					return index - 1;
				}
				else if (total == VisibleWidth)
				{
					return index + this.columns[index].MaxSpanned - 1;
				}
				index += this.columns[index].MaxSpanned - 1;
				index++;
			}
			return index - 1;
		}

		/// <summary>
		/// Sums Width over the rest of the column's group, refreshing column spans first if they
		/// are stale.
		/// </summary>
		internal float GetColumnWidth(int ColumnPosition)
		{
			if (this.columnSpansDirty)
			{
				this.ComputeColumnSpans();
			}
			float total = 0f;
			int spanned = this.columns[ColumnPosition].MaxSpanned;
			for (int i = ColumnPosition; i < ColumnPosition + spanned; i++)
			{
				total += this.columns[i].Width;
			}
			return total;
		}
	}
}
