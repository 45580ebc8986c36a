/*
 * Lays out and paints a table box: it works out column widths and the table's overall width, then
 * paints the background, column groups, child lines and borders in that order. ResolveTableWidth
 * fills the TableStructure column widths, marks collapsed columns and sums the visible columns,
 * spacing, borders and padding into tableWidth. Split calls it once per instance, and the drawing
 * helpers then read tableWidth. Child lines are walked as linked lists: lines whose head element
 * has one of three group Ids are recursed into, and head elements with Id 1946 are read as leaf
 * entries that carry a RowIndex. Draw2 and Render run the same sequence, and Render also builds a
 * structure element and records a relation. In collapse mode, border drawing refreshes rowsHeight
 * and startRowIndex just before TableBorderRenderer reads them.
 */
using System;
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
	//
	// Summary:
	//     Represents the table element. The Table element is the containing element
	//     for the table header, body, footer etc.
	internal class TableElement2 : BoxLayoutElement
	{
		/// <summary>
		/// Backs Styles; the setter casts, so assigning a style that is not a TextStyle throws
		/// InvalidCastException.
		/// </summary>
		private TextStyle textStyle = new TextStyle();

		private TableStyleSet tableStyles = new TableStyleSet();

		private TableHeaderElement theadElement;

		private TableFooterElement tfootElement;

		/// <summary>
		/// Set by ResolveTableWidth to the sum of the visible columns, spacing, borders and
		/// padding; the inner width, background and separate-border geometry are all derived from
		/// it.
		/// </summary>
		private Length2 tableWidth;

		private List<LayoutElement> colGroupElements;

		/// <summary>
		/// Stays null until DrawTableBorders runs in collapse mode; it then maps each RowIndex to
		/// the height of the first entry found with that index.
		/// </summary>
		private Dictionary<int, Length2> rowsHeight;

		/// <summary>
		/// Written as a side effect by FindStartRowIndex, including during its recursive calls, and
		/// passed to TableBorderRenderer.
		/// </summary>
		private int startRowIndex;

		/// <summary>
		/// Column indexes taken from collapsed column group elements; empty until
		/// RemoveHiddenColumns runs, and skipped when ResolveTableWidth sums column widths.
		/// </summary>
		private List<int> hiddenColumns = new List<int>();

		private bool ownBackGroundStyle;

		private bool isOverFlowElement;

		private bool isBlockElement = true;

		/// <summary>
		/// Set at the start of ResolveTableWidth, so Split resolves the width only once for each
		/// instance; split and cloned tables start with it false.
		/// </summary>
		private bool widthResolved;

		/// <summary>
		/// Only written here (by TotalLineCount) and handed on to split elements.
		/// </summary>
		private int totalLineCount = int.MaxValue;

		internal override StyleBase Styles
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = (TextStyle)value;
			}
		}

		internal override TableStyleSet TableStyles
		{
			get
			{
				return tableStyles;
			}
			set
			{
				tableStyles = value;
			}
		}

		internal TableHeaderElement TheadElement
		{
			get
			{
				return theadElement;
			}
			set
			{
				theadElement = value;
			}
		}

		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				isBlockElement = value;
			}
		}

		internal bool IsOverFlowElement
		{
			set
			{
				isOverFlowElement = value;
			}
		}

		/// <summary>
		/// Builds a fresh table for overflow content. It shares this table's TableStyleSet instance
		/// and head element and copies the marquee and content-width values. It is flagged as an
		/// overflow element, so its Split merges row spans; lines, column widths and structure are
		/// not carried over.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				TableElement2 splitElement = new TableElement2();
				splitElement.tableStyles = tableStyles;
				splitElement.TheadElement = TheadElement;
				splitElement.IsOverFlowElement = true;
				splitElement.TotalLineCount = totalLineCount;
				splitElement.MarqueeDirection = MarqueeDirection;
				splitElement.MarqueeEnable = MarqueeEnable;
				splitElement.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
				splitElement.MaximumContentWidth = MaximumContentWidth;
				return splitElement;
			}
		}

		internal TableFooterElement TfootElement
		{
			get
			{
				return tfootElement;
			}
			set
			{
				tfootElement = value;
			}
		}

		internal List<LayoutElement> ColGroupElements
		{
			get
			{
				return colGroupElements;
			}
			set
			{
				colGroupElements = value;
			}
		}

		internal Dictionary<int, Length2> RowsHeight => rowsHeight;

		internal int StartRowIndex => startRowIndex;

		internal bool OwnBackGroundStyle
		{
			get
			{
				return ownBackGroundStyle;
			}
			set
			{
				ownBackGroundStyle = value;
			}
		}

		internal override int Id
		{
			get
			{
				return 144937050;
			}
		}

		internal int TotalLineCount
		{
			set
			{
				totalLineCount = value;
			}
		}

		/// <summary>
		/// Builds a RowIndex-to-height map. Only the head element of each line is examined, and
		/// lines with null Elements are skipped. Group elements are recursed into, and their keys
		/// are merged only when not already present, so the first occurrence wins. For example, if
		/// two entries both have RowIndex 3 with heights 20 and 25, 20 is kept. A 1946 entry is
		/// added only if it has Lines.
		/// </summary>
		private Dictionary<int, Length2> CollectRowHeights(LineList lines)
		{
			Dictionary<int, Length2> dictionary = new Dictionary<int, Length2>();
			int count = 0;
			if (lines != null)
			{
				for (LineNode node = lines.Head; node != null && node.Line != null; node = node.Next)
				{
					if (node.Line.Elements == null)
					{
						continue;
					}
					LayoutLine line = node.Line;
					switch (line.Elements.Head.Element.Id)
					{
						case 889490394:
						case 442866842:
						case 718642778:
							{
								Dictionary<int, Length2> childHeights = CollectRowHeights(((BoxLayoutElement)line.Elements.Head.Element).Lines);
								using (Dictionary<int, Length2>.KeyCollection.Enumerator enumerator = childHeights.Keys.GetEnumerator())
								{
									while (enumerator.MoveNext())
									{
										int result = enumerator.Current;
										if (!dictionary.ContainsKey(result))
										{
											dictionary.Add(result, childHeights[result]);
											count++;
										}
									}
								}
								break;
							}
						case 1946:
							{
								int rowIndex = line.Elements.Head.Element.RowIndex;
								if (!dictionary.ContainsKey(rowIndex) && ((BoxLayoutElement)line.Elements.Head.Element).Lines != null)
								{
									dictionary.Add(rowIndex, line.Elements.Head.Element.Height);
									count++;
								}
								break;
							}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Sums the line heights of 1946 entries that are height-fit and whose first line exists
		/// and either has elements or is followed by another line in this list. rowCount is
		/// incremented for every 1946 entry, summed or not, and the same counter is shared through
		/// recursion into group elements.
		/// </summary>
		private Length2 SumFittedRowHeights(LineList lines, ref int rowCount)
		{
			Length2 result = Length2.Zero;
			if (lines != null)
			{
				for (LineNode head = lines.Head; head != null && head.Line != null; head = head.Next)
				{
					if (head.Line.Elements == null || head.Line.Elements.Head.Element == null)
					{
						continue;
					}
					LayoutLine line = head.Line;
					switch (line.Elements.Head.Element.Id)
					{
						case 889490394:
						case 442866842:
						case 718642778:
							result = Length2.Add(result, SumFittedRowHeights(((BoxLayoutElement)line.Elements.Head.Element).Lines, ref rowCount));
							break;
						case 1946:
						{
							rowCount++;
							BoxLayoutElement row = (BoxLayoutElement)line.Elements.Head.Element;
							if (row.IsHeightFit && row.Lines != null && row.Lines.Head.Line != null && (((BoxLayoutElement)line.Elements.Head.Element).Lines.Head.Line.Elements != null || (head.Next != null && head.Next.Line != null)))
							{
								result = Length2.Add(result, line.Height);
							}
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds one gap per row plus one more; for example, 3 rows with spacing 2 add 3*2 + 2 = 8
		/// to the height.
		/// </summary>
		private Length2 AddVerticalSpacing(int rowCount, Length2 height, float spacing)
		{
			height = Length2.Add(height, Length2.FromSingle(rowCount * spacing));
			return Length2.Add(height, Length2.FromSingle(spacing));
		}

		/// <summary>
		/// Stops at the first line whose head element is a group or a 1946 entry. A group yields
		/// whatever its nested search returns; if the nested list holds no such entry, the field
		/// keeps its previous value. Because the field is also the return value, it ends up set
		/// either way.
		/// </summary>
		private int FindStartRowIndex(LineList lines)
		{
			bool found = false;
			if (lines != null)
			{
				for (LineNode head = lines.Head; head != null && head.Line != null; head = head.Next)
				{
					if (head.Line.Elements == null)
					{
						continue;
					}
					LayoutLine line = head.Line;
					switch (line.Elements.Head.Element.Id)
					{
						case 889490394:
							startRowIndex = FindStartRowIndex(((BoxLayoutElement)line.Elements.Head.Element).Lines);
							found = true;
							break;
						case 442866842:
						case 718642778:
							startRowIndex = FindStartRowIndex(((BoxLayoutElement)line.Elements.Head.Element).Lines);
							found = true;
							break;
						case 1946:
							startRowIndex = line.Elements.Head.Element.RowIndex;
							found = true;
							break;
					}
					if (found)
					{
						break;
					}
				}
			}
			return startRowIndex;
		}

		/// <summary>
		/// Width handed to each row-like head element by DrawLines and RenderLines. It is
		/// tableWidth minus both borders, both margins, padding when given and spacing on both
		/// sides; for example, 200 - (1+1) - 0 - 2*2 = 194.
		/// </summary>
		private Length2 GetInnerWidth(Length2 horizontalSpacing)
		{
			Length2 width = tableWidth;
			width = Length2.Subtract(width, Length2.Add(BoxStyles.Border.LeftWidth, BoxStyles.Border.RightWidth));
			width = Length2.Subtract(width, Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right));
			if (BoxStyles.PaddingGiven)
			{
				width = Length2.Subtract(width, Length2.Add(BoxStyles.Padding.Left, BoxStyles.Padding.Right));
			}
			width = Length2.Subtract(width, Length2.FromSingle((float)Length2.FromSingle(horizontalSpacing) * 2f));
			return width;
		}

		/// <summary>
		/// Padding is added only when given. Without rules, the left border counts only if it has a
		/// style; with rules, OriginalLeftWidth is added whatever the style.
		/// </summary>
		private Length2 AddLeftInsets(Length2 x)
		{
			if (BoxStyles.PaddingGiven)
			{
				x = Length2.Add(x, BoxStyles.Padding.Left);
			}
			if (!tableStyles.RulesGiven)
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					x = Length2.Add(x, BoxStyles.Border.LeftWidth);
				}
			}
			else
			{
				x = Length2.Add(x, BoxStyles.Border.OriginalLeftWidth);
			}
			return x;
		}

		/// <summary>
		/// Hidden tables draw no borders. Separate mode draws one outer border. Collapse mode
		/// recomputes rowsHeight and startRowIndex on every call, because the collapsed renderer
		/// depends on both. It draws only when TableStructure exists, and it shifts the origin by
		/// the top and left padding.
		/// </summary>
		private void DrawTableBorders(ContentWriter writer, Length2 x, Length2 y, Length2[] captionHeights, Length2 height)
		{
			if (BoxStyles.Visibility == VisibilityKind.Hidden)
			{
				return;
			}
			y = Length2.Add(y, BoxStyles.Margin.Top);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				DrawSeparateBorders(writer, x, y, captionHeights, height);
			}
			else
			{
				rowsHeight = CollectRowHeights(Lines);
				startRowIndex = FindStartRowIndex(Lines);
				if (TableStructure != null)
				{
					TableBorderLayout borderLayout = new TableBorderLayout(this, TableStructure);
					if (BoxStyles.PaddingGiven)
					{
						x = Length2.Add(x, BoxStyles.Padding.Left);
						y = Length2.Add(y, BoxStyles.Padding.Top);
					}
					DrawCollapsedBorders(writer, borderLayout, x, y, captionHeights);
				}
			}
		}

		private void DrawSeparateBorders(ContentWriter writer, Length2 x, Length2 y, Length2[] captionHeights, Length2 height)
		{
			// Nothing is drawn unless Height is positive. The box starts below the top caption
			// area, and its height is recomputed from Height minus both margins minus the top
			// caption height, replacing the value passed in.
			if (Length2.GreaterThan(Height, Length2.Zero))
			{
				y = Length2.Add(y, captionHeights[0]);
				height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
				height = Length2.Subtract(height, captionHeights[0]);
				BoxStyles.Border.DrawBorders(writer, x, y, tableWidth, height);
			}
		}

		/// <summary>
		/// The height is Height minus both margins minus the difference between the top and bottom
		/// caption heights. If the collected row heights add up to more, that sum is used instead;
		/// for example, rows of 20 and 30 against a height of 40 give 50. Graphics mode is set
		/// before anything is drawn.
		/// </summary>
		private void DrawCollapsedBorders(ContentWriter writer, TableBorderLayout borderLayout, Length2 x, Length2 y, Length2[] captionHeights)
		{
			if (Length2.GreaterThan(Height, Length2.Zero))
			{
				writer.SetGraphicsMode();
				y = Length2.Add(y, captionHeights[0]);
				Length2 height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
				height = Length2.Subtract(height, Length2.Subtract(captionHeights[0], captionHeights[1]));
				int rowCount = rowsHeight.Count;
				int rowTotal = rowsHeight.Count;
				if (rowsHeight != null && rowsHeight.Count > 0)
				{
					Length2 rowsTotalHeight = Length2.Zero;
					foreach (int item in rowsHeight.Keys)
					{
						rowsTotalHeight = Length2.Add(rowsTotalHeight, rowsHeight[item]);
					}
					if (Length2.GreaterThan(rowsTotalHeight, height))
					{
						height = rowsTotalHeight;
					}
				}
				new TableBorderRenderer(borderLayout, ColumnWidths, rowCount + 1, rowTotal, startRowIndex).DrawBorders(writer, x, y, height);
			}
		}

		/// <summary>
		/// Paints inside the borders and between the caption areas. Separate mode subtracts only
		/// the sides that have a border style, while collapse mode subtracts the original widths of
		/// all four sides. When tableWidth equals the constant compared below, the image width is
		/// taken from the styled width if present, otherwise from Width.
		/// </summary>
		private void DrawBackground(ContentWriter writer, Length2 x, Length2 y, Length2[] captionHeights)
		{
			Length2 left = x;
			Length2 top = y;
			Length2 width = tableWidth;
			Length2 height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Bottom), BoxStyles.Margin.Top);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					left = Length2.Add(left, BoxStyles.Border.LeftWidth);
					width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.TopStyle != 0)
				{
					top = Length2.Add(top, BoxStyles.Border.TopWidth);
					height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.RightStyle != 0)
				{
					width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.BottomStyle != 0)
				{
					height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
				}
			}
			else
			{
				left = Length2.Add(left, BoxStyles.Border.OriginalLeftWidth);
				width = Length2.Subtract(width, BoxStyles.Border.OriginalLeftWidth);
				top = Length2.Add(top, BoxStyles.Border.OriginalTopWidth);
				height = Length2.Subtract(height, BoxStyles.Border.OriginalTopWidth);
				width = Length2.Subtract(width, BoxStyles.Border.OriginalRightWidth);
				height = Length2.Subtract(height, BoxStyles.Border.OriginalBottomWidth);
			}
			top = Length2.Add(top, captionHeights[0]);
			height = Length2.Subtract(Length2.Subtract(height, captionHeights[0]), captionHeights[1]);
			BoxStyles.Background.DrawBackground(writer, left, top, width, height);
			if (BackgroundImageResource != null)
			{
				if (Length2.Equal(tableWidth, Length2.FromSingle(1.5f)))
				{
					if (BoxStyles.Width.HasValue)
					{
						width = BoxStyles.Width.Value;
					}
					else
					{
						width = Width;
					}
				}
				BackgroundImageResource.IsBlockElementResource = IsBlockElement;
				BackgroundImageResource.PaintBackground(BoxStyles, writer, left, top, width, height);
			}
		}

		/// <summary>
		/// Uses the same geometry as DrawBackground; the only difference is that the background
		/// image is painted through PaintWithGraphicsState.
		/// </summary>
		private void RenderBackground(ContentWriter writer, Length2 x, Length2 y, Length2[] captionHeights)
		{
			Length2 left = x;
			Length2 top = y;
			Length2 width = tableWidth;
			Length2 height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Bottom), BoxStyles.Margin.Top);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					left = Length2.Add(left, BoxStyles.Border.LeftWidth);
					width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.TopStyle != 0)
				{
					top = Length2.Add(top, BoxStyles.Border.TopWidth);
					height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.RightStyle != 0)
				{
					width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.BottomStyle != 0)
				{
					height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
				}
			}
			else
			{
				left = Length2.Add(left, BoxStyles.Border.OriginalLeftWidth);
				width = Length2.Subtract(width, BoxStyles.Border.OriginalLeftWidth);
				top = Length2.Add(top, BoxStyles.Border.OriginalTopWidth);
				height = Length2.Subtract(height, BoxStyles.Border.OriginalTopWidth);
				width = Length2.Subtract(width, BoxStyles.Border.OriginalRightWidth);
				height = Length2.Subtract(height, BoxStyles.Border.OriginalBottomWidth);
			}
			top = Length2.Add(top, captionHeights[0]);
			height = Length2.Subtract(Length2.Subtract(height, captionHeights[0]), captionHeights[1]);
			BoxStyles.Background.DrawBackground(writer, left, top, width, height);
			if (BackgroundImageResource != null)
			{
				if (Length2.Equal(tableWidth, Length2.FromSingle(1.5f)))
				{
					if (BoxStyles.Width.HasValue)
					{
						width = BoxStyles.Width.Value;
					}
					else
					{
						width = Width;
					}
				}
				BackgroundImageResource.IsBlockElementResource = IsBlockElement;
				BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, left, top, width, height);
			}
		}

		/// <summary>
		/// The order matters: the indexes are collected first, then cells are stripped from the
		/// lines, and only then are the matching ColumnWidths entries overwritten with the constant
		/// below.
		/// </summary>
		private void RemoveHiddenColumns()
		{
			hiddenColumns = GetHiddenColumnIndexes();
			RemoveHiddenColumns(Lines, hiddenColumns);
			for (int i = 0; i < hiddenColumns.Count; i++)
			{
				ColumnWidths[hiddenColumns[i]] = Length2.FromSingle(-1.5f);
			}
		}

		/// <summary>
		/// Each column group element with Collapse visibility contributes ColSpan consecutive
		/// indexes starting at its ColumnIndex; for example, ColumnIndex 2 with ColSpan 3 adds 2, 3
		/// and 4. The cast requires every entry to be a TableCellElement2.
		/// </summary>
		private List<int> GetHiddenColumnIndexes()
		{
			List<int> list = new List<int>();
			if (colGroupElements != null)
			{
				for (int i = 0; i < colGroupElements.Count; i++)
				{
					TableCellElement2 column = (TableCellElement2)colGroupElements[i];
					if (column.BoxStyles.Visibility == VisibilityKind.Collapse)
					{
						int colSpan = ((TextStyle)column.Styles).ColSpan;
						int columnIndex = column.ColumnIndex;
						for (int j = 0; j < colSpan; j++)
						{
							list.Add(columnIndex + j);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Collapsed group or 1946 head elements lose their whole line by having Elements set to
		/// null, which every walker in this class then skips. Other groups are recursed into, and
		/// visible 1946 entries have hidden cells removed from their first line.
		/// </summary>
		private void RemoveHiddenColumns(LineList lines, List<int> columns)
		{
			if (lines != null)
			{
				for (LineNode node = lines.Head; node != null && node.Line != null; node = node.Next)
				{
					if (node.Line.Elements == null)
					{
						continue;
					}
					LayoutLine line = node.Line;
					switch (line.Elements.Head.Element.Id)
					{
						case 889490394:
						case 442866842:
						case 718642778:
							if (line.Elements.Head.Element.BoxStyles.Visibility == VisibilityKind.Collapse)
							{
								line.Elements = null;
								line = null;
							}
							else
							{
								RemoveHiddenColumns(((BoxLayoutElement)line.Elements.Head.Element).Lines, columns);
							}
							break;
						case 1946:
							if (line.Elements.Head.Element.BoxStyles.Visibility == VisibilityKind.Collapse)
							{
								line.Elements = null;
								line = null;
							}
							else
							{
								BoxLayoutElement row = (BoxLayoutElement)line.Elements.Head.Element;
								if (row.Lines != null)
								{
									RemoveHiddenCells(row.Lines.Head, columns);
								}
							}
							break;
					}
				}
			}
		}

		/// <summary>
		/// Works only on the line of the node it is given. It removes any cell whose ColumnIndex is
		/// in the list, as well as any cell whose own visibility is Collapse.
		/// </summary>
		private void RemoveHiddenCells(LineNode node, List<int> columns)
		{
			if (node == null)
			{
				return;
			}
			LayoutLine line = node.Line;
			if (line == null || line.Elements == null)
			{
				return;
			}
			ElementNode elementNode = line.Elements.Head;
			while (elementNode != null && elementNode.Element != null)
			{
				if (columns.Contains(((TableCellElement)elementNode.Element).ColumnIndex))
				{
					line.RemoveElement(elementNode);
				}
				else if (((TableCellElement)elementNode.Element).BoxStyles.Visibility == VisibilityKind.Collapse)
				{
					line.RemoveElement(elementNode);
				}
				if (elementNode != null)
				{
					elementNode = elementNode.Next;
				}
			}
		}

		/// <summary>
		/// As a side effect, when the parent's Id matches the constant and the parent is centered,
		/// this table's own TextAlign becomes Center. In every case it returns x plus AlignX.
		/// </summary>
		private Length2 ApplyTextAlign(Length2 x)
		{
			TextAlignKind textAlign = ((TextStyle)ParentLayoutElement.Styles).TextAlign;
			if (ParentLayoutElement.Id == 141185593 && textAlign == TextAlignKind.Center)
			{
				textStyle.TextAlign = TextAlignKind.Center;
			}
			return Length2.Add(x, AlignX);
		}

		/// <summary>
		/// Left insets are added to x once, before the first row-like line. Each such line gets the
		/// horizontal spacing, and its head element gets the inner width. For a 258605815 line that
		/// follows at least one row-like line, y is pushed down once, the first time, by the
		/// vertical spacing, the bottom padding if given, and the bottom border width when no rules
		/// are given.
		/// </summary>
		private void DrawLines(ContentWriter writer, Length2 x, Length2 y, Length2 horizontalSpacing, Length2 verticalSpacing)
		{
			if (Lines == null)
			{
				return;
			}
			LineNode node = Lines.Head;
			int insetCount = 0;
			int rowCount = 0;
			int captionCount = 0;
			Length2 innerWidth = GetInnerWidth(horizontalSpacing);
			for (; node != null && node.Line != null; node = node.Next)
			{
				if (node.Line.Elements == null)
				{
					continue;
				}
				LayoutLine line = node.Line;
				switch (line.Elements.Head.Element.Id)
				{
					case 1946:
					case 442866842:
					case 718642778:
					case 889490394:
						rowCount++;
						if (insetCount == 0)
						{
							x = AddLeftInsets(x);
							insetCount++;
						}
						line.HorizontalSpacing = horizontalSpacing;
						line.Elements.Head.Element.Width = innerWidth;
						line.DrawElements(writer, x, y);
						break;
					case 258605815:
						if (rowCount != 0)
						{
							if (captionCount == 0)
							{
								y = Length2.Add(y, verticalSpacing);
								if (BoxStyles.PaddingGiven)
								{
									y = Length2.Add(y, BoxStyles.Padding.Bottom);
								}
								if (!tableStyles.RulesGiven)
								{
									y = Length2.Add(y, BoxStyles.Border.BottomWidth);
								}
							}
							captionCount++;
						}
						line.DrawElements(writer, x, y);
						break;
				}
			}
		}

		/// <summary>
		/// Follows the same placement rules as DrawLines, but each line is drawn with
		/// DrawElementsWithPosition so it can attach to the structure element and add relations.
		/// </summary>
		private void RenderLines(ContentWriter writer, Length2 x, Length2 y, Length2 horizontalSpacing, Length2 verticalSpacing, StructureElement structureElement, ref List<RelationEntry> relations)
		{
			if (Lines == null)
			{
				return;
			}
			LineNode node = Lines.Head;
			int insetCount = 0;
			int rowCount = 0;
			int captionCount = 0;
			Length2 innerWidth = GetInnerWidth(horizontalSpacing);
			for (; node != null && node.Line != null; node = node.Next)
			{
				if (node.Line.Elements == null)
				{
					continue;
				}
				LayoutLine line = node.Line;
				switch (line.Elements.Head.Element.Id)
				{
					case 1946:
					case 442866842:
					case 718642778:
					case 889490394:
						rowCount++;
						if (insetCount == 0)
						{
							x = AddLeftInsets(x);
							insetCount++;
						}
						line.HorizontalSpacing = horizontalSpacing;
						line.Elements.Head.Element.Width = innerWidth;
						line.DrawElementsWithPosition(writer, x, y, structureElement, ref relations);
						break;
					case 258605815:
						if (rowCount != 0)
						{
							if (captionCount == 0)
							{
								y = Length2.Add(y, verticalSpacing);
								if (BoxStyles.PaddingGiven)
								{
									y = Length2.Add(y, BoxStyles.Padding.Bottom);
								}
								if (!tableStyles.RulesGiven)
								{
									y = Length2.Add(y, BoxStyles.Border.BottomWidth);
								}
							}
							captionCount++;
						}
						line.DrawElementsWithPosition(writer, x, y, structureElement, ref relations);
						break;
				}
			}
		}

		/// <summary>
		/// Starts one spacing in from x, and below y by one spacing plus the top caption height.
		/// The column height is Height minus two vertical spacings and both caption heights,
		/// reduced further by top and bottom borders in separate mode. Each column group element is
		/// drawn once per spanned column, and the position advances by that column's width plus
		/// spacing.
		/// </summary>
		private void DrawColumnGroups(ContentWriter writer, Length2 x, Length2 y, Length2 horizontalSpacing, Length2 verticalSpacing, Length2[] captionHeights)
		{
			if (colGroupElements == null)
			{
				return;
			}
			int columnIndex = 0;
			Length2 horizontalStart = Length2.Add(x, horizontalSpacing);
			Length2 verticalStart = Length2.Add(Length2.Add(y, verticalSpacing), captionHeights[0]);
			Length2 columnHeight = Length2.Subtract(Length2.Subtract(Length2.Subtract(Height, Length2.Multiply(verticalSpacing, 2)), captionHeights[0]), captionHeights[1]);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					horizontalStart = Length2.Add(horizontalStart, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.TopStyle != 0)
				{
					verticalStart = Length2.Add(verticalStart, BoxStyles.Border.TopWidth);
					columnHeight = Length2.Subtract(columnHeight, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != 0)
				{
					columnHeight = Length2.Subtract(columnHeight, BoxStyles.Border.BottomWidth);
				}
			}
			// For example, widths [50, 60] with spacing 2 and x = 0 draw the first column at 2 and
			// the second at 2 + 52 = 54. Drawing stops as soon as the column index reaches
			// ColumnWidths.Count.
			bool done = false;
			foreach (TableCellElement2 item in colGroupElements)
			{
				item.TableStyles = tableStyles;
				item.ColHeight = columnHeight;
				int colSpan = ((TextStyle)item.Styles).ColSpan;
				if (ColumnWidths.Count <= 0)
				{
					continue;
				}
				for (int i = 0; i < colSpan; i++)
				{
					item.ColWidth = (Length2)ColumnWidths[columnIndex];
					item.Draw2(writer, horizontalStart, verticalStart);
					horizontalStart = Length2.Add(horizontalStart, Length2.Add((Length2)ColumnWidths[columnIndex], horizontalSpacing));
					columnIndex++;
					if (columnIndex >= ColumnWidths.Count)
					{
						done = true;
						break;
					}
				}
				if (done)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Follows the same walk as DrawColumnGroups, but calls Render with the structure element
		/// instead of Draw2.
		/// </summary>
		private void RenderColumnGroups(ContentWriter writer, Length2 x, Length2 y, Length2 horizontalSpacing, Length2 verticalSpacing, Length2[] captionHeights, StructureElement structureElement)
		{
			if (colGroupElements == null)
			{
				return;
			}
			int columnIndex = 0;
			Length2 horizontalStart = Length2.Add(x, horizontalSpacing);
			Length2 verticalStart = Length2.Add(Length2.Add(y, verticalSpacing), captionHeights[0]);
			Length2 columnHeight = Length2.Subtract(Length2.Subtract(Length2.Subtract(Height, Length2.Multiply(verticalSpacing, 2)), captionHeights[0]), captionHeights[1]);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					horizontalStart = Length2.Add(horizontalStart, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.TopStyle != 0)
				{
					verticalStart = Length2.Add(verticalStart, BoxStyles.Border.TopWidth);
					columnHeight = Length2.Subtract(columnHeight, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != 0)
				{
					columnHeight = Length2.Subtract(columnHeight, BoxStyles.Border.BottomWidth);
				}
			}
			bool done = false;
			foreach (TableCellElement2 item in colGroupElements)
			{
				item.TableStyles = tableStyles;
				item.ColHeight = columnHeight;
				int colSpan = ((TextStyle)item.Styles).ColSpan;
				for (int i = 0; i < colSpan; i++)
				{
					item.ColWidth = (Length2)ColumnWidths[columnIndex];
					item.Render(writer, horizontalStart, verticalStart, structureElement);
					horizontalStart = Length2.Add(horizontalStart, Length2.Add((Length2)ColumnWidths[columnIndex], horizontalSpacing));
					columnIndex++;
					if (columnIndex >= ColumnWidths.Count)
					{
						done = true;
						break;
					}
				}
				if (done)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Index 0 sums the heights of 258605815 lines that come before any row-like line, and
		/// index 1 sums those that come after. For example, lines of heights 10, then rows, then 15
		/// give [10, 15]. Every drawing helper uses this pair as captionHeights.
		/// </summary>
		internal Length2[] GetRowHeightTotals()
		{
			Length2[] array = new Length2[2];
			Length2 topHeight = Length2.Zero;
			Length2 bottomHeight = Length2.Zero;
			int rowCount = 0;
			if (Lines != null)
			{
				for (LineNode node = Lines.Head; node != null && node.Line != null; node = node.Next)
				{
					if (node.Line.Elements == null || node.Line.Elements.Head.Element == null)
					{
						continue;
					}
					LayoutLine line = node.Line;
					switch (line.Elements.Head.Element.Id)
					{
						case 889490394:
						case 442866842:
						case 718642778:
						case 1946:
							rowCount++;
							break;
						case 258605815:
							if (rowCount == 0)
							{
								topHeight = Length2.Add(topHeight, line.Height);
							}
							else
							{
								bottomHeight = Length2.Add(bottomHeight, line.Height);
							}
							break;
					}
				}
			}
			array[0] = topHeight;
			array[1] = bottomHeight;
			return array;
		}

		/// <summary>
		/// Fixed layout fills columnWidths from the first leaf entry found and returns null.
		/// Otherwise BuildColumnWidths fills the array and supplies the value that
		/// ResolveTableWidth stores as percentage widths.
		/// </summary>
		internal LengthWithAuto[] ResolveColumnWidths(ref Length2[] columnWidths, int columnCount, Length2 availableWidth)
		{
			if (TableStyles.TableLayout == "fixed")
			{
				columnWidths = FindFixedColumnWidths(Lines, columnCount, availableWidth);
				return null;
			}
			return BuildColumnWidths(ref columnWidths, columnCount, availableWidth);
		}

		/// <summary>
		/// Returns at the first matching element. A 1946 entry is cast to TableBox, computes the
		/// widths and copies its AssignedColWidthCount onto TableStructure. A group's nested result
		/// is returned even when it is null. Returns null if nothing matches.
		/// </summary>
		internal Length2[] FindFixedColumnWidths(LineList lines, int columnCount, Length2 availableWidth)
		{
			if (lines != null)
			{
				for (LineNode node = lines.Head; node != null && node.Line != null; node = node.Next)
				{
					for (ElementNode elementNode = node.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
					{
						switch (elementNode.Element.Id)
						{
							case 1946:
							{
								TableBox box = (TableBox)elementNode.Element;
								Length2[] result = box.ComputeColumnWidths(columnCount, availableWidth);
								TableStructure.AssignedColWidthCount = box.AssignedColWidthCount;
								return result;
							}
							case 889490394:
							case 442866842:
							case 718642778:
								return FindFixedColumnWidths(((BoxLayoutElement)elementNode.Element).Lines, columnCount, availableWidth);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The result is cached and computed only while the stored value is zero. Fixed layout with
		/// a styled width uses that width with no extent added. Otherwise each child receives the
		/// table styles and reports its width, and the widest value wins unless a larger
		/// non-percent styled width exists; the content extent is then added. For example, widest
		/// 120 with width 100 gives 120 plus extent.
		/// </summary>
		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			Length2 extent = GetContentExtent();
			Length2 widest = Length2.Zero;
			Length2 current = Length2.Zero;
			if (Length2.Equal(MaxNonBreakableContentWidth, Length2.Zero))
			{
				if (tableStyles.TableLayout == "fixed" && BoxStyles.Width.HasValue)
				{
					MaxNonBreakableContentWidth = BoxStyles.Width.Value;
				}
				else
				{
					if (Lines != null)
					{
						for (LineNode node = Lines.Head; node != null && node.Line != null; node = node.Next)
						{
							for (ElementNode elementNode = node.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
							{
								elementNode.Element.TableStyles = TableStyles;
								current = elementNode.Element.GetMaxNonBreakableContentWidth();
								if (Length2.LessThan(widest, current))
								{
									widest = current;
								}
							}
						}
					}
					if (BoxStyles.Width.HasValue && BoxStyles.WidthMetricType != LengthUnit.Percent && Length2.GreaterThan(BoxStyles.Width.Value, widest))
					{
						MaxNonBreakableContentWidth = Length2.Add(BoxStyles.Width.Value, extent);
					}
					else
					{
						MaxNonBreakableContentWidth = Length2.Add(widest, extent);
					}
				}
			}
			return MaxNonBreakableContentWidth;
		}

		/// <summary>
		/// Computes MaximumContentWidth only while it is zero. Fixed layout with a styled width
		/// returns early with that width. Otherwise every child gets the table styles and is
		/// arranged, and the widest child maximum plus the content extent is stored.
		/// </summary>
		internal override void Arrange()
		{
			Length2 widest = Length2.Zero;
			Length2 current = Length2.Zero;
			Length2 extent = GetContentExtent();
			if (Length2.Equal(MaximumContentWidth, Length2.Zero))
			{
				if (tableStyles.TableLayout == "fixed" && BoxStyles.Width.HasValue)
				{
					MaximumContentWidth = BoxStyles.Width.Value;
					return;
				}
				if (Lines != null)
				{
					for (LineNode node = Lines.Head; node != null && node.Line != null; node = node.Next)
					{
						for (ElementNode elementNode = node.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
						{
							elementNode.Element.TableStyles = TableStyles;
							elementNode.Element.Arrange();
							current = elementNode.Element.MaximumContentWidth;
							if (Length2.LessThan(widest, current))
							{
								widest = current;
							}
						}
					}
				}
				MaximumContentWidth = Length2.Add(widest, extent);
			}
		}

		/// <summary>
		/// widthResolved is set first. Column widths are computed only when TableStructure has none
		/// yet, in this order: resolve, assign, let the structure resolve, remove hidden columns,
		/// then handle spanned widths in collapse mode. tableWidth is then the leading spacing plus
		/// width-plus-spacing for each visible column, plus borders and padding. For example, three
		/// 50-wide columns with spacing 2 and 1-wide borders give 2 + 3*52 + 2 = 160.
		/// </summary>
		internal void ResolveTableWidth(Length2 availableWidth)
		{
			widthResolved = true;
			if (TableStructure.AssignedColumnWidths == null)
			{
				int columnCount = TableStructure.GetColumnCount();
				Length2[] array = new Length2[columnCount];
				TableStructure.AssignedPercentageColumnWidth = ResolveColumnWidths(ref array, columnCount, availableWidth);
				TableStructure.AssignedColumnWidths = array;
				TableStructure.ResolveColumnWidths(availableWidth);
				RemoveHiddenColumns();
				if (tableStyles.BorderCollapse == BorderCollapseKind.Collapse)
				{
					TableStructure.CollapseBorder.ComputeSpannedColumnWidths();
				}
			}
			tableWidth = Length2.Zero;
			Length2 spacing = Length2.Zero;
			if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				spacing = tableStyles.HorizontalBorderSpacing.Value;
			}
			tableWidth = Length2.Add(tableWidth, spacing);
			// In this marquee case, the first column that would push the total past availableWidth
			// is shrunk to fit. For example, with available 100, a running total of 52 and a next
			// column of 60, it becomes 100 - 52 - 4 = 44, the total becomes 98, and
			// IndexValueForTd becomes 2. Later columns are not added.
			if (MarqueeEnable && !MarqueeDirection)
			{
				for (int i = 0; i < ColumnWidths.Count; i++)
				{
					if (hiddenColumns.Contains(i))
					{
						continue;
					}
					if (Length2.GreaterThan(Length2.Add(tableWidth, (Length2)ColumnWidths[i]), availableWidth))
					{
						ColumnWidths[i] = Length2.Subtract(Length2.Subtract(availableWidth, tableWidth), Length2.Multiply(spacing, 2));
						tableWidth = Length2.Add(tableWidth, Length2.Add((Length2)ColumnWidths[i], spacing));
						IndexValueForTd = i + 1;
						IndexVariableForTd = true;
						break;
					}
					tableWidth = Length2.Add(tableWidth, Length2.Add((Length2)ColumnWidths[i], spacing));
				}
			}
			else
			{
				for (int i = 0; i < ColumnWidths.Count; i++)
				{
					if (!hiddenColumns.Contains(i))
					{
						tableWidth = Length2.Add(tableWidth, Length2.Add((Length2)ColumnWidths[i], spacing));
					}
				}
			}
			if (tableStyles.BorderCollapse == BorderCollapseKind.Collapse)
			{
				tableWidth = Length2.Add(tableWidth, BoxStyles.Border.OriginalLeftWidth);
				tableWidth = Length2.Add(tableWidth, BoxStyles.Border.OriginalRightWidth);
			}
			else
			{
				if (BoxStyles.Border.LeftStyle != 0)
				{
					tableWidth = Length2.Add(tableWidth, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != 0)
				{
					tableWidth = Length2.Add(tableWidth, BoxStyles.Border.RightWidth);
				}
			}
			if (BoxStyles.PaddingGiven)
			{
				tableWidth = Length2.Add(tableWidth, Length2.Add(BoxStyles.Padding.Left, BoxStyles.Padding.Right));
			}
			// MaximumWidth only grows to tableWidth. Width takes tableWidth only when no width is
			// styled, while MaximumContentWidth is always overwritten.
			if (Length2.GreaterThan(tableWidth, MaximumWidth))
			{
				MaximumWidth = tableWidth;
			}
			MaximumWidth = MaximumWidth;
			if (!BoxStyles.Width.HasValue)
			{
				Width = tableWidth;
			}
			MaximumContentWidth = tableWidth;
		}

		/// <summary>
		/// The width passed in is used only for the one-time width resolution; the layout itself
		/// uses the resolved Width. Overflow pieces merge row spans before the block box is laid
		/// out.
		/// </summary>
		internal override LayoutElement Split(Length2 width, Length2 height)
		{
			IsHaveTableParent = true;
			if (!widthResolved && TableStructure != null)
			{
				ResolveTableWidth(width);
			}
			width = Width;
			if (isOverFlowElement && Lines != null)
			{
				Lines.MergeRowSpans();
			}
			return LayoutBlockBox(width, height);
		}

		/// <summary>
		/// Paints in layers: background, then column groups, then lines, then borders on top. x is
		/// shifted by text alignment (unless floating) and by BoundX. In separate mode the border
		/// height becomes the fitted row sum plus vertical gaps; in collapse mode the
		/// margin-trimmed Height is passed, and the collapsed border drawing then derives its own
		/// height.
		/// </summary>
		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			if (!IsFloatEnable)
			{
				x = ApplyTextAlign(x);
			}
			BoxStyles.Border.IsTopBorder = IsTopBorder;
			BoxStyles.Border.IsBottomBorder = IsBottomBorder;
			Length2 horizontalSpacing = Length2.Zero;
			Length2 verticalSpacing = Length2.Zero;
			if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				horizontalSpacing = tableStyles.HorizontalBorderSpacing.Value;
			}
			if (tableStyles.VerticalBorderSpacing.HasValue)
			{
				verticalSpacing = tableStyles.VerticalBorderSpacing.Value;
			}
			x = Length2.Add(x, BoundX);
			Length2[] captionHeights = GetRowHeightTotals();
			Length2 height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
			DrawBackground(writer, x, y, captionHeights);
			DrawColumnGroups(writer, x, y, horizontalSpacing, verticalSpacing, captionHeights);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				int rowCount = 0;
				height = SumFittedRowHeights(Lines, ref rowCount);
				height = AddVerticalSpacing(rowCount, height, (float)Length2.FromSingle(verticalSpacing));
			}
			DrawLines(writer, x, y, horizontalSpacing, verticalSpacing);
			DrawTableBorders(writer, x, y, captionHeights, height);
		}

		/// <summary>
		/// Creates a table structure element under the given parent and paints in the same order as
		/// Draw2. A relation keyed by this element's hash code is added only when Relation is None
		/// or First, and it is added before the lines are rendered.
		/// </summary>
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
		{
			StructureElement structureElement = new StructureElement(StructureTagType.Table, true);
			structureElement.Parent = parent;
			if (!IsFloatEnable)
			{
				x = ApplyTextAlign(x);
			}
			BoxStyles.Border.IsTopBorder = IsTopBorder;
			BoxStyles.Border.IsBottomBorder = IsBottomBorder;
			Length2 horizontalSpacing = Length2.Zero;
			Length2 verticalSpacing = Length2.Zero;
			if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				horizontalSpacing = tableStyles.HorizontalBorderSpacing.Value;
			}
			if (tableStyles.VerticalBorderSpacing.HasValue)
			{
				verticalSpacing = tableStyles.VerticalBorderSpacing.Value;
			}
			x = Length2.Add(x, BoundX);
			Length2[] captionHeights = GetRowHeightTotals();
			Length2 height = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
			RenderBackground(writer, x, y, captionHeights);
			RenderColumnGroups(writer, x, y, horizontalSpacing, verticalSpacing, captionHeights, structureElement);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				int rowCount = 0;
				height = SumFittedRowHeights(Lines, ref rowCount);
				height = AddVerticalSpacing(rowCount, height, (float)Length2.FromSingle(verticalSpacing));
			}
			if (Relation == ResultKind.None || Relation == ResultKind.First)
			{
				relations.Add(new RelationEntry(GetHashCode(), structureElement));
			}
			RenderLines(writer, x, y, horizontalSpacing, verticalSpacing, structureElement, ref relations);
			DrawTableBorders(writer, x, y, captionHeights, height);
		}

		/// <summary>
		/// Styles, box styles and table styles come from their Clone methods, while the head, foot,
		/// column group list and ColumnWidths are assigned directly, not cloned. TableStructure is
		/// rebuilt for the new owner, and Lines are cloned only when present.
		/// </summary>
		internal override LayoutElement Clone()
		{
			TableElement2 clone = new TableElement2();
			clone.ParentLayoutElement = ParentLayoutElement;
			clone.Styles = Styles.Clone();
			clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
			clone.TableStyles = (TableStyleSet)TableStyles.Clone();
			clone.TheadElement = theadElement;
			clone.TfootElement = tfootElement;
			clone.ColGroupElements = colGroupElements;
			clone.OwnBackGroundStyle = ownBackGroundStyle;
			clone.ColumnWidths = ColumnWidths;
			clone.IsBlockElement = isBlockElement;
			clone.TableStructure = TableStructure.CloneFor(clone);
			if (Lines != null)
			{
				clone.Lines = Lines.Clone();
			}
			return clone;
		}
	}
}
