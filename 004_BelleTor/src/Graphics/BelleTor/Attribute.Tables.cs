using App.Html.Styling;
using App.Tables;
using BelleTor.PageElements;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	/// <summary>
	/// Layout attributes of table rows and cells, and of decorated text. The Set*/Fill* pairs follow
	/// the pattern of the other defaults: the first sets the default entries of a new layout attribute
	/// (a block with its bounding box), the second fills only the entries left without a value.
	/// A row's box starts at the cursor and spans the table's width and the row's height; a cell's box
	/// starts at the cursor and spans the columns and rows that the cell covers.
	/// </summary>
	internal partial class Attribute
	{
		private static readonly string[] TextDecorationNames = new string[4] { "None", "Underline", "Overline", "LineThrough" };

		internal void SetRowDefaults(TableCursor2 cursor, TableRow row)
		{
			SetBlock();
			SetBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table2.Width, row.ActualRowHeight, false);
		}

		internal void FillRowDefaults(TableRow row, TableCursor2 cursor)
		{
			SetBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table2.Width, row.ActualRowHeight, true);
		}

		internal void SetRowDefaults(TableCursor cursor, TableElement row)
		{
			SetBlock();
			SetBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table.Width, row.ActualRowHeight, false);
		}

		internal void FillRowDefaults(TableElement row, TableCursor cursor)
		{
			SetBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table.Width, row.ActualRowHeight, true);
		}

		/// <summary>
		/// Default layout attributes of a table cell. The flag is passed on from the structure
		/// element's callers; the bounding box does not depend on it.
		/// </summary>
		internal void SetCellDefaults(TableCursor2 cursor, TableCell cell, bool option)
		{
			SetBlock();
			SetCellBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table2.TableData2, cell, false);
		}

		internal void FillCellDefaults(TableCell cell, TableCursor2 cursor, bool option)
		{
			SetCellBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table2.TableData2, cell, true);
		}

		internal void SetCellDefaults(TableCursor cursor, TableCell cell, bool option)
		{
			SetBlock();
			SetCellBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table.TableData2, cell, false);
		}

		internal void FillCellDefaults(TableCell cell, TableCursor cursor, bool option)
		{
			SetCellBounds(cursor.Writer, cursor.CurrentX, cursor.CurrentY, cursor.Table.TableData2, cell, true);
		}

		/// <summary>
		/// The decoration of text as TextDecorationType and its rise as BaselineShift; "no
		/// decoration" and a rise of 0 are the defaults and are not written.
		/// </summary>
		internal void SetTextDecoration(TextDecorationKind decoration, float textRise)
		{
			if (decoration != TextDecorationKind.None)
			{
				this["TextDecorationType"] = TextDecorationNames[(int)decoration];
			}
			if (textRise != 0f)
			{
				this["BaselineShift"] = textRise;
			}
		}

		internal void SetTextDecoration(ITextDecorationSource text)
		{
			SetTextDecoration(text.Underline ? TextDecorationKind.Underline : TextDecorationKind.None, text.TextRise);
		}

		/// <summary>
		/// Fills the entries left without a value from the text drawn in the rectangle x, y, width,
		/// height.
		/// </summary>
		internal void FillTextDecoration(ITextDecorationSource text, PageElement element, ContentWriter writer, float x, float y, float width, float height)
		{
			SetMeasured("TextDecorationType", text.Underline ? "Underline" : "None", true);
			SetMeasured("BaselineShift", text.TextRise, true);
			SetBounds(writer, x, y, width, height, true);
		}

		/// <summary>
		/// Default layout attributes of a bordered box drawn in the rectangle x, y, width, height:
		/// as for a list item, a block with its bounding box.
		/// </summary>
		internal void SetBlockDefaults(ContentWriter writer, float x, float y, float width, float height)
		{
			SetBlock();
			SetBounds(writer, x, y, width, height, false);
		}

		private void SetBlock()
		{
			if (this["Placement"] == null)
			{
				this["Placement"] = "Block";
			}
		}

		private void SetCellBounds(ContentWriter writer, float x, float y, TableLayout table, TableCell cell, bool onlyMissing)
		{
			float width = 0f;
			int firstColumn = cell.HeadX < 0 ? 0 : cell.HeadX;
			for (int i = firstColumn; i < firstColumn + cell.ColumnSpan && i < table.Columns.Count; i++)
			{
				// Spacing lies between the spanned columns, not around them.
				width += table.Columns[i].Width + (i > firstColumn ? table.CellSpacing : 0f);
			}
			float height = 0f;
			int firstRow = cell.HeadY < 0 ? 0 : cell.HeadY;
			for (int j = firstRow; j < firstRow + cell.RowSpan && j < table.Rows.Count; j++)
			{
				height += table.Rows[j].ActualRowHeight + (j > firstRow ? table.CellSpacing : 0f);
			}
			SetBounds(writer, x, y, width, height, onlyMissing);
		}
	}
}
