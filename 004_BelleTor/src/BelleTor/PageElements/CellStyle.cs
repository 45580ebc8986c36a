using App.Tables;

namespace BelleTor.PageElements
{
	/// <summary>
	/// The resolved style of one cell slot: text style, padding and border after the cell's,
	/// row's, column's and table's settings are merged.
	/// </summary>
	internal class CellStyle
	{
		internal CellTextStyle TextStyle { get; set; }

		internal CellPadding Padding { get; set; }

		internal CellBorder Border { get; set; }
	}
}
