using App.Tables;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A table that flows over pages in a PageLayout (its structure kind is ModeKind.Table). It
	/// holds the table's columns and rows (a TableLayout) and shows them from StartRow on in the
	/// box X, Y, Width, Height: the part that fits the height is a LabelBlockElement, found by the
	/// table's page break search, and the rows after it are the overflow, a further CellSpanInfo
	/// over the same TableLayout whose parts share the first part's structure element.
	/// </summary>
	internal class CellSpanInfo : PageElementBase, FlowableElement, ISizedElement
	{
		private readonly TableLayout tableData;
		private readonly int startRow;
		private readonly LabelBlockElement parentTable;
		private float width;
		private LabelBlockElement segment;
		private int endRow = -1;

		public CellSpanInfo(float x, float y, float width, float height) : this(new TableLayout(), 0, null, x, y, width, height)
		{
		}

		private CellSpanInfo(TableLayout tableData, int startRow, LabelBlockElement parentTable, float x, float y, float width, float height) : base(x, y, height)
		{
			this.tableData = tableData;
			this.startRow = startRow;
			this.parentTable = parentTable;
			this.width = width;
		}

		internal ColumnCollection Columns
		{
			get { return tableData.Columns; }
		}

		internal RowCollection Rows
		{
			get { return tableData.Rows; }
		}

		public float CellSpacing
		{
			get { return tableData.CellSpacing; }
			set { tableData.CellSpacing = value; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal override ModeKind GetElementType()
		{
			return ModeKind.Table;
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.Table; }
		}

		/// <summary>
		/// The width of all columns with the cell spacing before each and after the last.
		/// </summary>
		public float GetRequiredWidth()
		{
			float required = tableData.CellSpacing;
			for (int i = 0; i < tableData.Columns.Count; i++)
			{
				required += tableData.Columns[i].Width + tableData.CellSpacing;
			}
			return required;
		}

		/// <summary>
		/// The height of the rows from StartRow to the end with the cell spacing before each and
		/// after the last.
		/// </summary>
		public float GetRequiredHeight()
		{
			float required = tableData.CellSpacing;
			for (int i = startRow; i < tableData.Rows.Count; i++)
			{
				required += tableData.Rows[i].ActualRowHeight + tableData.CellSpacing;
			}
			return required;
		}

		/// <summary>
		/// The last row that fits the height, worked out once for the current height.
		/// </summary>
		private int GetEndRow()
		{
			if (endRow < 0)
			{
				if (GetRequiredHeight() <= Height)
				{
					endRow = tableData.Rows.Count - 1;
				}
				else
				{
					int? firstSplitRow = null;
					endRow = tableData.FindPageBreakRow(startRow, Height, ref firstSplitRow);
				}
			}
			return endRow;
		}

		void FlowableElement.Resize(float height, float width)
		{
			Height = height;
			this.width = width;
			endRow = -1;
			segment = null;
		}

		void FlowableElement.SetY(float y)
		{
			Y = y;
			if (segment != null)
			{
				segment.Y = y;
			}
		}

		/// <summary>
		/// The part of the table shown in this box: its rows from StartRow to the last that fits.
		/// EndRow is the row count when the part runs to the end of the table.
		/// </summary>
		DocumentElement FlowableElement.GetElement()
		{
			if (segment == null)
			{
				int last = GetEndRow();
				segment = new LabelBlockElement(tableData, X, Y, width, Height);
				segment.StartRow = startRow;
				segment.EndRow = last >= tableData.Rows.Count - 1 ? tableData.Rows.Count : last;
				segment.MaxSpannedRow = tableData.MaxSpannedRow;
				segment.ParentTable = parentTable;
				segment.Tag = parentTable != null ? parentTable.Tag : Tag;
				segment.TagOrder = TagOrder;
			}
			return segment;
		}

		FlowableElement FlowableElement.GetOverflow()
		{
			return ((FlowableElement)this).GetOverflow(Height);
		}

		/// <summary>
		/// The rows after this part, in a box of the given height at 0, 0; null when this part
		/// shows the table to its end.
		/// </summary>
		FlowableElement FlowableElement.GetOverflow(float height)
		{
			int last = GetEndRow();
			if (tableData.MaxSpannedRow.HasValue)
			{
				last += tableData.MaxSpannedRow.Value - 1;
			}
			if (last >= tableData.Rows.Count - 1)
			{
				return null;
			}
			LabelBlockElement first = parentTable != null ? parentTable : (LabelBlockElement)((FlowableElement)this).GetElement();
			return new CellSpanInfo(tableData, last + 1, first, 0f, 0f, width, height);
		}

		/// <summary>
		/// True when not even the first row from StartRow fits the height.
		/// </summary>
		bool FlowableElement.LeadingExceeds(float height)
		{
			if (startRow >= tableData.Rows.Count)
			{
				return false;
			}
			return tableData.GetRowHeightSpan(startRow) + tableData.CellSpacing * 2f > height;
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			((FlowableElement)this).GetElement().Draw(writer);
		}
	}
}
