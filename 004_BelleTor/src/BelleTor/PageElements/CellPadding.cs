using App.Tables;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The padding of a table cell, one value for all four sides; null while unset, so that it can
	/// be merged with the padding of the row, column and table.
	/// </summary>
	internal class CellPadding
	{
		private readonly TableLayout table;
		private float? value;

		internal CellPadding(TableLayout table)
		{
			this.table = table;
		}

		internal CellPadding(CellPadding source, CellPadding fallback)
		{
			table = source.table;
			value = source.value ?? fallback.value;
		}

		public float? Value
		{
			get { return value; }
			set
			{
				// Padding changes the room for the text, so row heights are computed again.
				this.value = value;
				if (table != null)
				{
					table.RowEndUpdate = true;
					table.RowHeightUpdate = true;
					table.CellStyles = null;
				}
			}
		}

		/// <summary>
		/// Fills the value if it is still unset here.
		/// </summary>
		internal void MergeWith(CellPadding source)
		{
			if (!value.HasValue)
			{
				value = source.value;
			}
		}

		internal CellPadding Clone(TableLayout newTable)
		{
			CellPadding padding = new CellPadding(newTable);
			padding.value = value;
			return padding;
		}

		/// <summary>
		/// A copy; with mergeAllUnsetValueWithDefaultValue an unset value becomes 0.
		/// </summary>
		internal CellPadding Copy(bool mergeAllUnsetValueWithDefaultValue)
		{
			CellPadding padding = new CellPadding(table);
			padding.value = (!value.HasValue && mergeAllUnsetValueWithDefaultValue) ? 0f : value;
			return padding;
		}
	}
}
