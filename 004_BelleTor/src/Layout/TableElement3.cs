/*
 * Lays out a table body as a block element whose lines hold row elements. Before measuring or
 * arranging the children, it hands each one this table's style set. Its widths come from the
 * widest child plus margins and padding, or plus the content extent. Its background is shrunk by
 * collapsed borders or shifted by horizontal border spacing. Draw2 draws plainly. Render groups
 * the rows under a new TableBodyRowGroup structure element and paints the background through
 * PaintWithGraphicsState. Split clears the lines of continuation pieces before block layout.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using App.Html.Styling;
using Units;
using System;
using System.Collections.Generic;
using System.Text;
namespace Layout
{
	internal class TableElement3 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		/// <summary>
		/// Starts out null. Draw2, Render and Clone read it, so it has to be assigned before any of
		/// them runs.
		/// </summary>
		private TableStyleSet tableStyleSet;

		/// <summary>
		/// Set only through IsOverFlowElement, which GetSplittedElement turns on for continuation
		/// pieces. Split reads it to decide whether to reset the lines.
		/// </summary>
		private bool isOverFlow;

		private int columnCount;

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
				return tableStyleSet;
			}
			set
			{
				tableStyleSet = value;
			}
		}

		internal override int Id
		{
			get
			{
				return 718642778;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				columnCount = value;
			}
		}

		internal override bool IsBlockElement
		{
			get
			{
				return true;
			}
		}

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// The continuation piece gets this table's style set itself, not a clone, along
				// with the marquee settings and both measured widths, so it starts with the widths
				// already computed here.
				TableElement3 element = new TableElement3();
				element.IsOverFlowElement = true;
				element.MarqueeDirection = MarqueeDirection;
				element.MarqueeEnable = MarqueeEnable;
				element.TableStyles = TableStyles;
				element.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
				element.MaximumContentWidth = MaximumContentWidth;
				return element;
			}
		}

		internal bool IsOverFlowElement
		{
			set
			{
				isOverFlow = value;
			}
		}

		/// <summary>
		/// Counts rendered rows: a line whose first element has its own lines adds that element's
		/// line count, and any other line adds one. Between each pair of rows, one vertical spacing
		/// is added to Height.
		/// </summary>
		private Length2 GetAdjustedHeight(Length2 spacing)
		{
			Length2 height = Height;
			if (Lines != null)
			{
				int num = 0;
				LineNode node = Lines.Head;
				while (node != null && node.Line != null)
				{
					LayoutLine line = node.Line;
					if (line.Elements != null && ((BoxLayoutElement)line.Elements.Head.Element).Lines != null)
					{
						num += ((BoxLayoutElement)line.Elements.Head.Element).Lines.LineCount;
					}
					else
					{
						num++;
					}
					node = node.Next;
				}
				// Example: two rows, where the first nests 3 lines and the second has none, give
				// num = 4. The height grows by 3 × spacing, so with spacing 2 it grows by 6.
				height = Length2.Add(height, Length2.Convert((float)(num - 1) * (float)Length2.Convert(spacing)));
			}
			return height;
		}

		private void DrawBackground(ContentWriter writer, Length2 x, Length2 y, Length2 spacing)
		{
			Length2 width = Width;
			Length2 height = GetAdjustedHeight(spacing);
			// In collapse mode, each border side that has a style shrinks the painted area by that
			// side's width. For example, width 200 with left and right borders of 1 paints 198
			// wide. In separate mode, only x moves, by the horizontal spacing.
			if (tableStyleSet.BorderCollapse == BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyleSet.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyleSet.HorizontalBorderSpacing.Value);
			}
			// Without a background image resource, the adjusted sizes are computed but nothing is
			// painted.
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintBackground(BoxStyles, writer, x, y, width, height);
			}
		}

		/// <summary>
		/// Same sizing as DrawBackground. It differs only in painting through
		/// PaintWithGraphicsState, and Render uses it for tagged output.
		/// </summary>
		private void DrawTaggedBackground(ContentWriter writer, Length2 x, Length2 y, Length2 spacing)
		{
			Length2 width = Width;
			Length2 height = GetAdjustedHeight(spacing);
			if (tableStyleSet.BorderCollapse == BorderCollapseKind.Collapse)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Subtract(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Subtract(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Subtract(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Subtract(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyleSet.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyleSet.HorizontalBorderSpacing.Value);
			}
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
			}
		}

		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			MaximumWidth = maxWidth;
			// Only continuation pieces reset their line list before block layout. The original
			// element lays out its lines as they stand.
			if (isOverFlow && Lines != null)
			{
				Lines.Reset();
			}
			return LayoutBlockBox(maxWidth, maxHeight);
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			// When no vertical spacing is set it stays zero, and the background height is simply
			// Height.
			Length2 spacing = Length2.Zero;
			if (tableStyleSet.VerticalBorderSpacing.HasValue)
			{
				spacing = tableStyleSet.VerticalBorderSpacing.Value;
			}
			DrawBackground(writer, x, y, spacing);
			if (Lines == null)
			{
				return;
			}
			LineNode node = Lines.Head;
			while (node != null && node.Line != null)
			{
				LayoutLine line = node.Line;
				// A row element that holds lines is given the table's full width before drawing,
				// so every such row spans the table.
				if (line.Elements != null && ((BoxLayoutElement)line.Elements.Head.Element).Lines != null)
				{
					line.Elements.Head.Element.Width = Width;
				}
				line.DrawElements(writer, x, y);
				node = node.Next;
			}
		}

		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> list)
		{
			// A new row group is made on every call, and the caller's parent is never reused,
			// unlike the paragraph element.
			StructureElement rowGroup = new StructureElement(StructureTagType.TableBodyRowGroup, true);
			rowGroup.Parent = parent;
			Length2 spacing = Length2.Zero;
			if (tableStyleSet.VerticalBorderSpacing.HasValue)
			{
				spacing = tableStyleSet.VerticalBorderSpacing.Value;
			}
			DrawTaggedBackground(writer, x, y, spacing);
			// Relation entries are added only for an unsplit table or its first piece, so
			// continuation pieces share that first registration.
			if (Relation == ResultKind.None || Relation == ResultKind.First)
			{
				list.Add(new RelationEntry(GetHashCode(), rowGroup));
			}
			if (Lines == null)
			{
				return;
			}
			LineNode node = Lines.Head;
			while (node != null && node.Line != null)
			{
				LayoutLine line = node.Line;
				if (line.Elements != null && ((BoxLayoutElement)line.Elements.Head.Element).Lines != null)
				{
					line.Elements.Head.Element.Width = Width;
				}
				line.DrawElementsWithPosition(writer, x, y, rowGroup, ref list);
				node = node.Next;
			}
		}

		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			// Horizontal margins plus padding. For example, margins 5 + 5 and padding 2 + 2 give
			// extra = 14.
			Length2 extra = Length2.Add(Length2.Add(Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right), BoxStyles.Padding.Left), BoxStyles.Padding.Right);
			Length2 widest = Length2.Zero;
			Length2 elementWidth = Length2.Zero;
			if (Lines != null)
			{
				LineNode node = Lines.Head;
				ElementNode elementNode = null;
				while (node != null && node.Line != null)
				{
					for (elementNode = node.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
					{
						elementNode.Element.TableStyles = TableStyles;
						elementWidth = elementNode.Element.GetMaxNonBreakableContentWidth();
						if (Length2.LessThan(widest, elementWidth))
						{
							widest = elementWidth;
						}
					}
					node = node.Next;
				}
			}
			// A declared width acts as a floor. With width 100, widest child 80 and extra 14 the
			// result is 114. With a widest child of 120 it becomes 134.
			if (BoxStyles.Width.HasValue)
			{
				if (Length2.GreaterThan(BoxStyles.Width.Value, widest))
				{
					MaxNonBreakableContentWidth = Length2.Add(BoxStyles.Width.Value, extra);
				}
				else
				{
					MaxNonBreakableContentWidth = Length2.Add(widest, extra);
				}
			}
			else
			{
				MaxNonBreakableContentWidth = Length2.Add(widest, extra);
			}
			return MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
			Length2 widest = Length2.Zero;
			Length2 elementWidth = Length2.Zero;
			// Unlike GetMaxNonBreakableContentWidth, this adds the content extent rather than
			// margins and padding. Each child is arranged before its MaximumContentWidth is read,
			// so the value read is current.
			Length2 extent = GetContentExtent();
			if (Lines != null)
			{
				LineNode node = Lines.Head;
				ElementNode elementNode = null;
				while (node != null && node.Line != null)
				{
					for (elementNode = node.Line.Elements.Head; elementNode != null && elementNode.Element != null; elementNode = elementNode.Next)
					{
						elementNode.Element.TableStyles = TableStyles;
						elementNode.Element.Arrange();
						elementWidth = elementNode.Element.MaximumContentWidth;
						if (Length2.LessThan(widest, elementWidth))
						{
							widest = elementWidth;
						}
					}
					node = node.Next;
				}
			}
			MaximumContentWidth = Length2.Add(widest, extent);
		}

		internal override LayoutElement Clone()
		{
			// Styles, box styles and table styles are cloned, and ColumnCount carries over. The
			// overflow flag is not copied, so the clone lays out like an original rather than a
			// continuation piece.
			TableElement3 element = new TableElement3();
			element.ParentLayoutElement = ParentLayoutElement;
			StyleBase styles = Styles;
			element.Styles = styles.Clone();
			BoxStyle boxStyles = BoxStyles;
			element.BoxStyles = (BoxStyle)boxStyles.Clone();
			TableStyleSet tableStyles = TableStyles;
			element.TableStyles = (TableStyleSet)tableStyles.Clone();
			element.ColumnCount = columnCount;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}
}
