using App.Tables;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The table page element over a TableLayout (TableData2). It shows the rows StartRow to EndRow
	/// and the columns StartColumn to EndColumn; a table split over pages is continued by another
	/// LabelBlockElement whose ParentTable is the first one, so that all parts share one structure
	/// element (Tag). Drawing is RowCollection.DrawRows with a TableCursor2 at the table's X and Y,
	/// once for the borders and once for the contents.
	/// </summary>
	internal class LabelBlockElement : PageElementBase
	{
		private readonly TableLayout tableData2;
		private float width;
		private int startRow;
		private int endRow;
		private int startColumn;
		private int endColumn;
		private int? maxSpannedRow;
		private LabelBlockElement parentTable;
		private LabelBlockElement splittedRow;
		private Graphics.BelleTor.PdfDocumentHelper tag;

		internal LabelBlockElement(TableLayout tableData2, float x, float y, float width, float height) : base(x, y, height)
		{
			this.tableData2 = tableData2;
			this.width = width;
			this.endRow = tableData2.Rows.Count;
			this.endColumn = tableData2.Columns.Count - 1;
		}

		internal TableLayout TableData2
		{
			get { return tableData2; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal float CellSpacing
		{
			get { return tableData2.CellSpacing; }
		}

		/// <summary>
		/// The first row shown. EndRow is the last row shown, or the row count when the table is
		/// shown to its end (RowCollection.DrawRows reads it as an exclusive bound then).
		/// </summary>
		internal int StartRow
		{
			get { return startRow; }
			set { startRow = value; }
		}

		internal int EndRow
		{
			get { return endRow; }
			set { endRow = value; }
		}

		internal int StartColumn
		{
			get { return startColumn; }
			set { startColumn = value; }
		}

		internal int EndColumn
		{
			get { return endColumn; }
			set { endColumn = value; }
		}

		/// <summary>
		/// The number of rows that the last shown row group spans, or null when no group reaches
		/// past EndRow.
		/// </summary>
		internal int? MaxSpannedRow
		{
			get { return maxSpannedRow; }
			set { maxSpannedRow = value; }
		}

		internal LabelBlockElement ParentTable
		{
			get { return parentTable; }
			set { parentTable = value; }
		}

		/// <summary>
		/// The part that holds the rest of a row split over a page break, or null.
		/// </summary>
		internal LabelBlockElement SplittedRow
		{
			get { return splittedRow; }
			set { splittedRow = value; }
		}

		public Graphics.BelleTor.PdfDocumentHelper Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		internal override byte PageElementType
		{
			get { return 80; }
		}

		/// <summary>
		/// The width of the shown columns with the cell spacing before each and after the last.
		/// </summary>
		internal float GetVisibleWidth()
		{
			float visible = CellSpacing;
			for (int i = startColumn; i <= endColumn && i < tableData2.Columns.Count; i++)
			{
				visible += tableData2.Columns[i].Width + CellSpacing;
			}
			return visible;
		}

		/// <summary>
		/// The height of the shown rows with the cell spacing before each and after the last.
		/// </summary>
		internal float GetVisibleHeight()
		{
			int last = endRow == tableData2.Rows.Count ? endRow - 1 : endRow;
			float visible = CellSpacing;
			for (int i = startRow; i <= last; i++)
			{
				visible += tableData2.Rows[i].ActualRowHeight + CellSpacing;
			}
			return visible;
		}

		/// <summary>
		/// Two passes over the shown rows: the cell borders (laid out, not finalized, with the
		/// table's outer border around the shown part's inner width and height), then the cell
		/// contents.
		/// </summary>
		protected override void DrawRotated(ContentWriter writer)
		{
			CellBorder border = tableData2.Border;
			float innerWidth = GetVisibleWidth() - (float)(border.Left.Width.Value + border.Right.Width.Value);
			float innerHeight = GetVisibleHeight() - (float)(border.Top.Width.Value + border.Bottom.Width.Value);
			tableData2.Rows.DrawRows(new TableCursor2(this, writer), false, innerWidth, innerHeight, this, false);
			tableData2.Rows.DrawRows(new TableCursor2(this, writer), true, innerWidth, innerHeight, this, false);
		}
	}
}
