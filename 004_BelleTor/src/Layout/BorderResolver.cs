/*
 * Resolves the shared borders of one table row group, writing the winning width, style and color
 * of each edge into the cells' Original* border fields. ResolveAllBorders is the entry point and
 * runs fixed passes over cellGrid. First, column-group borders are merged into the cells' live
 * borders. Then unspanned neighbour pairs are resolved across rows and down columns, then pairs
 * involving row or column spans, and last the outer edges against the row-group element. In most
 * contests a Hidden side wins, a None side loses, the wider border beats the narrower, and equal
 * widths fall back to style order or BorderLevel. A winning width is halved before it is stored,
 * and cells are changed in place, so each pass sees the edits of the passes before it.
 */
using System;
using System.Collections.Generic;
using App.Html.Styling;
using Graphics.BelleTor;
using Units;

namespace Layout
{
	/// <summary>
	/// Keeps no state beyond the three constructor arguments. Every result is written into the
	/// LayoutElement objects reached through cellGrid and into rowGroupElement, so callers read the
	/// outcome from those objects, not from a return value.
	/// </summary>
	internal class BorderResolver
	{
		/// <summary>
		/// Cell slots indexed [row][column], and any slot may be null. The span passes compare a
		/// cell's RowIndex and ColumnIndex with the slot position, so a spanning cell is expected
		/// in every slot it covers. Horizontal scans use each row's own Length, while vertical and
		/// outer scans use columnCount, so each row needs at least columnCount slots.
		/// </summary>
		private LayoutElement[][] cellGrid;

		/// <summary>
		/// The element whose border forms the outer edge in ResolveOuterBorders. It also supplies
		/// ColGroupElements and ColumnWidths, and its Original* edge fields end up mirroring a
		/// corner cell.
		/// </summary>
		private TableElement2 rowGroupElement;

		/// <summary>
		/// Number of columns scanned by the vertical, column-span and outer passes. The right, top
		/// and bottom outer passes index column columnCount - 1, so it must be at least 1 whenever
		/// the grid has rows.
		/// </summary>
		private int columnCount;

		/// <summary>
		/// Stores the references as given. The grid is not copied, so the resolver edits the same
		/// cell objects the caller holds.
		/// </summary>
		internal BorderResolver(LayoutElement[][] tableElements, int nColumnCount, TableElement2 rowGroupTableElement)
		{
			cellGrid = tableElements;
			rowGroupElement = rowGroupTableElement;
			columnCount = nColumnCount;
		}

		/// <summary>
		/// Walks every row left to right and settles the edge between each cell and the slot to its
		/// right. The left cell's OriginalRight* fields and the right cell's OriginalLeft* fields
		/// receive the result. Live widths change only in the Hidden and both-None cases. Pairs
		/// where either cell spans rows are left for ResolveRowSpannedBorders.
		/// </summary>
		private void ResolveHorizontalCellBorders()
		{
			for (int i = 0; i < cellGrid.Length; i++)
			{
				for (int j = 0; j < cellGrid[i].Length - 1; j++)
				{
					// An empty slot contributes no border here; the next slot is tried.
					if (cellGrid[i][j] == null)
					{
						continue;
					}
					// A cell spanning columns covers the slots to its right, so j moves to its
					// last covered column and the edge compared is the one after the span.
					// Example: ColSpan 3 at j = 1 moves j to 3, pairing slot 3 with slot 4.
					if (((TextStyle)cellGrid[i][j].Styles).ColSpan > 1)
					{
						j += ((TextStyle)cellGrid[i][j].Styles).ColSpan - 1;
					}
					// After a jump the span may reach the last column, where nothing lies to the
					// right. The loop's own j++ then takes j past the row end and finishes the
					// row.
					if (j >= cellGrid[i].Length - 1)
					{
						continue;
					}
					LayoutElement ehBaseTableElement = cellGrid[i][j];
					LayoutElement ehBaseTableElement2 = cellGrid[i][j + 1];
					// Reached only when a span jump lands on a null slot, since a null slot at the
					// original j was skipped above. The right cell then keeps its own left border
					// at half width, for example LeftWidth 4 stored as 2.
					if (ehBaseTableElement == null)
					{
						if (ehBaseTableElement2 != null)
						{
							ehBaseTableElement2.BoxStyles.Border.OriginalLeftWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.LeftWidth) / 2f);
							ehBaseTableElement2.BoxStyles.Border.OriginalLeftStyle = ehBaseTableElement2.BoxStyles.Border.LeftStyle;
							ehBaseTableElement2.BoxStyles.Border.OriginalLeftColor = ehBaseTableElement2.BoxStyles.Border.LeftColor;
						}
						continue;
					}
					// No right neighbour: the left cell keeps its own right border at half width,
					// with its own style and color.
					if (ehBaseTableElement2 == null)
					{
						ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.RightWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalRightStyle = ehBaseTableElement.BoxStyles.Border.RightStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalRightColor = ehBaseTableElement.BoxStyles.Border.RightColor;
						continue;
					}
					// A row-spanning cell meets several neighbours along one edge. That case is
					// resolved later by ResolveRowSpannedBorders, so it is skipped here.
					if (((TextStyle)ehBaseTableElement.Styles).RowSpan != 1 || ((TextStyle)ehBaseTableElement2.Styles).RowSpan != 1)
					{
						continue;
					}
					// Hidden on either side suppresses the edge. Both live and Original widths go
					// to zero and both live styles become Hidden, so later passes that test for
					// Hidden see it. Original styles are not written in this branch.
					if (ehBaseTableElement.BoxStyles.Border.RightStyle == BorderStyleKind.Hidden || ehBaseTableElement2.BoxStyles.Border.LeftStyle == BorderStyleKind.Hidden)
					{
						ehBaseTableElement.BoxStyles.Border.RightWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = Length2.Zero;
						ehBaseTableElement2.BoxStyles.Border.LeftWidth = Length2.Zero;
						ehBaseTableElement2.BoxStyles.Border.OriginalLeftWidth = Length2.Zero;
						ehBaseTableElement2.BoxStyles.Border.LeftStyle = BorderStyleKind.Hidden;
						ehBaseTableElement.BoxStyles.Border.RightStyle = BorderStyleKind.Hidden;
					}
					else if (ehBaseTableElement.BoxStyles.Border.RightStyle == BorderStyleKind.None)
					{
						// Both sides None: the edge carries no border, so widths are zeroed on
						// both cells. If only the left side is None, the right cell's border wins
						// outright, whatever the widths.
						if (ehBaseTableElement2.BoxStyles.Border.LeftStyle == BorderStyleKind.None)
						{
							ehBaseTableElement.BoxStyles.Border.RightWidth = Length2.Zero;
							ehBaseTableElement2.BoxStyles.Border.LeftWidth = Length2.Zero;
							ehBaseTableElement2.BoxStyles.Border.OriginalLeftWidth = Length2.Zero;
							ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = Length2.Zero;
						}
						else
						{
							UseRightCellLeftBorder(ehBaseTableElement, ehBaseTableElement2);
						}
					}
					else if (Length2.GreaterThan(ehBaseTableElement.BoxStyles.Border.RightWidth, ehBaseTableElement2.BoxStyles.Border.LeftWidth))
					{
						// Neither side is Hidden or left-None, and the left side is wider, so the
						// left cell's right border wins. Example: a left RightWidth of 6 against a
						// right LeftWidth of 2 gives both cells an Original width of 3, with the
						// left cell's style and color.
						UseLeftCellRightBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else if (Length2.LessThan(ehBaseTableElement.BoxStyles.Border.RightWidth, ehBaseTableElement2.BoxStyles.Border.LeftWidth))
					{
						// The right side is wider, so its left border becomes the shared edge on
						// both cells.
						UseRightCellLeftBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else if (ehBaseTableElement.BoxStyles.Border.RightStyle == ehBaseTableElement2.BoxStyles.Border.LeftStyle)
					{
						if (ehBaseTableElement.BoxStyles.Border.RightBorderLevel > ehBaseTableElement2.BoxStyles.Border.LeftBorderLevel)
						{
							UseRightCellLeftBorder(ehBaseTableElement, ehBaseTableElement2);
						}
						else
						{
							UseLeftCellRightBorder(ehBaseTableElement, ehBaseTableElement2);
						}
					}
					else if (ehBaseTableElement.BoxStyles.Border.RightStyle > ehBaseTableElement2.BoxStyles.Border.LeftStyle)
					{
						// Equal width but different style: the larger BorderStyleKind value wins,
						// so the enum's declared order acts as the style ranking.
						UseLeftCellRightBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else
					{
						// Equal width, and the right side's style has the larger BorderStyleKind
						// value.
						UseRightCellLeftBorder(ehBaseTableElement, ehBaseTableElement2);
					}
				}
			}
		}

		/// <summary>
		/// Column-by-column counterpart of ResolveHorizontalCellBorders for the edge between each
		/// cell and the slot below it. Unlike the horizontal pass, the helpers used here also
		/// overwrite a live Top or Bottom width with the halved value, and the Hidden branch also
		/// writes Original styles. Pairs where either cell spans columns are left for
		/// ResolveColumnSpannedBorders.
		/// </summary>
		private void ResolveVerticalCellBorders()
		{
			// Walks down each column, comparing row j with row j + 1 and stopping one row short of
			// the end.
			for (int i = 0; i < columnCount; i++)
			{
				for (int j = 0; j < cellGrid.Length - 1; j++)
				{
					if (cellGrid[j][i] == null)
					{
						continue;
					}
					// A row-spanning cell covers the slots below it, so j jumps to its last row
					// and the compared edge is the one under the span. Example: RowSpan 2 at row 0
					// moves j to 1, pairing rows 1 and 2.
					if (((TextStyle)cellGrid[j][i].Styles).RowSpan > 1)
					{
						j += ((TextStyle)cellGrid[j][i].Styles).RowSpan - 1;
					}
					// A span reaching the last row has nothing below it, and j++ then ends this
					// column.
					if (j >= cellGrid.Length - 1)
					{
						continue;
					}
					LayoutElement ehBaseTableElement = cellGrid[j][i];
					LayoutElement ehBaseTableElement2 = cellGrid[j + 1][i];
					// Reached only when the span jump lands on a null slot. The lower cell keeps
					// its own top border at half width.
					if (ehBaseTableElement == null)
					{
						if (ehBaseTableElement2 != null)
						{
							ehBaseTableElement2.BoxStyles.Border.OriginalTopWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.TopWidth) / 2f);
							ehBaseTableElement2.BoxStyles.Border.OriginalTopStyle = ehBaseTableElement2.BoxStyles.Border.TopStyle;
							ehBaseTableElement2.BoxStyles.Border.OriginalTopColor = ehBaseTableElement2.BoxStyles.Border.TopColor;
						}
						continue;
					}
					// No cell below: the upper cell keeps its own bottom border at half width, for
					// example BottomWidth 2 stored as 1.
					if (ehBaseTableElement2 == null)
					{
						ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.BottomWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalBottomStyle = ehBaseTableElement.BoxStyles.Border.BottomStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomColor = ehBaseTableElement.BoxStyles.Border.BottomColor;
						continue;
					}
					// A column-spanning cell borders several cells across one edge;
					// ResolveColumnSpannedBorders settles those pairs.
					if (((TextStyle)ehBaseTableElement.Styles).ColSpan != 1 || ((TextStyle)ehBaseTableElement2.Styles).ColSpan != 1)
					{
						continue;
					}
					// Hidden on either side zeroes both live and Original widths on the edge and
					// marks all four style fields Hidden.
					if (ehBaseTableElement.BoxStyles.Border.BottomStyle == BorderStyleKind.Hidden || ehBaseTableElement2.BoxStyles.Border.TopStyle == BorderStyleKind.Hidden)
					{
						ehBaseTableElement2.BoxStyles.Border.TopWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.BottomWidth = Length2.Zero;
						ehBaseTableElement2.BoxStyles.Border.TopStyle = BorderStyleKind.Hidden;
						ehBaseTableElement2.BoxStyles.Border.OriginalTopWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = Length2.Zero;
						ehBaseTableElement2.BoxStyles.Border.OriginalTopStyle = BorderStyleKind.Hidden;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomStyle = BorderStyleKind.Hidden;
						ehBaseTableElement.BoxStyles.Border.BottomStyle = BorderStyleKind.Hidden;
					}
					else if (ehBaseTableElement.BoxStyles.Border.BottomStyle == BorderStyleKind.None)
					{
						// Both None: no border on the edge, so only widths are reset and styles
						// stay None. An upper None against a styled lower side gives the win to
						// the lower cell's top border.
						if (ehBaseTableElement2.BoxStyles.Border.TopStyle == BorderStyleKind.None)
						{
							ehBaseTableElement.BoxStyles.Border.BottomWidth = Length2.Zero;
							ehBaseTableElement2.BoxStyles.Border.TopWidth = Length2.Zero;
							ehBaseTableElement2.BoxStyles.Border.OriginalTopWidth = Length2.Zero;
							ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = Length2.Zero;
						}
						else
						{
							UseLowerCellTopBorder(ehBaseTableElement, ehBaseTableElement2);
						}
					}
					else if (Length2.GreaterThan(ehBaseTableElement.BoxStyles.Border.BottomWidth, ehBaseTableElement2.BoxStyles.Border.TopWidth))
					{
						// The upper side is wider, so its bottom border wins.
						// UseUpperCellBottomBorder also halves the upper cell's live BottomWidth,
						// so any later read of that field sees the halved value.
						UseUpperCellBottomBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else if (Length2.LessThan(ehBaseTableElement.BoxStyles.Border.BottomWidth, ehBaseTableElement2.BoxStyles.Border.TopWidth))
					{
						UseLowerCellTopBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else if (ehBaseTableElement.BoxStyles.Border.BottomStyle == ehBaseTableElement2.BoxStyles.Border.TopStyle)
					{
						// Tie on both width and style: the lower BorderLevel wins, as in the
						// horizontal pass, and equal levels favour the upper cell.
						if (ehBaseTableElement.BoxStyles.Border.BottomBorderLevel > ehBaseTableElement2.BoxStyles.Border.TopBorderLevel)
						{
							UseLowerCellTopBorder(ehBaseTableElement, ehBaseTableElement2);
						}
						else
						{
							UseUpperCellBottomBorder(ehBaseTableElement, ehBaseTableElement2);
						}
					}
					else if (ehBaseTableElement.BoxStyles.Border.BottomStyle > ehBaseTableElement2.BoxStyles.Border.TopStyle)
					{
						// Tie on width only: the larger BorderStyleKind value wins.
						UseUpperCellBottomBorder(ehBaseTableElement, ehBaseTableElement2);
					}
					else
					{
						UseLowerCellTopBorder(ehBaseTableElement, ehBaseTableElement2);
					}
				}
			}
		}

		/// <summary>
		/// Runs the outer edges in the order left, right, top, bottom. Each outer pass touches only
		/// its own side's fields, so the four do not interfere. ResolveAllBorders calls this after
		/// the interior passes, so Hidden styles set earlier are seen here.
		/// </summary>
		private void ResolveOuterBorders()
		{
			ResolveLeftOuterBorder();
			ResolveRightOuterBorder();
			ResolveTopOuterBorder();
			ResolveBottomOuterBorder();
		}

		/// <summary>
		/// Settles the table's left edge by contesting the row group's left border against the left
		/// border of every first-column cell. Afterwards the row group's Original left values are
		/// copied from the top-left cell. Cells with a null slot in column 0 are skipped.
		/// </summary>
		private void ResolveLeftOuterBorder()
		{
			int firstColumn = 0;
			BorderStyleKind borderStyle = rowGroupElement.BoxStyles.Border.LeftStyle;
			LayoutElement ehBaseTableElement = null;
			// The group is Hidden, so the edge vanishes: the group's live LeftWidth and each
			// first-column cell's live LeftWidth become zero, and cells are marked Hidden. The
			// cells' Original left fields are not written in this branch, so the mirror below
			// copies whatever they already held.
			if (borderStyle == BorderStyleKind.Hidden)
			{
				for (int i = 0; i < cellGrid.Length; i++)
				{
					ehBaseTableElement = cellGrid[i][firstColumn];
					rowGroupElement.BoxStyles.Border.LeftWidth = Length2.Zero;
					if (ehBaseTableElement == null)
					{
						continue;
					}
					ehBaseTableElement.BoxStyles.Border.LeftWidth = Length2.Zero;
					ehBaseTableElement.BoxStyles.Border.LeftStyle = BorderStyleKind.Hidden;
				}
			}
			else if (borderStyle != BorderStyleKind.None)
			{
				for (int j = 0; j < cellGrid.Length; j++)
				{
					ehBaseTableElement = cellGrid[j][firstColumn];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					// A Hidden cell edge beats the group's border, and only its Original width is
					// zeroed.
					if (ehBaseTableElement.BoxStyles.Border.LeftStyle == BorderStyleKind.Hidden)
					{
						ehBaseTableElement.BoxStyles.Border.OriginalLeftWidth = Length2.Zero;
					}
					else if (Length2.GreaterThan(rowGroupElement.BoxStyles.Border.LeftWidth, ehBaseTableElement.BoxStyles.Border.LeftWidth))
					{
						// The group border is wider than the cell's. Passing true makes
						// CopyLeftBorder write half the group width, plus the group's style and
						// color, into the cell's Original fields only. Example: group 4 against
						// cell 2 gives OriginalLeftWidth 2 in the group's style.
						CopyLeftBorder(ehBaseTableElement, rowGroupElement, true);
					}
					else if (Length2.LessThan(rowGroupElement.BoxStyles.Border.LeftWidth, ehBaseTableElement.BoxStyles.Border.LeftWidth) || borderStyle <= ehBaseTableElement.BoxStyles.Border.LeftStyle)
					{
						// Reached when the cell is wider, or when the widths tie and the group's
						// style does not rank above the cell's. The cell keeps its own border at
						// half width, so a full tie on width and style goes to the cell.
						Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.LeftWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty;
						ehBaseTableElement.BoxStyles.Border.OriginalLeftStyle = ehBaseTableElement.BoxStyles.Border.LeftStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalLeftColor = ehBaseTableElement.BoxStyles.Border.LeftColor;
					}
					else if (borderStyle > ehBaseTableElement.BoxStyles.Border.LeftStyle)
					{
						// Only equal widths with a higher-ranked group style reach this branch, so
						// the group's border is copied.
						CopyLeftBorder(ehBaseTableElement, rowGroupElement, true);
					}
				}
			}
			else
			{
				for (int k = 0; k < cellGrid.Length; k++)
				{
					ehBaseTableElement = cellGrid[k][firstColumn];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					// The group is None. A styled cell keeps its own border at half width. A None
					// cell leaves the edge empty and also zeroes the group's live LeftWidth.
					Length2 oHtmlTableLengthProperty2 = Length2.Zero;
					if (ehBaseTableElement.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
					{
						oHtmlTableLengthProperty2 = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.LeftWidth) / 2f);
					}
					else
					{
						rowGroupElement.BoxStyles.Border.LeftWidth = Length2.Zero;
					}
					ehBaseTableElement.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty2;
					ehBaseTableElement.BoxStyles.Border.OriginalLeftStyle = ehBaseTableElement.BoxStyles.Border.LeftStyle;
					ehBaseTableElement.BoxStyles.Border.OriginalLeftColor = ehBaseTableElement.BoxStyles.Border.LeftColor;
				}
			}
			// The group's Original left values copy the top-left cell after the loop, so they
			// reflect the resolved result. An empty grid or an empty corner slot leaves them
			// unchanged.
			if (cellGrid.Length != 0 && cellGrid[0][0] != null)
			{
				rowGroupElement.BoxStyles.Border.OriginalLeftWidth = cellGrid[0][0].BoxStyles.Border.OriginalLeftWidth;
				rowGroupElement.BoxStyles.Border.OriginalLeftStyle = cellGrid[0][0].BoxStyles.Border.OriginalLeftStyle;
				rowGroupElement.BoxStyles.Border.OriginalLeftColor = cellGrid[0][0].BoxStyles.Border.OriginalLeftColor;
			}
		}

		/// <summary>
		/// Runs the same contest for the right edge against the cells in column columnCount - 1,
		/// then copies the top-right cell's values onto the group. In the Hidden case it zeroes the
		/// cells' Original right width and marks their Original style Hidden, while the left edge
		/// changes the live fields instead.
		/// </summary>
		private void ResolveRightOuterBorder()
		{
			int lastColumn = columnCount - 1;
			BorderStyleKind borderStyle = rowGroupElement.BoxStyles.Border.RightStyle;
			LayoutElement ehBaseTableElement = null;
			if (borderStyle == BorderStyleKind.Hidden)
			{
				for (int i = 0; i < cellGrid.Length; i++)
				{
					ehBaseTableElement = cellGrid[i][lastColumn];
					rowGroupElement.BoxStyles.Border.RightWidth = Length2.Zero;
					if (ehBaseTableElement == null)
					{
						continue;
					}
					ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = Length2.Zero;
					ehBaseTableElement.BoxStyles.Border.OriginalRightStyle = BorderStyleKind.Hidden;
				}
			}
			else
			{
				Length2 oHtmlTableLengthProperty = Length2.Zero;
				if (borderStyle != BorderStyleKind.None)
				{
					for (int j = 0; j < cellGrid.Length; j++)
					{
						ehBaseTableElement = cellGrid[j][lastColumn];
						if (ehBaseTableElement == null)
						{
							continue;
						}
						// A Hidden cell edge wins over the group, and only its Original width
						// becomes zero.
						if (ehBaseTableElement.BoxStyles.Border.RightStyle == BorderStyleKind.Hidden)
						{
							ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = Length2.Zero;
						}
						else if (Length2.GreaterThan(rowGroupElement.BoxStyles.Border.RightWidth, ehBaseTableElement.BoxStyles.Border.RightWidth))
						{
							// The group is wider, so half its width, plus its style and color, go
							// into the cell's Original right fields.
							CopyRightBorder(ehBaseTableElement, rowGroupElement, true);
						}
						else if (Length2.LessThan(rowGroupElement.BoxStyles.Border.RightWidth, ehBaseTableElement.BoxStyles.Border.RightWidth) || borderStyle <= ehBaseTableElement.BoxStyles.Border.RightStyle)
						{
							// The cell is wider, or the widths tie and the group's style does not
							// rank higher, so the cell keeps its own right border at half width.
							oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.RightWidth) / 2f);
							ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
							ehBaseTableElement.BoxStyles.Border.OriginalRightStyle = ehBaseTableElement.BoxStyles.Border.RightStyle;
							ehBaseTableElement.BoxStyles.Border.OriginalRightColor = ehBaseTableElement.BoxStyles.Border.RightColor;
						}
						else if (borderStyle > ehBaseTableElement.BoxStyles.Border.RightStyle)
						{
							// Equal width with a higher-ranked group style: the group's border is
							// copied.
							CopyRightBorder(ehBaseTableElement, rowGroupElement, true);
						}
					}
				}
				else
				{
					// The group is None. Each cell with a right style keeps its own border at half
					// width, and a None cell zeroes the group's live RightWidth.
					for (int k = 0; k < cellGrid.Length; k++)
					{
						ehBaseTableElement = cellGrid[k][lastColumn];
						if (ehBaseTableElement == null)
						{
							continue;
						}
						if (ehBaseTableElement.BoxStyles.Border.RightStyle != BorderStyleKind.None)
						{
							oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.RightWidth) / 2f);
						}
						else
						{
							rowGroupElement.BoxStyles.Border.RightWidth = Length2.Zero;
						}
						ehBaseTableElement.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
						ehBaseTableElement.BoxStyles.Border.OriginalRightStyle = ehBaseTableElement.BoxStyles.Border.RightStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalRightColor = ehBaseTableElement.BoxStyles.Border.RightColor;
					}
				}
			}
			// Copies the top-right cell's resolved right edge onto the group; an empty grid or
			// empty slot leaves the group as it was.
			if (cellGrid.Length != 0 && cellGrid[0][lastColumn] != null)
			{
				rowGroupElement.BoxStyles.Border.OriginalRightWidth = cellGrid[0][lastColumn].BoxStyles.Border.OriginalRightWidth;
				rowGroupElement.BoxStyles.Border.OriginalRightStyle = cellGrid[0][lastColumn].BoxStyles.Border.OriginalRightStyle;
				rowGroupElement.BoxStyles.Border.OriginalRightColor = cellGrid[0][lastColumn].BoxStyles.Border.OriginalRightColor;
			}
		}

		/// <summary>
		/// Contests the group's top border against the top border of each cell in row 0, across
		/// columnCount columns. Afterwards the group copies the top-right cell (row 0, column
		/// columnCount - 1), not the top-left one.
		/// </summary>
		private void ResolveTopOuterBorder()
		{
			int firstRow = 0;
			BorderStyleKind borderStyle = rowGroupElement.BoxStyles.Border.TopStyle;
			LayoutElement ehBaseTableElement = null;
			Length2 oHtmlTableLengthProperty = Length2.Zero;
			if (borderStyle == BorderStyleKind.Hidden)
			{
				// The group is Hidden. The group's live TopWidth, and each first-row cell's live
				// and Original top widths, become zero, and both of the cell's top style fields
				// become Hidden.
				rowGroupElement.BoxStyles.Border.TopWidth = Length2.Zero;
				for (int i = 0; i < columnCount; i++)
				{
					ehBaseTableElement = cellGrid[firstRow][i];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					ehBaseTableElement.BoxStyles.Border.TopWidth = Length2.Zero;
					ehBaseTableElement.BoxStyles.Border.TopStyle = borderStyle;
					ehBaseTableElement.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
					ehBaseTableElement.BoxStyles.Border.OriginalTopStyle = ehBaseTableElement.BoxStyles.Border.TopStyle;
				}
			}
			else if (borderStyle != BorderStyleKind.None)
			{
				for (int j = 0; j < columnCount; j++)
				{
					// Reset for each column so a half width from one cell never carries into the
					// next.
					oHtmlTableLengthProperty = Length2.Zero;
					ehBaseTableElement = cellGrid[firstRow][j];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					// A Hidden cell top wins, and only its Original width is zeroed.
					if (ehBaseTableElement.BoxStyles.Border.TopStyle == BorderStyleKind.Hidden)
					{
						ehBaseTableElement.BoxStyles.Border.OriginalTopWidth = Length2.Zero;
					}
					else if (Length2.GreaterThan(rowGroupElement.BoxStyles.Border.TopWidth, ehBaseTableElement.BoxStyles.Border.TopWidth))
					{
						// The group is wider, so its halved width, style and color become the
						// cell's Original top values. Example: group TopWidth 6 against cell 2
						// gives OriginalTopWidth 3.
						CopyTopBorder(ehBaseTableElement, rowGroupElement, true);
					}
					else if (Length2.LessThan(rowGroupElement.BoxStyles.Border.TopWidth, ehBaseTableElement.BoxStyles.Border.TopWidth) || rowGroupElement.BoxStyles.Border.TopStyle <= ehBaseTableElement.BoxStyles.Border.TopStyle)
					{
						// The cell is wider, or the widths tie and the group's style does not rank
						// higher, so the cell's own border is kept at half width.
						oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.TopWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
						ehBaseTableElement.BoxStyles.Border.OriginalTopStyle = ehBaseTableElement.BoxStyles.Border.TopStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalTopColor = ehBaseTableElement.BoxStyles.Border.TopColor;
					}
					else if (rowGroupElement.BoxStyles.Border.TopStyle > ehBaseTableElement.BoxStyles.Border.TopStyle)
					{
						// Equal width with a higher-ranked group style: the group's border is
						// copied.
						CopyTopBorder(ehBaseTableElement, rowGroupElement, true);
					}
				}
			}
			else
			{
				for (int k = 0; k < columnCount; k++)
				{
					oHtmlTableLengthProperty = Length2.Zero;
					ehBaseTableElement = cellGrid[firstRow][k];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					// The group is None. A styled cell keeps its own top at half width. A None
					// cell has its live and Original top widths zeroed, and it also zeroes the
					// group's live TopWidth. Original style and color are written only in the
					// styled case.
					if (ehBaseTableElement.BoxStyles.Border.TopStyle != BorderStyleKind.None)
					{
						oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.TopWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
						ehBaseTableElement.BoxStyles.Border.OriginalTopStyle = ehBaseTableElement.BoxStyles.Border.TopStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalTopColor = ehBaseTableElement.BoxStyles.Border.TopColor;
					}
					else
					{
						rowGroupElement.BoxStyles.Border.TopWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.TopWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
					}
				}
			}
			// Copies the top-right cell's values onto the group. Because && short-circuits on the
			// Length test, cellGrid[0] is not read when the grid is empty.
			if (cellGrid.Length != 0 && cellGrid[firstRow][columnCount - 1] != null)
			{
				rowGroupElement.BoxStyles.Border.OriginalTopWidth = cellGrid[0][columnCount - 1].BoxStyles.Border.OriginalTopWidth;
				rowGroupElement.BoxStyles.Border.OriginalTopStyle = cellGrid[0][columnCount - 1].BoxStyles.Border.OriginalTopStyle;
				rowGroupElement.BoxStyles.Border.OriginalTopColor = cellGrid[0][columnCount - 1].BoxStyles.Border.OriginalTopColor;
			}
		}

		/// <summary>
		/// Runs the same contest for the bottom edge against the cells of the last row, then copies
		/// the bottom-right cell's resolved values onto the group.
		/// </summary>
		private void ResolveBottomOuterBorder()
		{
			int lastRow = cellGrid.Length - 1;
			BorderStyleKind borderStyle = rowGroupElement.BoxStyles.Border.BottomStyle;
			LayoutElement ehBaseTableElement = null;
			Length2 oHtmlTableLengthProperty = Length2.Zero;
			// The group is Hidden. Every last-row cell gets zero live and Original bottom widths
			// and Hidden in both bottom style fields, and the group's live BottomWidth is zeroed
			// once before the loop.
			if (borderStyle == BorderStyleKind.Hidden)
			{
				rowGroupElement.BoxStyles.Border.BottomWidth = Length2.Zero;
				for (int i = 0; i < columnCount; i++)
				{
					ehBaseTableElement = cellGrid[lastRow][i];
					if (ehBaseTableElement != null)
					{
						ehBaseTableElement.BoxStyles.Border.BottomWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.BottomStyle = borderStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomStyle = borderStyle;
					}
				}
			}
			else if (borderStyle != BorderStyleKind.None)
			{
				for (int j = 0; j < columnCount; j++)
				{
					ehBaseTableElement = cellGrid[lastRow][j];
					if (ehBaseTableElement == null)
					{
						continue;
					}
					if (ehBaseTableElement.BoxStyles.Border.BottomStyle == BorderStyleKind.Hidden)
					{
						// A Hidden cell bottom wins, and only its Original width is zeroed.
						ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = Length2.Zero;
					}
					else if (Length2.GreaterThan(rowGroupElement.BoxStyles.Border.BottomWidth, ehBaseTableElement.BoxStyles.Border.BottomWidth))
					{
						// The group is wider, so its halved width, style and color go into the
						// cell's Original bottom fields.
						CopyBottomBorder(ehBaseTableElement, rowGroupElement, true);
					}
					else if (Length2.LessThan(rowGroupElement.BoxStyles.Border.BottomWidth, ehBaseTableElement.BoxStyles.Border.BottomWidth) || rowGroupElement.BoxStyles.Border.BottomStyle <= ehBaseTableElement.BoxStyles.Border.BottomStyle)
					{
						// The cell is wider, or the widths tie and the group's style does not rank
						// higher, so the cell keeps its own border at half width.
						oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.BottomWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomColor = ehBaseTableElement.BoxStyles.Border.BottomColor;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomStyle = ehBaseTableElement.BoxStyles.Border.BottomStyle;
					}
					else if (rowGroupElement.BoxStyles.Border.BottomStyle > ehBaseTableElement.BoxStyles.Border.BottomStyle)
					{
						// Equal width with a higher-ranked group style: the group's border is
						// copied.
						CopyBottomBorder(ehBaseTableElement, rowGroupElement, true);
					}
				}
			}
			else
			{
				for (int k = 0; k < columnCount; k++)
				{
					ehBaseTableElement = cellGrid[lastRow][k];
					// Reset for each column, so a None cell ends with OriginalBottomWidth zero
					// rather than a neighbour's half width.
					oHtmlTableLengthProperty = Length2.Zero;
					if (ehBaseTableElement == null)
					{
						continue;
					}
					// A styled cell keeps its own bottom border at half width. A None cell zeroes
					// its own live BottomWidth and the group's.
					if (ehBaseTableElement.BoxStyles.Border.BottomStyle != BorderStyleKind.None)
					{
						oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement.BoxStyles.Border.BottomWidth) / 2f);
						ehBaseTableElement.BoxStyles.Border.OriginalBottomStyle = ehBaseTableElement.BoxStyles.Border.BottomStyle;
						ehBaseTableElement.BoxStyles.Border.OriginalBottomColor = ehBaseTableElement.BoxStyles.Border.BottomColor;
					}
					else
					{
						rowGroupElement.BoxStyles.Border.BottomWidth = Length2.Zero;
						ehBaseTableElement.BoxStyles.Border.BottomWidth = Length2.Zero;
					}
					ehBaseTableElement.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
				}
			}
			// Copies the bottom-right cell's resolved bottom edge onto the group.
			if (cellGrid.Length != 0 && cellGrid[lastRow][columnCount - 1] != null)
			{
				rowGroupElement.BoxStyles.Border.OriginalBottomWidth = cellGrid[lastRow][columnCount - 1].BoxStyles.Border.OriginalBottomWidth;
				rowGroupElement.BoxStyles.Border.OriginalBottomStyle = cellGrid[lastRow][columnCount - 1].BoxStyles.Border.OriginalBottomStyle;
				rowGroupElement.BoxStyles.Border.OriginalBottomColor = cellGrid[lastRow][columnCount - 1].BoxStyles.Border.OriginalBottomColor;
			}
		}

		/// <summary>
		/// Makes the right cell's left border the winner of a horizontal edge. Its halved width,
		/// style and color go into the right cell's Original left fields and the left cell's
		/// Original right fields, so both sides of the edge agree. Example: LeftWidth 4 yields 2 on
		/// both cells. Live fields are not changed.
		/// </summary>
		private void UseRightCellLeftBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2)
		{
			Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.LeftWidth) / 2f);
			BorderStyleKind enmBorderStyle = ehBaseTableElement2.BoxStyles.Border.LeftStyle;
			Color2 clrColor = ehBaseTableElement2.BoxStyles.Border.LeftColor;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftStyle = enmBorderStyle;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftColor = clrColor;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightStyle = enmBorderStyle;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightColor = clrColor;
		}

		/// <summary>
		/// Mirror of UseRightCellLeftBorder with the left cell's right border as the winner. Both
		/// cells' Original fields on the shared edge get its halved width, style and color, and
		/// live fields stay as they were.
		/// </summary>
		private void UseLeftCellRightBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2)
		{
			Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement1.BoxStyles.Border.RightWidth) / 2f);
			BorderStyleKind enmBorderStyle = ehBaseTableElement1.BoxStyles.Border.RightStyle;
			Color2 clrColor = ehBaseTableElement1.BoxStyles.Border.RightColor;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftStyle = enmBorderStyle;
			ehBaseTableElement2.BoxStyles.Border.OriginalLeftColor = clrColor;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightStyle = enmBorderStyle;
			ehBaseTableElement1.BoxStyles.Border.OriginalRightColor = clrColor;
		}

		/// <summary>
		/// Makes the lower cell's top border the winner of a vertical edge. Besides the Original
		/// fields on both cells, it overwrites the lower cell's live TopWidth with the halved
		/// value, so calling it twice on one pair halves the width again. Example: TopWidth 4
		/// becomes 2 everywhere.
		/// </summary>
		private void UseLowerCellTopBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2)
		{
			Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.TopWidth) / 2f);
			BorderStyleKind enmBorderStyle = ehBaseTableElement2.BoxStyles.Border.TopStyle;
			Color2 clrColor = ehBaseTableElement2.BoxStyles.Border.TopColor;
			ehBaseTableElement2.BoxStyles.Border.TopWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopStyle = enmBorderStyle;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopColor = clrColor;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomStyle = enmBorderStyle;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomColor = clrColor;
		}

		/// <summary>
		/// Makes the upper cell's bottom border the winner. It halves the upper cell's live
		/// BottomWidth as well as writing matching Original values into both cells.
		/// </summary>
		private void UseUpperCellBottomBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2)
		{
			Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement1.BoxStyles.Border.BottomWidth) / 2f);
			BorderStyleKind enmBorderStyle = ehBaseTableElement1.BoxStyles.Border.BottomStyle;
			Color2 clrColor = ehBaseTableElement1.BoxStyles.Border.BottomColor;
			ehBaseTableElement1.BoxStyles.Border.BottomWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopStyle = enmBorderStyle;
			ehBaseTableElement2.BoxStyles.Border.OriginalTopColor = clrColor;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomStyle = enmBorderStyle;
			ehBaseTableElement1.BoxStyles.Border.OriginalBottomColor = clrColor;
		}

		/// <summary>
		/// Revisits the horizontal edges where at least one side spans rows, which
		/// ResolveHorizontalCellBorders skipped. For each row it reads adjacent slots and chooses
		/// whose Original side to rewrite through ResolveSharedLeftBorder or
		/// ResolveSharedRightBorder. It then raises both cells' Original widths on that edge to the
		/// returned half width. Pairs of unspanned cells end with a zero result and keep what the
		/// earlier pass set.
		/// </summary>
		private void ResolveRowSpannedBorders()
		{
			for (int i = 0; i < cellGrid.Length; i++)
			{
				for (int j = 0; j < cellGrid[i].Length - 1; j++)
				{
					// The casts expect every non-null slot to hold a TableCellElement, since
					// RowIndex and the replaced-border flags are read through that type.
					TableCellElement hTMLTableCellBaseMergedElement = (TableCellElement)cellGrid[i][j];
					TableCellElement hTMLTableCellBaseMergedElement2 = (TableCellElement)cellGrid[i][j + 1];
					Length2 oHtmlTableLengthProperty = Length2.Zero;
					if (hTMLTableCellBaseMergedElement == null || hTMLTableCellBaseMergedElement2 == null)
					{
						continue;
					}
					if (hTMLTableCellBaseMergedElement.BoxStyles.Border.IsOriginalLeftBorderReplaced && hTMLTableCellBaseMergedElement2.BoxStyles.Border.IsOriginalRightBorderReplaced)
					{
						continue;
					}
					// This case applies when the left cell spans rows and the right does not, or
					// when both span and row i is the right cell's last row (RowIndex + RowSpan -
					// 1). Example: a right cell at RowIndex 2 with RowSpan 3 ends at row 4. The
					// right cell's left side is rewritten. This case is tested first, so it wins
					// when both cells end on row i.
					if ((((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan == 1) || (((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan > 1 && i == ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan + hTMLTableCellBaseMergedElement2.RowIndex - 1))
					{
						if (((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan > 1 && i == ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan + hTMLTableCellBaseMergedElement2.RowIndex - 1)
						{
							hTMLTableCellBaseMergedElement2.BoxStyles.Border.IsOriginalLeftBorderReplaced = true;
						}
						oHtmlTableLengthProperty = ResolveSharedLeftBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2);
					}
					else if ((((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan == 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan > 1) || (((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan > 1 && i == ((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan + hTMLTableCellBaseMergedElement.RowIndex - 1))
					{
						// Mirror case: the right cell spans alone, or both span and row i is the
						// left cell's last row. The left cell's right side is rewritten, and the
						// flag is set only on that last row.
						if (((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan > 1 && i == ((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan + hTMLTableCellBaseMergedElement.RowIndex - 1)
						{
							hTMLTableCellBaseMergedElement.BoxStyles.Border.IsOriginalRightBorderReplaced = true;
						}
						oHtmlTableLengthProperty = ResolveSharedRightBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2);
					}
					else if (((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan > 1)
					{
						// Both cells span and neither ends on row i, so the cell whose span ends
						// first has its side rewritten and flagged by the helper. Example: left
						// RowIndex 0 RowSpan 3 gives 3, right RowIndex 0 RowSpan 4 gives 4; since
						// 3 < 4, the left cell's right side is resolved at row 0.
						if (hTMLTableCellBaseMergedElement.RowIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).RowSpan < hTMLTableCellBaseMergedElement2.RowIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).RowSpan)
						{
							oHtmlTableLengthProperty = ResolveSharedRightBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						}
						else
						{
							oHtmlTableLengthProperty = ResolveSharedLeftBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						}
					}
					// Only the Length2.LessThan check decides whether a cell takes the shared width,
					// so a spanning cell's value across several rows depends on that comparison,
					// not on the last row visited.
					if (Length2.LessThan(hTMLTableCellBaseMergedElement2.BoxStyles.Border.OriginalLeftWidth, oHtmlTableLengthProperty))
					{
						hTMLTableCellBaseMergedElement2.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty;
					}
					if (Length2.LessThan(hTMLTableCellBaseMergedElement.BoxStyles.Border.OriginalRightWidth, oHtmlTableLengthProperty))
					{
						// The left cell meets one right neighbour for each row it spans, so this
						// keeps the widest half width seen over those rows.
						hTMLTableCellBaseMergedElement.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
					}
				}
			}
		}

		/// <summary>
		/// Decides the edge between cell1's right side and cell2's left side, stores it in cell2's
		/// Original left fields and returns the half width. Style and color start as cell1's.
		/// Hidden on either side zeroes cell2's live LeftWidth and marks it Hidden; that path
		/// writes no Original fields and returns zero. When both sides are None the result is width
		/// zero with cell1's style and color.
		/// </summary>
		private Length2 ResolveSharedLeftBorder(TableCellElement ehBaseTableCellElement1, TableCellElement ehBaseTableCellElement2, bool isOriginalBorder = false)
		{
			Length2 sharedWidth = Length2.Zero;
			BorderStyleKind bRightBorderStyle = ehBaseTableCellElement1.BoxStyles.Border.RightStyle;
			Color2 sharedColor = ehBaseTableCellElement1.BoxStyles.Border.RightColor;
			if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle == BorderStyleKind.Hidden || ehBaseTableCellElement2.BoxStyles.Border.LeftStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableCellElement2.BoxStyles.Border.LeftWidth = sharedWidth;
				ehBaseTableCellElement2.BoxStyles.Border.LeftStyle = BorderStyleKind.Hidden;
			}
			else
			{
				if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					// Width decides first: a wider cell1 keeps cell1's border at half width.
					// Example: 6 against 4 returns 3.
					if (Length2.GreaterThan(ehBaseTableCellElement1.BoxStyles.Border.RightWidth, ehBaseTableCellElement2.BoxStyles.Border.LeftWidth))
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.RightWidth) / 2f);
					}
					else if (Length2.LessThan(ehBaseTableCellElement1.BoxStyles.Border.RightWidth, ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) || ehBaseTableCellElement1.BoxStyles.Border.RightStyle < ehBaseTableCellElement2.BoxStyles.Border.LeftStyle)
					{
						// Cell2 wins when it is wider, or when the widths tie and cell1's style
						// ranks lower. Unlike the unspanned passes, no BorderLevel tie-break is
						// used here.
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) / 2f);
						bRightBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.LeftStyle;
						sharedColor = ehBaseTableCellElement2.BoxStyles.Border.LeftColor;
					}
					else if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle >= ehBaseTableCellElement2.BoxStyles.Border.LeftStyle)
					{
						// Equal width with cell1's style ranking at least as high: cell1 keeps the
						// edge, so a full tie goes to cell1.
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.RightWidth) / 2f);
					}
				}
				else if (ehBaseTableCellElement2.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					// Cell1 is None and cell2 is styled, so cell2's border wins whatever its
					// width.
					sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) / 2f);
					bRightBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.LeftStyle;
					sharedColor = ehBaseTableCellElement2.BoxStyles.Border.LeftColor;
				}
				ehBaseTableCellElement2.BoxStyles.Border.OriginalLeftWidth = sharedWidth;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalLeftStyle = bRightBorderStyle;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalLeftColor = sharedColor;
			}
			// When the caller asks for it, the replaced flag is set on cell2 in the Hidden branch
			// too.
			if (isOriginalBorder)
			{
				ehBaseTableCellElement2.BoxStyles.Border.IsOriginalLeftBorderReplaced = true;
			}
			return sharedWidth;
		}

		/// <summary>
		/// Runs the same contest as ResolveSharedLeftBorder, but stores the result in cell1's
		/// Original right fields and sets the replaced flag on cell1. In the Hidden case it zeroes
		/// cell1's live and Original right widths and leaves the styles unchanged.
		/// </summary>
		private Length2 ResolveSharedRightBorder(TableCellElement ehBaseTableCellElement1, TableCellElement ehBaseTableCellElement2, bool isOriginalBorder = false)
		{
			Length2 sharedWidth = Length2.Zero;
			BorderStyleKind bRightBorderStyle = ehBaseTableCellElement1.BoxStyles.Border.RightStyle;
			Color2 sharedColor = ehBaseTableCellElement1.BoxStyles.Border.RightColor;
			if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle == BorderStyleKind.Hidden || ehBaseTableCellElement2.BoxStyles.Border.LeftStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableCellElement1.BoxStyles.Border.RightWidth = Length2.Zero;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalRightWidth = Length2.Zero;
			}
			else
			{
				if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					if (Length2.GreaterThan(ehBaseTableCellElement1.BoxStyles.Border.RightWidth, ehBaseTableCellElement2.BoxStyles.Border.LeftWidth))
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.RightWidth) / 2f);
					}
					else if (Length2.LessThan(ehBaseTableCellElement1.BoxStyles.Border.RightWidth, ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) || ehBaseTableCellElement1.BoxStyles.Border.RightStyle < ehBaseTableCellElement2.BoxStyles.Border.LeftStyle)
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) / 2f);
						bRightBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.LeftStyle;
						sharedColor = ehBaseTableCellElement2.BoxStyles.Border.LeftColor;
					}
					else if (ehBaseTableCellElement1.BoxStyles.Border.RightStyle >= ehBaseTableCellElement2.BoxStyles.Border.LeftStyle)
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.RightWidth) / 2f);
					}
				}
				else if (ehBaseTableCellElement2.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.LeftWidth) / 2f);
					bRightBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.LeftStyle;
					sharedColor = ehBaseTableCellElement2.BoxStyles.Border.LeftColor;
				}
				ehBaseTableCellElement1.BoxStyles.Border.OriginalRightWidth = sharedWidth;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalRightStyle = bRightBorderStyle;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalRightColor = sharedColor;
			}
			if (isOriginalBorder)
			{
				ehBaseTableCellElement1.BoxStyles.Border.IsOriginalRightBorderReplaced = true;
			}
			return sharedWidth;
		}

		/// <summary>
		/// Counterpart of ResolveRowSpannedBorders for vertical edges where at least one cell spans
		/// columns. For each column it pairs slot [j][i] with the slot below and picks
		/// ResolveSharedTopBorder or ResolveSharedBottomBorder. The returned half width is then
		/// folded into both cells' shared-width range and Original widths. All three cases pass
		/// isOriginalBorder true, so the chosen helper sets its cell's replaced flag.
		/// </summary>
		private void ResolveColumnSpannedBorders()
		{
			for (int i = 0; i < columnCount; i++)
			{
				for (int j = 0; j < cellGrid.Length - 1; j++)
				{
					TableCellElement hTMLTableCellBaseMergedElement = (TableCellElement)cellGrid[j][i];
					TableCellElement hTMLTableCellBaseMergedElement2 = (TableCellElement)cellGrid[j + 1][i];
					bool isSpanResolved = false;
					if (hTMLTableCellBaseMergedElement == null || hTMLTableCellBaseMergedElement2 == null)
					{
						continue;
					}
					Length2 oHtmlTableLengthProperty = Length2.Zero;
					if (hTMLTableCellBaseMergedElement.BoxStyles.Border.IsOriginalBottomBorderReplaced && hTMLTableCellBaseMergedElement2.BoxStyles.Border.IsOriginalTopBorderReplaced)
					{
						continue;
					}
					// This case applies when the upper cell spans alone, or when both span and
					// either column i is the lower cell's last column or the upper span reaches
					// further right. Example: upper ColumnIndex 0 ColSpan 3 ends before 3 and
					// lower ColumnIndex 0 ColSpan 2 ends before 2, so at column 0, 3 > 2 selects
					// this case. The lower cell's top side is rewritten.
					if ((((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan == 1) || (((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan > 1 && (i == ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan + hTMLTableCellBaseMergedElement2.ColumnIndex - 1 || hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > hTMLTableCellBaseMergedElement2.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan)))
					{
						if (((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan > 1 && (i == ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan + hTMLTableCellBaseMergedElement2.ColumnIndex - 1 || hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > hTMLTableCellBaseMergedElement2.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan))
						{
							hTMLTableCellBaseMergedElement2.BoxStyles.Border.IsOriginalTopBorderReplaced = true;
						}
						oHtmlTableLengthProperty = ResolveSharedTopBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						isSpanResolved = true;
					}
					else if ((((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan == 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan > 1) || (((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan > 1 && (i == ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan + hTMLTableCellBaseMergedElement.ColumnIndex - 1 || hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan < hTMLTableCellBaseMergedElement2.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan)))
					{
						// Mirror case: the lower cell spans alone, or both span and column i ends
						// the upper cell or the lower span reaches further right. The upper cell's
						// bottom side is rewritten.
						if (((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > 1 && (i == ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan + hTMLTableCellBaseMergedElement.ColumnIndex - 1 || hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan < hTMLTableCellBaseMergedElement2.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan))
						{
							hTMLTableCellBaseMergedElement.BoxStyles.Border.IsOriginalBottomBorderReplaced = true;
						}
						oHtmlTableLengthProperty = ResolveSharedBottomBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						isSpanResolved = true;
					}
					else if (((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan > 1 && ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan > 1)
					{
						// Only both-spanning pairs whose spans end at the same column, with i
						// short of that end, reach this branch, because unequal ends are taken by
						// the two cases above.
						if (hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan < hTMLTableCellBaseMergedElement2.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement2.Styles).ColSpan)
						{
							oHtmlTableLengthProperty = ResolveSharedBottomBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						}
						else
						{
							oHtmlTableLengthProperty = ResolveSharedTopBorder(hTMLTableCellBaseMergedElement, hTMLTableCellBaseMergedElement2, isOriginalBorder: true);
						}
						isSpanResolved = true;
					}
					if (isSpanResolved)
					{
						// Both cells widen their MinimumSharedTopBorderWidth and
						// MaximumSharedTopBorderWidth range to include this edge's half width. The
						// upper cell's Top range is also updated, from the edge below it. Example:
						// results 1 and 3 over two columns, starting from a Minimum above 1 and a
						// Maximum below 3, leave Minimum 1 and Maximum 3.
						if (Length2.GreaterThan(hTMLTableCellBaseMergedElement2.BoxStyles.Border.MinimumSharedTopBorderWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement2.BoxStyles.Border.MinimumSharedTopBorderWidth = oHtmlTableLengthProperty;
						}
						if (Length2.LessThan(hTMLTableCellBaseMergedElement2.BoxStyles.Border.MaximumSharedTopBorderWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement2.BoxStyles.Border.MaximumSharedTopBorderWidth = oHtmlTableLengthProperty;
						}
						if (Length2.GreaterThan(hTMLTableCellBaseMergedElement.BoxStyles.Border.MinimumSharedTopBorderWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement.BoxStyles.Border.MinimumSharedTopBorderWidth = oHtmlTableLengthProperty;
						}
						if (Length2.LessThan(hTMLTableCellBaseMergedElement.BoxStyles.Border.MaximumSharedTopBorderWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement.BoxStyles.Border.MaximumSharedTopBorderWidth = oHtmlTableLengthProperty;
						}
						// Original top and bottom widths on the edge only grow, keeping the widest
						// half width seen across the span's columns.
						if (Length2.LessThan(hTMLTableCellBaseMergedElement2.BoxStyles.Border.OriginalTopWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement2.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
						}
						if (Length2.LessThan(hTMLTableCellBaseMergedElement.BoxStyles.Border.OriginalBottomWidth, oHtmlTableLengthProperty))
						{
							hTMLTableCellBaseMergedElement.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
						}
					}
					isSpanResolved = false;
				}
			}
		}

		/// <summary>
		/// Contests the upper cell's bottom border against the lower cell's top border, with the
		/// same ranking as ResolveSharedLeftBorder. The result goes into the lower cell's Original
		/// top width, style and color. The upper cell receives only the Original bottom style here,
		/// and the caller raises its width. Hidden on either side marks the lower cell's live and
		/// Original top styles Hidden, leaves widths alone and returns zero.
		/// </summary>
		private Length2 ResolveSharedTopBorder(TableCellElement ehBaseTableCellElement1, TableCellElement ehBaseTableCellElement2, bool isOriginalBorder = false)
		{
			Length2 sharedWidth = Length2.Zero;
			BorderStyleKind bBottomBorderStyle = ehBaseTableCellElement1.BoxStyles.Border.BottomStyle;
			Color2 sharedColor = ehBaseTableCellElement1.BoxStyles.Border.BottomColor;
			if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle == BorderStyleKind.Hidden || ehBaseTableCellElement2.BoxStyles.Border.TopStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableCellElement2.BoxStyles.Border.TopStyle = BorderStyleKind.Hidden;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalTopStyle = BorderStyleKind.Hidden;
			}
			else
			{
				if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					// The wider side wins. Example: an upper BottomWidth of 4 against a lower
					// TopWidth of 2 returns 2 in the upper cell's style.
					if (Length2.GreaterThan(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth, ehBaseTableCellElement2.BoxStyles.Border.TopWidth))
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth) / 2f);
					}
					else if (Length2.LessThan(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth, ehBaseTableCellElement2.BoxStyles.Border.TopWidth) || ehBaseTableCellElement1.BoxStyles.Border.BottomStyle < ehBaseTableCellElement2.BoxStyles.Border.TopStyle)
					{
						// The lower side wins when it is wider, or when the widths tie and the
						// upper style ranks lower.
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.TopWidth) / 2f);
						bBottomBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.TopStyle;
						sharedColor = ehBaseTableCellElement2.BoxStyles.Border.TopColor;
					}
					else if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle >= ehBaseTableCellElement2.BoxStyles.Border.TopStyle)
					{
						// Equal width with the upper style ranking at least as high: a full tie
						// keeps the upper cell's border.
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth) / 2f);
					}
				}
				else if (ehBaseTableCellElement2.BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					// The upper side is None, so a styled lower top wins whatever its width. If
					// both are None the result stays zero with the upper cell's style.
					sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.TopWidth) / 2f);
					bBottomBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.TopStyle;
					sharedColor = ehBaseTableCellElement2.BoxStyles.Border.TopColor;
				}
				ehBaseTableCellElement2.BoxStyles.Border.OriginalTopWidth = sharedWidth;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalTopStyle = bBottomBorderStyle;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalTopColor = sharedColor;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalBottomStyle = bBottomBorderStyle;
			}
			if (isOriginalBorder)
			{
				ehBaseTableCellElement2.BoxStyles.Border.IsOriginalTopBorderReplaced = true;
			}
			return sharedWidth;
		}

		/// <summary>
		/// Runs the same contest, stored from the other side: the upper cell's Original bottom
		/// width, style and color take the result, and the lower cell gets only the Original top
		/// style. Hidden on either side zeroes the upper cell's live BottomWidth, marks its
		/// Original bottom style Hidden and returns zero.
		/// </summary>
		private Length2 ResolveSharedBottomBorder(TableCellElement ehBaseTableCellElement1, TableCellElement ehBaseTableCellElement2, bool isOriginalBorder = false)
		{
			Length2 sharedWidth = Length2.Zero;
			BorderStyleKind bBottomBorderStyle = ehBaseTableCellElement1.BoxStyles.Border.BottomStyle;
			Color2 sharedColor = ehBaseTableCellElement1.BoxStyles.Border.BottomColor;
			if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle == BorderStyleKind.Hidden || ehBaseTableCellElement2.BoxStyles.Border.TopStyle == BorderStyleKind.Hidden)
			{
				// sharedWidth is still zero at this point, so this clears the live width.
				ehBaseTableCellElement1.BoxStyles.Border.BottomWidth = sharedWidth;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalBottomStyle = BorderStyleKind.Hidden;
			}
			else
			{
				if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					if (Length2.GreaterThan(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth, ehBaseTableCellElement2.BoxStyles.Border.TopWidth))
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth) / 2f);
					}
					else if (Length2.LessThan(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth, ehBaseTableCellElement2.BoxStyles.Border.TopWidth) || ehBaseTableCellElement1.BoxStyles.Border.BottomStyle < ehBaseTableCellElement2.BoxStyles.Border.TopStyle)
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.TopWidth) / 2f);
						bBottomBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.TopStyle;
						sharedColor = ehBaseTableCellElement2.BoxStyles.Border.TopColor;
					}
					else if (ehBaseTableCellElement1.BoxStyles.Border.BottomStyle >= ehBaseTableCellElement2.BoxStyles.Border.TopStyle)
					{
						sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement1.BoxStyles.Border.BottomWidth) / 2f);
					}
				}
				else if (ehBaseTableCellElement2.BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					sharedWidth = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableCellElement2.BoxStyles.Border.TopWidth) / 2f);
					bBottomBorderStyle = ehBaseTableCellElement2.BoxStyles.Border.TopStyle;
					sharedColor = ehBaseTableCellElement2.BoxStyles.Border.TopColor;
				}
				ehBaseTableCellElement1.BoxStyles.Border.OriginalBottomColor = sharedColor;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalBottomStyle = bBottomBorderStyle;
				ehBaseTableCellElement1.BoxStyles.Border.OriginalBottomWidth = sharedWidth;
				ehBaseTableCellElement2.BoxStyles.Border.OriginalTopStyle = bBottomBorderStyle;
			}
			if (isOriginalBorder)
			{
				ehBaseTableCellElement1.BoxStyles.Border.IsOriginalBottomBorderReplaced = true;
			}
			return sharedWidth;
		}

		/// <summary>
		/// Merges each column-group element's borders into the cells of its column before any edge
		/// contest runs. For every row it takes the cell in that column: the left side is merged if
		/// the cell starts there, the right side if it ends there, the top in row 0 and the bottom
		/// in the last row. Example: a cell at ColumnIndex 1 with ColSpan 2 ends at column 2, so a
		/// group at column 2 merges only its right border.
		/// </summary>
		private void ApplyColumnGroupBorders()
		{
			List<LayoutElement> colGroupElements = rowGroupElement.ColGroupElements;
			if (colGroupElements == null)
			{
				return;
			}
			int columnIndex = 0;
			// Always false here, so the Copy*Border calls overwrite live width, style, color and
			// BorderLevel rather than the Original fields.
			bool isOriginalBorderWidth = false;
			for (int i = 0; i < colGroupElements.Count; i++)
			{
				// Each entry is cast to TableCellElement2 to read the column index it applies to.
				TableCellElement2 hTMLTableColGroupElement = (TableCellElement2)colGroupElements[i];
				columnIndex = hTMLTableColGroupElement.ColumnIndex;
				for (int j = 0; j < cellGrid.Length; j++)
				{
					// A null slot has no cell to merge into and is skipped.
					TableCellElement hTMLTableCellBaseMergedElement = (TableCellElement)cellGrid[j][columnIndex];
					if (hTMLTableCellBaseMergedElement == null)
					{
						continue;
					}
					if (hTMLTableCellBaseMergedElement.ColumnIndex == columnIndex)
					{
						ApplyColumnGroupLeftBorder(hTMLTableCellBaseMergedElement, hTMLTableColGroupElement, isOriginalBorderWidth);
					}
					// Last covered column is ColumnIndex + ColSpan - 1, so a cell with ColSpan 1
					// meets both this test and the start test and gets both sides merged.
					if (hTMLTableCellBaseMergedElement.ColumnIndex + ((TextStyle)hTMLTableCellBaseMergedElement.Styles).ColSpan - 1 == columnIndex)
					{
						ApplyColumnGroupRightBorder(hTMLTableCellBaseMergedElement, hTMLTableColGroupElement, isOriginalBorderWidth);
					}
					if (j == 0)
					{
						ApplyColumnGroupTopBorder(hTMLTableCellBaseMergedElement, hTMLTableColGroupElement, isOriginalBorderWidth);
					}
					if (j == cellGrid.Length - 1)
					{
						ApplyColumnGroupBottomBorder(hTMLTableCellBaseMergedElement, hTMLTableColGroupElement, isOriginalBorderWidth);
					}
				}
			}
		}

		/// <summary>
		/// Merges the group's left border into a cell's live left border. A Hidden group forces the
		/// cell to zero width and Hidden. Otherwise a styled cell takes the group's border when the
		/// group is wider, or equally wide with a higher-ranked style. A None cell takes any styled
		/// group border, and with both None the cell's width is zeroed. Example: cell width 1
		/// against group width 3 copies width 3.
		/// </summary>
		private void ApplyColumnGroupLeftBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (ehBaseTableElement2.BoxStyles.Border.LeftStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableElement1.BoxStyles.Border.LeftWidth = Length2.Zero;
				ehBaseTableElement1.BoxStyles.Border.LeftStyle = BorderStyleKind.Hidden;
				return;
			}
			if (ehBaseTableElement1.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
			{
				if (Length2.LessThan(ehBaseTableElement1.BoxStyles.Border.LeftWidth, ehBaseTableElement2.BoxStyles.Border.LeftWidth))
				{
					CopyLeftBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
					return;
				}
				if (Length2.Equal(ehBaseTableElement1.BoxStyles.Border.LeftWidth, ehBaseTableElement2.BoxStyles.Border.LeftWidth) && ehBaseTableElement1.BoxStyles.Border.LeftStyle < ehBaseTableElement2.BoxStyles.Border.LeftStyle)
				{
					CopyLeftBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
				}
			}
			else if (ehBaseTableElement2.BoxStyles.Border.LeftStyle != BorderStyleKind.None)
			{
				CopyLeftBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
			}
			else
			{
				ehBaseTableElement1.BoxStyles.Border.LeftWidth = Length2.Zero;
			}
		}

		/// <summary>
		/// Same merge as ApplyColumnGroupLeftBorder for the right side. A full tie on width and
		/// style leaves the cell's own border in place.
		/// </summary>
		private void ApplyColumnGroupRightBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (ehBaseTableElement2.BoxStyles.Border.RightStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableElement1.BoxStyles.Border.RightWidth = Length2.Zero;
				ehBaseTableElement1.BoxStyles.Border.RightStyle = BorderStyleKind.Hidden;
				return;
			}
			if (ehBaseTableElement1.BoxStyles.Border.RightStyle != BorderStyleKind.None)
			{
				if (Length2.LessThan(ehBaseTableElement1.BoxStyles.Border.RightWidth, ehBaseTableElement2.BoxStyles.Border.RightWidth))
				{
					CopyRightBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
					return;
				}
				if (Length2.Equal(ehBaseTableElement1.BoxStyles.Border.RightWidth, ehBaseTableElement2.BoxStyles.Border.RightWidth) && ehBaseTableElement1.BoxStyles.Border.RightStyle < ehBaseTableElement2.BoxStyles.Border.RightStyle)
				{
					CopyRightBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
				}
			}
			else if (ehBaseTableElement2.BoxStyles.Border.RightStyle != BorderStyleKind.None)
			{
				CopyRightBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
			}
			else
			{
				ehBaseTableElement1.BoxStyles.Border.RightWidth = Length2.Zero;
			}
		}

		/// <summary>
		/// Same merge for the top side, applied only to cells in the first row.
		/// </summary>
		private void ApplyColumnGroupTopBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (ehBaseTableElement2.BoxStyles.Border.TopStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableElement1.BoxStyles.Border.TopWidth = Length2.Zero;
				ehBaseTableElement1.BoxStyles.Border.TopStyle = BorderStyleKind.Hidden;
				return;
			}
			if (ehBaseTableElement1.BoxStyles.Border.TopStyle != BorderStyleKind.None)
			{
				if (Length2.LessThan(ehBaseTableElement1.BoxStyles.Border.TopWidth, ehBaseTableElement2.BoxStyles.Border.TopWidth))
				{
					CopyTopBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
					return;
				}
				if (Length2.Equal(ehBaseTableElement1.BoxStyles.Border.TopWidth, ehBaseTableElement2.BoxStyles.Border.TopWidth) && ehBaseTableElement1.BoxStyles.Border.TopStyle < ehBaseTableElement2.BoxStyles.Border.TopStyle)
				{
					CopyTopBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
				}
			}
			else if (ehBaseTableElement2.BoxStyles.Border.TopStyle != BorderStyleKind.None)
			{
				CopyTopBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
			}
			else
			{
				ehBaseTableElement1.BoxStyles.Border.TopWidth = Length2.Zero;
			}
		}

		/// <summary>
		/// Same merge for the bottom side, applied only to cells in the last row.
		/// </summary>
		private void ApplyColumnGroupBottomBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (ehBaseTableElement2.BoxStyles.Border.BottomStyle == BorderStyleKind.Hidden)
			{
				ehBaseTableElement1.BoxStyles.Border.BottomWidth = Length2.Zero;
				ehBaseTableElement1.BoxStyles.Border.BottomStyle = BorderStyleKind.Hidden;
				return;
			}
			if (ehBaseTableElement1.BoxStyles.Border.BottomStyle != BorderStyleKind.None)
			{
				if (Length2.LessThan(ehBaseTableElement1.BoxStyles.Border.BottomWidth, ehBaseTableElement2.BoxStyles.Border.BottomWidth))
				{
					CopyBottomBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
					return;
				}
				if (Length2.Equal(ehBaseTableElement1.BoxStyles.Border.BottomWidth, ehBaseTableElement2.BoxStyles.Border.BottomWidth) && ehBaseTableElement1.BoxStyles.Border.BottomStyle < ehBaseTableElement2.BoxStyles.Border.BottomStyle)
				{
					CopyBottomBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
				}
			}
			else if (ehBaseTableElement2.BoxStyles.Border.BottomStyle != BorderStyleKind.None)
			{
				CopyBottomBorder(ehBaseTableElement1, ehBaseTableElement2, isOriginalBorderWidth);
			}
			else
			{
				ehBaseTableElement1.BoxStyles.Border.BottomWidth = Length2.Zero;
			}
		}

		/// <summary>
		/// Copies the source's left border onto the target in one of two modes. With
		/// isOriginalBorderWidth true, only the target's Original left fields change, taking half
		/// the source width (4 becomes 2) plus its style and color; the outer passes use this mode.
		/// With false, the live width, style and color are copied in full, and LeftBorderLevel
		/// becomes the source's level plus one, which the unspanned passes use to break ties.
		/// </summary>
		private void CopyLeftBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (isOriginalBorderWidth)
			{
				Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.LeftWidth) / 2f);
				ehBaseTableElement1.BoxStyles.Border.OriginalLeftWidth = oHtmlTableLengthProperty;
				ehBaseTableElement1.BoxStyles.Border.OriginalLeftStyle = ehBaseTableElement2.BoxStyles.Border.LeftStyle;
				ehBaseTableElement1.BoxStyles.Border.OriginalLeftColor = ehBaseTableElement2.BoxStyles.Border.LeftColor;
				return;
			}
			ehBaseTableElement1.BoxStyles.Border.LeftWidth = ehBaseTableElement2.BoxStyles.Border.LeftWidth;
			ehBaseTableElement1.BoxStyles.Border.LeftStyle = ehBaseTableElement2.BoxStyles.Border.LeftStyle;
			ehBaseTableElement1.BoxStyles.Border.LeftColor = ehBaseTableElement2.BoxStyles.Border.LeftColor;
			ehBaseTableElement1.BoxStyles.Border.LeftBorderLevel = ehBaseTableElement2.BoxStyles.Border.LeftBorderLevel + 1;
		}

		/// <summary>
		/// Right-side version of CopyLeftBorder: the Original mode halves the source RightWidth,
		/// and the live mode copies it whole and sets RightBorderLevel to the source's plus one.
		/// </summary>
		private void CopyRightBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (isOriginalBorderWidth)
			{
				Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.RightWidth) / 2f);
				ehBaseTableElement1.BoxStyles.Border.OriginalRightStyle = ehBaseTableElement2.BoxStyles.Border.RightStyle;
				ehBaseTableElement1.BoxStyles.Border.OriginalRightColor = ehBaseTableElement2.BoxStyles.Border.RightColor;
				ehBaseTableElement1.BoxStyles.Border.OriginalRightWidth = oHtmlTableLengthProperty;
				return;
			}
			ehBaseTableElement1.BoxStyles.Border.RightWidth = ehBaseTableElement2.BoxStyles.Border.RightWidth;
			ehBaseTableElement1.BoxStyles.Border.RightStyle = ehBaseTableElement2.BoxStyles.Border.RightStyle;
			ehBaseTableElement1.BoxStyles.Border.RightColor = ehBaseTableElement2.BoxStyles.Border.RightColor;
			ehBaseTableElement1.BoxStyles.Border.RightBorderLevel = ehBaseTableElement2.BoxStyles.Border.RightBorderLevel + 1;
		}

		/// <summary>
		/// Top-side version of CopyLeftBorder: the Original mode halves the source TopWidth, and
		/// the live mode copies it whole and raises TopBorderLevel by one over the source's.
		/// </summary>
		private void CopyTopBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (isOriginalBorderWidth)
			{
				Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.TopWidth) / 2f);
				ehBaseTableElement1.BoxStyles.Border.OriginalTopStyle = ehBaseTableElement2.BoxStyles.Border.TopStyle;
				ehBaseTableElement1.BoxStyles.Border.OriginalTopColor = ehBaseTableElement2.BoxStyles.Border.TopColor;
				ehBaseTableElement1.BoxStyles.Border.OriginalTopWidth = oHtmlTableLengthProperty;
				return;
			}
			ehBaseTableElement1.BoxStyles.Border.TopWidth = ehBaseTableElement2.BoxStyles.Border.TopWidth;
			ehBaseTableElement1.BoxStyles.Border.TopStyle = ehBaseTableElement2.BoxStyles.Border.TopStyle;
			ehBaseTableElement1.BoxStyles.Border.TopColor = ehBaseTableElement2.BoxStyles.Border.TopColor;
			ehBaseTableElement1.BoxStyles.Border.TopBorderLevel = ehBaseTableElement2.BoxStyles.Border.TopBorderLevel + 1;
		}

		/// <summary>
		/// Bottom-side version of CopyLeftBorder: the Original mode halves the source BottomWidth,
		/// and the live mode copies it whole and raises BottomBorderLevel by one over the source's.
		/// </summary>
		private void CopyBottomBorder(LayoutElement ehBaseTableElement1, LayoutElement ehBaseTableElement2, bool isOriginalBorderWidth)
		{
			if (isOriginalBorderWidth)
			{
				Length2 oHtmlTableLengthProperty = Length2.FromSingle((float)Length2.FromSingle(ehBaseTableElement2.BoxStyles.Border.BottomWidth) / 2f);
				ehBaseTableElement1.BoxStyles.Border.OriginalBottomStyle = ehBaseTableElement2.BoxStyles.Border.BottomStyle;
				ehBaseTableElement1.BoxStyles.Border.OriginalBottomColor = ehBaseTableElement2.BoxStyles.Border.BottomColor;
				ehBaseTableElement1.BoxStyles.Border.OriginalBottomWidth = oHtmlTableLengthProperty;
				return;
			}
			ehBaseTableElement1.BoxStyles.Border.BottomWidth = ehBaseTableElement2.BoxStyles.Border.BottomWidth;
			ehBaseTableElement1.BoxStyles.Border.BottomStyle = ehBaseTableElement2.BoxStyles.Border.BottomStyle;
			ehBaseTableElement1.BoxStyles.Border.BottomColor = ehBaseTableElement2.BoxStyles.Border.BottomColor;
			ehBaseTableElement1.BoxStyles.Border.BottomBorderLevel = ehBaseTableElement2.BoxStyles.Border.BottomBorderLevel + 1;
		}

		/// <summary>
		/// Runs the passes in a fixed order over the same cell objects. Column-group merging comes
		/// first because it rewrites the live widths, styles and levels that every later contest
		/// reads. The unspanned horizontal and vertical passes follow, then the span passes that
		/// handle the pairs those skipped. Outer edges run last, and each outer pass copies a
		/// corner cell onto the row group only after that cell is resolved.
		/// </summary>
		internal void ResolveAllBorders()
		{
			ApplyColumnGroupBorders();
			ResolveHorizontalCellBorders();
			ResolveVerticalCellBorders();
			ResolveRowSpannedBorders();
			ResolveColumnSpannedBorders();
			ResolveOuterBorders();
		}

		/// <summary>
		/// Walks each row and, for every non-null, non-empty cell, sums
		/// rowGroupElement.ColumnWidths over the columns the cell spans, then steps past the span.
		/// Example: widths 10, 20 and 30 with a cell at column 0 and ColSpan 2 give 10 + 20 = 30,
		/// and the walk resumes at column 2. Null or empty slots advance one column.
		/// </summary>
		internal void ComputeSpannedColumnWidths()
		{
			for (int i = 0; i < cellGrid.Length; i++)
			{
				int column = 0;
				while (column < cellGrid[i].Length)
				{
					if (cellGrid[i][column] != null && !cellGrid[i][column].EmptyElement)
					{
						// The cast expects ColumnWidths to hold Length2 values, with an entry for
						// every column a cell starts in.
						Length2 oHtmlTableLengthProperty = (Length2)rowGroupElement.ColumnWidths[column];
						int colSpan = ((TextStyle)cellGrid[i][column].Styles).ColSpan;
						if (colSpan > 1)
						{
							for (int j = column + 1; j < column + colSpan; j++)
							{
								// Columns past the end of ColumnWidths are left out, so a span
								// reaching beyond the list adds only the widths that exist.
								// Example: with 3 widths, a cell at column 2 with ColSpan 2 sums
								// only column 2.
								if (j < rowGroupElement.ColumnWidths.Count)
								{
									oHtmlTableLengthProperty = Length2.Add(oHtmlTableLengthProperty, (Length2)rowGroupElement.ColumnWidths[j]);
								}
							}
						}
						column += colSpan;
					}
					else
					{
						column++;
					}
				}
			}
		}

		/// <summary>
		/// Builds a resolver over the same grid array and columnCount but a different row-group
		/// element. The grid is shared, not copied, so resolving on the clone edits the same cells.
		/// </summary>
		internal BorderResolver Clone(TableElement2 rowGroupTableElement)
		{
			return new BorderResolver(cellGrid, columnCount, rowGroupTableElement);
		}
	}
}
