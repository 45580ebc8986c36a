using System.Collections;
using System.Collections.Generic;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The cells of one table row, in the order they were added; each added cell belongs to the
	/// row.
	/// </summary>
	internal class CellCollection : IEnumerable
	{
		private readonly TableRow row;
		private readonly List<TableCell> cells;

		internal CellCollection(TableRow row, int columnCount)
		{
			this.row = row;
			cells = new List<TableCell>(columnCount);
		}

		internal void Add(TableCell cell)
		{
			cell.Row = row;
			cells.Add(cell);
		}

		public int Count
		{
			get { return cells.Count; }
		}

		public TableCell this[int index]
		{
			get { return cells[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return cells.GetEnumerator();
		}
	}
}
