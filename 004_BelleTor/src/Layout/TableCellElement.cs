/*
 * Lays out and paints one table cell: it measures the widest unbreakable content, fixes its width
 * when split, and draws background, borders, text lines and bounding elements. Every spacing and
 * border computation branches on the table's BorderCollapse. Separated borders use the current
 * border widths and are drawn by the cell; collapsed borders use the Original widths and the cell
 * draws none. Draw2 and Render run the same sequence of background, borders, vertical offset,
 * per-line alignment and bounding elements. Render also builds a TableHeader or TableDataCell
 * structure element with span attributes and records relation entries. When the cell has no
 * background color, it falls back to the enclosing table's column groups.
 */
using System.Collections.Generic;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout;

internal class TableCellElement : BoxLayoutElement
{
	/// <summary>
	/// Supplies BorderCollapse; the spacing and background methods, Draw2 and Render read it
	/// without a null check, so it must be set before drawing.
	/// </summary>
	private TableStyleSet tableStyles;

	private TextStyle textStyle = new TextStyle();

	/// <summary>
	/// Position matched against the column group list in FillBackground when the cell has no
	/// background color of its own.
	/// </summary>
	private int columnIndex;

	private int tableIndex;

	private ColumnWidth columnWidth;

	/// <summary>
	/// Defaults to 3418 and can be replaced through the constructor; Render emits a TableHeader tag
	/// only when it equals 3034.
	/// </summary>
	private int id = 3418;

	internal TableCellElement()
	{
	}

	internal TableCellElement(int id)
	{
		this.id = id;
	}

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

	internal override int Id => id;

	internal override bool IsBlockElement => true;

	internal ColumnWidth ColWidth
	{
		get
		{
			return columnWidth;
		}
		set
		{
			columnWidth = value;
		}
	}

	/// <summary>
	/// The continuation fragment of a split cell keeps the table styles, column, marquee flags and
	/// both measured widths, so the remaining content is sized like the first part; text and box
	/// styles are not copied here.
	/// </summary>
	internal override BoxLayoutElement GetSplittedElement
	{
		get
		{
			TableCellElement element = new TableCellElement();
			element.TableStyles = TableStyles;
			element.columnIndex = columnIndex;
			element.MarqueeDirection = MarqueeDirection;
			element.MarqueeEnable = MarqueeEnable;
			element.MaximumContentWidth = MaximumContentWidth;
			element.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
			return element;
		}
	}

	internal int ColumnIndex
	{
		get
		{
			return columnIndex;
		}
		set
		{
			columnIndex = value;
		}
	}

	internal int TableIndex
	{
		get
		{
			return tableIndex;
		}
		set
		{
			tableIndex = value;
		}
	}

	/// <summary>
	/// Shrinks the margin box by each side whose border has a style, then fills it. Example:
	/// separated borders with left 2 and right 3 on a box at x 0 and width 100 give x 2 and width
	/// 95. Collapsed tables use the Original widths instead. The background image is painted with
	/// PaintBackground.
	/// </summary>
	private void DrawBackground(ContentWriter writer, Length2 x, Length2 y, Length2 width, Length2 height)
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			if (BoxStyles.Border.LeftStyle != BorderStyleKind.None && BoxStyles.Border.LeftStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				x = Length2.Add(x, BoxStyles.Border.LeftWidth);
			}
			if (BoxStyles.Border.RightStyle != BorderStyleKind.None && BoxStyles.Border.RightStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
			}
			if (BoxStyles.Border.TopStyle != BorderStyleKind.None && BoxStyles.Border.TopStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				y = Length2.Add(y, BoxStyles.Border.TopWidth);
			}
			if (BoxStyles.Border.BottomStyle != BorderStyleKind.None && BoxStyles.Border.BottomStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
			}
		}
		else
		{
			if (BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None && BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.OriginalLeftWidth);
				x = Length2.Add(x, BoxStyles.Border.OriginalLeftWidth);
			}
			if (BoxStyles.Border.OriginalRightStyle != BorderStyleKind.None && BoxStyles.Border.OriginalRightStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.OriginalRightWidth);
			}
			if (BoxStyles.Border.OriginalTopStyle != BorderStyleKind.None && BoxStyles.Border.OriginalTopStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.OriginalTopWidth);
				y = Length2.Add(y, BoxStyles.Border.OriginalTopWidth);
			}
			if (BoxStyles.Border.OriginalBottomStyle != BorderStyleKind.None && BoxStyles.Border.OriginalBottomStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.OriginalBottomWidth);
			}
		}
		FillBackground(writer, x, y, width, height);
		if (BackgroundImageResource != null)
		{
			BackgroundImageResource.PaintBackground(BoxStyles, writer, x, y, width, height);
		}
	}

	/// <summary>
	/// Applies the same inset as DrawBackground for the tagged path; only the image call differs,
	/// using PaintWithGraphicsState.
	/// </summary>
	private void RenderBackground(ContentWriter writer, Length2 x, Length2 y, Length2 width, Length2 height)
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			if (BoxStyles.Border.LeftStyle != BorderStyleKind.None && BoxStyles.Border.LeftStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				x = Length2.Add(x, BoxStyles.Border.LeftWidth);
			}
			if (BoxStyles.Border.RightStyle != BorderStyleKind.None && BoxStyles.Border.RightStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
			}
			if (BoxStyles.Border.TopStyle != BorderStyleKind.None && BoxStyles.Border.TopStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				y = Length2.Add(y, BoxStyles.Border.TopWidth);
			}
			if (BoxStyles.Border.BottomStyle != BorderStyleKind.None && BoxStyles.Border.BottomStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
			}
		}
		else
		{
			if (BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None && BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.OriginalLeftWidth);
				x = Length2.Add(x, BoxStyles.Border.OriginalLeftWidth);
			}
			if (BoxStyles.Border.OriginalRightStyle != BorderStyleKind.None && BoxStyles.Border.OriginalRightStyle != BorderStyleKind.None)
			{
				width = Length2.Subtract(width, BoxStyles.Border.OriginalRightWidth);
			}
			if (BoxStyles.Border.OriginalTopStyle != BorderStyleKind.None && BoxStyles.Border.OriginalTopStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.OriginalTopWidth);
				y = Length2.Add(y, BoxStyles.Border.OriginalTopWidth);
			}
			if (BoxStyles.Border.OriginalBottomStyle != BorderStyleKind.None && BoxStyles.Border.OriginalBottomStyle != BorderStyleKind.None)
			{
				height = Length2.Subtract(height, BoxStyles.Border.OriginalBottomWidth);
			}
		}
		FillBackground(writer, x, y, width, height);
		if (BackgroundImageResource != null)
		{
			BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
		}
	}

	/// <summary>
	/// Uses the cell's own color; only when it is null does it look up the nearest ancestor with Id
	/// 144937050, read as a TableElement2, and take a color from its column groups. The outer loop
	/// ends after that first table whether or not a color was found.
	/// </summary>
	private void FillBackground(ContentWriter writer, Length2 x, Length2 y, Length2 width, Length2 height)
	{
		Color2 color = BoxStyles.Background.Color;
		for (LayoutElement parent = ParentLayoutElement; color == null && parent != null; parent = parent.ParentLayoutElement)
		{
			if (parent.Id != 144937050)
			{
				continue;
			}
			List<LayoutElement> colGroupElements = ((TableElement2)parent).ColGroupElements;
			if (colGroupElements == null)
			{
				break;
			}
			// Tracks the first column covered by group i by summing spans. Example: spans 2 and 1
			// with columnIndex 1 hit the span check at i 0. With columnIndex 2, group 0 is skipped
			// (0 + 2 is not above 2), and then spannedColumns 2 matches at i 1.
			int spannedColumns = 0;
			for (int i = 0; i < colGroupElements.Count; i++)
			{
				// A group at the same list position as the column wins before spans are
				// considered.
				if (i == columnIndex)
				{
					color = colGroupElements[columnIndex].BoxStyles.Background.Color;
					break;
				}
				if (spannedColumns == columnIndex)
				{
					color = colGroupElements[i].BoxStyles.Background.Color;
					break;
				}
				int colSpan = ((TextStyle)colGroupElements[i].Styles).ColSpan;
				if (colSpan > 1 && i < columnIndex && colSpan + i > columnIndex)
				{
					color = colGroupElements[i].BoxStyles.Background.Color;
					break;
				}
				spannedColumns += colSpan;
			}
			break;
		}
		if (color != null)
		{
			// Paints one filled rectangle; nothing is written when no color was found anywhere.
			writer.SetGraphicsMode();
			writer.SetFillColor(color);
			writer.Write_re((float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(width), (float)Length2.FromSingle(height));
			writer.Write_f();
		}
	}

	/// <summary>
	/// Bounding elements are placed at x plus their own X and at their stored Y, not relative to y;
	/// Id 46415 elements are drawn as HtmlImageElement with their Height added to Y.
	/// </summary>
	private void DrawBoundingElements(ContentWriter writer, Length2 x)
	{
		List<ElementRef> boundingElementList = OwnBoundingStructure.BoundingElementList;
		for (int i = 0; i < boundingElementList.Count; i++)
		{
			if (boundingElementList[i].Element.Id == 46415)
			{
				((HtmlImageElement)boundingElementList[i].Element).Draw2(writer, Length2.Add(x, boundingElementList[i].Element.X), Length2.Add(boundingElementList[i].Element.Y, boundingElementList[i].Element.Height));
			}
			else
			{
				boundingElementList[i].Element.Draw2(writer, Length2.Add(x, boundingElementList[i].Element.X), boundingElementList[i].Element.Y);
			}
		}
	}

	/// <summary>
	/// Tagged counterpart of DrawBoundingElements with the same positions, nesting output under the
	/// given structure element.
	/// </summary>
	private void RenderBoundingElements(ContentWriter writer, Length2 x, StructureElement parent, ref List<RelationEntry> relations)
	{
		List<ElementRef> boundingElementList = OwnBoundingStructure.BoundingElementList;
		for (int i = 0; i < boundingElementList.Count; i++)
		{
			if (boundingElementList[i].Element.Id == 46415)
			{
				((HtmlImageElement)boundingElementList[i].Element).Render(writer, Length2.Add(x, boundingElementList[i].Element.X), Length2.Add(boundingElementList[i].Element.Y, boundingElementList[i].Element.Height), parent, ref relations);
			}
			else
			{
				boundingElementList[i].Element.Render(writer, Length2.Add(x, boundingElementList[i].Element.X), boundingElementList[i].Element.Y, parent, ref relations);
			}
		}
	}

	/// <summary>
	/// Shifts a line for Right and Center alignment; other values leave it unchanged. Example:
	/// Width 200, left plus right space 20, line width 80: Right shifts by 100, and Center shifts
	/// by (200 − 20 − 80) / 2 plus a left space of 10, which is 60.
	/// </summary>
	private void AlignLine(LayoutLine line)
	{
		ElementNode head = line.Elements.Head;
		Length2 horizontalSpace = GetHorizontalSpace();
		Length2 offset = line.Width;
		switch (textStyle.TextAlign)
		{
		case TextAlignKind.Right:
			offset = Length2.Subtract(Length2.Subtract(Width, horizontalSpace), offset);
			ShiftElements(head, offset);
			break;
		case TextAlignKind.Center:
			offset = Length2.Subtract(Length2.Subtract(Width, horizontalSpace), offset);
			offset = Length2.Divide(offset, 2);
			offset = Length2.Add(offset, GetLeftSpace());
			ShiftElements(head, offset);
			break;
		}
	}

	/// <summary>
	/// Walks the node chain until a null node or a node without an element; Id 100, 101 or 102
	/// elements have AlignX replaced by the offset, all others have it added.
	/// </summary>
	private void ShiftElements(ElementNode node, Length2 offset)
	{
		while (node != null && node.Element != null)
		{
			switch (node.Element.Id)
			{
			case 100:
			case 101:
			case 102:
				node.Element.AlignX = offset;
				break;
			default:
			{
				LayoutElement element = node.Element;
				element.AlignX = Length2.Add(element.AlignX, offset);
				break;
			}
			}
			node = node.Next;
		}
	}

	/// <summary>
	/// Returns zero when IsBottomBorder is set; otherwise it computes the space above the content
	/// from the vertical alignment.
	/// </summary>
	private Length2 GetVerticalOffset(LineNode firstLine)
	{
		Length2 contentHeight = GetContentHeight(firstLine);
		Length2 offset = Length2.Zero;
		if (!IsBottomBorder)
		{
			Length2 topSpace = GetTopSpace();
			// When an unsplit cell's content plus top and bottom space fits in Height, bottom
			// space is folded into topSpace, so the arithmetic below subtracts both.
			if (!IsSplittedElement && Length2.LessThan(Length2.Add(Length2.Add(topSpace, contentHeight), GetBottomSpace()), Height))
			{
				topSpace = Length2.Add(topSpace, GetBottomSpace());
			}
			// An unset alignment is copied from the parent's style into this cell's own TextStyle,
			// so the inherited value persists for later calls.
			if (textStyle.VerticalAlign == VerticalAlignKind.None)
			{
				textStyle.VerticalAlign = ((TextStyle)ParentLayoutElement.Styles).VerticalAlign;
				textStyle.VerticalAlignNumeralValue = ((TextStyle)ParentLayoutElement.Styles).VerticalAlignNumeralValue;
			}
			switch (textStyle.VerticalAlign)
			{
			default:
				// Middle and unlisted kinds: Height 100, topSpace 10 and content 40 give (100 − 10
				// − 40) / 2 = 25. A negative remainder is returned undivided.
				contentHeight = Length2.Subtract(Length2.Subtract(Height, topSpace), contentHeight);
				if (Length2.GreaterThan(contentHeight, Length2.Zero))
				{
					contentHeight = Length2.Divide(contentHeight, 2);
				}
				offset = contentHeight;
				break;
			case VerticalAlignKind.Baseline:
			case VerticalAlignKind.Sub:
			case VerticalAlignKind.Super:
			case VerticalAlignKind.TextTop:
			case VerticalAlignKind.TextBottom:
			case VerticalAlignKind.Top:
			case VerticalAlignKind.Length:
			case VerticalAlignKind.Percentage:
				break;
			// Bottom uses the whole remainder: 100 − 10 − 40 = 50. The listed kinds above leave
			// the offset at zero.
			case VerticalAlignKind.Bottom:
				contentHeight = Length2.Subtract(Length2.Subtract(Height, topSpace), contentHeight);
				offset = contentHeight;
				break;
			}
		}
		return offset;
	}

	/// <summary>
	/// Spans from the first line's Y to the bottom of the last line. Example: first Y 0, last Y 30
	/// and last height 12 give 42; no lines give zero.
	/// </summary>
	private Length2 GetContentHeight(LineNode node)
	{
		Length2 firstY = Length2.Zero;
		Length2 lastY = Length2.Zero;
		Length2 lastHeight = Length2.Zero;
		if (node != null && node.Line != null)
		{
			firstY = node.Line.Y;
		}
		while (node != null && node.Line != null)
		{
			if (node.Next == null || node.Next.Line == null)
			{
				lastY = node.Line.Y;
				lastHeight = node.Line.Height;
			}
			node = node.Next;
		}
		return Length2.Add(Length2.Subtract(lastY, firstY), lastHeight);
	}

	private Length2 GetHorizontalSpace()
	{
		return Length2.Add(GetLeftSpace(), GetRightSpace());
	}

	/// <summary>
	/// In collapsed mode a cell flagged with IsTopBorder contributes no top space; the other sides
	/// always include margin and padding.
	/// </summary>
	private Length2 GetTopSpace()
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			return Length2.Add(Length2.Add(BoxStyles.Border.TopWidth, BoxStyles.Margin.Top), BoxStyles.Padding.Top);
		}
		if (!IsTopBorder)
		{
			return Length2.Add(Length2.Add(BoxStyles.Border.OriginalTopWidth, BoxStyles.Margin.Top), BoxStyles.Padding.Top);
		}
		return Length2.Zero;
	}

	private Length2 GetBottomSpace()
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			return Length2.Add(Length2.Add(BoxStyles.Border.BottomWidth, BoxStyles.Margin.Bottom), BoxStyles.Padding.Bottom);
		}
		return Length2.Add(Length2.Add(BoxStyles.Border.OriginalBottomWidth, BoxStyles.Margin.Bottom), BoxStyles.Padding.Bottom);
	}

	private Length2 GetLeftSpace()
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			return Length2.Add(Length2.Add(BoxStyles.Border.LeftWidth, BoxStyles.Margin.Left), BoxStyles.Padding.Left);
		}
		return Length2.Add(Length2.Add(BoxStyles.Border.OriginalLeftWidth, BoxStyles.Margin.Left), BoxStyles.Padding.Left);
	}

	private Length2 GetRightSpace()
	{
		if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
		{
			return Length2.Add(Length2.Add(BoxStyles.Border.RightWidth, BoxStyles.Margin.Right), BoxStyles.Padding.Right);
		}
		return Length2.Add(Length2.Add(BoxStyles.Border.OriginalRightWidth, BoxStyles.Margin.Right), BoxStyles.Padding.Right);
	}

	/// <summary>
	/// Builds a placeholder cell with no lines, so drawing takes the empty branch; Styles is cloned
	/// while the other values are assigned as they are.
	/// </summary>
	internal TableCellElement CreateEmptyCell()
	{
		TableCellElement cell = new TableCellElement
		{
			EmptyElement = true,
			BoxStyles = BoxStyles,
			Styles = Styles.Clone(),
			TableStyles = TableStyles,
			ParentLayoutElement = ParentLayoutElement,
			MaxNonBreakableContentWidth = MaxNonBreakableContentWidth,
			MaximumContentWidth = MaximumContentWidth,
			ColumnIndex = columnIndex,
			RowIndex = RowIndex,
			BackgroundImageResource = BackgroundImageResource
		};
		return cell;
	}

	/// <summary>
	/// Measures the narrowest width the cell can take without breaking words. This is the widest
	/// run of inline content joined without whitespace or the widest block element, whichever is
	/// larger, plus GetContentExtent.
	/// </summary>
	internal override Length2 GetMaxNonBreakableContentWidth()
	{
		Length2 widestRun = Length2.Zero;
		Length2 contentExtent = GetContentExtent();
		// inInlineRun turns false after a block element; the next inline element then starts a
		// fresh run.
		bool inInlineRun = true;
		bool previousEndsWithSpace = false;
		bool startsWithSpace = false;
		Length2 currentRun = Length2.Zero;
		Length2 widestBlock = Length2.Zero;
		Length2 elementWidth = Length2.Zero;
		if (Lines != null)
		{
			for (LineNode lineNode = Lines.Head; lineNode != null && lineNode.Line != null; lineNode = lineNode.Next)
			{
				for (ElementNode elementNode = lineNode.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
				{
					// An element counts as inline when its display is explicitly Inline, or when
					// no display was given and IsBlockElement is false.
					elementWidth = elementNode.Element.GetMaxNonBreakableContentWidth();
					startsWithSpace = elementNode.Element.StartWithSpace;
					if (elementNode.Element.BoxStyles.DisplayGiven)
					{
						DisplayKind? display = elementNode.Element.BoxStyles.Display;
						if (display.HasValue && display.GetValueOrDefault() == DisplayKind.Inline)
						{
							if (inInlineRun)
							{
								// When joining without whitespace, an image adds its full width.
								// Other elements add only their first word, but the run never
								// falls below the element's own width. Example: run 10, next first
								// word 6 and element width 15 give 16.
								if (!previousEndsWithSpace && !startsWithSpace)
								{
									if (elementNode.Element.Id == 46415)
									{
										currentRun = Length2.Add(currentRun, elementWidth);
									}
									else
									{
										currentRun = Length2.Add(currentRun, elementNode.Element.FirstWordWidth);
										if (Length2.LessThan(currentRun, elementWidth))
										{
											currentRun = elementWidth;
										}
									}
								}
								else
								{
									// A whitespace boundary closes the run. The run is kept as
									// widest only when it beats both the new element and the
									// earlier best, and the new element starts the next run.
									if (Length2.GreaterThan(currentRun, elementWidth) && Length2.GreaterThan(currentRun, widestRun))
									{
										widestRun = currentRun;
									}
									currentRun = elementWidth;
								}
							}
							else
							{
								if (Length2.GreaterThan(currentRun, elementWidth) && Length2.GreaterThan(currentRun, widestRun))
								{
									widestRun = currentRun;
								}
								currentRun = elementWidth;
								inInlineRun = true;
							}
						}
						else
						{
							if (Length2.LessThan(widestBlock, elementWidth))
							{
								widestBlock = elementWidth;
							}
							inInlineRun = false;
						}
					}
					else if (inInlineRun)
					{
						if (!elementNode.Element.IsBlockElement)
						{
							if (!previousEndsWithSpace && !startsWithSpace)
							{
								if (elementNode.Element.Id == 46415)
								{
									currentRun = Length2.Add(currentRun, elementWidth);
								}
								else
								{
									currentRun = Length2.Add(currentRun, elementNode.Element.FirstWordWidth);
									if (Length2.LessThan(currentRun, elementWidth))
									{
										currentRun = elementWidth;
									}
								}
							}
							else
							{
								if (Length2.GreaterThan(currentRun, elementWidth) && Length2.GreaterThan(currentRun, widestRun))
								{
									widestRun = currentRun;
								}
								currentRun = elementWidth;
							}
						}
						else
						{
							if (Length2.LessThan(widestBlock, elementWidth))
							{
								widestBlock = elementWidth;
							}
							inInlineRun = false;
						}
					}
					else if (!elementNode.Element.IsBlockElement)
					{
						if (Length2.GreaterThan(currentRun, elementWidth) && Length2.GreaterThan(currentRun, widestRun))
						{
							widestRun = currentRun;
						}
						currentRun = elementWidth;
						inInlineRun = true;
					}
					else
					{
						if (Length2.LessThan(widestBlock, elementWidth))
						{
							widestBlock = elementWidth;
						}
						inInlineRun = false;
					}
					// Images count as ending with whitespace, so content after an image is never
					// joined to it.
					previousEndsWithSpace = ((elementNode.Element.Id != 46415) ? elementNode.Element.EndWithSpace : true);
				}
				// Line ends break runs, so content is never joined across lines.
				previousEndsWithSpace = true;
			}
		}
		// A small floor keeps the result nonzero when no run was recorded; the last open run is
		// compared after it.
		if (Length2.Equal(widestRun, Length2.Zero))
		{
			widestRun = Length2.FromSingle(0.001f);
		}
		if (Length2.GreaterThan(currentRun, widestRun))
		{
			widestRun = currentRun;
		}
		if (Length2.GreaterThan(widestBlock, widestRun))
		{
			MaxNonBreakableContentWidth = Length2.Add(widestBlock, contentExtent);
		}
		else
		{
			MaxNonBreakableContentWidth = Length2.Add(widestRun, contentExtent);
		}
		// A fixed, non-percentage Width larger than the measured value replaces it.
		if (BoxStyles.Width.HasValue && !BoxStyles.WidthPercentage && Length2.GreaterThan(BoxStyles.Width.Value, MaxNonBreakableContentWidth))
		{
			MaxNonBreakableContentWidth = BoxStyles.Width.Value;
		}
		return MaxNonBreakableContentWidth;
	}

	/// <summary>
	/// Raises MaximumContentWidth to a fixed non-percentage Width. An enabled marquee without
	/// direction copies it into MaxNonBreakableContentWidth, so both widths match.
	/// </summary>
	internal override void Arrange()
	{
		EnsureMaximumContentWidth();
		if (BoxStyles.Width.HasValue && !BoxStyles.WidthPercentage && Length2.GreaterThan(BoxStyles.Width.Value, MaximumContentWidth))
		{
			MaximumContentWidth = BoxStyles.Width.Value;
		}
		if (MarqueeEnable && !MarqueeDirection)
		{
			MaxNonBreakableContentWidth = MaximumContentWidth;
		}
	}

	/// <summary>
	/// Pins the cell to the given width in points, overwriting any percentage width in BoxStyles
	/// before laying out as a block box; the change remains on BoxStyles afterwards.
	/// </summary>
	internal override LayoutElement Split(Length2 width, Length2 height)
	{
		Width = width;
		MaximumWidth = width;
		BoxStyles.Width = width;
		BoxStyles.WidthMetricType = LengthUnit.Points;
		BoxStyles.WidthPercentage = false;
		return LayoutBlockBox(width, height);
	}

	internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
	{
		// The split border flags are pushed into the border style before any border is drawn.
		BoxStyles.Border.IsTopBorder = IsTopBorder;
		BoxStyles.Border.IsBottomBorder = IsBottomBorder;
		BoxStyles = BoxStyles;
		// leftBorder stays zero unless the left border has a style; together with padding it
		// offsets only left-aligned lines.
		Length2 leftBorder = Length2.Zero;
		// Background and borders cover the margin box: y plus the top margin, with Height and
		// Width minus both margins.
		Length2 boxY = Length2.Add(y, BoxStyles.Margin.Top);
		Length2 boxHeight = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
		Length2 boxWidth = Length2.Subtract(Length2.Subtract(Width, BoxStyles.Margin.Left), BoxStyles.Margin.Right);
		Length2 lineY = y;
		if (Lines != null)
		{
			DrawBackground(writer, x, boxY, boxWidth, boxHeight);
			Length2 paddingLeft = BoxStyles.Padding.Left;
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					leftBorder = BoxStyles.Border.LeftWidth;
				}
				// The cell draws borders only when they are separated; in collapsed mode this
				// method draws none.
				BoxStyles.Border.DrawBorders(writer, x, boxY, boxWidth, boxHeight);
			}
			else
			{
				if (BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None)
				{
					leftBorder = BoxStyles.Border.OriginalLeftWidth;
				}
			}
			LineNode lineNode = Lines.Head;
			Length2 verticalOffset = Length2.Zero;
			// Vertical alignment is applied only when the cell has no bounding elements.
			if (OwnBoundingStructure.BoundingElementList.Count == 0)
			{
				verticalOffset = GetVerticalOffset(lineNode);
			}
			while (lineNode != null && lineNode.Line != null)
			{
				LayoutLine line = lineNode.Line;
				VisibilityKind visibility = BoxStyles.Visibility;
				// Lines are visible for Visible and Inherit; any other visibility hides every
				// line.
				if (visibility == VisibilityKind.Visible || visibility == VisibilityKind.Inherit)
				{
					line.Visibility = true;
				}
				else
				{
					line.Visibility = false;
				}
				if (line.Elements != null)
				{
					AlignLine(line);
					lineY = Length2.Add(y, verticalOffset);
					if (textStyle.TextAlign == TextAlignKind.NotSet || textStyle.TextAlign == TextAlignKind.Left)
					{
						// Left and unset alignment start at x plus padding and left border; other
						// alignments start at bare x, with the shift set by AlignLine.
						line.DrawElements(writer, Length2.Add(Length2.Add(x, paddingLeft), leftBorder), lineY);
					}
					else
					{
						line.DrawElements(writer, x, lineY);
					}
				}
				lineNode = lineNode.Next;
			}
			DrawBoundingElements(writer, x);
		}
		else
		{
			DrawBackground(writer, x, boxY, boxWidth, boxHeight);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				BoxStyles.Border.DrawBorders(writer, x, boxY, boxWidth, boxHeight);
			}
		}
		// Y ends as y plus the vertical offset when any line had elements, otherwise as y.
		X = x;
		Y = lineY;
	}

	internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
	{
		StructureElement cellElement = null;
		Length2 leftBorder;
		// Id 3034 gives a TableHeader tag; every other id gives TableDataCell.
		if (id == 3034)
		{
			cellElement = new StructureElement(StructureTagType.TableHeader, true);
		}
		else
		{
			cellElement = new StructureElement(StructureTagType.TableDataCell, true);
		}
		cellElement.Parent = parent;
		// Span attributes are added only for spans above one, each set separately.
		if (textStyle.ColSpan > 1 || textStyle.RowSpan > 1)
		{
			Graphics.BelleTor.Attribute attribute = new Graphics.BelleTor.Attribute(AttributeOwner.Table);
			if (textStyle.ColSpan > 1)
			{
				attribute.SetColumnSpan(textStyle.ColSpan);
			}
			if (textStyle.RowSpan > 1)
			{
				attribute.SetRowSpan(textStyle.RowSpan);
			}
			cellElement.AttributeLists.Add(attribute);
		}
		BoxStyles.Border.IsTopBorder = IsTopBorder;
		BoxStyles.Border.IsBottomBorder = IsBottomBorder;
		BoxStyles = BoxStyles;
		leftBorder = Length2.Zero;
		Length2 boxY = Length2.Add(y, BoxStyles.Margin.Top);
		Length2 boxHeight = Length2.Subtract(Length2.Subtract(Height, BoxStyles.Margin.Top), BoxStyles.Margin.Bottom);
		Length2 boxWidth = Length2.Subtract(Length2.Subtract(Width, BoxStyles.Margin.Left), BoxStyles.Margin.Right);
		Length2 lineY = y;
		// Only the unsplit cell or its first fragment records a relation entry.
		if (Relation == ResultKind.None || Relation == ResultKind.First)
		{
			relations.Add(new RelationEntry(GetHashCode(), cellElement));
		}
		if (Lines != null)
		{
			RenderBackground(writer, x, boxY, boxWidth, boxHeight);
			Length2 paddingLeft = BoxStyles.Padding.Left;
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					leftBorder = BoxStyles.Border.LeftWidth;
				}
				BoxStyles.Border.DrawBorders(writer, x, boxY, boxWidth, boxHeight);
			}
			else
			{
				if (BoxStyles.Border.OriginalLeftStyle != BorderStyleKind.None)
				{
					leftBorder = BoxStyles.Border.OriginalLeftWidth;
				}
			}
			LineNode lineNode = Lines.Head;
			Length2 verticalOffset = Length2.Zero;
			if (OwnBoundingStructure.BoundingElementList.Count == 0)
			{
				verticalOffset = GetVerticalOffset(lineNode);
			}
			while (lineNode != null && lineNode.Line != null)
			{
				LayoutLine line = lineNode.Line;
				VisibilityKind visibility = BoxStyles.Visibility;
				if (visibility == VisibilityKind.Visible || visibility == VisibilityKind.Inherit)
				{
					line.Visibility = true;
				}
				else
				{
					line.Visibility = false;
				}
				if (line.Elements != null)
				{
					AlignLine(line);
					lineY = Length2.Add(y, verticalOffset);
					if (textStyle.TextAlign == TextAlignKind.NotSet || textStyle.TextAlign == TextAlignKind.Left)
					{
						line.DrawElementsWithPosition(writer, Length2.Add(Length2.Add(x, paddingLeft), leftBorder), lineY, cellElement, ref relations);
					}
					else
					{
						line.DrawElementsWithPosition(writer, x, lineY, cellElement, ref relations);
					}
				}
				lineNode = lineNode.Next;
			}
			RenderBoundingElements(writer, x, cellElement, ref relations);
		}
		else
		{
			RenderBackground(writer, x, boxY, boxWidth, boxHeight);
			if (tableStyles.BorderCollapse != BorderCollapseKind.Collapse)
			{
				BoxStyles.Border.DrawBorders(writer, x, boxY, boxWidth, boxHeight);
			}
			// An empty cell still advances the draw order and emits an empty marked-content pair
			// for its structure element.
			writer.DocumentWriter.DrawOrder++;
			cellElement.BeginMarkedContent(writer);
			PdfDocumentHelper.EndMarkedContent(writer);
		}
		X = x;
		Y = lineY;
	}

	internal override LayoutElement Clone()
	{
		// TableStyles, Styles and BoxStyles are cloned; column, table index and ColWidth are
		// assigned as they are.
		TableCellElement clone = new TableCellElement();
		clone.ParentLayoutElement = ParentLayoutElement;
		clone.Styles = Styles.Clone();
		clone.BoxStyles = (BoxStyle)BoxStyles.Clone();
		clone.TableStyles = (TableStyleSet)TableStyles.Clone();
		clone.columnIndex = columnIndex;
		clone.TableIndex = tableIndex;
		clone.ColWidth = columnWidth;
		if (Lines != null)
		{
			clone.Lines = Lines.Clone();
		}
		return clone;
	}
}
