/*
 * Collects the children of a table from the token stream into this list, building cells, rows,
 * sections, captions and column elements as their start tags appear. ParseContents runs the loop
 * and HandleStartTag chooses what to construct. Text and unmatched end tags go to a separate
 * inline list, and every constructed child also receives that list. Cells found outside a row
 * gather in a pending row, which is added when an explicit row starts or when the table or input
 * ends.
 */
namespace HtmlElements
{
    using HtmlElements;
    using Layout;
    using App.Html.Styling;
    internal class TableContentBuilder : ElementList
    {
        /// <summary>
        /// Shared by every child built here and the target for stray text and end tags; built from
        /// the parent list and style context given to the constructor.
        /// </summary>
        private ElementList inlineContents;
        private StyleContext styleContext;
        /// <summary>
        /// Row created implicitly for cells outside any row; null while no such cells are waiting.
        /// </summary>
        private TableRowElement2 pendingRow;
        internal TableContentBuilder(HtmlTokenizer tokenizer, ElementList2 parentList, StyleContext context) : base(tokenizer)
        {
            styleContext = context;
            inlineContents = new ElementList(tokenizer, parentList, context);
        }
        protected internal override void ParseContents()
        {
            while (!Parser.IsEmpty)
            {
                // Saved so that a nested table start tag can be put back.
                int position = Parser.Position;
                Parser.ReadNextToken();
                if (Parser.StartTag)
                {
                    // A nested table start tag is rewound and left for the caller; parsing of this
                    // table stops there.
                    if ((Parser.TagName) == 144937050)
                    {
                        Parser.SetPosition(position);
                        return;
                    }
                    HandleStartTag(Parser.TagName);
                }
                else if (Parser.TagClosed)
                {
                    int tagName = Parser.TagName;
                    switch (tagName)
                    {
                        case 144937050:
                            // The table's own end tag is consumed, a waiting implicit row is
                            // added, and parsing stops.
                            Parser.SkipToTagClose();
                            if ((pendingRow) is not null)
                            {
                                Add(pendingRow);
                            }

                            return;
                        default:
                            // End tags that do not close the table are passed to the inline list
                            // rather than ending anything here.
                            inlineContents.HandleEndTag(Parser.TagName);
                            break;
                    }
                }
                else if (Parser.TextContent)
                {
                    inlineContents.HandleText();
                }

            }
            // At the end of the input an implicit row still open is added as well.
            if ((pendingRow) is not null)
            {
                Add(pendingRow);
            }
        }
        protected internal override void HandleStartTag(int tagName)
        {
            switch (tagName)
            {
                case 3418:
                    AddDataCell(new TableDataCell(Parser, styleContext));
                    break;
                case 3034:
                    AddHeaderCell(new HeaderCell(Parser, styleContext));
                    break;
                case 1946:
                    // An explicit row closes the implicit one first, so the cells collected so far
                    // stay ahead of the new row in this list.
                    if ((pendingRow) is not null)
                    {
                        Add(pendingRow);
                        pendingRow = null;
                    }

                    AddRow(new TableRowElement3(Parser, styleContext));
                    break;
                case 165445:
                    AddCol(new ColTag(Parser, styleContext));
                    break;
                case 718642778:
                    AddBody(new TableBodyElement(Parser, styleContext));
                    break;
                case 442866842:
                    AddFooter(new TableFooterTag(Parser, styleContext));
                    break;
                case 889490394:
                    AddHead(new TableHeadSection(Parser, styleContext));
                    break;
                case 258605815:
                    AddCaption(new CaptionTag(Parser, styleContext));
                    break;
                case 506116087:
                    AddColGroup(new ColGroupTag(Parser, styleContext));
                    break;
                default:
                    // Start tags not handled inside a table are skipped to their close and produce
                    // no element.
                    Parser.SkipToTagClose();
                    break;
            }
            ;
        }
        private void AddDataCell(TableDataCell tag)
        {
            // The cell gets the shared parser and inline list but is added to the pending row, not
            // to this list.
            TableCellElement cell = new TableCellElement(tag, Parser, inlineContents, styleContext);
            if ((pendingRow) is null)
            {
                // A row tag is built from the parser at this point to host the cells that arrived
                // without a row.
                pendingRow = new TableRowElement2(new TableRowElement3(Parser, styleContext));
            }

            pendingRow.Contents.Add(cell);
        }
        private void AddHeaderCell(HeaderCell tag)
        {
            HeaderCellElement cell = new HeaderCellElement(tag, Parser, inlineContents, styleContext);
            if ((pendingRow) is null)
            {
                pendingRow = new TableRowElement2(new TableRowElement3(Parser, styleContext));
            }

            pendingRow.Contents.Add(cell);
        }
        private void AddRow(TableRowElement3 tag)
        {
            TableRowElement2 row = new TableRowElement2(tag, Parser, inlineContents, styleContext);
            Add(row);
        }
        private void AddCol(ColTag tag)
        {
            ColElement column = new ColElement(tag, Parser, inlineContents);
            Add(column);
        }
        private void AddBody(TableBodyElement tag)
        {
            TableElement2 body = new TableElement2(tag, Parser, inlineContents, styleContext);
            Add(body);
        }
        private void AddFooter(TableFooterTag tag)
        {
            TableFooterElement footer = new TableFooterElement(tag, Parser, inlineContents, styleContext);
            Add(footer);
        }
        private void AddHead(TableHeadSection tag)
        {
            TableHeadElement head = new TableHeadElement(tag, Parser, inlineContents, styleContext);
            Add(head);
        }

        private void AddCaption(CaptionTag tag)
        {
            CaptionElement caption = new CaptionElement(tag, Parser, inlineContents, styleContext);
            Add(caption);
        }
        private void AddColGroup(ColGroupTag tag)
        {
            ColGroupElement columnGroup = new ColGroupElement(tag, Parser, inlineContents, styleContext);
            Add(columnGroup);
        }
    }
}
