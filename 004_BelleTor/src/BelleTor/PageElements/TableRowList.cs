using System.Collections;
using System.Collections.Generic;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The rows (TableElement) of a table laid out by TableLayout2.
	/// </summary>
	internal class TableRowList : IEnumerable
	{
		private readonly List<TableElement> rows = new List<TableElement>();
		private App.Tables.TableLayout2 tableData;

		internal App.Tables.TableLayout2 TableData
		{
			set { tableData = value; }
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public TableElement this[int index]
		{
			get { return rows[index]; }
		}

		public IEnumerator GetEnumerator()
		{
			return rows.GetEnumerator();
		}
	}
}
