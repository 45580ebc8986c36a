/*
 * Records a table cell's row, column, row span and height so cells can be sorted. CompareTo orders
 * cells by row index and then by row span.
 */
using System;
using Units;
namespace Layout
{
	internal class TableCellPosition : System.IComparable<TableCellPosition>
	{
		private int rowIndex;
		private int columnIndex;
		private int rowSpan = 1;
		private Length2 height;
		private TableCellElement cellElement = null;
		/// <summary>
		/// The default constructor leaves row and column at 0, row span at 1 and no cell element.
		/// </summary>
		internal TableCellPosition()
		{
		}

		/// <summary>
		/// element must be a TableCellElement, or the cast throws. The row comes from the element
		/// and the column from the cell, and the row span is read from its text style.
		/// </summary>
		internal TableCellPosition(BoxLayoutElement element)
		{
			cellElement = (TableCellElement)element;
			rowIndex = element.RowIndex;
			columnIndex = cellElement.ColumnIndex;
			rowSpan = ((TextStyle)element.Styles).RowSpan;
			height = element.Height;
		}

		internal int RowIndex{get{return rowIndex;}}
		internal int ColumnIndex{get{return columnIndex;}}
		internal int RowSpan{get{return rowSpan;}}
		internal Length2 Height
		{
			get
			{
				return height;
			}

			set
			{
				height = value;
			}
		}

		internal TableCellElement CellElement{get{return cellElement;}}
        /// <summary>
        /// The column index is not compared, so two cells in the same row with the same span
        /// compare equal. For example, row 2 span 1 against row 2 span 3 gives -1. other must not
        /// be null.
        /// </summary>
        public int CompareTo(TableCellPosition other)
        {
            if (rowIndex != other.rowIndex)
            {
                if (rowIndex > other.rowIndex)
                {
                    return 1;
                }
                else if (rowIndex == other.rowIndex)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (rowSpan > other.rowSpan)
                {
                    return 1;
                }
                else if (rowSpan == other.rowSpan)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
        }
	}
}
