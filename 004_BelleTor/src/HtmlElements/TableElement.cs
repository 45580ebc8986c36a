/*
 * Turns a parsed table into a layout table. BuildLayoutElement pushes styles derived from the
 * attributes, applies the cascade, maps rules, frame, border, align, cellspacing and cellpadding
 * onto the table's styles, and builds every child. Children become lines with the first head in
 * front, the first foot at the end and captions above or below. Spans are then trimmed to the
 * column count, rows renumbered if needed, a ColumnWidthResolver filled, and the table arranged.
 * The helpers recurse into head, body and foot sections and treat rows as leaves.
 */
namespace HtmlElements
{
    using Layout;
    using App.Html.Styling;
    using Units;
    internal class TableElement : TableElementBase
    {
        private TableAttributes tableTag;
        private TableContentBuilder tableContents;
        /// <summary>
        /// Given to every child as ParentBorder; stays null unless the table has a border attribute
        /// and is not hidden.
        /// </summary>
        private BorderDeclaration cellBorder;
        /// <summary>
        /// Four padding entries holding the cellpadding value, handed to each child as
        /// ParentPadding.
        /// </summary>
        private PaddingArrayRule cellPadding;
        /// <summary>
        /// Set from CountColumns once all lines are assembled; the span-trimming and row-filling
        /// helpers read it, so they must run after that point.
        /// </summary>
        private int columnCount;
        /// <summary>
        /// Set to false when the table resolves to an inline table.
        /// </summary>
        private bool isContainer = true;
        internal TableElement(TableAttributes tag, ElementList2 parentList, HtmlTokenizer tokenizer, StyleContext styleContext) : base((ElementList2)null)
        {
            tableTag = tag;
            tableContents = new TableContentBuilder(tokenizer, parentList, styleContext);
            // Children are parsed right away, so constructing this element consumes the table's
            // content from the tokenizer.
            tableContents.ParseContents();
        }
        internal override ElementList Contents
        {
            get
            {
                return tableContents;
            }
        }
        internal override HtmlTagBase HtmlTag
        {
            get
            {
                return tableTag;
            }
        }
        internal override bool IsContainer
        {
            get
            {
                return isContainer;
            }
            set
            {
                isContainer = value;
            }
        }
        /// <summary>
        /// Walks the cells on the first line of a row and trims spans to fit columnCount. A span
        /// that keeps the running total below columnCount is added; any cell that would reach or
        /// pass it gets RemainingColSpan(total). With 3 columns and spans 2, 2: total becomes 2,
        /// the second would reach 4, so it becomes 3 − 2 = 1. Once the total equals columnCount,
        /// each further cell gets 1.
        /// </summary>
        private void FitRowColSpans(LineList? cells)
        {
            int span = 0;
            int total = 0;
            if ((cells != null) && (cells.Head is not null))
            {
                LayoutLine line = cells.Head.Line;
                if (line is not null)
                {
                    ElementNode node = line.Elements.Head;
                    while ((node is not null) && (node.Element is not null))
                    {
                        TextStyle styles = (TextStyle)node.Element.Styles;
                        span = styles.ColSpan;
                        if ((total + span) < columnCount)
                        {
                            total += span;
                        }
                        else
                        {
                            span = RemainingColSpan(total);
                            styles.ColSpan = span;
                            total += span;
                        }

                        node = node.Next;
                    }
                }
            }
        }
        /// <summary>
        /// With nothing used yet the cell gets columnCount − 1, so 4 columns give 3; otherwise it
        /// gets what is left, so 4 − 1 used gives 3. A result of 0 becomes 1, so a full row still
        /// hands out a span of 1.
        /// </summary>
        private int RemainingColSpan(int usedColumns)
        {
            int span;
            if ((usedColumns) != 0)
            {
                span = columnCount - (usedColumns);
            }
            else
            {
                span = columnCount - 1;
            }
            if ((span) == 0)
            {
                return 1;
            }
            return span;
        }

        /// <summary>
        /// Sums the ColSpan of header and data cells across every line of a row, using the ids that
        /// TableContentBuilder maps to HeaderCell and TableDataCell; other elements are ignored.
        /// </summary>
        private int SumCellColSpans(LineList? cells)
        {
            int total = 0;
            int span = 0;
            if ((cells) != null)
            {
                LineNode lineNode = cells.Head;
                ElementNode node;
                while ((lineNode != null) && (lineNode.Line != null))
                {
                    node = lineNode.Line.Elements.Head;
                    while ((node != null) && (node.Element != null))
                    {
                        int id = node.Element.Id;
                        if ((id) == 3034)
                        {
                            span = ((TextStyle)node.Element.Styles).ColSpan;
                            total += span;
                        }
                        else if ((id) == 3418)
                        {
                            span = ((TextStyle)node.Element.Styles).ColSpan;
                            total += span;
                        }

                        node = node.Next;
                    }

                    lineNode = lineNode.Next;
                }
            }

            return total;
        }

        /// <summary>
        /// Counts rows to size the resolver. Head, body and foot sections add their line count
        /// without recursing, and a row element counts once if it has lines; nothing else is
        /// counted.
        /// </summary>
        private int CountRows(LineList? lines)
        {
            int count = 0;
            if ((lines) != null)
            {
                LineNode lineNode = lines.Head;
                ElementNode node;
                while ((lineNode != null) && (lineNode.Line != null))
                {
                    node = lineNode.Line.Elements.Head;
                    while ((node != null) && (node.Element != null))
                    {
                        BoxLayoutElement element = (BoxLayoutElement)node.Element;
                        int id = element.Id;
                        switch (id)
                        {
                            case 442866842:
                            case 718642778:
                            case 889490394:
                                if (element.Lines != null)
                                {
                                    count += element.Lines.LineCount;
                                }

                                break;
                            case 1946:
                                if (element.Lines != null)
                                {
                                    count++;
                                }

                                break;
                        }
                        ;
                        node = node.Next;
                    }

                    lineNode = lineNode.Next;
                }
            }

            return count;
        }
        /// <summary>
        /// Used for captions whose side is Inherit: Top, Normal, None and Inherit on the table give
        /// Top, Bottom gives Bottom, and any other value leaves the caption unchanged.
        /// </summary>
        private void ResolveCaptionSide(Layout.TableElement caption, BoxSide tableSide)
        {
            switch (tableSide)
            {
                case BoxSide.Top:
                case BoxSide.Normal:
                case BoxSide.None:
                case BoxSide.Inherit:
                    caption.TableStyles.CaptionSide = BoxSide.Top;
                    break;
                case BoxSide.Bottom:
                    caption.TableStyles.CaptionSide = BoxSide.Bottom;
                    break;
            }

        }

        /// <summary>
        /// Builds layout elements for col and colgroup children in content order and returns one
        /// entry per column. PushColGroup runs exactly once per call, either at the first column
        /// child or at the end when there is none; BuildLayoutElement later sets the last stack
        /// entry to null.
        /// </summary>
        private System.Collections.Generic.List<LayoutElement> BuildColumnGroups(StyleContext styleContext, Layout.TableElement2 table)
        {
            System.Collections.Generic.List<LayoutElement> columns = new System.Collections.Generic.List<LayoutElement>();
            LayoutElement column = null;
            int groupCount = 0;
            int columnIndex = 0;
            if ((Contents != null) && (Contents.Count > 0))
            {
                for (int index = 0; index < Contents.Count; index++)
                {
                    HtmlContentKind contentId = Contents[index].ContentID;
                    if ((contentId == HtmlContentKind.ColGroup) || (contentId == HtmlContentKind.Col))
                    {
                        ((TableElementBase)Contents[index]).TableIndex = TableIndex;
                        if ((groupCount) == 0)
                        {
                            styleContext.PushColGroup();
                        }

                        groupCount++;
                        // A col is built directly at the current column index and added as one
                        // entry.
                        if (Contents[index].ContentID == HtmlContentKind.Col)
                        {
                            ((ColElement)Contents[index]).ColIndex = columnIndex;
                            column = Contents[index].BuildLayoutElement(styleContext, table);
                            columns.Add(column);
                        }
                        else
                        {
                            ((ColGroupElement)Contents[index]).ColumnIndex = columnIndex;
                            column = Contents[index].BuildLayoutElement(styleContext, table);
                            // A colgroup with col children contributes those children; an empty
                            // one contributes itself as a single entry.
                            if (((ColGroupElement)Contents[index]).ColElements.Count > 0)
                            {
                                foreach (TableCellElement2 col in ((ColGroupElement)Contents[index]).ColElements)
                                {
                                    columns.Add(col);
                                }
                            }
                            else
                            {
                                columns.Add(column);
                            }
                        }
                        ;
                        // Column indices run through the whole table: a col advances by its
                        // ColSpan, and a colgroup jumps to its NextColumnIndex. A col with span 2
                        // at index 0 puts the next element at index 2.
                        if (Contents[index].ContentID == HtmlContentKind.Col)
                        {
                            columnIndex += ((TextStyle)column.Styles).ColSpan;
                        }
                        else
                        {
                            columnIndex = ((ColGroupElement)Contents[index]).NextColumnIndex;
                        }
                    }
                }
            }
            if ((groupCount) == 0)
            {
                styleContext.PushColGroup();
            }

            return columns;
        }
        /// <summary>
        /// CountRows sizes the resolver before FillRows places each row. Afterwards empty cells get
        /// their box styles copied and, when rules are set or borders collapse, collapsed borders
        /// are set up. The resolver is then stored on the table. Called only when the table has
        /// lines.
        /// </summary>
        private void BuildTableStructure(Layout.TableElement2? table)
        {
            int rowCount = CountRows(table.Lines);
            ColumnWidthResolver resolver = new ColumnWidthResolver(table, rowCount);
            if ((rowCount) > 0)
            {
                int rowIndex = 0;
                FillRows(table.Lines, resolver, ref rowIndex);
            }

            resolver.CopyEmptyCellBoxStyles();
            if (((table.TableStyles.Rules != TableRulesKind.None) || (table.TableStyles.BorderCollapse == BorderCollapseKind.Collapse)))
            {
                resolver.InitializeCollapseBorders();
            }

            table.TableStructure = resolver;
        }
        /// <summary>
        /// Looks only at the first element of each line. Sections recurse, and rows with lines are
        /// placed at rowIndex, which is shared by reference so numbering continues across sections.
        /// </summary>
        private void FillRows(LineList? lines, ColumnWidthResolver resolver, ref int rowIndex)
        {
            if ((lines) != null)
            {
                LineNode lineNode = lines.Head;
                while ((lineNode != null) && (lineNode.Line != null))
                {
                    if ((lineNode.Line.Elements) != null && lineNode.Line.Elements.Head.Element is not null)
                    {
                        BoxLayoutElement element = (BoxLayoutElement)lineNode.Line.Elements.Head.Element;
                        int id = element.Id;
                        switch (id)
                        {
                            case 442866842:
                            case 718642778:
                            case 889490394:
                                FillRows(element.Lines, resolver, ref rowIndex);
                                break;
                            case 1946:
                                if ((element.Lines) is not null)
                                {
                                    resolver.FillCellGrid((TableBox)element, rowIndex, columnCount);
                                    rowIndex++;
                                }

                                break;
                        }
                        ;
                    }

                    lineNode = lineNode.Next;
                }
            }

        }
        /// <summary>
        /// Gives rows consecutive RowIndex values in line order, recursing through sections, and
        /// returns the next free index so the caller can continue. A head with one row followed by
        /// a body with two gives 0, 1, 2.
        /// </summary>
        private int RenumberRows(LineList? lines, int rowIndex)
        {
            if ((lines) != null)
            {
                LineNode lineNode = lines.Head;
                ElementNode node = null;
                while ((lineNode != null) && (lineNode.Line != null))
                {
                    node = lineNode.Line.Elements.Head;
                    while ((node != null) && (node.Element != null))
                    {
                        int id = node.Element.Id;
                        switch (id)
                        {
                            case 442866842:
                            case 718642778:
                            case 889490394:
                                rowIndex = RenumberRows(((BoxLayoutElement)node.Element).Lines, rowIndex);
                                break;
                            case 1946:
                                node.Element.RowIndex = rowIndex;
                                rowIndex++;
                                break;
                        }
                        ;
                        node = node.Next;
                    }

                    lineNode = lineNode.Next;
                }
            }

            return rowIndex;
        }

        /// <summary>
        /// Turns the bgcolor, background and width attributes into one style entry pushed under the
        /// table's hash name before the element's own styles; nothing is pushed when none apply.
        /// count sizes the array so it has no empty slots.
        /// </summary>
        private void PushAttributeStyles(StyleContext styleContext)
        {
            int count = 0;
            BackgroundRule backgroundRule = null;
            ColumnWidth widthRule = null;
            if ((tableTag.BgColor != null) || (tableTag.Background != null))
            {
                // Either attribute produces the full background set, and the other value may be
                // null inside it; repeat, scroll and a zero position are fixed.
                HashedStyleEntry<BackgroundValueBase>[] backgrounds = new HashedStyleEntry<BackgroundValueBase>[]{new HashedStyleEntry<BackgroundValueBase>(510035525, new BackgroundColorValue(tableTag.BgColor)), new HashedStyleEntry<BackgroundValueBase>(137106767, new BackgroundImageValue(tableTag.Background)), new HashedStyleEntry<BackgroundValueBase>(19010090, new BackgroundRepeatValue(BackgroundRepeatKind.Repeat)), new HashedStyleEntry<BackgroundValueBase>(808234079, new BackgroundAttachmentValue(BackgroundAttachmentKind.Scroll)), new HashedStyleEntry<BackgroundValueBase>(440052479, new BackgroundPositionValue(BackgroundPositionKind.Specified, Length2.Zero, LengthUnit.Points, Length2.Zero, LengthUnit.Points))};
                backgroundRule = new BackgroundRule();
                backgroundRule.BackgroundArray = backgrounds;
                count++;
            }
            // A width of 0 counts as absent, which covers the auto default.
            if (tableTag.Width.Value.PropertyValue != 0f)
            {
                LengthWithAuto widthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(tableTag.Width));
                widthRule = new ColumnWidth();
                widthRule.WidthValue = widthValue;
                // The width is stored in points, and the percentage flag marks whether that number
                // came from a percent value such as "50%".
                if ((tableTag.Width.Value.PropertyUnit) == LengthUnit.Percent)
                {
                    widthRule.WidthValue.Percentage = true;
                }
                else
                {
                    widthRule.WidthValue.Percentage = false;
                }

                count++;
            }
            if ((count) > 0)
            {
                StyleEntry[] entries = new StyleEntry[count];
                int index = 0;
                if (backgroundRule is not null)
                {
                    // These keys match the hashes TableAttributes uses for the background and
                    // width attributes.
                    entries[index] = new StyleEntry(1617181893, backgroundRule);
                    index++;
                }
                if (widthRule is not null)
                {
                    entries[index] = new StyleEntry(795562982, widthRule);
                    index++;
                }
                StyleEntry2 attributeStyle = new StyleEntry2(entries);
                styleContext.PushElement(HtmlTag.HashName, attributeStyle);
                styleContext.LevelAdded = true;
            }
        }

        /// <summary>
        /// Maps the presentational attributes onto the cascaded styles. Most steps check a Given
        /// flag first, so CSS set on the table wins over the attribute. Spacing, borders and
        /// padding set here are read by ResolveAllUnits at the end and by the children.
        /// </summary>
        private void ApplyTableAttributes(StyleContext styleContext, Layout.TableElement2 table, bool isInline)
        {
            TableStyleSet tableStyles = table.TableStyles;
            BoxStyle boxStyles = table.BoxStyles;
            // Collapsed borders never keep spacing, whatever cellspacing says.
            if ((tableStyles.BorderCollapse) == BorderCollapseKind.Collapse)
            {
                tableStyles.HorizontalBorderSpacing = Length2.Zero;
                tableStyles.VerticalBorderSpacing = Length2.Zero;
            }

            if (((tableTag.Rules == null) && (tableStyles.BorderCollapse) != BorderCollapseKind.Collapse))
            {
                if (!tableStyles.BorderSpacingGiven)
                {
                    // cellspacing is in pixels and scaled by 0.75 into points, so the default 2
                    // gives 1.5.
                    tableStyles.HorizontalBorderSpacing = Length2.FromSingle(tableTag.CellSpacing * 0.75f);
                    tableStyles.VerticalBorderSpacing = Length2.FromSingle(tableTag.CellSpacing * 0.75f);
                }
            }
            else
            {
                // Reached when a rules attribute exists or borders collapse. Spacing is zeroed and
                // RulesGiven is set in both cases; with no rules attribute, or an unknown value,
                // the switch ends on None.
                tableStyles.HorizontalBorderSpacing = Length2.Zero;
                tableStyles.VerticalBorderSpacing = Length2.Zero;
                tableStyles.RulesGiven = true;
                switch (tableTag.Rules)
                {
                    case "groups":
                        tableStyles.Rules = TableRulesKind.Groups;
                        break;
                    case "rows":
                        tableStyles.Rules = TableRulesKind.Rows;
                        break;
                    case "cols":
                        tableStyles.Rules = TableRulesKind.Cols;
                        break;
                    case "all":
                        tableStyles.Rules = TableRulesKind.All;
                        break;
                    default:
                        tableStyles.Rules = TableRulesKind.None;
                        break;
                }
            }
            // Align becomes a float only when CSS float is absent; center sets text alignment
            // instead, and other values do nothing.
            if ((boxStyles.IsFloatGiven == false))
            {
                switch (tableTag.Align)
                {
                    case TextAlignKind.Left:
                        boxStyles.Float = FloatKind.Left;
                        break;
                    case TextAlignKind.Right:
                        boxStyles.Float = FloatKind.Right;
                        break;
                    case TextAlignKind.Center:
                        ((TextStyle)table.Styles).TextAlign = TextAlignKind.Center;
                        break;
                }
            }

            // Cell borders exist only with a border attribute on a visible table;
            // CreateBorder(false) gives them 0.75pt when border is nonzero and 0 when it is 0.
            if ((tableTag.Border != int.MinValue) && (boxStyles.Visibility != VisibilityKind.Hidden))
            {
                cellBorder = CreateBorder(false);
            }

            // Table border width is border × 0.75 points, so border=3 gives 2.25pt; without a
            // border attribute it is 0.75pt, which is what a frame attribute alone receives.
            BorderDeclaration border = CreateBorder(true);
            MetricLength paddingValue;
            if ((!boxStyles.BorderGiven))
            {
                if (((tableTag.Border != int.MinValue) || (tableTag.Frames != null)))
                {
                    CssBorder cssBorder = new CssBorder();
                    if ((tableTag.Frames != null))
                    {
                        switch (tableTag.Frames)
                        {
                            case "void":
                                tableStyles.Frame = TableFrameKind.Void;
                                border.ArrayValues[1].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[3].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[5].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[7].PropertyValue = new BorderWidthValue(Length2.Zero);
                                break;
                            case "above":
                                border.ArrayValues[3].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[5].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[7].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Above;
                                break;
                            case "below":
                                border.ArrayValues[1].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[3].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[7].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Below;
                                break;
                            case "hsides":
                                border.ArrayValues[3].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[7].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Hsides;
                                break;
                            case "lhs":
                                border.ArrayValues[1].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[3].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[5].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Lhs;
                                break;
                            case "rhs":
                                border.ArrayValues[1].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[5].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[7].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Rhs;
                                break;
                            case "vsides":
                                border.ArrayValues[1].PropertyValue = new BorderWidthValue(Length2.Zero);
                                border.ArrayValues[5].PropertyValue = new BorderWidthValue(Length2.Zero);
                                tableStyles.Frame = TableFrameKind.Vsides;
                                break;
                            case "box":
                                tableStyles.Frame = TableFrameKind.Box;
                                break;
                            default:
                                tableStyles.Frame = TableFrameKind.Border;
                                break;
                        }
                        tableStyles.FrameGiven = true;
                    }
                    // The border is applied only when CSS gave none and a border or frame
                    // attribute exists.
                    cssBorder.ApplyStyleEntries(border.ArrayValues);
                    boxStyles.Border = cssBorder;
                }
            }
            // cellPadding is always rebuilt, even for the 1px default, and keeps the attribute's
            // unit next to the value in points.
            cellPadding = new PaddingArrayRule();
            paddingValue = new MetricLength(UnitResolver.GetValueInPoints(tableTag.CellPadding));
            paddingValue.MetricType = tableTag.CellPadding.Value.PropertyUnit;
            cellPadding.Array[0] = new HashedStyleEntry<MetricLength>(136794, paddingValue);
            cellPadding.Array[1] = new HashedStyleEntry<MetricLength>(426354259, paddingValue);
            cellPadding.Array[2] = new HashedStyleEntry<MetricLength>(7021096, paddingValue);
            cellPadding.Array[3] = new HashedStyleEntry<MetricLength>(448574430, paddingValue);
            // The table's own padding comes from cellpadding only if CSS padding is absent and the
            // value is nonzero; its Given flags are cleared after applying.
            if ((!boxStyles.PaddingGiven))
            {
                if ((tableTag.CellPadding.Value.PropertyValue) != 0f)
                {
                    BoxSpacing padding = new BoxSpacing();
                    padding.ApplyProperties(cellPadding.Array);
                    padding.TopGiven = false;
                    padding.BottomGiven = false;
                    padding.LeftGiven = false;
                    padding.RightGiven = false;
                    boxStyles.PaddingGiven = false;
                    boxStyles.Padding = padding;
                }
            }
            // Font, line height and units are resolved after border and padding are in place, so
            // resolution sees them.
            StyleResolver.AdjustFontSize(table);
            StyleResolver.UpdateLineHeight(table, styleContext);
            TextStyle textStyle = (TextStyle)table.Styles;
            UnitResolver.ResolveAllUnits(textStyle, boxStyles, isInline);
            // A background image owned by the table's CSS wins over the background attribute.
            if ((table.OwnBackGroundStyle) && (boxStyles.Background.ImageUrl != null))
            {
                table.BackgroundImageResource = ImageCache.LoadImage(styleContext, boxStyles.Background.ImageUrl, styleContext.BaseHtmlPath);
            }
            else if ((tableTag.Background) != null)
            {
                table.BackgroundImageResource = ImageCache.LoadImage(styleContext, tableTag.Background, styleContext.BaseHtmlPath);
            }
            // With no text alignment at all, a left alignment entry is pushed under the table's
            // hash name and LevelAdded is set, as in PushAttributeStyles.
            if ((textStyle.TextAlign == TextAlignKind.NotSet))
            {
                TextAlignStyle alignStyle = new TextAlignStyle();
                alignStyle.TextAlignValue = new TextAlignValue(TextAlignKind.Left);
                StyleEntry2 alignEntry = new StyleEntry2(new StyleEntry[]{new StyleEntry(1982903832, alignStyle)});
                styleContext.PushElement(HtmlTag.HashName, alignEntry);
                styleContext.LevelAdded = true;
            }
        }

        /// <summary>
        /// Builds four outset style entries at even indices alternating with four width entries at
        /// odd indices, all sharing one width object in points. With useAttributeWidth and a border
        /// attribute the width is border × 0.75. Otherwise it is 0.75 unless border is 0, in which
        /// case it is 0; an absent border (int.MinValue) therefore gives 0.75.
        /// </summary>
        private BorderDeclaration CreateBorder(bool useAttributeWidth)
        {
            BorderDeclaration border = new BorderDeclaration();
            BorderStyleValue style = new BorderStyleValue(BorderStyleKind.Outset);
            BorderWidthValue width = null;
            if ((useAttributeWidth) && (tableTag.Border != int.MinValue))
            {
                width = new BorderWidthValue(Length2.FromSingle(tableTag.Border * 0.75f));
            }
            else if ((tableTag.Border) != 0)
            {
                width = new BorderWidthValue(Length2.FromSingle(0.75f));
            }
            else
            {
                width = new BorderWidthValue(Length2.Zero);
            }

            width.MetricType = LengthUnit.Points;
            border.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(548864878, style);
            border.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(663309508, width);
            border.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(1274012590, style);
            border.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(789921929, width);
            border.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(1304279675, style);
            border.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(1930785673, width);
            border.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(758017896, style);
            border.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(1656587748, width);
            return border;
        }

        /// <summary>
        /// Attribute styles are pushed before the element's own styles so both are in the stack
        /// when ApplyStyles runs. Returns null when display is none or visibility is collapse; in
        /// every path the style level is popped at the end when LevelNumber is above zero.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext styleContext, LayoutElement? parent)
        {
            Layout.TableElement2 table = new Layout.TableElement2();
            PushAttributeStyles(styleContext);
            styleContext.PushElement(HtmlTag);
            styleContext.ApplyStyles(table);
            TextStyle textStyle = (TextStyle)table.Styles;
            // The border colour follows the text colour from the cascade.
            table.BoxStyles.Border.TextColor = textStyle.TextColor;
            styleContext.ApplyBoxStyles(table);
            styleContext.LevelAdded = false;
            bool visible = true;
            bool colGroupPushed = false;
            bool isInline = false;
            DisplayKind? display;
            if ((table.BoxStyles.DisplayGiven))
            {
                display = table.BoxStyles.Display;
                switch (display)
                {
                    case DisplayKind.None:
                        visible = false;
                        // A table with display none yields no layout element, but the style stack
                        // is still popped below.
                        table = null;
                        break;
                    case DisplayKind.InlineTable:
                        isInline = true;
                        break;
                }
                ;
            }

            if ((visible))
            {
                styleContext.ApplyTableStyles(table);
                styleContext.LevelAdded = true;
                if ((isInline == false))
                {
                    table.IsBlockElement = true;
                }

                table.ParentLayoutElement = parent;
                // Marquee settings are copied from the parent, which is dereferenced here without
                // a check.
                table.MarqueeEnable = parent.MarqueeEnable;
                if ((table.MarqueeEnable))
                {
                    table.MarqueeDirection = parent.MarqueeDirection;
                    table.MarqueeWidth = parent.MarqueeWidth;
                    table.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
                }

                ApplyTableAttributes(styleContext, table, isInline);
                // Display is read again after the attributes are applied; an inline table is then
                // neither a container nor a block.
                display = table.BoxStyles.Display;
                if ((display) == DisplayKind.InlineTable)
                {
                    isContainer = false;
                    table.IsBlockElement = false;
                }

                LineList lines = null;
                LayoutElement child = null;
                int footerCount = 0;
                int captionCount = 0;
                int headerCount = 0;
                int rowIndex = 0;
                LayoutLine line = null;
                System.Collections.Generic.List<LayoutElement> captions = new System.Collections.Generic.List<LayoutElement>();
                // Read before BuildColumnGroups pushes, and given to every child as its
                // TableIndex.
                TableIndex = styleContext.ColGroupStackList.Count;
                System.Collections.Generic.List<LayoutElement> columnGroups = BuildColumnGroups(styleContext, table);
                colGroupPushed = true;
                if ((columnGroups.Count) > 0)
                {
                    table.ColGroupElements = columnGroups;
                }

                bool renumberRows = false;
                TableHeaderElement header = null;
                TableElementBase content = null;
                InitExtractedLines(table);
                // A collapsed table builds no children and becomes null below.
                if (!table.BoxStyles.Visibility.Equals(VisibilityKind.Collapse))
                {
                    if ((Contents != null) && (Contents.Count > 0))
                    {
                        for (int index = 0; index < Contents.Count; index++)
                        {
                            content = (TableElementBase)Contents[index];
                            // Column children were built in BuildColumnGroups and are skipped
                            // here.
                            if ((content is not null) && (content.ColGroupContent == false))
                            {
                                // Each child gets the cell border, padding and table styles set up
                                // above, plus its starting row index; its NextRowIndex then starts
                                // the next child.
                                content.ParentBorder = cellBorder;
                                content.ParentPadding = cellPadding;
                                content.TableIndex = TableIndex;
                                content.ParentTableStyle = table.TableStyles;
                                content.RowIndex = rowIndex;
                                child = content.BuildLayoutElement(styleContext, table);
                                if (child is not null)
                                {
                                    child.ParentLayoutElement = table;
                                    rowIndex = ((TableElementBase)Contents[index]).NextRowIndex;
                                    // Only the first head and first foot are held back for
                                    // placement; later ones reach the default branch and become
                                    // ordinary lines where they stand.
                                    if ((child.Id == 889490394) && (headerCount == 0))
                                    {
                                        header = (TableHeaderElement)child;
                                        headerCount++;
                                    }
                                    else if ((child.Id == 442866842) && (footerCount == 0))
                                    {
                                        table.TfootElement = (Layout.TableFooterElement)child;
                                        footerCount++;
                                    }
                                    else
                                    {
                                        switch (child.Id)
                                        {
                                            case 258605815:
                                                captions.Add(child);
                                                captionCount++;
                                                break;
                                            // Column children that reach this switch are not
                                            // placed as lines.
                                            case 165445:
                                            case 506116087:
                                                break;
                                            default:
                                                line = new LayoutLine(child);
                                                if (lines is null)
                                                {
                                                    lines = new LineList(line);
                                                }
                                                else
                                                {
                                                    lines.AppendLine(line);
                                                }

                                                break;
                                        }

                                    }
                                }

                            }

                        }

                        // The foot is appended after all body lines and the head prepended before
                        // them; renumbering is only needed when they join an existing list.
                        if ((footerCount) > 0)
                        {
                            if (lines is null)
                            {
                                lines = new LineList(new LayoutLine(table.TfootElement));
                            }
                            else
                            {
                                lines.AppendLine(new LayoutLine(table.TfootElement));
                                renumberRows = true;
                            }
                        }

                        if ((headerCount) > 0)
                        {
                            // The clone for splitting is made before measuring; its measured
                            // widths are copied from the arranged head further down.
                            table.TheadElement = (TableHeaderElement)header.CloneForSplit(true);
                            if (lines is null)
                            {
                                lines = new LineList(new LayoutLine(header));
                            }
                            else
                            {
                                lines.PrependLine(new LayoutLine(header));
                                renumberRows = true;
                            }
                        }

                        // Captions are placed after head and foot, so top captions sit above the
                        // head. Each top caption is prepended, so two top captions A then B end up
                        // as B, A, head; bottom captions follow the foot in order.
                        if ((captionCount) > 0)
                        {
                            for (int captionIndex = 0; captionIndex < captions.Count; captionIndex++)
                            {
                                Layout.TableElement caption = (Layout.TableElement)captions[captionIndex];
                                if ((caption.TableStyles.CaptionSide == BoxSide.Inherit))
                                {
                                    ResolveCaptionSide(caption, table.TableStyles.CaptionSide);
                                }

                                switch (caption.TableStyles.CaptionSide)
                                {
                                    case BoxSide.Bottom:
                                        if ((lines is null))
                                        {
                                            lines = new LineList(new LayoutLine(caption));
                                        }
                                        else
                                        {
                                            lines.AppendLine(new LayoutLine(caption));
                                        }

                                        break;
                                    default:
                                        if ((lines is null))
                                        {
                                            lines = new LineList(new LayoutLine(caption));
                                        }
                                        else
                                        {
                                            lines.PrependLine(new LayoutLine(caption));
                                        }

                                        break;
                                }
                                ;
                            }
                        }

                        table.Lines = lines;
                        if ((lines) is not null)
                        {
                            // columnCount must be set before ShrinkOversizedSpans, which compares
                            // each row's span total with it.
                            columnCount = CountColumns(lines);
                            ShrinkOversizedSpans(lines);
                            if ((renumberRows))
                            {
                                // Rows are renumbered from 0 only when a head or foot changed
                                // their order.
                                RenumberRows(lines, 0);
                            }

                            ClampNestedRowSpans(lines);
                        }

                    }

                    if (((table.Lines) != null))
                    {
                        BuildTableStructure(table);
                    }

                    // With marquee on the table or parent, MarqueeDirection sets the order: either
                    // measure then arrange, or arrange and then take the maximum content width as
                    // the non-breakable width. Otherwise the table is measured, then arranged.
                    if (((table.MarqueeEnable == true) || (parent.MarqueeEnable == true)))
                    {
                        table.MarqueeEnable = true;
                        if ((table.MarqueeDirection))
                        {
                            table.GetMaxNonBreakableContentWidth();
                            table.Arrange();
                        }
                        else
                        {
                            table.Arrange();
                            table.MaxNonBreakableContentWidth = table.MaximumContentWidth;
                        }

                    }
                    else
                    {
                        table.GetMaxNonBreakableContentWidth();
                        table.Arrange();
                    }

                    if (header is not null)
                    {
                        table.TheadElement.NonBreakableElementLength = header.NonBreakableElementLength;
                        table.TheadElement.MaxNonBreakableContentWidth = header.MaxNonBreakableContentWidth;
                        table.TheadElement.MaximumContentWidth = header.MaximumContentWidth;
                    }

                }
                else
                {
                    table = null;
                }

            }

            // Undoes the style level added for this table, also when the result is null.
            if ((styleContext.StackList.LevelNumber) > 0)
            {
                styleContext.ElementStackList.Pop(styleContext.StackList.LevelNumber, styleContext);
                styleContext.StackList.PopLevel(styleContext.StackList.LevelNumber);
                styleContext.StackList.LevelNumber -= 1;
            }

            // The last column group entry is set to null rather than removed, so the stack keeps
            // its count.
            if ((colGroupPushed) && ((styleContext.ColGroupStackList.Count) > 0))
            {
                styleContext.ColGroupStackList[styleContext.ColGroupStackList.Count - 1] = null;
            }

            return table;
        }
        /// <summary>
        /// Recurses through sections and trims, with FitRowColSpans, each row whose cell spans sum
        /// to more than columnCount. With 3 columns, spans 2 and 2 sum to 4, so the second becomes
        /// 1.
        /// </summary>
        internal void ShrinkOversizedSpans(LineList? lines)
        {
            if ((lines) != null)
            {
                LineNode lineNode = lines.Head;
                ElementNode node;
                while ((lineNode != null) && (lineNode.Line != null))
                {
                    node = lineNode.Line.Elements.Head;
                    while ((node != null) && (node.Element != null))
                    {
                        BoxLayoutElement element = (BoxLayoutElement)node.Element;
                        int id = element.Id;
                        switch (id)
                        {
                            case 442866842:
                            case 718642778:
                            case 889490394:
                                ShrinkOversizedSpans(element.Lines);
                                break;
                            case 1946:
                                if (SumCellColSpans(element.Lines) > columnCount)
                                {
                                    FitRowColSpans(element.Lines);
                                }

                                break;
                        }
                        ;
                        node = node.Next;
                    }

                    lineNode = lineNode.Next;
                }
            }

        }
    }
}
