/*
 * Turns a parsed data cell into a layout table cell, with the cell's content parsed right away in
 * the constructor on the parent's tag list. BuildLayoutElement pushes a style level made from the
 * cell's presentational attributes, then the tag itself, and resolves styles into a new layout
 * cell. A cell with display none becomes null. A visible cell gets its margins, percent heights
 * and floats normalised, takes border and padding from the enclosing table, and lays out its
 * children. One style level is popped at the end when any is open, whether or not the cell is
 * visible.
 */
using System;
using System.Collections.Generic;
using Graphics.BelleTor;
using Units;
using Layout;
using App.Html.Styling;
using LayoutTableCell = Layout.TableCellElement;

namespace HtmlElements
{
	internal class TableCellElement : TableElementBase
	{
		private TableDataCell cellTag;
		
		private TableCellContentParser cellContents;
		
		private LayoutTableCell layoutCell;
		
		internal TableCellElement(TableDataCell tag, HtmlTokenizer parser, ElementList parentContents, StyleContext context) : base(null)
		{
			cellTag = tag;
			cellContents = new TableCellContentParser(parser, parentContents.TagList, context);
			cellContents.Parse();
		}
		
		internal override ElementList Contents
		{
			get
			{
				return cellContents;
			}
		}
		
		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return cellTag;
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
				return HtmlContentKind.TableCell;
			}
		}
		
		/// <summary>
		/// Builds one style level from the cell attributes. A first pass creates a rule for each
		/// attribute that is set and counts them, so the array is sized exactly; a second pass
		/// fills it in a fixed order. A cell with only align and nowrap gives count 2 and entries
		/// [text align, white space].
		/// </summary>
		private void PushCellStyles(StyleContext context)
		{
			int count = 0;
			TextAlignStyle textAlign = null;
			AlignAttribute verticalAlign = null;
			BackgroundRule background = null;
			ColumnWidth width = null;
			HeightRule height = null;
			WhiteSpaceProperty whiteSpace = null;
			if (cellTag.Align != TextAlignKind.NotSet)
			{
				textAlign = new TextAlignStyle();
				textAlign.TextAlignValue = new TextAlignValue(cellTag.Align);
				count++;
			}
			if (cellTag.VAlign != 0)
			{
				verticalAlign = new AlignAttribute();
				verticalAlign.AlignValue = new VerticalAlignValue(cellTag.VAlign, Length2.Zero);
				count++;
			}
			if (cellTag.BgColor != null)
			{
				// A bgcolor yields a full set of five background values: the given colour, no
				// image, repeat, scroll, and a left-top position with zero offsets.
				HashedStyleEntry<BackgroundValueBase>[] backgroundEntries = new HashedStyleEntry<BackgroundValueBase>[5];
				backgroundEntries[0] = new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(cellTag.BgColor));
				backgroundEntries[1] = new HashedStyleEntry<BackgroundValueBase>(137106767, new BackgroundImageValue(null));
				backgroundEntries[2] = new HashedStyleEntry<BackgroundValueBase>(19010090, new BackgroundRepeatValue(BackgroundRepeatKind.Repeat));
				backgroundEntries[3] = new HashedStyleEntry<BackgroundValueBase>(808234079, new BackgroundAttachmentValue(BackgroundAttachmentKind.Scroll));
				backgroundEntries[4] = new HashedStyleEntry<BackgroundValueBase>(440052479, new BackgroundPositionValue(BackgroundPositionKind.LeftTop, Length2.Zero, LengthUnit.Auto, Length2.Zero, LengthUnit.Auto));
				background = new BackgroundRule();
				background.BackgroundArray = backgroundEntries;
				count++;
			}
			// TableDataCell starts width and height as auto 0, so zero here means the attribute
			// was absent or zero. The length is converted to points, and a percent unit is kept as
			// a flag.
			if (cellTag.Width.Value.PropertyValue != 0f)
			{
				LengthWithAuto widthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(cellTag.Width));
				if (cellTag.Width.Value.PropertyUnit == LengthUnit.Percent)
				{
					widthValue.Percentage = true;
				}
				width = new ColumnWidth();
				width.WidthValue = widthValue;
				count++;
			}
			if (cellTag.Height.Value.PropertyValue != 0f)
			{
				LengthWithAuto heightValue = new LengthWithAuto(UnitResolver.GetValueInPoints(cellTag.Height));
				if (cellTag.Height.Value.PropertyUnit == LengthUnit.Percent)
				{
					heightValue.Percentage = true;
				}
				height = new HeightRule();
				height.HeightValue = heightValue;
				count++;
			}
			if (cellTag.NoWrap)
			{
				whiteSpace = new WhiteSpaceProperty();
				whiteSpace.SpaceValue = new WhiteSpaceValue(WhiteSpaceKind.NoWrap);
				count++;
			}
			StyleEntry[] entries = new StyleEntry[count];
			int index = 0;
			if (textAlign != null)
			{
				entries[index] = new StyleEntry(1982903832, textAlign);
				index++;
			}
			if (verticalAlign != null)
			{
				entries[index] = new StyleEntry(202920309, verticalAlign);
				index++;
			}
			if (background != null)
			{
				entries[index] = new StyleEntry(1617181893, background);
				index++;
			}
			if (width != null)
			{
				entries[index] = new StyleEntry(795562982, width);
				index++;
			}
			if (height != null)
			{
				entries[index] = new StyleEntry(791474715, height);
				index++;
			}
			if (whiteSpace != null)
			{
				entries[index] = new StyleEntry(40160150, whiteSpace);
				index++;
			}
			StyleEntry2 styleEntry = new StyleEntry2(entries);
			// LevelAdded is set here and reset to false in BuildLayoutElement once the box styles
			// have been applied.
			context.PushElement(HtmlTag.HashName, styleEntry);
			context.LevelAdded = true;
		}
		
		/// <summary>
		/// Resolves font size, line height and units, then fills in from the enclosing table what
		/// the cell lacks: border and padding. Finally it copies the span counts, which default to
		/// 1 when the attributes are absent.
		/// </summary>
		private void ApplyCellStyles(LayoutTableCell cell, StyleContext context, bool isBlock)
		{
			StyleResolver.AdjustFontSize(cell);
			StyleResolver.UpdateLineHeight(cell, context);
			UnitResolver.ResolveAllUnits((TextStyle)cell.Styles, cell.BoxStyles, isBlock);
			// Only a background the cell declares itself loads an image.
			if (cell.BoxStyles.Background.IsOwnStyle && cell.BoxStyles.Background.ImageUrl != null)
			{
				cell.BackgroundImageResource = ImageCache.LoadImage(context, cell.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
			}
			if (ParentBorder != null)
			{
				CssBorder border = new CssBorder();
				border.ApplyStyleEntries(ParentBorder.ArrayValues);
				// A cell with no border of its own takes the table border whole. Otherwise, each
				// side lacking its own style gets an inset style with the table's width and unit
				// for that side.
				if (!cell.BoxStyles.BorderGiven)
				{
					cell.BoxStyles.Border = border;
					cell.BoxStyles.BorderGiven = true;
				}
				else
				{
					if (!cell.BoxStyles.Border.IsRightStyle)
					{
						cell.BoxStyles.Border.RightStyle = BorderStyleKind.Inset;
						cell.BoxStyles.Border.RightWidth = border.RightWidth;
						cell.BoxStyles.Border.RightMetricType = border.RightMetricType;
					}
					if (!cell.BoxStyles.Border.IsLeftStyle)
					{
						cell.BoxStyles.Border.LeftStyle = BorderStyleKind.Inset;
						cell.BoxStyles.Border.LeftWidth = border.LeftWidth;
						cell.BoxStyles.Border.LeftMetricType = border.LeftMetricType;
					}
					if (!cell.BoxStyles.Border.IsTopStyle)
					{
						cell.BoxStyles.Border.TopStyle = BorderStyleKind.Inset;
						cell.BoxStyles.Border.TopWidth = border.TopWidth;
						cell.BoxStyles.Border.TopMetricType = border.TopMetricType;
					}
					if (!cell.BoxStyles.Border.IsBottomStyle)
					{
						cell.BoxStyles.Border.BottomStyle = BorderStyleKind.Inset;
						cell.BoxStyles.Border.BottomWidth = border.BottomWidth;
						cell.BoxStyles.Border.BottomMetricType = border.BottomMetricType;
					}
				}
			}
			// With its own padding, each side the cell did not give takes the length of the first
			// table padding entry. Without any padding, the table padding is copied in full.
			if (cell.BoxStyles.PaddingGiven)
			{
				if (ParentPadding != null)
				{
					Length2 padding = ParentPadding.Array[0].PropertyValue.Length;
					if (!cell.BoxStyles.Padding.LeftGiven)
					{
						cell.BoxStyles.Padding.Left = padding;
					}
					if (!cell.BoxStyles.Padding.RightGiven)
					{
						cell.BoxStyles.Padding.Right = padding;
					}
					if (!cell.BoxStyles.Padding.TopGiven)
					{
						cell.BoxStyles.Padding.Top = padding;
					}
					if (!cell.BoxStyles.Padding.BottomGiven)
					{
						cell.BoxStyles.Padding.Bottom = padding;
					}
				}
			}
			else if (ParentPadding != null)
			{
				BoxSpacing spacing = new BoxSpacing();
				spacing.ApplyProperties(ParentPadding.Array);
				cell.BoxStyles.Padding = spacing;
				cell.BoxStyles.PaddingGiven = true;
			}
			((TextStyle)cell.Styles).ColSpan = cellTag.ColSpan;
			((TextStyle)cell.Styles).RowSpan = cellTag.RowSpan;
		}
		
		internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
		{
			layoutCell = new LayoutTableCell();
			// The attribute level is pushed before the tag, and both before ApplyStyles resolves
			// styles into the layout cell.
			PushCellStyles(context);
			context.PushElement(HtmlTag);
			context.ApplyStyles(layoutCell);
			TextStyle textStyle = (TextStyle)layoutCell.Styles;
			layoutCell.BoxStyles.Border.TextColor = textStyle.TextColor;
			layoutCell.RowIndex = RowIndex;
			layoutCell.TableIndex = TableIndex;
			layoutCell.ParentLayoutElement = parent;
			layoutCell.ColumnIndex = ColumnIndex;
			context.ApplyBoxStyles(layoutCell);
			context.LevelAdded = false;
			bool visible = true;
			bool isBlock = false;
			BoxStyle boxStyle = layoutCell.BoxStyles;
			DisplayKind? display = boxStyle.Display;
			if (display.HasValue)
			{
				switch (display.GetValueOrDefault())
				{
					// Display none discards the layout cell, so null is returned, but the stack is
					// still popped below.
					case DisplayKind.None:
						layoutCell = null;
						visible = false;
						break;
					case DisplayKind.Block:
						isBlock = true;
						break;
				}
			}
			if (visible)
			{
				// Cell margins are always cleared, and a percent height is set back to auto;
				// boxStyle still refers to this cell's box styles.
				layoutCell.BoxStyles.Margin.Reset();
				Length2? cellHeight = boxStyle.Height;
				if (cellHeight.HasValue && boxStyle.HeightMetricType == LengthUnit.Percent)
				{
					boxStyle.Height = null;
					boxStyle.HeightMetricType = LengthUnit.Auto;
					boxStyle.HeightPercentage = false;
				}
				// parent must be non-null for a visible cell, because its marquee settings are
				// read here.
				layoutCell.MarqueeEnable = parent.MarqueeEnable;
				if (layoutCell.MarqueeEnable)
				{
					layoutCell.MarqueeDirection = parent.MarqueeDirection;
					layoutCell.MarqueeWidth = parent.MarqueeWidth;
					layoutCell.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				ApplyCellStyles(layoutCell, context, isBlock);
				FloatKind floatValue = boxStyle.Float;
				// Left and right floats are turned off for cells.
				if (floatValue == FloatKind.Left || floatValue == FloatKind.Right)
				{
					boxStyle.Float = FloatKind.None;
				}
				LayoutInlineChildren(layoutCell, context);
				layoutCell.TableStyles = ParentTableStyle;
			}
			// Pops one open level for both visible and hidden cells.
			if (context.StackList.LevelNumber > 0)
			{
				context.ElementStackList.Pop(context.StackList.LevelNumber, context);
				context.StackList.PopLevel(context.StackList.LevelNumber);
				context.StackList.LevelNumber -= 1;
			}
			return layoutCell;
		}
	}
}
