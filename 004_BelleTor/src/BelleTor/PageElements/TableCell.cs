namespace BelleTor.PageElements
{
	/// <summary>
	/// A cell of a table's cell grid. HeadX and HeadY are the column and row where the cell that
	/// covers this grid slot starts (-1 while the slot is not placed); RowSpan and ColumnSpan are
	/// the rows and columns it covers. The split state (CellEnd, Splitted, StartLine,
	/// ReCalculatedHeight, OverFlowCount) is set by the table layout while rows are split over pages.
	/// A cell holds either text, laid out in lines (Lines) inside its padding, or a page element
	/// placed relative to its padded box; its look comes from the table's resolved CellStyles at
	/// its head slot. Coordinates run from the cursor as the table's rows are drawn.
	/// </summary>
	internal partial class TableCell
	{
		private int headX = -1;
		private int headY = -1;
		private int columnIndex = -1;
		private int rowSpan = 1;
		private int columnSpan = 1;
		private bool splittable;
		private bool cellEnd;
		private bool splitted;
		private int startLine;
		private float reCalculatedHeight;
		private int overFlowCount;

		internal TableCell()
		{
		}

		internal TableCell(int columnSpan, int rowSpan)
		{
			this.columnSpan = columnSpan;
			this.rowSpan = rowSpan;
		}

		internal int HeadX
		{
			get { return headX; }
			set { headX = value; }
		}

		internal int HeadY
		{
			get { return headY; }
			set { headY = value; }
		}

		internal int ColumnIndex
		{
			get { return columnIndex; }
			set { columnIndex = value; }
		}

		public int RowSpan
		{
			get { return rowSpan; }
			set { rowSpan = value; }
		}

		public int ColumnSpan
		{
			get { return columnSpan; }
			set { columnSpan = value; }
		}

		/// <summary>
		/// Whether the cell's content may be split over a page break (its text lines are then
		/// continued on the next page).
		/// </summary>
		public bool Splittable
		{
			get { return splittable; }
			set { splittable = value; }
		}

		internal bool CellEnd
		{
			get { return cellEnd; }
			set { cellEnd = value; }
		}

		internal bool Splitted
		{
			get { return splitted; }
			set { splitted = value; }
		}

		internal int StartLine
		{
			get { return startLine; }
			set { startLine = value; }
		}

		internal float ReCalculatedHeight
		{
			get { return reCalculatedHeight; }
			set { reCalculatedHeight = value; }
		}

		internal int OverFlowCount
		{
			get { return overFlowCount; }
			set { overFlowCount = value; }
		}
	}
}
