/*
 * Turns table column markup (col, colgroup) and a few text elements (dd, dfn, del) into layout
 * elements. Each *Tag class reads its start tag's attributes from the HtmlTokenizer into fields.
 * Each *Element constructor then runs a content parser at once, so the tokenizer is already past
 * the element's content when construction returns. Later, BuildLayoutElement pushes the tag onto
 * the StyleContext, applies the cascaded styles, resolves units, loads any background image and
 * lays out children. Column elements also push their attribute styles as column styles, and
 * ColGroupElement hands each child ColElement its column index before building it.
 */
using System;
using App.Html.Styling;
using Layout;
using Units;

namespace HtmlElements
{
    /// <summary>
    /// A single column declaration inside a table or column group. It is built as a
    /// TableCellElement2 whose styles carry the column's alignment, width and span.
    /// </summary>
    internal class ColElement : TableElementBase
    {
        /// <summary>
        /// The parsed start tag; BuildColumnStyles reads its Align, VAlign, Width and Span.
        /// </summary>
        private ColTag tag;

        private ColContentParser contents;

        /// <summary>
        /// Set from outside before BuildLayoutElement runs; ColGroupElement assigns it from its
        /// running column counter.
        /// </summary>
        private int colIndex;

        /// <summary>
        /// Parsing happens inside the constructor, so creating the element consumes the tokens that
        /// follow the col start tag up to a boundary or its own end tag.
        /// </summary>
        internal ColElement(ColTag tag, HtmlTokenizer tokenizer, ElementList parent)
        {
            this.tag = tag;
            // The content parser forwards start tags, end tags and text to parent, so content
            // found after a col is attached to the enclosing list rather than to this element.
            contents = new ColContentParser(tokenizer, parent);
            contents.Parse();
            ColGroupContent = true;
        }

        internal override ElementList Contents => contents;

        internal override HtmlTagBase HtmlTag => tag;

        internal override bool IsContainer => false;

        /// <summary>
        /// Column number used both as the cell's ColumnIndex and as the index passed to
        /// PushColumnStyles.
        /// </summary>
        internal int ColIndex
        {
            get
            {
                return colIndex;
            }
            set
            {
                colIndex = value;
            }
        }

        internal override HtmlContentKind ContentID => HtmlContentKind.Col;

        /// <summary>
        /// Collects the tag's presentational attributes into one StyleEntry array and pushes it as
        /// column styles. It returns the span declaration so the caller can copy the span count
        /// onto the built cell.
        /// </summary>
        private SpanCountDeclaration BuildColumnStyles(StyleContext context)
        {
            int count = 0;
            TextAlignStyle alignStyle = null;
            AlignAttribute verticalAlignStyle = null;
            ColumnWidth widthStyle = null;
            // The span declaration always gets an entry, and it defaults to 1 when the tag carries
            // no span attribute.
            SpanCountDeclaration span = new SpanCountDeclaration();
            span.SpanCount = 1;
            // count tallies only the attributes actually present, so the array holds no empty
            // slots.
            if (tag.Align != TextAlignKind.NotSet)
            {
                alignStyle = new TextAlignStyle();
                alignStyle.TextAlignValue = new TextAlignValue(tag.Align);
                count++;
            }
            if (tag.VAlign != VerticalAlignKind.None)
            {
                verticalAlignStyle = new AlignAttribute();
                verticalAlignStyle.AlignValue = new VerticalAlignValue(tag.VAlign, Length2.Zero);
                count++;
            }
            // A width whose numeric value is 0 adds no width entry. That includes the tag's
            // default of Auto with value 0.
            if (tag.Width.Value.PropertyValue != 0f)
            {
                // The width is converted to points first; for percentages only the Percentage flag
                // tells the two cases apart afterwards.
                LengthWithAuto widthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(tag.Width));
                if (tag.Width.Value.PropertyUnit == LengthUnit.Percent)
                {
                    widthValue.Percentage = true;
                }
                widthStyle = new ColumnWidth();
                widthStyle.WidthValue = widthValue;
                count++;
            }
            // int.MinValue is the tag's marker for an absent span attribute. A span the tag mapped
            // to 0 is copied as 0, not replaced by 1.
            if (tag.Span != int.MinValue)
            {
                span.SpanCount = tag.Span;
            }
            // One extra slot for the span entry, which is always written last.
            count++;
            // Example: align and width set but no valign gives count 3 and entries [align, width,
            // span].
            StyleEntry[] entries = new StyleEntry[count];
            int index = 0;
            if (alignStyle != null)
            {
                entries[index] = new StyleEntry(1982903832, alignStyle);
                index++;
            }
            if (verticalAlignStyle != null)
            {
                entries[index] = new StyleEntry(202920309, verticalAlignStyle);
                index++;
            }
            if (widthStyle != null)
            {
                entries[index] = new StyleEntry(795562982, widthStyle);
                index++;
            }
            // index here equals count - 1, so the span entry fills the last slot whichever
            // optional entries were skipped.
            entries[index] = new StyleEntry(9705568, span);
            StyleEntry2 attributes = new StyleEntry2(entries);
            // The entry keys 9705568 and 795562982 match the attribute keys the tag parsers use
            // for span and width.
            context.PushColumnStyles(HtmlTag.HashName, attributes, ColIndex, 1);
            return span;
        }

        /// <summary>
        /// Builds the column's layout cell. Column styles are pushed first, then box and text
        /// styles are applied, font size and line height adjusted and units resolved. The span is
        /// copied onto the cell's TextStyle at the end.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            TableCellElement2 cell = new TableCellElement2();
            cell.ParentLayoutElement = parent;
            // TableIndex comes from the base class; ColumnIndex takes whatever ColIndex was set to
            // before this call.
            cell.TableIndex = TableIndex;
            cell.ColumnIndex = colIndex;
            // BuildColumnStyles must run before ApplyBoxStyles and ApplyStyles so the pushed
            // column attributes are in the context when styles are applied.
            SpanCountDeclaration span = BuildColumnStyles(context);
            // A second push, this time of the tag itself, at the same column index.
            context.PushColumnStyles(HtmlTag, ColIndex, 1);
            context.ApplyBoxStyles(cell);
            context.ApplyStyles(cell);
            StyleResolver.AdjustFontSize(cell);
            StyleResolver.UpdateLineHeight(cell, context);
            // Styles is cast through object to TextStyle; ColSpan is later set on this object.
            TextStyle style = (TextStyle)(object)cell.Styles;
            UnitResolver.ResolveAllUnits(style, cell.BoxStyles, false);
            // A background image is loaded only when the background style belongs to this cell
            // itself and names a URL.
            if (cell.BoxStyles.Background.IsOwnStyle && cell.BoxStyles.Background.ImageUrl != null)
            {
                cell.BackgroundImageResource = ImageCache.LoadImage(context, cell.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            // ColGroupElement reads this ColSpan to advance its column counter past this col.
            style.ColSpan = span.SpanCount;
            return cell;
        }
    }

    /// <summary>
    /// Parses what follows a col start tag. It stops at any boundary start tag or at the col end
    /// tag and passes everything else to the parent list.
    /// </summary>
    internal class ColContentParser : ElementList
    {
        private ElementList parent;

        internal ColContentParser(HtmlTokenizer tokenizer, ElementList parent) : base(tokenizer)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Each iteration saves the tokenizer position before reading. A token that ends the col
        /// can then be pushed back with SetPosition for the enclosing parser to handle.
        /// </summary>
        protected internal override void Parse()
        {
            while (!Parser.IsEmpty)
            {
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // Boundary start tags end the col without being consumed. The list includes
                    // 165445 (ColTag.HashName), so a following col start tag closes this one.
                    if (IsBoundaryTag(Parser.TagName))
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    HandleStartTag(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    // This end tag is un-read so an outer parser sees it too.
                    if (Parser.TagName == 144937050)
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    // 165445 is ColTag.HashName; the col's own end tag is consumed and ends
                    // parsing.
                    if (Parser.TagName == 165445)
                    {
                        break;
                    }
                    // All other end tags are handed to the parent list unconsumed by this parser's
                    // state.
                    parent.HandleEndTag(Parser.TagName);
                }
                else if (Parser.TextContent)
                {
                    parent.HandleText();
                }
            }
        }

        /// <summary>
        /// Non-boundary start tags inside a col are added to the parent list, not to this one, so a
        /// col's own Contents stays empty.
        /// </summary>
        protected internal override void HandleStartTag(int tagName)
        {
            parent.HandleStartTag(tagName);
        }

        /// <summary>
        /// Differs from ColGroupContentParser's list only by also containing 165445, the col tag.
        /// </summary>
        private bool IsBoundaryTag(int tagName)
        {
            switch (tagName)
            {
                default:
                    return false;
                case 1946:
                case 3034:
                case 3418:
                case 165445:
                case 144937050:
                case 258605815:
                case 442866842:
                case 506116087:
                case 718642778:
                case 889490394:
                    return true;
            }
        }
    }

    /// <summary>
    /// A column group. It pushes its own column styles, builds a layout element for each child col
    /// in order, and records the column index that follows the group.
    /// </summary>
    internal class ColGroupElement : TableElementBase
    {
        private ColGroupTag tag;

        private ColGroupContentParser contents;

        /// <summary>
        /// First column covered by the group; used for the cell, the pushed styles and as the start
        /// of the child index count.
        /// </summary>
        private int startColumnIndex;

        /// <summary>
        /// Column right after the group, valid after BuildLayoutElement has run; a table builder
        /// can start the next group there.
        /// </summary>
        private int nextColumnIndex;

        /// <summary>
        /// Layout elements built for the child cols, in document order. The list is appended to on
        /// every BuildLayoutElement call and never cleared.
        /// </summary>
        private System.Collections.Generic.List<LayoutElement> colElements = new System.Collections.Generic.List<LayoutElement>();

        /// <summary>
        /// As with ColElement, the content parser runs here and consumes the group's child col
        /// tags, creating a ColElement for each.
        /// </summary>
        internal ColGroupElement(ColGroupTag tag, HtmlTokenizer tokenizer, ElementList parent, StyleContext context)
        {
            this.tag = tag;
            contents = new ColGroupContentParser(tokenizer, parent, context);
            contents.Parse();
            ColGroupContent = true;
        }

        internal override ElementList Contents => contents;

        internal override HtmlTagBase HtmlTag => tag;

        internal override bool IsContainer => false;

        internal System.Collections.Generic.List<LayoutElement> ColElements => colElements;

        internal override HtmlContentKind ContentID => HtmlContentKind.ColGroup;

        /// <summary>
        /// Example: start 2 with child spans 1 and 3 gives 6; start 2 with no children and span 4
        /// also gives 6.
        /// </summary>
        internal int NextColumnIndex => nextColumnIndex;

        /// <summary>
        /// Same construction as ColElement.BuildColumnStyles, but it reads ColGroupTag and pushes
        /// at startColumnIndex with 0 as the last argument instead of 1.
        /// </summary>
        private SpanCountDeclaration BuildColumnStyles(StyleContext context)
        {
            int count = 0;
            TextAlignStyle alignStyle = null;
            AlignAttribute verticalAlignStyle = null;
            ColumnWidth widthStyle = null;
            SpanCountDeclaration span = new SpanCountDeclaration();
            span.SpanCount = 1;
            if (tag.Align != TextAlignKind.NotSet)
            {
                alignStyle = new TextAlignStyle();
                alignStyle.TextAlignValue = new TextAlignValue(tag.Align);
                count++;
            }
            if (tag.VAlign != VerticalAlignKind.None)
            {
                verticalAlignStyle = new AlignAttribute();
                verticalAlignStyle.AlignValue = new VerticalAlignValue(tag.VAlign, Length2.Zero);
                count++;
            }
            // Zero width means no width entry, including the tag's default Auto 0.
            if (tag.Width.Value.PropertyValue != 0f)
            {
                LengthWithAuto widthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(tag.Width));
                // A percentage width is flagged; the value is still the one converted to points
                // above.
                if (tag.Width.Value.PropertyUnit == LengthUnit.Percent)
                {
                    widthValue.Percentage = true;
                }
                widthStyle = new ColumnWidth();
                widthStyle.WidthValue = widthValue;
                count++;
            }
            if (tag.Span != int.MinValue)
            {
                span.SpanCount = tag.Span;
            }
            // The span slot is always added; with no attributes at all, entries holds just a span
            // of 1.
            count++;
            StyleEntry[] entries = new StyleEntry[count];
            int index = 0;
            if (alignStyle != null)
            {
                entries[index] = new StyleEntry(1982903832, alignStyle);
                index++;
            }
            if (verticalAlignStyle != null)
            {
                entries[index] = new StyleEntry(202920309, verticalAlignStyle);
                index++;
            }
            if (widthStyle != null)
            {
                entries[index] = new StyleEntry(795562982, widthStyle);
                index++;
            }
            entries[index] = new StyleEntry(9705568, span);
            StyleEntry2 attributes = new StyleEntry2(entries);
            context.PushColumnStyles(HtmlTag.HashName, attributes, startColumnIndex, 0);
            return span;
        }

        /// <summary>
        /// Builds the group cell first, then each child col with the group cell as parent. Children
        /// therefore see the group's pushed column styles when their own styles are applied.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            TableCellElement2 cell = new TableCellElement2();
            cell.ParentLayoutElement = parent;
            cell.TableIndex = TableIndex;
            cell.ColumnIndex = startColumnIndex;
            SpanCountDeclaration span = BuildColumnStyles(context);
            context.PushColumnStyles(HtmlTag, startColumnIndex, 0);
            context.ApplyBoxStyles(cell);
            context.ApplyStyles(cell);
            StyleResolver.AdjustFontSize(cell);
            StyleResolver.UpdateLineHeight(cell, context);
            TextStyle style = (TextStyle)(object)cell.Styles;
            UnitResolver.ResolveAllUnits(style, cell.BoxStyles, false);
            if (cell.BoxStyles.Background.IsOwnStyle && cell.BoxStyles.Background.ImageUrl != null)
            {
                cell.BackgroundImageResource = ImageCache.LoadImage(context, cell.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
            }
            style.ColSpan = span.SpanCount;
            // columnIndex is the running counter handed to each child col and advanced by that
            // col's resolved span.
            int columnIndex = 0;
            columnIndex = startColumnIndex;
            nextColumnIndex = columnIndex;
            LayoutElement colElement = null;
            // When children exist, the group's own span attribute does not advance the counter;
            // only the children's spans do.
            if (Contents != null && Contents.Count > 0)
            {
                for (int i = 0; i < Contents.Count; i++)
                {
                    ((ColElement)Contents[i]).ColIndex = columnIndex;
                    // ColIndex was just set from the counter. Children made by AddCol are
                    // ColElement instances, which the cast relies on.
                    colElement = Contents[i].BuildLayoutElement(context, cell);
                    // Borders of each col are collapsed against the group cell.
                    CollapseAllBorders(colElement, cell);
                    colElements.Add(colElement);
                    // Reads back the ColSpan the child set at the end of its BuildLayoutElement.
                    // Example: spans 1, 2, 1 from start 0 give indexes 0, 1, 3 and end at 4.
                    columnIndex += ((TextStyle)colElement.Styles).ColSpan;
                }
                nextColumnIndex = columnIndex;
            }
            else
            {
                // A group without child cols covers exactly its own span, e.g. span 3 from start 0
                // gives next 3.
                nextColumnIndex += span.SpanCount;
            }
            return cell;
        }
    }

    /// <summary>
    /// Parses the content of a colgroup. Col start tags become child ColElements, and other content
    /// goes to the parent list.
    /// </summary>
    internal class ColGroupContentParser : ElementList
    {
        private ElementList parent;

        private StyleContext styleContext;

        internal ColGroupContentParser(HtmlTokenizer tokenizer, ElementList parent, StyleContext context) : base(tokenizer)
        {
            this.parent = parent;
            styleContext = context;
        }

        /// <summary>
        /// Positions are saved per token so boundary tags can be pushed back for the enclosing
        /// table parser.
        /// </summary>
        protected internal override void Parse()
        {
            while (!Parser.IsEmpty)
            {
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    if (IsBoundaryTag(Parser.TagName))
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    HandleStartTag(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    // Un-read and stop, as in ColContentParser.
                    if (Parser.TagName == 144937050)
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    // 506116087 is ColGroupTag.HashName; the group's end tag is consumed and ends
                    // parsing.
                    if (Parser.TagName == 506116087)
                    {
                        break;
                    }
                    parent.HandleEndTag(Parser.TagName);
                }
                else if (Parser.TextContent)
                {
                    parent.HandleText();
                }
            }
        }

        /// <summary>
        /// 165445 (ColTag.HashName) is not in this parser's boundary list, so col start tags reach
        /// here and are added as children.
        /// </summary>
        protected internal override void HandleStartTag(int tagName)
        {
            if (tagName == 165445)
            {
                // The ColTag constructor reads the col's attributes from the tokenizer before the
                // ColElement parses what follows.
                AddCol(new ColTag(Parser, styleContext));
            }
            else
            {
                parent.HandleStartTag(tagName);
            }
        }

        /// <summary>
        /// Contains 506116087 (ColGroupTag.HashName), so another colgroup start tag closes the
        /// current group.
        /// </summary>
        private bool IsBoundaryTag(int tagName)
        {
            switch (tagName)
            {
                default:
                    return false;
                case 1946:
                case 3034:
                case 3418:
                case 144937050:
                case 258605815:
                case 442866842:
                case 506116087:
                case 718642778:
                case 889490394:
                    return true;
            }
        }

        /// <summary>
        /// The new col is given this group's parent list, so anything the col forwards goes to the
        /// table's list, not to the group.
        /// </summary>
        private void AddCol(ColTag tag)
        {
            ColElement node = new ColElement(tag, Parser, parent);
            Add(node);
        }
    }

    /// <summary>
    /// Attributes of a colgroup start tag. Each attribute is taken from its first occurrence only,
    /// with sentinel defaults marking the ones that are absent.
    /// </summary>
    internal class ColGroupTag : HtmlTagBase
    {
        private TextAlignKind align = TextAlignKind.NotSet;

        private VerticalAlignKind verticalAlign;

        /// <summary>
        /// int.MinValue means no span attribute was read.
        /// </summary>
        private int span = int.MinValue;

        /// <summary>
        /// Auto with value 0 converts to zero points, which is what lets the first non-zero width
        /// attribute be taken.
        /// </summary>
        private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));

        /// <summary>
        /// Leaves all defaults in place, so BuildColumnStyles yields only a span entry of 1.
        /// </summary>
        internal ColGroupTag()
        {
        }

        /// <summary>
        /// Reads attributes until the tag end, dispatching on the attribute-name key. Unhandled
        /// attributes go through ReadAttribute, and the tokenizer is finally moved past the tag's
        /// closing bracket.
        /// </summary>
        internal ColGroupTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                // Only the first id is kept; later ones fall through without being read here.
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string style = tokenizer.ReadAttributeValueUntilQuote();
                        if (style != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
                        }
                    }
                    break;
                // Matching is case-insensitive, and any unrecognized non-null value becomes Left.
                case 623704577:
                    if (align == TextAlignKind.NotSet)
                    {
                        string alignText = tokenizer.ReadAttributeValue();
                        if (alignText != null)
                        {
                            switch (alignText.ToLower())
                            {
                            case "left":
                                align = TextAlignKind.Left;
                                break;
                            case "right":
                                align = TextAlignKind.Right;
                                break;
                            case "center":
                                align = TextAlignKind.Center;
                                break;
                            case "justify":
                                align = TextAlignKind.Justify;
                                break;
                            default:
                                align = TextAlignKind.Left;
                                break;
                            }
                        }
                    }
                    break;
                // A read value of int.MaxValue is stored as 0, which BuildColumnStyles then passes
                // on as a span of 0.
                case 9705568:
                    if (span == int.MinValue)
                    {
                        span = tokenizer.ReadIntegerAttribute();
                    }
                    // This check also runs when an earlier span was already stored, but only a
                    // stored int.MaxValue is changed.
                    if (span == int.MaxValue)
                    {
                        span = 0;
                    }
                    break;
                case 188645405:
                    // The field starts at the enum's default value; this branch reads the value
                    // only while it equals None, and unrecognized text becomes Middle.
                    if (verticalAlign == VerticalAlignKind.None)
                    {
                        string verticalAlignText = tokenizer.ReadAttributeValue();
                        if (verticalAlignText != null)
                        {
                            switch (verticalAlignText.ToLower())
                            {
                            case "top":
                                verticalAlign = VerticalAlignKind.Top;
                                break;
                            case "middle":
                                verticalAlign = VerticalAlignKind.Middle;
                                break;
                            case "bottom":
                                verticalAlign = VerticalAlignKind.Bottom;
                                break;
                            case "baseline":
                                verticalAlign = VerticalAlignKind.Baseline;
                                break;
                            default:
                                verticalAlign = VerticalAlignKind.Middle;
                                break;
                            }
                        }
                    }
                    break;
                // A width is accepted while the current one converts to zero points. A width of
                // "0" therefore lets a later width attribute replace it.
                case 795562982:
                    if (Length2.Equal(UnitResolver.GetValueInPoints(width), Length2.Zero))
                    {
                        string text = tokenizer.ReadAttributeValue();
                        if (text != null && text.Length > 0)
                        {
                            width = new StyleValueHolder(context.Parser.ParseLength(text.ToLower()));
                            // Units other than pixel or percent keep their number but are
                            // relabeled as pixels. If ParseLength returns 50 in another unit, the
                            // stored width is 50 pixels.
                            if (width.Value.PropertyUnit != LengthUnit.Pixel && width.Value.PropertyUnit != LengthUnit.Percent)
                            {
                                width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, width.Value.PropertyValue));
                            }
                        }
                    }
                    break;
                default:
                    ReadAttribute(tokenizer);
                    break;
                }
            }
            // Moves the tokenizer past the rest of the start tag so the content parser starts at
            // the following token.
            tokenizer.SkipToTagClose();
        }

        internal TextAlignKind Align => align;

        internal int Span => span;

        internal VerticalAlignKind VAlign => verticalAlign;

        internal StyleValueHolder Width => width;

        internal override int HashName => 506116087;

        internal override string Name => "colgroup";
    }

    /// <summary>
    /// Attributes of a col start tag. Align and valign parsing is shared through ColumnTagBase, and
    /// the span and width rules match ColGroupTag.
    /// </summary>
    internal class ColTag : ColumnTagBase
    {
        private int span = int.MinValue;

        private StyleValueHolder width = new StyleValueHolder(new LengthValue2(LengthUnit.Auto, 0f));

        /// <summary>
        /// Same attribute loop as ColGroupTag, ending with the tokenizer moved past the tag close.
        /// </summary>
        internal ColTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string style = tokenizer.ReadAttributeValueUntilQuote();
                        if (style != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(style.ToCharArray(), 0, style.Length));
                        }
                    }
                    break;
                // Delegates to ColumnTagBase, which keeps the first align value and maps unknown
                // text to Left.
                case 623704577:
                    ParseAlign(tokenizer);
                    break;
                case 9705568:
                    // First span wins; int.MaxValue is mapped to 0 below.
                    if (span == int.MinValue)
                    {
                        span = tokenizer.ReadIntegerAttribute();
                    }
                    if (span == int.MaxValue)
                    {
                        span = 0;
                    }
                    break;
                case 188645405:
                    ParseVerticalAlign(tokenizer);
                    break;
                case 795562982:
                    // Width is taken while the current value is zero points; other units are
                    // relabeled as pixels with the same number.
                    if (Length2.Equal(UnitResolver.GetValueInPoints(width), Length2.Zero))
                    {
                        string text = tokenizer.ReadAttributeValue();
                        if (text != null && text.Length > 0)
                        {
                            width = new StyleValueHolder(context.Parser.ParseLength(text.ToLower()));
                            if (width.Value.PropertyUnit != LengthUnit.Pixel && width.Value.PropertyUnit != LengthUnit.Percent)
                            {
                                width = new StyleValueHolder(new LengthValue2(LengthUnit.Pixel, width.Value.PropertyValue));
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

        internal int Span => span;

        internal StyleValueHolder Width => width;

        internal override int HashName => 165445;

        internal override string Name => "col";
    }

    /// <summary>
    /// Shared align and vertical-align state for column tags, filled by the Parse* helpers during
    /// tag parsing.
    /// </summary>
    internal abstract class ColumnTagBase : HtmlTagBase
    {
        private TextAlignKind align = TextAlignKind.NotSet;

        private VerticalAlignKind verticalAlign;

        public ColumnTagBase()
        {
        }

        /// <summary>
        /// Reads the value only while align is still NotSet, so the first align attribute wins.
        /// Case is ignored, and unknown text falls back to Left.
        /// </summary>
        internal void ParseAlign(HtmlTokenizer tokenizer)
        {
            if (align == TextAlignKind.NotSet)
            {
                string text = tokenizer.ReadAttributeValue();
                if (text != null)
                {
                    switch (text.ToLower())
                    {
                    default:
                        align = TextAlignKind.Left;
                        break;
                    case "left":
                        align = TextAlignKind.Left;
                        break;
                    case "right":
                        align = TextAlignKind.Right;
                        break;
                    case "center":
                        align = TextAlignKind.Center;
                        break;
                    case "justify":
                        align = TextAlignKind.Justify;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads only while the field equals None; matching ignores case and unknown text falls
        /// back to Middle.
        /// </summary>
        internal void ParseVerticalAlign(HtmlTokenizer tokenizer)
        {
            if (verticalAlign == VerticalAlignKind.None)
            {
                string text = tokenizer.ReadAttributeValue();
                if (text != null)
                {
                    switch (text.ToLower())
                    {
                    default:
                        verticalAlign = VerticalAlignKind.Middle;
                        break;
                    case "top":
                        verticalAlign = VerticalAlignKind.Top;
                        break;
                    case "middle":
                        verticalAlign = VerticalAlignKind.Middle;
                        break;
                    case "bottom":
                        verticalAlign = VerticalAlignKind.Bottom;
                        break;
                    case "baseline":
                        verticalAlign = VerticalAlignKind.Baseline;
                        break;
                    }
                }
            }
        }

        internal TextAlignKind Align => align;

        internal VerticalAlignKind VAlign => verticalAlign;
    }

    /// <summary>
    /// A definition description. It is laid out as a container block whose left margin defaults to
    /// 30 when no left margin is set.
    /// </summary>
    internal class DdElement : HtmlLayoutNode
    {
        private DdTag tag;

        private DdContentParser contents;

        /// <summary>
        /// Starts true, unlike DfnElement and DelElement whose flag starts false.
        /// </summary>
        private bool isContainer = true;

        /// <summary>
        /// The base receives null; the element list is passed to the content parser instead, which
        /// parses immediately.
        /// </summary>
        internal DdElement(ListTagBase list, DdTag tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
        {
            this.tag = tag;
            contents = new DdContentParser(list, tokenizer, elements, context);
            contents.Parse();
        }

        internal override ElementList Contents => contents;

        internal override HtmlTagBase HtmlTag => tag;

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
        /// Pushes the tag, applies styles, and handles display none and inline-block. It then lays
        /// out the children with LayoutContainerElement and pops the context level at the end.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            DefinitionDescriptionElement element = new DefinitionDescriptionElement();
            context.PushElement(HtmlTag);
            context.ApplyStyles(element);
            TextStyle style = (TextStyle)element.Styles;
            element.BoxStyles.Border.TextColor = style.TextColor;
            context.ApplyBoxStyles(element);
            BoxStyle boxStyles = element.BoxStyles;
            bool visible = true;
            bool holdElementWidth = false;
            // display none makes the method return null and mark the level as not added.
            // inline-block keeps the element's width during unit resolution.
            DisplayKind? display = boxStyles.Display;
            if (display.HasValue)
            {
                switch (display.GetValueOrDefault())
                {
                case DisplayKind.None:
                    element = null;
                    visible = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.InlineBlock:
                    holdElementWidth = true;
                    break;
                }
            }
            if (visible)
            {
                element.ParentLayoutElement = parent;
                StyleResolver.AdjustFontSize(element);
                StyleResolver.UpdateLineHeight(element, context);
                // The 30 default applies when no margin was set at all or when the left margin is
                // still the default. A left margin from a stylesheet is kept.
                if (!element.BoxStyles.IsMargin || element.BoxStyles.Margin.IsDefaultLeft)
                {
                    element.BoxStyles.Margin.Left = Length2.FromSingle(30f);
                    element.BoxStyles.IsMargin = true;
                }
                UnitResolver.ResolveAllUnits(style, element.BoxStyles, holdElementWidth);
                if (element.BoxStyles.Background.IsOwnStyle && element.BoxStyles.Background.ImageUrl != null)
                {
                    element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
                }
                LayoutContainerElement(element, context);
            }
            // Runs even for display none, so the context level is popped whether or not an element
            // was built.
            if (context.StackList.LevelNumber > 0)
            {
                context.ElementStackList.Pop(context.StackList.LevelNumber, context);
                context.StackList.PopLevel(context.StackList.LevelNumber);
                context.StackList.LevelNumber--;
            }
            return element;
        }
    }

    /// <summary>
    /// Parses a dd's content into its own list. A new dd-level start tag, or the enclosing list's
    /// end tag, ends it without being consumed.
    /// </summary>
    internal class DdContentParser : ElementList
    {
        private ListTagBase list;

        internal DdContentParser(ListTagBase list, HtmlTokenizer tokenizer, ElementList2 elements, StyleContext context) : base(tokenizer, elements, context)
        {
            this.list = list;
        }

        /// <summary>
        /// Positions are saved before each token so terminating tags can be handed back to the list
        /// parser.
        /// </summary>
        protected internal override void Parse()
        {
            while (!Parser.IsEmpty)
            {
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // 3445 is DdTag.HashName, so a following dd start tag (or 1717) ends this dd
                    // and is left for the list to read.
                    if (Parser.TagName == 1717 || Parser.TagName == 3445)
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    HandleStartTag(Parser.TagName);
                    // Unlike the col parsers, start tags are handled by this list itself, so
                    // children become part of the dd.
                    AddChildElement(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    // The enclosing list's end tag also closes the dd and is pushed back so the
                    // list parser sees it.
                    if (list != null && list.HashName == Parser.TagName)
                    {
                        Parser.SetPosition(position);
                        break;
                    }
                    // A dd end tag (or 1717) is consumed and ends the dd.
                    if (Parser.TagName == 1717 || Parser.TagName == 3445)
                    {
                        break;
                    }
                    HandleEndTag(Parser.TagName);
                }
                else if (Parser.TextContent)
                {
                    HandleText();
                }
            }
        }
    }

    /// <summary>
    /// Reads only id, class and inline style from a dd start tag; other attributes go through
    /// ReadAttribute.
    /// </summary>
    internal class DdTag : HtmlTagBase
    {
        internal DdTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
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

        internal override int HashName => 3445;

        internal override string Name => "dd";
    }

    /// <summary>
    /// Inline definition term. It is laid out as a paragraph element whose font is made italic
    /// unless its styles set their own font style.
    /// </summary>
    internal class DfnElement : HtmlLayoutNode
    {
        private DfnTag tag;

        private BodyContentParser contents;

        private bool isContainer;

        /// <summary>
        /// Always true here, so box styles are applied on every build.
        /// </summary>
        private bool applyBoxStyles = true;

        internal DfnElement(DfnTag tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
        {
            this.tag = tag;
            contents = new BodyContentParser(tokenizer, elements, context);
            contents.Parse();
        }

        internal override ElementList Contents => contents;

        internal override HtmlTagBase HtmlTag => tag;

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
        /// Pushes the tag, applies styles and handles display none and inline-block. It then pushes
        /// a second entry carrying the element's properties, sets italic, resolves units and lays
        /// out the children.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            ParagraphElement2 element = new ParagraphElement2();
            context.PushElement(HtmlTag);
            context.ApplyStyles(element);
            TextStyle style = (TextStyle)element.Styles;
            element.BoxStyles.Border.TextColor = style.TextColor;
            if (applyBoxStyles)
            {
                context.ApplyBoxStyles(element);
            }
            bool visible = true;
            bool holdElementWidth = false;
            BoxStyle boxStyles = element.BoxStyles;
            DisplayKind? display = boxStyles.Display;
            if (display.HasValue)
            {
                switch (display.GetValueOrDefault())
                {
                case DisplayKind.None:
                    element = null;
                    visible = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.InlineBlock:
                    holdElementWidth = true;
                    break;
                }
            }
            // Only the visible path sets LevelAdded to true; display none sets it to false above.
            if (visible)
            {
                context.LevelAdded = true;
                element.ParentLayoutElement = parent;
                // The element's properties go into a one-entry StyleEntry2 under key 6968946 and
                // are pushed under the tag's HashName.
                ResourceReference properties = StyleResolver.GetElementProperties(element);
                StyleEntry2 attribs = new StyleEntry2(new StyleEntry[] { new StyleEntry(6968946, properties) });
                context.PushElement(HtmlTag.HashName, attribs);
                // Italic is set after the styles are applied, unless the element sets a font style
                // of its own.
                if (style.Font.IsDefaultFontStyle || !element.IsOwnStyle)
                {
                    style.Font.Style = Core.BelleTor.PageElements.Html.FontStyleKind.Italic;
                }
                StyleResolver.AdjustFontSize(element);
                StyleResolver.UpdateLineHeight(element, context);
                UnitResolver.ResolveAllUnits(style, boxStyles, holdElementWidth);
                // Unlike DdElement, the image is loaded whenever a URL is present, without
                // checking IsOwnStyle.
                if (boxStyles.Background.ImageUrl != null)
                {
                    element.BackgroundImageResource = ImageCache.LoadImage(context, boxStyles.Background.ImageUrl, context.BaseHtmlPath);
                }
                LayoutElement(element, context);
            }
            // The level is popped on both paths, including when display none returns null.
            if (context.StackList.LevelNumber > 0)
            {
                context.ElementStackList.Pop(context.StackList.LevelNumber, context);
                context.StackList.PopLevel(context.StackList.LevelNumber);
                context.StackList.LevelNumber--;
            }
            return element;
        }
    }

    /// <summary>
    /// Inline deleted text. It is laid out as an inline paragraph with line-through added to its
    /// text decoration.
    /// </summary>
    internal class DelElement : HtmlLayoutNode
    {
        private DelTag tag;

        private BodyContentParser contents;

        private bool isContainer;

        private bool applyBoxStyles = true;

        internal DelElement(DelTag tag, ElementList2 elements, HtmlTokenizer tokenizer, StyleContext context) : base((ElementList2)null)
        {
            this.tag = tag;
            contents = new BodyContentParser(tokenizer, elements, context);
            contents.Parse();
        }

        internal override ElementList Contents => contents;

        internal override HtmlTagBase HtmlTag => tag;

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
        /// Same style and display handling as DfnElement, without the extra properties push. The
        /// text decoration is then adjusted before the children are laid out.
        /// </summary>
        internal override LayoutElement BuildLayoutElement(StyleContext context, LayoutElement parent)
        {
            InlineParagraphElement element = new InlineParagraphElement();
            context.PushElement(HtmlTag);
            context.ApplyStyles(element);
            TextStyle style = (TextStyle)element.Styles;
            element.BoxStyles.Border.TextColor = style.TextColor;
            if (applyBoxStyles)
            {
                context.ApplyBoxStyles(element);
            }
            bool visible = true;
            bool holdElementWidth = false;
            DisplayKind? display = element.BoxStyles.Display;
            if (display.HasValue)
            {
                switch (display.GetValueOrDefault())
                {
                case DisplayKind.None:
                    element = null;
                    visible = false;
                    context.LevelAdded = false;
                    break;
                case DisplayKind.InlineBlock:
                    holdElementWidth = true;
                    break;
                }
            }
            if (visible)
            {
                element.ParentLayoutElement = parent;
                StyleResolver.AdjustFontSize(element);
                StyleResolver.UpdateLineHeight(element, context);
                UnitResolver.ResolveAllUnits(style, element.BoxStyles, holdElementWidth);
                // The image is loaded whenever a URL is present, regardless of IsOwnStyle.
                if (element.BoxStyles.Background.ImageUrl != null)
                {
                    element.BackgroundImageResource = ImageCache.LoadImage(context, element.BoxStyles.Background.ImageUrl, context.BaseHtmlPath);
                }
                // Line-through is added to the first decoration. A plain default none becomes
                // line-through, while an explicit none is kept. Underline or overline that were
                // set explicitly get line-through appended as an extra entry, for example
                // [Underline] becoming [Underline, LineThrough]. Any other value is replaced
                // with line-through.
                switch (style.TextDecoration[0])
                {
                case TextDecorationKind.None:
                    if (style.IsDefaultTextDecoration)
                    {
                        style.TextDecoration[0] = TextDecorationKind.LineThrough;
                    }
                    break;
                default:
                    style.TextDecoration[0] = TextDecorationKind.LineThrough;
                    break;
                case TextDecorationKind.Underline:
                case TextDecorationKind.Overline:
                    {
                        if (!style.IsDefaultTextDecoration && style.TextDecoration.Length >= 1)
                        {
                            TextDecorationKind[] decorations = new TextDecorationKind[style.TextDecoration.Length + 1];
                            Array.Copy(style.TextDecoration, 0, decorations, 0, style.TextDecoration.Length);
                            int index = 0;
                            index = style.TextDecoration.Length;
                            decorations[index] = TextDecorationKind.LineThrough;
                            style.TextDecoration = decorations;
                        }
                        break;
                    }
                }
                LayoutElement(element, context);
            }
            // Runs on both paths, so a display-none del still pops its level.
            if (context.StackList.LevelNumber > 0)
            {
                context.ElementStackList.Pop(context.StackList.LevelNumber, context);
                context.StackList.PopLevel(context.StackList.LevelNumber);
                context.StackList.LevelNumber--;
            }
            return element;
        }
    }

    /// <summary>
    /// Reads only id, class and inline style; other attributes go through ReadAttribute.
    /// </summary>
    internal class DelTag : HtmlTagBase
    {
        internal DelTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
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

        internal override int HashName => 164405;

        internal override string Name => "del";
    }

    /// <summary>
    /// Same attribute handling as DelTag, with its own HashName and name.
    /// </summary>
    internal class DfnTag : HtmlTagBase
    {
        internal DfnTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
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

        internal override int HashName => 154805;

        internal override string Name => "dfn";
    }

    /// <summary>
    /// Parses exactly like UlTag and differs only in HashName and Name, so dir lists accept the
    /// same type values as ul.
    /// </summary>
    internal class DirTag : UlTag
    {
        internal DirTag(HtmlTokenizer tokenizer, StyleContext context) : base(tokenizer, context)
        {
        }

        internal override int HashName => 123893;

        internal override string Name => "dir";
    }

    /// <summary>
    /// Reads id, class, inline style and the list marker type. Other attributes are skipped with
    /// SkipAttributeValue rather than ReadAttribute.
    /// </summary>
    internal class UlTag : ListTagBase
    {
        internal UlTag(HtmlTokenizer tokenizer, StyleContext context)
        {
            while (!tokenizer.IsTagEnd())
            {
                switch (tokenizer.ReadAttributeName())
                {
                case 3407:
                    if (ID == null)
                    {
                        ID = tokenizer.ReadIdentifierValue();
                    }
                    break;
                case 545266181:
                    if (ClassRule == null)
                    {
                        ClassRule = tokenizer.ReadClassList();
                    }
                    break;
                case 144877216:
                    if (InlineStyle == null)
                    {
                        string text = tokenizer.ReadAttributeValueUntilQuote();
                        if (text != null)
                        {
                            InlineStyle = new StyleEntry2(context.ParseInline(text.ToCharArray(), 0, text.Length));
                        }
                    }
                    break;
                // Only the first type attribute is taken, while StyleType is still NotSet.
                case 2235034:
                    if (StyleType == ListMarkerStyle.NotSet)
                    {
                        // The raw value is matched without lowercasing. "SQUARE", a null value or
                        // any unknown text therefore falls to the default and becomes Disc.
                        switch (tokenizer.ReadAttributeValue())
                        {
                        default:
                            StyleType = ListMarkerStyle.Disc;
                            break;
                        case "disc":
                            StyleType = ListMarkerStyle.Disc;
                            break;
                        case "square":
                            StyleType = ListMarkerStyle.Square;
                            break;
                        case "circle":
                            StyleType = ListMarkerStyle.Circle;
                            break;
                        }
                    }
                    break;
                default:
                    tokenizer.SkipAttributeValue();
                    break;
                }
            }
            tokenizer.SkipToTagClose();
        }

        internal override int HashName => 2595;

        internal override string Name => "ul";
    }

    /// <summary>
    /// Holds the list marker style shared by list tags; NotSet means no type attribute has been
    /// read yet.
    /// </summary>
    internal abstract class ListTagBase : HtmlTagBase
    {
        private ListMarkerStyle styleType = ListMarkerStyle.NotSet;

        internal ListTagBase()
        {
        }

        internal ListMarkerStyle StyleType
        {
            get
            {
                return styleType;
            }
            set
            {
                styleType = value;
            }
        }
    }
}
