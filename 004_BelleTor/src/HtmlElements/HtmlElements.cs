/*
 * Parses table header markup into element objects and later turns them into layout boxes. Tag
 * classes (TableHeadSection, HeaderCell) read their attributes from the tokenizer when
 * constructed. Element classes pair a tag with a contents list whose Parse pulls tokens until a
 * boundary tag, and often rewinds the tokenizer so the enclosing list reads that tag again.
 * BuildLayoutElement then pushes attribute styles and the tag onto the shared StyleContext, builds
 * a box, lays out its children using indexes handed down by the parent, and pops a style level.
 * Row numbers flow down from head to row to cell, and NextRowIndex reports back where the next
 * section should continue.
 */
using System;
using Styling = App.Html.Styling;
namespace HtmlElements {
/// <summary>
/// Element for a header cell whose constructor parses the cell's children at once, so on return the
/// tokenizer sits after the cell's end tag or just before the tag that ended it.
/// </summary>
internal class HeaderCellElement : TableElementBase {
	private HeaderCell headerCell;
	private HeaderCellContents contents;
	/// <summary>
	/// Cleared by PushAttributeStyles when the tag carries an align attribute, and read by
	/// ApplyCellStyles to decide on centering, so PushAttributeStyles must run first, as
	/// BuildLayoutElement does.
	/// </summary>
	private bool useDefaultAlign=true;
	/// <summary>
	/// The children list shares the parent's TagList, so tags opened inside the cell are tracked
	/// with the surrounding content.
	/// </summary>
	internal HeaderCellElement(HeaderCell tag,HtmlTokenizer parser,ElementList parent,Styling.StyleContext context):base((ElementList2)null){
		headerCell=tag;
		contents=new HeaderCellContents(parser,parent.TagList,context);
		contents.Parse();
	}
	internal override ElementList Contents{
		get{
			return contents;
		}
	}
	internal override HtmlTagBase HtmlTag{
		get{
			return headerCell;
		}
	}
	internal override bool IsContainer{
		get{
			return true;
		}
	}
	internal override HtmlContentKind ContentID{
		get{
			return HtmlContentKind.HeaderCell;
		}
	}
	/// <summary>
	/// Turns the cell's presentational attributes into one style entry set and pushes it under the
	/// tag's hash. Each set attribute builds its rule and bumps count, so the array is sized
	/// exactly; for example align plus nowrap gives count 2, with text-align in entries[0] and
	/// white-space in entries[1]. With no attributes an empty set is still pushed and LevelAdded is
	/// still set.
	/// </summary>
	private void PushAttributeStyles(Styling.StyleContext context){
		int count=0;
		Styling.TextAlignStyle textAlign=null;
		Styling.AlignAttribute verticalAlign=null;
		Styling.BackgroundRule background=null;
		Styling.ColumnWidth width=null;
		Styling.HeightRule height=null;
		Styling.WhiteSpaceProperty whiteSpace=null;
		// NotSet marks an absent align attribute; any other value also turns off the default
		// centering.
		if(headerCell.Align!=Styling.TextAlignKind.NotSet){
			textAlign=new Styling.TextAlignStyle();
			textAlign.TextAlignValue=new Styling.TextAlignValue(headerCell.Align);
			count++;
			useDefaultAlign=false;
		}
		// The enum's default value stands for an absent valign attribute.
		if(headerCell.VAlign!=default){
			verticalAlign=new Styling.AlignAttribute();
			verticalAlign.AlignValue=new Styling.VerticalAlignValue(headerCell.VAlign,Units.Length2.Zero);
			count++;
		}
		// A bgcolor attribute becomes a complete background rule: the color plus fixed image,
		// repeat, attachment and left-top position values, so all five background parts are set
		// together.
		if(headerCell.BgColor!=null){
			Styling.HashedStyleEntry<Styling.BackgroundValueBase>[] backgroundEntries=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>[5];
			backgroundEntries[0]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(510035525,new Styling.BackgroundColorValue(headerCell.BgColor));
			backgroundEntries[1]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(137106767,new Styling.BackgroundImageValue(null));
			backgroundEntries[2]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(19010090,new Styling.BackgroundRepeatValue(Styling.BackgroundRepeatKind.Repeat));
			backgroundEntries[3]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(808234079,new Styling.BackgroundAttachmentValue(Styling.BackgroundAttachmentKind.Scroll));
			backgroundEntries[4]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(440052479,new Styling.BackgroundPositionValue(Styling.BackgroundPositionKind.LeftTop,Units.Length2.Zero,Styling.LengthUnit.Auto,Units.Length2.Zero,Styling.LengthUnit.Auto));
			background=new Styling.BackgroundRule();
			background.BackgroundArray=backgroundEntries;
			count++;
		}
		// HeaderCell starts width at 0 with an auto unit, so a zero here means no usable width
		// attribute. The value goes through GetValueInPoints, and a percent unit is kept as the
		// Percentage flag.
		if(headerCell.Width.Value.PropertyValue!=0f){
			Styling.LengthWithAuto widthValue=new Styling.LengthWithAuto(Layout.UnitResolver.GetValueInPoints(headerCell.Width));
			if(headerCell.Width.Value.PropertyUnit==Styling.LengthUnit.Percent){
				widthValue.Percentage=true;
			}
			width=new Styling.ColumnWidth();
			width.WidthValue=widthValue;
			count++;
		}
		// Same handling as width: zero means no height attribute, and a percent unit sets the
		// Percentage flag.
		if(headerCell.Height.Value.PropertyValue!=0f){
			Styling.LengthWithAuto heightValue=new Styling.LengthWithAuto(Layout.UnitResolver.GetValueInPoints(headerCell.Height));
			if(headerCell.Height.Value.PropertyUnit==Styling.LengthUnit.Percent){
				heightValue.Percentage=true;
			}
			height=new Styling.HeightRule();
			height.HeightValue=heightValue;
			count++;
		}
		if(headerCell.NoWrap){
			whiteSpace=new Styling.WhiteSpaceProperty();
			whiteSpace.SpaceValue=new Styling.WhiteSpaceValue(Styling.WhiteSpaceKind.NoWrap);
			count++;
		}
		// Entries are filled in a fixed order, skipping absent rules, so index always ends equal
		// to count.
		Styling.StyleEntry[] entries=new Styling.StyleEntry[count];
		int index;
		index=0;
		if(textAlign!=null){
			entries[index]=new Styling.StyleEntry(1982903832,textAlign);
			index++;
		}
		if(verticalAlign!=null){
			entries[index]=new Styling.StyleEntry(202920309,verticalAlign);
			index++;
		}
		if(background!=null){
			entries[index]=new Styling.StyleEntry(1617181893,background);
			index++;
		}
		if(width!=null){
			entries[index]=new Styling.StyleEntry(795562982,width);
			index++;
		}
		if(height!=null){
			entries[index]=new Styling.StyleEntry(791474715,height);
			index++;
		}
		if(whiteSpace!=null){
			entries[index]=new Styling.StyleEntry(40160150,whiteSpace);
			index++;
		}
		Styling.StyleEntry2 styles=new Styling.StyleEntry2(entries);
		context.PushElement(HtmlTag.HashName,styles);
		context.LevelAdded=true;
	}
	/// <summary>
	/// Finishes a visible cell after the context has applied its styles. Font size, line height and
	/// units are resolved first, then the cell's own background image is loaded, border and padding
	/// the cell lacks are filled in from the table's values, and the header defaults are applied
	/// last.
	/// </summary>
	private void ApplyCellStyles(Layout.TableCellElement cell,Styling.StyleContext context,bool isInline){
		Styling.StyleResolver.AdjustFontSize(cell);
		Styling.StyleResolver.UpdateLineHeight(cell,context);
		Layout.UnitResolver.ResolveAllUnits((Layout.TextStyle)cell.Styles,cell.BoxStyles,isInline);
		// Only a background set on this cell itself, with an image URL, loads an image; it is
		// resolved against the document's base path through the image cache.
		if(cell.BoxStyles.Background.IsOwnStyle && cell.BoxStyles.Background.ImageUrl!=null){
			cell.BackgroundImageResource=Layout.ImageCache.LoadImage(context,cell.BoxStyles.Background.ImageUrl,context.BaseHtmlPath);
		}
		// When the table supplies a border, a cell with no border takes it whole. A cell with its
		// own border keeps its styled sides; each side without a style becomes solid and takes the
		// table's width and metric for that side.
		if(ParentBorder!=null){
			Layout.CssBorder border=new Layout.CssBorder();
			border.ApplyStyleEntries(ParentBorder.ArrayValues);
			if(!cell.BoxStyles.BorderGiven){
				cell.BoxStyles.Border=border;
				cell.BoxStyles.BorderGiven=true;
			} else {
				if(!cell.BoxStyles.Border.IsRightStyle){
					cell.BoxStyles.Border.RightStyle=Styling.BorderStyleKind.Solid;
					cell.BoxStyles.Border.RightWidth=border.RightWidth;
					cell.BoxStyles.Border.RightMetricType=border.RightMetricType;
				}
				if(!cell.BoxStyles.Border.IsLeftStyle){
					cell.BoxStyles.Border.LeftStyle=Styling.BorderStyleKind.Solid;
					cell.BoxStyles.Border.LeftWidth=border.LeftWidth;
					cell.BoxStyles.Border.LeftMetricType=border.LeftMetricType;
				}
				if(!cell.BoxStyles.Border.IsTopStyle){
					cell.BoxStyles.Border.TopStyle=Styling.BorderStyleKind.Solid;
					cell.BoxStyles.Border.TopWidth=border.TopWidth;
					cell.BoxStyles.Border.TopMetricType=border.TopMetricType;
				}
				if(!cell.BoxStyles.Border.IsBottomStyle){
					cell.BoxStyles.Border.BottomStyle=Styling.BorderStyleKind.Solid;
					cell.BoxStyles.Border.BottomWidth=border.BottomWidth;
					cell.BoxStyles.Border.BottomMetricType=border.BottomMetricType;
				}
			}
		}
		// A cell with padding of its own keeps the sides it set, and each unset side takes the
		// first value of the table's padding. A cell without padding gets the table's full
		// padding, but PaddingGiven stays false, so it still counts as having no padding of its
		// own.
		if(cell.BoxStyles.PaddingGiven){
			if(ParentPadding!=null){
				// Only the first entry of the table padding is used, and the same length goes to
				// all four sides.
				Units.Length2 padding=ParentPadding.Array[0].PropertyValue.Length;
				if(!cell.BoxStyles.Padding.LeftGiven){
					cell.BoxStyles.Padding.Left=padding;
				}
				if(!cell.BoxStyles.Padding.RightGiven){
					cell.BoxStyles.Padding.Right=padding;
				}
				if(!cell.BoxStyles.Padding.TopGiven){
					cell.BoxStyles.Padding.Top=padding;
				}
				if(!cell.BoxStyles.Padding.BottomGiven){
					cell.BoxStyles.Padding.Bottom=padding;
				}
			}
		} else if(ParentPadding!=null){
			Layout.BoxSpacing spacing=new Layout.BoxSpacing();
			spacing.ApplyProperties(ParentPadding.Array);
			cell.BoxStyles.Padding=spacing;
			cell.BoxStyles.PaddingGiven=false;
		}
		// Header cells are centered unless the align attribute was present, and they are made bold
		// and given the tag's spans. useDefaultAlign follows only the attribute, so a text-align
		// from CSS does not stop the centering set here.
		if(useDefaultAlign){
			((Layout.TextStyle)cell.Styles).TextAlign=Styling.TextAlignKind.Center;
		}
		((Layout.TextStyle)cell.Styles).Font.Weight=Styling.FontWeightKind.Bold;
		((Layout.TextStyle)cell.Styles).ColSpan=headerCell.ColSpan;
		((Layout.TextStyle)cell.Styles).RowSpan=headerCell.RowSpan;
	}
	/// <summary>
	/// Builds the header cell's layout box, or returns null when its display is none; LayoutRows
	/// and LayoutCells treat that null as a hidden cell and drop it. Attribute styles are pushed
	/// first, then the tag itself, and only then does ApplyStyles compute the cell's styles from
	/// the context.
	/// </summary>
	internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context,Layout.LayoutElement parent){
		// The id equals HeaderCell's hash, which LayoutCells checks to recognize the box as a cell
		// and set its ColumnIndex.
		Layout.TableCellElement cell=new Layout.TableCellElement(3034);
		PushAttributeStyles(context);
		context.PushElement(HtmlTag);
		context.ApplyStyles(cell);
		Layout.TextStyle textStyle=(Layout.TextStyle)cell.Styles;
		// The border carries the cell's text color once styles are computed.
		cell.BoxStyles.Border.TextColor=textStyle.TextColor;
		// Table, row and column indexes come from the parent row, which sets them on this element
		// before calling here.
		cell.RowIndex=RowIndex;
		cell.TableIndex=TableIndex;
		cell.ParentLayoutElement=parent;
		cell.ColumnIndex=ColumnIndex;
		context.ApplyBoxStyles(cell);
		// The flag is cleared once box styles are applied, so a later element does not see the
		// level this cell added as still pending.
		context.LevelAdded=false;
		bool visible=true;
		bool isInline=false;
		// Display none drops the cell entirely; inline only changes how units are resolved in
		// ApplyCellStyles.
		switch(cell.BoxStyles.Display){
		case Styling.DisplayKind.None:
			cell=null;
			visible=false;
			break;
		case Styling.DisplayKind.Inline:
			isInline=true;
			break;
		}
		if(visible){
			Units.Length2? height=cell.BoxStyles.Height;
			// A percent height on a header cell is discarded, leaving the height auto with no
			// percentage flag.
			if(height.HasValue && cell.BoxStyles.HeightMetricType==Styling.LengthUnit.Percent){
				cell.BoxStyles.Height=null;
				cell.BoxStyles.HeightMetricType=Styling.LengthUnit.Auto;
				cell.BoxStyles.HeightPercentage=false;
			}
			// Marquee state is inherited from the parent box, and its direction and sizes are
			// copied only when it is enabled.
			cell.MarqueeEnable=parent.MarqueeEnable;
			if(cell.MarqueeEnable){
				cell.MarqueeDirection=parent.MarqueeDirection;
				cell.MarqueeWidth=parent.MarqueeWidth;
				cell.MarqueeDefaultHeight=parent.MarqueeDefaultHeight;
			}
			ApplyCellStyles(cell,context,isInline);
			// Left and right floats are cleared so the cell stays in its row's flow.
			switch(cell.BoxStyles.Float){
			case Styling.FloatKind.Left:
			case Styling.FloatKind.Right:
				cell.BoxStyles.Float=Styling.FloatKind.None;
				break;
			}
			// Children are laid out only after all of the cell's styles, including the header
			// defaults, are final.
			LayoutInlineChildren(cell,context);
			cell.TableStyles=ParentTableStyle;
		}
		// One style level is popped whenever the stack has any, whether or not the cell was
		// visible, and LevelNumber drops by one.
		if(context.StackList.LevelNumber>0){
			context.ElementStackList.Pop(context.StackList.LevelNumber,context);
			context.StackList.PopLevel(context.StackList.LevelNumber);
			context.StackList.LevelNumber-=1;
		}
		return cell;
	}
}
/// <summary>
/// Holds a header cell's children, collected until a tag that ends the cell.
/// </summary>
internal class HeaderCellContents : ElementList {
	internal HeaderCellContents(HtmlTokenizer parser,ElementList2 tagList,Styling.StyleContext context):base(parser,tagList,context){
	}
	/// <summary>
	/// A start tag in this set ends the cell. The tokenizer is rewound to before the tag so the
	/// caller reads it again; the set includes the header cell, data cell, row and thead hashes
	/// used elsewhere in this file, so a new header cell starts a sibling rather than a nested one.
	/// </summary>
	private bool IsCellBoundary(int tagName,int position){
		switch(tagName){
		case 1946:
		case 3034:
		case 3418:
		case 165445:
		case 258605815:
		case 442866842:
		case 506116087:
		case 718642778:
		case 889490394:
			Parser.SetPosition(position);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Reads tokens until the input runs out or the cell ends. An end tag with hash 144937050 is
	/// rewound so an enclosing list also sees it, while the cell's own end tag is consumed; other
	/// tags and text go to the base handlers.
	/// </summary>
	protected internal override void Parse(){
		while(!Parser.IsEmpty){
			int position=Parser.Position;
			Parser.ReadNextToken();
			if(Parser.StartTag){
				if(IsCellBoundary(Parser.TagName,position)){
					return;
				}
				HandleStartTag(Parser.TagName);
			} else if(Parser.TagClosed){
				if(Parser.TagName==144937050){
					Parser.SetPosition(position);
					return;
				}
				if(Parser.TagName==3034){
					return;
				}
				HandleEndTag(Parser.TagName);
			} else if(Parser.TextContent){
				HandleText();
			}
		}
	}
}
/// <summary>
/// Element for a thead section; its contents are parsed in the constructor against the parent list,
/// which receives stray text and unknown tags.
/// </summary>
internal class TableHeadElement : TableElementBase {
	private TableHeadSection section;
	private TableHeadContents contents;
	internal TableHeadElement(TableHeadSection tag,HtmlTokenizer parser,ElementList parent,Styling.StyleContext context){
		section=tag;
		contents=new TableHeadContents(parser,parent,context);
		contents.Parse();
	}
	internal override ElementList Contents{
		get{
			return contents;
		}
	}
	internal override HtmlTagBase HtmlTag{
		get{
			return section;
		}
	}
	internal override bool IsContainer{
		get{
			return true;
		}
	}
	/// <summary>
	/// Builds each child into a box and places it on its own line of the header. A child that
	/// yields null is removed from Contents and i is decremented so the next child is not skipped.
	/// rowIndex advances by each child's NextRowIndex; for example, starting at 3, the first row
	/// builds with 3 and reports 4, and the second builds with 4. An empty row reports its own
	/// index back, so it takes no number.
	/// </summary>
	private void LayoutRows(Layout.TableHeaderElement header,Styling.StyleContext context){
		Layout.LineList lines=null;
		Layout.LayoutLine line=null;
		int rowIndex=RowIndex;
		int rowCount=0;
		TableElementBase child=null;
		InitExtractedLines(header);
		if(Contents!=null && Contents.Count>0){
			Layout.BoxLayoutElement element=null;
			for(int i=0;i<Contents.Count;i++){
				child=(TableElementBase)Contents[i];
				// Each child receives the table-level border, padding, index and style before
				// building, since its BuildLayoutElement reads them.
				child.ParentBorder=ParentBorder;
				child.ParentPadding=ParentPadding;
				child.TableIndex=TableIndex;
				child.RowIndex=rowIndex;
				child.ParentTableStyle=ParentTableStyle;
				element=(Layout.BoxLayoutElement)Contents[i].BuildLayoutElement(context,header);
				if(element==null){
					Contents.RemoveAt(i);
					i--;
				} else {
					rowIndex=child.NextRowIndex;
					// Only boxes with id 1946 count as rows: each gets a zero-based position among
					// them, and the resulting rowCount drives border collapsing.
					if(element.Id==1946){
						element.ParentLevelRowIndex=rowCount;
						rowCount+=1;
					}
					element.ParentLayoutElement=header;
					line=new Layout.LayoutLine(element);
					if(lines!=null){
						lines.AppendLine(line);
					} else {
						lines=new Layout.LineList(line);
					}
					line=null;
				}
			}
			// Row spans are clamped and columns counted only after every row is on a line.
			header.Lines=lines;
			ClampNestedRowSpans(lines);
			if(lines!=null){
				header.ColumnCount=CountColumns(lines);
				// Borders collapse only when the header box has a border of its own.
				if(header.BoxStyles.BorderGiven){
					CollapseRowBorders(lines,header,rowCount);
				}
			}
		}
		// The enclosing table reads this to continue numbering after the head.
		NextRowIndex=rowIndex;
	}
	/// <summary>
	/// Pushes the head's align and valign as a style set under the tag's hash; as with header
	/// cells, an empty set is pushed when neither is present.
	/// </summary>
	private void PushAttributeStyles(Styling.StyleContext context){
		int count=0;
		Styling.TextAlignStyle textAlign=null;
		Styling.AlignAttribute verticalAlign=null;
		if(section.Align!=Styling.TextAlignKind.NotSet){
			textAlign=new Styling.TextAlignStyle();
			textAlign.TextAlignValue=new Styling.TextAlignValue(section.Align);
			count++;
		}
		if(section.VAlign!=default){
			verticalAlign=new Styling.AlignAttribute();
			verticalAlign.AlignValue=new Styling.VerticalAlignValue(section.VAlign,Units.Length2.Zero);
			count++;
		}
		Styling.StyleEntry[] entries=new Styling.StyleEntry[count];
		int index;
		index=0;
		if(textAlign!=null){
			entries[index]=new Styling.StyleEntry(1982903832,textAlign);
			index++;
		}
		if(verticalAlign!=null){
			entries[index]=new Styling.StyleEntry(202920309,verticalAlign);
			index++;
		}
		Styling.StyleEntry2 styles=new Styling.StyleEntry2(entries);
		context.PushElement(HtmlTag.HashName,styles);
		context.LevelAdded=true;
	}
	private void CollapseRowBorders(Layout.LineList lines,Layout.TableHeaderElement header,int rowCount){
		if(ParentTableStyle!=null && ParentTableStyle.BorderCollapse==Styling.BorderCollapseKind.Collapse){
			bool isFirst=false;
			bool isLast=false;
			Layout.BoxLayoutElement row=(Layout.BoxLayoutElement)lines.Head.Line.Elements.Head.Element;
			isFirst=true;
			if(rowCount==1){
				isLast=true;
			}
			CollapseBorders(row,header,isFirst,isLast);
			CollapseTableBorders(row,header.ColumnCount);
			if(rowCount>1){
				row=(Layout.BoxLayoutElement)lines.GetLineAt(rowCount-1).Elements.Head.Element;
				isFirst=false;
				isLast=true;
				CollapseBorders(row,header,isFirst,isLast);
				CollapseTableBorders(row,header.ColumnCount);
			}
		}
	}
	/// <summary>
	/// Builds the head's box, or returns null when its display is none. The parent sets RowIndex
	/// and the table values before calling; styles are resolved on the head before LayoutRows so
	/// rows inherit from a finished box.
	/// </summary>
	internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context,Layout.LayoutElement parent){
		Layout.TableHeaderElement header=new Layout.TableHeaderElement();
		PushAttributeStyles(context);
		context.PushElement(HtmlTag);
		context.ApplyStyles(header);
		Layout.TextStyle textStyle=(Layout.TextStyle)header.Styles;
		header.BoxStyles.Border.TextColor=textStyle.TextColor;
		context.ApplyBoxStyles(header);
		bool visible=true;
		bool isInline=false;
		switch(header.BoxStyles.Display){
		case Styling.DisplayKind.None:
			header=null;
			visible=false;
			// A hidden head clears LevelAdded at once, since no rows will be laid out under it.
			context.LevelAdded=false;
			break;
		case Styling.DisplayKind.Inline:
			isInline=true;
			break;
		}
		if(visible){
			header.ParentLayoutElement=parent;
			header.MarqueeEnable=parent.MarqueeEnable;
			if(header.MarqueeEnable){
				header.MarqueeDirection=parent.MarqueeDirection;
				header.MarqueeWidth=parent.MarqueeWidth;
				header.MarqueeDefaultHeight=parent.MarqueeDefaultHeight;
			}
			Styling.StyleResolver.AdjustFontSize(header);
			Styling.StyleResolver.UpdateLineHeight(header,context);
			Layout.UnitResolver.ResolveAllUnits(textStyle,header.BoxStyles,isInline);
			if(header.BoxStyles.Background.IsOwnStyle && header.BoxStyles.Background.ImageUrl!=null){
				header.BackgroundImageResource=Layout.ImageCache.LoadImage(context,header.BoxStyles.Background.ImageUrl,context.BaseHtmlPath);
			}
			LayoutRows(header,context);
			header.TableStyles=ParentTableStyle;
		}
		// Pops one style level if any exists, for visible and hidden heads alike.
		if(context.StackList.LevelNumber>0){
			context.ElementStackList.Pop(context.StackList.LevelNumber,context);
			context.StackList.PopLevel(context.StackList.LevelNumber);
			context.StackList.LevelNumber-=1;
		}
		return header;
	}
}
/// <summary>
/// Parses the content of a thead, handing rows, cells and everything else to the matching builder.
/// </summary>
internal class TableHeadContents : ElementList {
	private ElementList parentContents;
	private Styling.StyleContext styleContext;
	/// <summary>
	/// Implicit row collecting loose cells; null when none is pending. It joins this list only when
	/// flushed, so it lands at the point where the next row, a boundary or the end was met.
	/// </summary>
	private TableRowElement2 currentRow;
	internal TableHeadContents(HtmlTokenizer parser,ElementList parent,Styling.StyleContext context):base(parser,parent.TagList,context){
		parentContents=parent;
		styleContext=context;
	}
	/// <summary>
	/// Start tags that end the head. Most are rewound so the caller reads them again. A start tag
	/// with the thead hash instead skips to its tag close and is not reread, so a second thead
	/// opening ends this one.
	/// </summary>
	private bool IsSectionBoundary(int tagName,int position){
		switch(tagName){
		case 165445:
		case 144937050:
		case 258605815:
		case 442866842:
		case 506116087:
		case 718642778:
			Parser.SetPosition(position);
			return true;
		case 889490394:
			Parser.SkipToTagClose();
			return true;
		}
		return false;
	}
	private void AddDataCell(TableDataCell tag){
		// The cell parses its own children in its constructor, so the tokenizer is already past
		// them when it is added.
		TableCellElement cell=new TableCellElement(tag,Parser,parentContents,styleContext);
		// Cells found outside any row are gathered into an implicit row, which is added when
		// another row starts or when the head ends.
		if(currentRow==null){
			currentRow=new TableRowElement2(new TableRowElement3(Parser,styleContext));
		}
		currentRow.Contents.Add(cell);
	}
	private void AddHeaderCell(HeaderCell tag){
		HeaderCellElement cell=new HeaderCellElement(tag,Parser,parentContents,styleContext);
		if(currentRow==null){
			currentRow=new TableRowElement2(new TableRowElement3(Parser,styleContext));
		}
		currentRow.Contents.Add(cell);
	}
	/// <summary>
	/// The row parses itself in its constructor and is added in document order.
	/// </summary>
	private void AddRow(TableRowElement3 tag){
		TableRowElement2 row=new TableRowElement2(tag,Parser,parentContents,styleContext);
		Add(row);
	}
	protected internal override void Parse(){
		while(!Parser.IsEmpty){
			int position=Parser.Position;
			Parser.ReadNextToken();
			if(Parser.StartTag){
				if(IsSectionBoundary(Parser.TagName,position)){
					if(currentRow!=null){
						Add(currentRow);
					}
					return;
				}
				HandleStartTag(Parser.TagName);
			} else if(Parser.TagClosed){
				// The end tag with hash 144937050 is rewound for the enclosing list, and any
				// implicit row is flushed first.
				if(Parser.TagName==144937050){
					Parser.SetPosition(position);
					if(currentRow!=null){
						Add(currentRow);
					}
					return;
				}
				// Closing the head, like a section boundary or the table end, flushes a pending
				// implicit row.
				if(Parser.TagName==889490394){
					if(currentRow!=null){
						Add(currentRow);
					}
					return;
				}
				HandleEndTag(Parser.TagName);
			} else if(Parser.TextContent){
				// Text inside the head but outside cells is handled by the parent list, not kept
				// here.
				parentContents.HandleText();
			}
		}
		// At the end of the input a pending implicit row is added too.
		if(currentRow!=null){
			Add(currentRow);
		}
	}
	/// <summary>
	/// A header cell or data cell start goes into the implicit row. A row start first flushes and
	/// clears any pending implicit row, so loose cells stay ahead of the explicit row, and then
	/// parses that row. Any other tag is handled by the parent list.
	/// </summary>
	protected internal override void HandleStartTag(int tagName){
		switch(tagName){
		case 3034:
			AddHeaderCell(new HeaderCell(Parser,styleContext));
			return;
		case 1946:
			if(currentRow!=null){
				Add(currentRow);
				currentRow=null;
			}
			AddRow(new TableRowElement3(Parser,styleContext));
			return;
		}
		if(tagName==3418){
			AddDataCell(new TableDataCell(Parser,styleContext));
			return;
		}
		parentContents.HandleStartTag(tagName);
	}
}
/// <summary>
/// Tag object for thead. Id, class and style keep their first value; align and valign go to the
/// base parsers; any other attribute is read and discarded. The tokenizer then skips to the tag's
/// close.
/// </summary>
internal class TableHeadSection : ColumnTagBase {
	internal TableHeadSection(HtmlTokenizer tokenizer,Styling.StyleContext context){
		while(!tokenizer.IsTagEnd()){
			switch(tokenizer.ReadAttributeName()){
			case 3407:
				if(ID==null){
					ID=tokenizer.ReadIdentifierValue();
				}
				break;
			case 545266181:
				if(ClassRule==null){
					ClassRule=tokenizer.ReadClassList();
				}
				break;
			case 144877216:
				if(InlineStyle==null){
					// The style attribute is parsed as inline CSS over its full length, and only a
					// non-null value is kept.
					string style=tokenizer.ReadAttributeValueUntilQuote();
					if(style!=null){
						InlineStyle=new Styling.StyleEntry2(context.ParseInline(style.ToCharArray(),0,style.Length));
					}
				}
				break;
			case 623704577:
				ParseAlign(tokenizer);
				break;
			case 188645405:
				ParseVerticalAlign(tokenizer);
				break;
			default:
				ReadAttribute(tokenizer);
				break;
			}
		}
		tokenizer.SkipToTagClose();
	}
	internal override int HashName{
		get{
			return 889490394;
		}
	}
	internal override string Name{
		get{
			return "thead";
		}
	}
}
/// <summary>
/// Tag object for a header cell: reads its attributes once when constructed and exposes them with
/// defaults for the layout code.
/// </summary>
internal class HeaderCell : ColumnTagBase {
	private string bgColor;
	private bool noWrap;
	/// <summary>
	/// int.MinValue marks a span as not given; the ColSpan and RowSpan getters turn it into 1.
	/// </summary>
	private int colSpan=int.MinValue;
	private int rowSpan=int.MinValue;
	/// <summary>
	/// Width and height start at 0 with an auto unit; a zero in points later means the attribute
	/// has not been accepted yet.
	/// </summary>
	private Styling.StyleValueHolder width=new Styling.StyleValueHolder(new Styling.LengthValue2(Styling.LengthUnit.Auto,0f));
	private Styling.StyleValueHolder height=new Styling.StyleValueHolder(new Styling.LengthValue2(Styling.LengthUnit.Auto,0f));
	internal HeaderCell(HtmlTokenizer tokenizer,Styling.StyleContext context){
		while(!tokenizer.IsTagEnd()){
			switch(tokenizer.ReadAttributeName()){
			case 3407:
				if(ID==null){
					ID=tokenizer.ReadIdentifierValue();
				}
				break;
			case 545266181:
				if(ClassRule==null){
					ClassRule=tokenizer.ReadClassList();
				}
				break;
			case 144877216:
				if(InlineStyle==null){
					string style=tokenizer.ReadAttributeValueUntilQuote();
					if(style!=null){
						InlineStyle=new Styling.StyleEntry2(context.ParseInline(style.ToCharArray(),0,style.Length));
					}
				}
				break;
			case 623704577:
				ParseAlign(tokenizer);
				break;
			case 677666251:
				if(bgColor==null){
					bgColor=tokenizer.ReadAttributeValue();
				}
				break;
			case 562205895:
				// The first colspan value is kept. A result of int.MaxValue or 0 becomes 1, so
				// colspan="0" spans one column.
				if(colSpan==int.MinValue){
					colSpan=tokenizer.ReadIntegerAttribute();
				}
				if(colSpan==int.MaxValue || colSpan==0){
					colSpan=1;
				}
				break;
			case 791474715:
				// Height is accepted only while it is still zero. The text is lowercased and
				// parsed; a unit other than pixel or percent keeps its number but is relabeled as
				// pixels, so a parsed 2 em becomes 2 pixels.
				if(Units.Length2.Equal(Layout.UnitResolver.GetValueInPoints(height),Units.Length2.Zero)){
					string heightText=tokenizer.ReadAttributeValue();
					if(heightText!=null && heightText.Length>0){
						height=new Styling.StyleValueHolder(context.Parser.ParseLength(heightText.ToLower()));
						if(height.Value.PropertyUnit!=Styling.LengthUnit.Pixel){
							if(height.Value.PropertyUnit!=Styling.LengthUnit.Percent){
								height=new Styling.StyleValueHolder(new Styling.LengthValue2(Styling.LengthUnit.Pixel,height.Value.PropertyValue));
							}
						}
					}
				}
				break;
			case 24798759:
				// Only the attribute's presence matters: its value is read and discarded.
				if(!noWrap){
					tokenizer.ReadAttributeValue();
					noWrap=true;
				}
				break;
			case 562197724:
				// The first rowspan value is kept. A result of int.MaxValue becomes 0, unlike
				// colspan, and an explicit 0 is left as 0.
				if(rowSpan==int.MinValue){
					rowSpan=tokenizer.ReadIntegerAttribute();
				}
				if(rowSpan==int.MaxValue){
					rowSpan=0;
				}
				break;
			case 188645405:
				ParseVerticalAlign(tokenizer);
				break;
			case 795562982:
				// Same rules as height, except a value containing '*' is ignored and the width
				// stays unset.
				if(Units.Length2.Equal(Layout.UnitResolver.GetValueInPoints(width),Units.Length2.Zero)){
					string widthText=tokenizer.ReadAttributeValue();
					if(widthText!=null && widthText.Length>0 && !widthText.Contains("*")){
						width=new Styling.StyleValueHolder(context.Parser.ParseLength(widthText.ToLower()));
						if(width.Value.PropertyUnit!=Styling.LengthUnit.Pixel){
							if(width.Value.PropertyUnit!=Styling.LengthUnit.Percent){
								width=new Styling.StyleValueHolder(new Styling.LengthValue2(Styling.LengthUnit.Pixel,width.Value.PropertyValue));
							}
						}
					}
				}
				break;
			default:
				ReadAttribute(tokenizer);
				break;
			}
		}
		tokenizer.SkipToTagClose();
	}
	internal string BgColor{
		get{
			return bgColor;
		}
	}
	/// <summary>
	/// Returns 1 when no colspan was given; LayoutCells adds this to the running column index.
	/// </summary>
	internal int ColSpan{
		get{
			if(colSpan==int.MinValue){
				return 1;
			}
			return colSpan;
		}
	}
	internal Styling.StyleValueHolder Height{
		get{
			return height;
		}
	}
	internal bool NoWrap{
		get{
			return noWrap;
		}
	}
	internal int RowSpan{
		get{
			if(rowSpan==int.MinValue){
				return 1;
			}
			return rowSpan;
		}
	}
	internal Styling.StyleValueHolder Width{
		get{
			return width;
		}
	}
	internal override int HashName{
		get{
			return 3034;
		}
	}
	internal override string Name{
		get{
			return "th";
		}
	}
}
/// <summary>
/// Element for a table row. The single-argument constructor makes an empty row that is filled by
/// Add, which is how implicit rows are built; the other constructor parses the row's cells from the
/// tokenizer at once.
/// </summary>
internal class TableRowElement2 : TableElementBase {
	private TableRowElement3 rowTag;
	private TableRowContents contents;
	/// <summary>
	/// Set to false when the row's computed display is inline.
	/// </summary>
	private bool isContainer=true;
	internal TableRowElement2(TableRowElement3 tag):base((ElementList2)null){
		rowTag=tag;
		contents=new TableRowContents();
	}
	internal TableRowElement2(TableRowElement3 tag,HtmlTokenizer parser,ElementList parent,Styling.StyleContext context):base((ElementList2)null){
		rowTag=tag;
		contents=new TableRowContents(parser,parent,context);
		contents.Parse();
	}
	internal override ElementList Contents{
		get{
			return contents;
		}
	}
	internal override HtmlTagBase HtmlTag{
		get{
			return rowTag;
		}
	}
	internal override bool IsContainer{
		get{
			return isContainer;
		}
		set{
			isContainer=value;
		}
	}
	internal override HtmlContentKind ContentID{
		get{
			return HtmlContentKind.TableRow;
		}
	}
	/// <summary>
	/// Puts every visible cell box on one line of the row and assigns columns by summing ColSpan;
	/// cells with colspans 2 and 1 get columns 0 and 2, leaving columnIndex at 3. The first cell is
	/// built before the loop so the line can start from it. kept records which cells produced a
	/// box, and those that did not are dropped afterwards. An empty row reports NextRowIndex equal
	/// to its own RowIndex.
	/// </summary>
	private void LayoutCells(Layout.TableBox row,Styling.StyleContext context){
		int columnIndex=0;
		int rowIndex=RowIndex;
		row.RowIndex=rowIndex;
		InitExtractedLines(row);
		if(Contents!=null && Contents.Count>0){
			((TableElementBase)Contents[0]).ParentBorder=ParentBorder;
			((TableElementBase)Contents[0]).ParentPadding=ParentPadding;
			((TableElementBase)Contents[0]).TableIndex=TableIndex;
			((TableElementBase)Contents[0]).RowIndex=rowIndex;
			((TableElementBase)Contents[0]).ColumnIndex=columnIndex;
			((TableElementBase)Contents[0]).ParentTableStyle=ParentTableStyle;
			bool[] kept=new bool[Contents.Count];
			int index=0;
			Layout.LayoutLine line=null;
			Layout.LayoutElement element=Contents[0].BuildLayoutElement(context,row);
			if(element!=null){
				// Only header and data cell boxes store ColumnIndex, but every box advances the
				// running column by its ColSpan.
				if(element.Id==3034 || element.Id==3418){
					((Layout.TableCellElement)element).ColumnIndex=columnIndex;
				}
				element.ParentLayoutElement=row;
				columnIndex+=((Layout.TextStyle)element.Styles).ColSpan;
				line=new Layout.LayoutLine(element);
				kept[index]=true;
				element=null;
			} else {
				kept[index]=false;
			}
			index+=1;
			for(int i=1;i<Contents.Count;i++){
				((TableElementBase)Contents[i]).ParentBorder=ParentBorder;
				((TableElementBase)Contents[i]).ParentPadding=ParentPadding;
				((TableElementBase)Contents[i]).TableIndex=TableIndex;
				((TableElementBase)Contents[i]).RowIndex=rowIndex;
				((TableElementBase)Contents[i]).ColumnIndex=columnIndex;
				((TableElementBase)Contents[i]).ParentTableStyle=ParentTableStyle;
				element=Contents[i].BuildLayoutElement(context,row);
				if(element!=null){
					if(element.Id==3034 || element.Id==3418){
						((Layout.TableCellElement)element).ColumnIndex=columnIndex;
					}
					element.ParentLayoutElement=row;
					columnIndex+=((Layout.TextStyle)element.Styles).ColSpan;
					if(line!=null){
						line.Elements.Append(element);
					} else {
						line=new Layout.LayoutLine(element);
					}
					kept[index]=true;
				} else {
					kept[index]=false;
				}
				index+=1;
			}
			row.Lines=new Layout.LineList(line);
			// Removal waits until all cells are built, so indexes into kept match Contents
			// throughout the loop.
			RemoveSkippedCells(kept);
		} else {
			rowIndex-=1;
		}
		NextRowIndex=rowIndex+1;
	}
	/// <summary>
	/// Replaces the contents with a new list of the kept cells in their original order.
	/// </summary>
	private void RemoveSkippedCells(bool[] kept){
		TableRowContents remaining=new TableRowContents();
		for(int i=0;i<Contents.Count;i++){
			if(kept[i]){
				remaining.Add(Contents[i]);
			}
		}
		contents=remaining;
	}
	/// <summary>
	/// Pushes align, valign and bgcolor as a style set, using the same full background rule as
	/// header cells. Unlike the cell and head versions, nothing is pushed and LevelAdded is left
	/// unchanged when no attribute is set.
	/// </summary>
	private void PushAttributeStyles(Styling.StyleContext context){
		int count=0;
		Styling.TextAlignStyle textAlign=null;
		Styling.AlignAttribute verticalAlign=null;
		Styling.BackgroundRule background=null;
		if(rowTag.Align!=Styling.TextAlignKind.NotSet){
			textAlign=new Styling.TextAlignStyle();
			textAlign.TextAlignValue=new Styling.TextAlignValue(rowTag.Align);
			count++;
		}
		if(rowTag.VAlign!=default){
			verticalAlign=new Styling.AlignAttribute();
			verticalAlign.AlignValue=new Styling.VerticalAlignValue(rowTag.VAlign,Units.Length2.Zero);
			count++;
		}
		if(rowTag.BgColor!=null){
			Styling.HashedStyleEntry<Styling.BackgroundValueBase>[] backgroundEntries=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>[5];
			backgroundEntries[0]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(510035525,new Styling.BackgroundColorValue(rowTag.BgColor));
			backgroundEntries[1]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(137106767,new Styling.BackgroundImageValue(null));
			backgroundEntries[2]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(19010090,new Styling.BackgroundRepeatValue(Styling.BackgroundRepeatKind.Repeat));
			backgroundEntries[3]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(808234079,new Styling.BackgroundAttachmentValue(Styling.BackgroundAttachmentKind.Scroll));
			backgroundEntries[4]=new Styling.HashedStyleEntry<Styling.BackgroundValueBase>(440052479,new Styling.BackgroundPositionValue(Styling.BackgroundPositionKind.LeftTop,Units.Length2.Zero,Styling.LengthUnit.Auto,Units.Length2.Zero,Styling.LengthUnit.Auto));
			background=new Styling.BackgroundRule();
			background.BackgroundArray=backgroundEntries;
			count++;
		}
		if(count>0){
			Styling.StyleEntry[] entries=new Styling.StyleEntry[count];
			int index;
			index=0;
			if(textAlign!=null){
				entries[index]=new Styling.StyleEntry(1982903832,textAlign);
				index++;
			}
			if(verticalAlign!=null){
				entries[index]=new Styling.StyleEntry(202920309,verticalAlign);
				index++;
			}
			if(background!=null){
				entries[index]=new Styling.StyleEntry(1617181893,background);
				index++;
			}
			Styling.StyleEntry2 styles=new Styling.StyleEntry2(entries);
			context.PushElement(HtmlTag.HashName,styles);
			context.LevelAdded=true;
		}
	}
	/// <summary>
	/// Builds the row's box, or returns null when its display is none. After styles are resolved,
	/// margins are cleared, cells are laid out, and borders and height are then passed to the
	/// cells.
	/// </summary>
	internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext context,Layout.LayoutElement parent){
		Layout.TableBox row=new Layout.TableBox();
		PushAttributeStyles(context);
		context.PushElement(HtmlTag);
		context.ApplyStyles(row);
		Layout.TextStyle textStyle=(Layout.TextStyle)row.Styles;
		row.BoxStyles.Border.TextColor=textStyle.TextColor;
		context.ApplyBoxStyles(row);
		bool visible=true;
		bool isInline=false;
		switch(row.BoxStyles.Display){
		case Styling.DisplayKind.None:
			row=null;
			visible=false;
			context.LevelAdded=false;
			break;
		case Styling.DisplayKind.Inline:
			isInline=true;
			break;
		}
		if(visible){
			// Rows take no margins, whatever the styles say.
			row.BoxStyles.Margin.Reset();
			row.ParentLayoutElement=parent;
			Styling.StyleResolver.AdjustFontSize(row);
			Styling.StyleResolver.UpdateLineHeight(row,context);
			Layout.UnitResolver.ResolveAllUnits(textStyle,row.BoxStyles,isInline);
			if(row.BoxStyles.Background.IsOwnStyle && row.BoxStyles.Background.ImageUrl!=null){
				row.BackgroundImageResource=Layout.ImageCache.LoadImage(context,row.BoxStyles.Background.ImageUrl,context.BaseHtmlPath);
			}
			switch(row.BoxStyles.Display){
			case Styling.DisplayKind.Inline:
				isContainer=false;
				break;
			}
			row.MarqueeEnable=parent.MarqueeEnable;
			if(row.MarqueeEnable){
				row.MarqueeDirection=parent.MarqueeDirection;
				row.MarqueeWidth=parent.MarqueeWidth;
				row.MarqueeDefaultHeight=parent.MarqueeDefaultHeight;
			}
			LayoutCells(row,context);
			// Only a row with its own border calls CollapseTableBorders, after its cells exist.
			if(row.BoxStyles.BorderGiven){
				CollapseTableBorders(row,ColumnCount);
			}
			// Only a row with an explicit height calls PropagateHeight, again after its cells are
			// built.
			if(row.BoxStyles.Height.HasValue){
				PropagateHeight(row);
			}
			row.TableStyles=ParentTableStyle;
		}
		// Pops one style level if any exists, whether or not the row was visible.
		if(context.StackList.LevelNumber>0){
			context.ElementStackList.Pop(context.StackList.LevelNumber,context);
			context.StackList.PopLevel(context.StackList.LevelNumber);
			context.StackList.LevelNumber-=1;
		}
		return row;
	}
}
/// <summary>
/// Holds a row's cells; text and unknown tags found in the row are handed to the parent list.
/// </summary>
internal class TableRowContents : ElementList {
	private ElementList parentContents;
	private Styling.StyleContext styleContext;
	/// <summary>
	/// Has no tokenizer, parent or context, so this list is filled only through Add.
	/// </summary>
	internal TableRowContents():base((HtmlTokenizer)null){
	}
	internal TableRowContents(HtmlTokenizer parser,ElementList parent,Styling.StyleContext context):base(parser,parent.TagList,context){
		parentContents=parent;
		styleContext=context;
	}
	/// <summary>
	/// Start tags that end the row, including a new row and the thead start; all are rewound so the
	/// caller reads them again.
	/// </summary>
	private bool IsRowBoundary(int tagName,int position){
		switch(tagName){
		case 1946:
		case 165445:
		case 144937050:
		case 258605815:
		case 442866842:
		case 506116087:
		case 718642778:
		case 889490394:
			Parser.SetPosition(position);
			return true;
		}
		return false;
	}
	private void AddDataCell(TableDataCell tag){
		TableCellElement cell=new TableCellElement(tag,Parser,parentContents,styleContext);
		Add(cell);
	}
	private void AddHeaderCell(HeaderCell tag){
		HeaderCellElement cell=new HeaderCellElement(tag,Parser,parentContents,styleContext);
		Add(cell);
	}
	/// <summary>
	/// Reads cells until a boundary, the input end, or the row's own end tag, which is consumed.
	/// The end tag with hash 144937050 is rewound; other end tags and text go to the parent list.
	/// </summary>
	protected internal override void Parse(){
		while(!Parser.IsEmpty){
			int position=Parser.Position;
			Parser.ReadNextToken();
			if(Parser.StartTag){
				if(IsRowBoundary(Parser.TagName,position)){
					return;
				}
				HandleStartTag(Parser.TagName);
			} else if(Parser.TagClosed){
				if(Parser.TagName==144937050){
					Parser.SetPosition(position);
					return;
				}
				if(Parser.TagName==1946){
					return;
				}
				parentContents.HandleEndTag(Parser.TagName);
			} else if(Parser.TextContent){
				parentContents.HandleText();
			}
		}
	}
	/// <summary>
	/// A header cell or data cell start adds that cell, which parses its own children; every other
	/// tag goes to the parent list.
	/// </summary>
	protected internal override void HandleStartTag(int tagName){
		if(tagName!=3034){
			if(tagName==3418){
				AddDataCell(new TableDataCell(Parser,styleContext));
				return;
			}
		} else {
			AddHeaderCell(new HeaderCell(Parser,styleContext));
			return;
		}
		parentContents.HandleStartTag(tagName);
	}
}
}
