/*
 * Parses the contents of a table body into rows, sharing the parent ElementList's tag list. Parse
 * reads tokens until a boundary start tag, a closing tag that ends the body, or the end of input.
 * Cells found outside an explicit row are gathered into an implicit row held in currentRow, which
 * is added to the list when an explicit row starts, when parsing stops or at the end of input.
 * Start tags the body does not handle, and all text, go to the parent contents.
 */
using Graphics.BelleTor;
using App.Html.Styling;

namespace HtmlElements
{
	internal class TableBodyParser : ElementList
	{
		private ElementList parentContents;
		
		private StyleContext styleContext;
		
		private TableRowElement2 currentRow;
		
		internal TableBodyParser(HtmlTokenizer parser, ElementList parent, StyleContext context) : base(parser, parent.TagList, context)
		{
			parentContents = parent;
			styleContext = context;
		}
		
		/// <summary>
		/// Boundary start tags rewind the tokenizer to before the tag, so the enclosing parser
		/// reads it again. Tag 141185593 is instead skipped to its end and flagged through skipped,
		/// so Parse does not handle it.
		/// </summary>
		private bool IsTableBoundary(int tagName, int position, ref bool skipped)
		{
			switch (tagName)
			{
				case 165445:
				case 144937050:
				case 258605815:
				case 442866842:
				case 506116087:
				case 718642778:
				case 889490394:
					Parser.SetPosition(position);
					return true;
				case 141185593:
					Parser.SkipToEndOfTag();
					skipped = true;
					return false;
				default:
					return false;
			}
		}
		
		private void AddDataCell(TableDataCell tag)
		{
			TableCellElement cell = new TableCellElement(tag, Parser, parentContents, styleContext);
			if (currentRow == null)
			{
				// A cell before any row tag starts an implicit row, and later cells join it until
				// it is flushed.
				currentRow = new TableRowElement2(new TableRowElement3(Parser, styleContext));
			}
			currentRow.Contents.Add(cell);
		}
		
		private void AddHeaderCell(HeaderCell tag)
		{
			HeaderCellElement cell = new HeaderCellElement(tag, Parser, parentContents, styleContext);
			if (currentRow == null)
			{
				currentRow = new TableRowElement2(new TableRowElement3(Parser, styleContext));
			}
			currentRow.Contents.Add(cell);
		}
		
		private void AddRow(TableRowElement3 tag)
		{
			TableRowElement2 row = new TableRowElement2(tag, Parser, parentContents, styleContext);
			Add(row);
		}
		
		protected internal override void Parse()
		{
			while (!Parser.IsEmpty)
			{
				int position = Parser.Position;
				Parser.ReadNextToken();
				if (Parser.StartTag)
				{
					bool skipped = false;
					if (IsTableBoundary(Parser.TagName, position, ref skipped))
					{
						if (currentRow != null)
						{
							Add(currentRow);
						}
						return;
					}
					if (!skipped)
					{
						HandleStartTag(Parser.TagName);
					}
				}
				else if (Parser.TagClosed)
				{
					// This closing tag is rewound for the enclosing parser, while the body's own
					// closing tag (718642778) below is consumed.
					if (Parser.TagName == 144937050)
					{
						Parser.SetPosition(position);
						if (currentRow != null)
						{
							Add(currentRow);
						}
						return;
					}
					if (Parser.TagName == 718642778)
					{
						if (currentRow != null)
						{
							Add(currentRow);
						}
						return;
					}
					HandleEndTag(Parser.TagName);
				}
				else if (Parser.TextContent)
				{
					parentContents.HandleText();
				}
			}
			// At the end of the input any pending implicit row is added.
			if (currentRow != null)
			{
				Add(currentRow);
			}
		}
		
		protected internal override void HandleStartTag(int tagName)
		{
			switch (tagName)
			{
				case 3034:
					AddHeaderCell(new HeaderCell(Parser, styleContext));
					return;
				case 1946:
					if (currentRow != null)
					{
						Add(currentRow);
						// Cleared so the pending row is not added a second time when Parse flushes
						// it later.
						currentRow = null;
					}
					AddRow(new TableRowElement3(Parser, styleContext));
					return;
			}
			if (tagName == 3418)
			{
				AddDataCell(new TableDataCell(Parser, styleContext));
				return;
			}
			parentContents.HandleStartTag(tagName);
		}
	}
}
