namespace BelleTor.PageElements
{
	/// <summary>
	/// A row of a table laid out by TableLayout2: its cells by column, its height and the number of
	/// rows its cells span together (MaxSpanned, kept by TableLayout2.ComputeRowSpans).
	/// </summary>
	internal class TableElement
	{
		private readonly TableCell[] cells;
		private float height;
		private int maxSpanned = 1;

		internal TableElement(int columnCount, float height)
		{
			this.cells = new TableCell[columnCount];
			this.height = height;
		}

		internal TableCell[] Cells
		{
			get { return cells; }
		}

		internal int MaxSpanned
		{
			get { return maxSpanned; }
			set { maxSpanned = value; }
		}

		internal float ActualRowHeight
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// Marks the row's cells as not placed, before the rows are placed again.
		/// </summary>
		internal void ResetLayout()
		{
			foreach (TableCell cell in cells)
			{
				if (cell != null)
				{
					cell.HeadX = -1;
					cell.HeadY = -1;
				}
			}
		}

		/// <summary>
		/// Places each cell not yet placed at its own column of row rowIndex.
		/// </summary>
		internal void UpdateLayout(int rowIndex)
		{
			for (int i = 0; i < cells.Length; i++)
			{
				TableCell cell = cells[i];
				if (cell != null && cell.HeadX == -1)
				{
					cell.HeadX = i;
					cell.HeadY = rowIndex;
					cell.ColumnIndex = i;
				}
			}
		}

		/// <summary>
		/// Puts this row's cells into column slots of row rowIndex of the grid (grid[column, row]).
		/// </summary>
		internal void FillGrid(int rowIndex, TableCell[,] grid)
		{
			for (int i = 0; i < cells.Length && i < grid.GetLength(0); i++)
			{
				grid[i, rowIndex] = cells[i];
			}
		}
	}
}
