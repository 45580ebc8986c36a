/*
 * Builds the layout box for a table footer. The constructor parses the footer's rows straight away
 * through TableFooterContent, and BuildLayoutElement later turns them into a
 * Layout.TableFooterElement. During layout the tag's align and valign are pushed as default styles
 * and the cascade is applied. Marquee settings are copied from the parent and a background image
 * is loaded. BuildRows then lays out each child as its own line and carries row numbering forward
 * from RowIndex to NextRowIndex. When the parent table collapses borders and the footer has a
 * border, collapse passes run on the first row, and on a later row when more than one is counted.
 */
using Styling = App.Html.Styling;

namespace HtmlElements
{


internal class TableFooterElement:TableElementBase
{

	
/// <summary>
/// tfoot element
/// </summary>
private TableFooterTag tag;

    /// <summary>
    /// body of tfoot
    /// </summary>
    private TableFooterContent content;

    /// <summary>
    /// init tfoot body
    /// </summary>
    /// <param name="tag">tfoot element</param>
    /// <param name="parser">parser</param>
    /// <param name="tableBody">table body</param>
    /// <param name="styles">layout styles</param>
    internal TableFooterElement(TableFooterTag tag, HtmlTokenizer parser, ElementList tableBody, Styling.StyleContext styles):base(null)
    {
        this.tag = tag;
        // Parsing happens inside the constructor, so the tokenizer has moved past this footer's
        // content when it returns, and Contents is complete from then on.
        content = new TableFooterContent(parser, tableBody, styles);
        content.ParseContents();
    }

    /// <summary>
    /// get body of tfoot
    /// </summary>
    internal override ElementList Contents
    {
        get
        {
            return content;
        }
    }

    /// <summary>
    /// get tfoot element
    /// </summary>
    internal override HtmlTagBase HtmlTag
    {
        get
        {
            return tag;
        }
    }

    /// <summary>
    /// is container
    /// </summary>
    internal override bool IsContainer
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// get content id
    /// </summary>
    internal override HtmlContentKind ContentID
    {
        get
        {
            return HtmlContentKind.TFootAndTBody;
        }
    }

    /// <summary>
    /// make area
    /// </summary>
    /// <param name="area">area element</param>
    /// <param name="styles">layout styles</param>
    private void BuildRows(Layout.TableFooterElement area, Styling.StyleContext styles)
    {
        Layout.LineList lines = null;
        Layout.LayoutLine line = null;
        // Row numbering continues from the index given by the enclosing table; each child advances
        // it, and the final value is published as NextRowIndex.
        int rowIndex = RowIndex;
        int rowCount = 0;
        if (Contents != null && Contents.Count > 0)
        {
            Layout.BoxLayoutElement row = null;
            for (int i = 0; i < Contents.Count; i++)
            {
                // line is null at the start of every pass, so every child is laid out here, after
                // it has been given the parent's border, padding, table index, current row index
                // and table style.
                if (line == null)
                {
                    ((TableElementBase)Contents[i]).ParentBorder = ParentBorder;
                    ((TableElementBase)Contents[i]).ParentPadding = ParentPadding;
                    ((TableElementBase)Contents[i]).TableIndex = TableIndex;
                    ((TableElementBase)Contents[i]).RowIndex = rowIndex;
                    ((TableElementBase)Contents[i]).ParentTableStyle = ParentTableStyle;
                    row = ((Layout.BoxLayoutElement)Contents[i].BuildLayoutElement(styles, area));
                    if (row == null)
                    {
                        // A child that yields no layout element is dropped from Contents; this
                        // class's own BuildLayoutElement returns null for display none. The i--
                        // keeps the loop on the entry that shifted into slot i.
                        Contents.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        // Example: with RowIndex 3 and a first child that reports NextRowIndex 4,
                        // the second child is built with row index 4.
                        rowIndex = ((TableElementBase)Contents[i]).NextRowIndex;
                        // Only children whose layout Id is 1946 are counted in rowCount and get
                        // their position among the counted rows; rowCount later decides which
                        // lines the collapse pass touches.
                        if (row.Id == 1946)
                        {
                            row.ParentLevelRowIndex = rowCount;
                            rowCount++;
                        }
                        row.ParentLayoutElement = area;
                        // Each built child becomes a separate line in the footer's line list.
                        line = new Layout.LayoutLine(row);
                        if (lines != null)
                        {
                            lines.AppendLine(line);
                        }
                        else
                        {
                            lines = new Layout.LineList(line);
                        }
                        line = null;
                    }
                }
            }
            area.Lines = lines;
            // Row spans are clamped over the finished line list before the column count is taken
            // from it.
            ClampNestedRowSpans(lines);

            if (lines != null)
            {
                // ColumnCount has to be set before ApplyCollapsedBorders, which passes it on to
                // CollapseTableBorders.
                area.ColumnCount = CountColumns(lines);
                if (area.BoxStyles.BorderGiven)
                {
                    ApplyCollapsedBorders(lines, area, rowCount);
                }
            }
        }
        // With no children this leaves NextRowIndex equal to RowIndex, so the element after the
        // footer continues with the same number.
        NextRowIndex = rowIndex;
    }

    /// <summary>
    /// make table default styles:
    /// align
    /// vAlign
    /// </summary>
    /// <param name="styles">layout styles</param>
    private void PushDefaultAlignStyles(Styling.StyleContext styles)
    {
        // The entry array is sized to the number of attributes given, one each for align and
        // valign. Example: only valign set gives count 1 and puts the vertical entry in slot 0;
        // both set put align in slot 0 and valign in slot 1.
        int count = 0;
        Styling.TextAlignStyle textAlign = null;
        Styling.AlignAttribute verticalAlign = null;
        if (tag.Align != Styling.TextAlignKind.NotSet)
        {
            textAlign = new Styling.TextAlignStyle();
            textAlign.TextAlignValue = new Styling.TextAlignValue(tag.Align);
            count++;
        }
        // A VAlign at its type's default value counts as not given.
        if (tag.VAlign != default)
        {
            verticalAlign = new Styling.AlignAttribute();
            verticalAlign.AlignValue = new Styling.VerticalAlignValue(tag.VAlign, Units.Length2.Zero);
            count++;
        }
        Styling.StyleEntry[] entries = new Styling.StyleEntry[count];
        bool hasEntries = false;
        if (count == 2)
        {
            if (textAlign != null)
            {
                entries[0] = new Styling.StyleEntry(1982903832, textAlign);
            }
            if (verticalAlign != null)
            {
                entries[1] = new Styling.StyleEntry(202920309, verticalAlign);
            }
            hasEntries = true;
        }
        else
        {
            if (count == 1)
            {
                if (textAlign != null)
                {
                    entries[0] = new Styling.StyleEntry(1982903832, textAlign);
                }
                if (verticalAlign != null)
                {
                    entries[0] = new Styling.StyleEntry(202920309, verticalAlign);
                }
                hasEntries = true;
            }
        }
        // With neither attribute set, nothing is pushed and LevelAdded stays as it was.
        if (hasEntries)
        {
            // The entries are pushed under this tag's hash name just before BuildLayoutElement
            // pushes the tag's own element styles.
            Styling.StyleEntry2 entry = new Styling.StyleEntry2(entries);
            styles.PushElement(HtmlTag.HashName, entry);
            styles.LevelAdded = true;
        }
    }

    /// <summary>
    /// make border for default table border style of collapse
    /// </summary>
    /// <param name="lines">lines</param>
    /// <param name="area">area element</param>
    /// <param name="rowCount">number of rows</param>
    private void ApplyCollapsedBorders(Layout.LineList lines, Layout.TableFooterElement area, int rowCount)
    {
        // Runs only when the parent table collapses borders. The first row's box is the first
        // element of the first line.
        if (ParentTableStyle != null && ParentTableStyle.BorderCollapse == Styling.BorderCollapseKind.Collapse)
        {
            bool head = false;
            bool tail = false;
            Layout.BoxLayoutElement row = (Layout.BoxLayoutElement)lines.Head.Line.Elements.Head.Element;
            head = true;
            // A footer with a single counted row marks that row as both head and tail.
            if (rowCount == 1)
            {
                tail = true;
            }
            CollapseBorders(row, area, head, tail);
            CollapseTableBorders(row, area.ColumnCount);
            // Example: with rowCount 3, the first line gets CollapseBorders and
            // CollapseTableBorders, then the line at index 2 also gets CollapseTableBorders.
            if (rowCount > 1)
            {
                row = (Layout.BoxLayoutElement)lines.GetLineAt(rowCount - 1).Elements.Head.Element;
                head = false;
                tail = true;
                CollapseTableBorders(row, area.ColumnCount);
            }
        }
    }

    internal override Layout.LayoutElement BuildLayoutElement(Styling.StyleContext styles, Layout.LayoutElement parent)
	{
        Layout.TableFooterElement area = new Layout.TableFooterElement();
        // The tag's align and valign defaults are pushed before its element styles, then
        // ApplyStyles resolves them onto the new area.
        PushDefaultAlignStyles(styles);
        styles.PushElement(HtmlTag);
        styles.ApplyStyles(area);
        Layout.TextStyle textStyle = (Layout.TextStyle) area.Styles;
        // Text styles are applied first, so the border can take the resolved text colour before
        // ApplyBoxStyles runs.
        area.BoxStyles.Border.TextColor = textStyle.TextColor;
        styles.ApplyBoxStyles(area);
        bool visible = true;
        bool isInline = false;
        Layout.BoxStyle boxStyle = area.BoxStyles;
        // display none discards the area, clears LevelAdded and skips all layout, and the method
        // then returns null. Inline display only changes how ResolveAllUnits treats the units.
        System.Nullable<Styling.DisplayKind> display = boxStyle.Display;
        if (display.HasValue)
        {
            switch (display.GetValueOrDefault())
            {
            case Styling.DisplayKind.None:
                area = null;
                visible = false;
                styles.LevelAdded = false;
                break;
            case Styling.DisplayKind.Inline:
                isInline = true;
                break;
            }
        }
        if (visible)
        {

            area.ParentLayoutElement = parent;
            // Marquee state is inherited from the parent; direction, width and default height are
            // copied only when it is enabled.
            area.MarqueeEnable = parent.MarqueeEnable;
            if (area.MarqueeEnable)
            {
                area.MarqueeDirection = parent.MarqueeDirection;
                area.MarqueeWidth = parent.MarqueeWidth;
                area.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
            }
            Styling.StyleResolver.AdjustFontSize(area);
            Styling.StyleResolver.UpdateLineHeight(area, styles);
            Layout.UnitResolver.ResolveAllUnits(textStyle, boxStyle, isInline);

            // A background image is loaded only for a background set on this element itself that
            // has a URL, resolved against the document's base path.
            if (boxStyle.Background.IsOwnStyle && boxStyle.Background.ImageUrl != null)
            {
                area.BackgroundImageResource = Layout.ImageCache.LoadImage(styles, boxStyle.Background.ImageUrl, styles.BaseHtmlPath);
            }
            // Rows are built only after font size, line height and units are resolved on the area;
            // the parent table style is attached afterwards.
            BuildRows(area, styles);
            area.TableStyles = ParentTableStyle;
        }
        // The top style stack level is popped whether or not the footer was visible.
        if (styles.StackList.LevelNumber > 0)
        {
            styles.ElementStackList.Pop(styles.StackList.LevelNumber, styles);
            styles.StackList.PopLevel(styles.StackList.LevelNumber);
            styles.StackList.LevelNumber--;
        }
        return area;
    }
}
}
