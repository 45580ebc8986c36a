/*
 * Turns a parsed table body into a layout table, with the rows parsed immediately through
 * TableBodyParser in the constructor. BuildLayoutElement pushes an attribute style level and the
 * body tag, then resolves styles and units into a TableElement3. LayoutRows then hands each child
 * the table's border, padding, indices and table style, builds it, and collects the results as
 * lines. Row numbering runs through RowIndex and NextRowIndex, so the caller can continue
 * numbering after this body.
 */
using System.Collections.Generic;
using Units;
using Layout;
using App.Html.Styling;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class TableElement2 : TableElementBase
	{
		private TableBodyElement bodyTag;
		
		private TableBodyParser bodyContents;
		
		internal TableElement2(TableBodyElement tag, HtmlTokenizer parser, ElementList parentContents, StyleContext context) : base(null)
		{
			bodyTag = tag;
			bodyContents = new TableBodyParser(parser, parentContents, context);
			bodyContents.Parse();
		}
		
		internal override ElementList Contents
		{
			get
			{
				return bodyContents;
			}
		}
		
		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return bodyTag;
			}
		}
		
		internal override bool IsContainer
		{
			get
			{
				return true;
			}
		}
		
		internal override HtmlContentKind ContentID
		{
			get
			{
				return HtmlContentKind.TableBody;
			}
		}
		
		/// <summary>
		/// Builds each child's layout element in order and wraps it in a line. A child that builds
		/// to null is removed from Contents, and i is stepped back so the element that moves into
		/// its slot is not skipped.
		/// </summary>
		private void LayoutRows(TableElement3 table, StyleContext context)
		{
			LineList lines = null;
			LayoutLine line = null;
			int rowIndex = RowIndex;
			int rowCount = 0;
			BoxLayoutElement rowElement = null;
			TableElementBase child = null;
			InitExtractedLines(table);
			if (Contents != null && Contents.Count > 0)
			{
				for (int i = 0; i < Contents.Count; i++)
				{
					child = (TableElementBase)Contents[i];
					// Table-level settings are handed down before the build because the child
					// reads them while building, as TableCellElement does with the border and
					// padding.
					child.ParentBorder = ParentBorder;
					child.ParentPadding = ParentPadding;
					child.TableIndex = TableIndex;
					child.RowIndex = rowIndex;
					child.ParentTableStyle = ParentTableStyle;
					rowElement = (BoxLayoutElement)Contents[i].BuildLayoutElement(context, table);
					if (rowElement == null)
					{
						Contents.RemoveAt(i);
						i--;
					}
					else
					{
						// rowIndex advances by whatever the child reports, and only elements with
						// Id 1946 get a running ParentLevelRowIndex. For children row, row, other,
						// the first two get 0 and 1, and rowCount ends at 2.
						rowIndex = child.NextRowIndex;
						if (rowElement.Id == 1946)
						{
							rowElement.ParentLevelRowIndex = rowCount;
							rowCount++;
						}
						rowElement.ParentLayoutElement = table;
						line = new LayoutLine(rowElement);
						// The line list is created from the first built element.
						if (lines != null)
						{
							lines.AppendLine(line);
						}
						else
						{
							lines = new LineList(line);
						}
					}
				}
				if (lines != null)
				{
					table.Lines = lines;
					// Row spans, column count and border collapsing run only once all lines exist,
					// and collapsing runs only when the table declares a border.
					ClampNestedRowSpans(lines);
					table.ColumnCount = CountColumns(lines);
					if (table.BoxStyles.BorderGiven)
					{
						CollapseRowBorders(lines, table, rowCount);
					}
				}
			}
			// Saved even when there were no children, so numbering continues from here.
			NextRowIndex = rowIndex;
		}
		
		/// <summary>
		/// Vertical alignment defaults to middle when the tag sets none, so the level always holds
		/// a vertical-align entry. With align set the count is 2, giving [text align, vertical
		/// align]; without it the count is 1, giving [vertical align].
		/// </summary>
		private void PushBodyStyles(StyleContext context)
		{
			int count = 0;
			TextAlignStyle textAlign = null;
			AlignAttribute verticalAlign = null;
			if (bodyTag.Align != TextAlignKind.NotSet)
			{
				textAlign = new TextAlignStyle();
				textAlign.TextAlignValue = new TextAlignValue(bodyTag.Align);
				count++;
			}
			if (bodyTag.VAlign != 0)
			{
				verticalAlign = new AlignAttribute();
				verticalAlign.AlignValue = new VerticalAlignValue(bodyTag.VAlign, Length2.Zero);
				count++;
			}
			else
			{
				verticalAlign = new AlignAttribute();
				verticalAlign.AlignValue = new VerticalAlignValue(VerticalAlignKind.Middle, Length2.Zero);
				count++;
			}
			StyleEntry[] entries = new StyleEntry[count];
			if (textAlign != null && verticalAlign != null)
			{
				entries[0] = new StyleEntry(1982903832, textAlign);
				entries[1] = new StyleEntry(202920309, verticalAlign);
			}
			else
			{
				if (textAlign != null)
				{
					entries[0] = new StyleEntry(1982903832, textAlign);
				}
				if (verticalAlign != null)
				{
					entries[0] = new StyleEntry(202920309, verticalAlign);
				}
			}
			StyleEntry2 styleEntry = new StyleEntry2(entries);
			context.PushElement(HtmlTag.HashName, styleEntry);
			context.LevelAdded = true;
		}
		
		/// <summary>
		/// Applies only under collapsed borders. The first line's element is collapsed as the first
		/// row, and also as the last when rowCount is 1. With more rows, the element at line
		/// rowCount minus 1 is collapsed as the last. The first element of each line is taken as
		/// the row.
		/// </summary>
		private void CollapseRowBorders(LineList lines, TableElement3 table, int rowCount)
		{
			if (ParentTableStyle != null && ParentTableStyle.BorderCollapse == BorderCollapseKind.Collapse)
			{
				bool isFirst = false;
				bool isLast = false;
				BoxLayoutElement row = (BoxLayoutElement)lines.Head.Line.Elements.Head.Element;
				isFirst = true;
				if (rowCount == 1)
				{
					isLast = true;
				}
				CollapseBorders(row, table, isFirst, isLast);
				CollapseTableBorders(row, table.ColumnCount);
				if (rowCount > 1)
				{
					row = (BoxLayoutElement)lines.GetLineAt(rowCount - 1).Elements.Head.Element;
					isFirst = false;
					isLast = true;
					CollapseBorders(row, table, isFirst, isLast);
					CollapseTableBorders(row, table.ColumnCount);
				}
			}
		}
		
		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			TableElement3 table = new TableElement3();
			PushBodyStyles(context);
			context.PushElement(HtmlTag);
			context.ApplyStyles(table);
			TextStyle textStyle = (TextStyle)table.Styles;
			table.BoxStyles.Border.TextColor = textStyle.TextColor;
			context.ApplyBoxStyles(table);
			bool visible = true;
			bool isBlock = false;
			DisplayKind? display = table.BoxStyles.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
					case DisplayKind.None:
						table = null;
						visible = false;
						// With display none, LevelAdded is reset here, and null is returned after
						// the stack is popped.
						context.LevelAdded = false;
						break;
					case DisplayKind.Block:
						isBlock = true;
						break;
				}
			}
			if (visible)
			{
				table.ParentLayoutElement = parent;
				// Both this node and the layout table inherit the parent's marquee flag, so parent
				// must be non-null when visible.
				MarqueeEnable = parent.MarqueeEnable;
				StyleResolver.AdjustFontSize(table);
				StyleResolver.UpdateLineHeight(table, context);
				UnitResolver.ResolveAllUnits(textStyle, table.BoxStyles, isBlock);
				if (table.BoxStyles.Background.IsOwnStyle && table.BoxStyles.Background.ImageUrl != null)
				{
					table.BackgroundImageResource = ImageCache.LoadImage(context, table.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
				}
				table.MarqueeEnable = parent.MarqueeEnable;
				if (table.MarqueeEnable)
				{
					table.MarqueeDirection = parent.MarqueeDirection;
					table.MarqueeWidth = parent.MarqueeWidth;
					table.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				LayoutRows(table, context);
				table.TableStyles = ParentTableStyle;
			}
			// Pops one open level, whether or not the table is visible.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber -= 1;
			}
			return table;
		}
	}
}
