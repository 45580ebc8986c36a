using Styling = App.Html.Styling;

namespace HtmlElements
{


internal class TableFooterContent:ElementList
{
	/// <summary>
	/// table body
	/// </summary>
	private ElementList tableBody;
	/// <summary>
	/// layout styles
	/// </summary>
	private Styling.StyleContext styles;

	/// <summary>
	/// content of table body
	/// </summary>
	private TableRowElement2 currentRow;

	/// <summary>
	/// init
	/// </summary>
	/// <param name="parser">parser</param>
	/// <param name="tableBody">table body</param>
	/// <param name="styles">layout styles</param>
	internal TableFooterContent(HtmlTokenizer parser, ElementList tableBody, Styling.StyleContext styles):base(parser)
	{
		this.tableBody = tableBody;
		this.styles = styles;
	}

	/// <summary>
	/// Start tags of another section or a table end the footer: the tokenizer is rewound so the
	/// caller reads the tag again. A nested tfoot start is skipped past instead.
	/// </summary>
	private bool HandleSectionStart(int tagName, int position)
	{
		switch (tagName)
		{
		case 165445:
		case 144937050:
		case 258605815:
		case 506116087:
		case 718642778:
		case 889490394:
			Parser.SetPosition(position);
			return true;
		case 442866842:
			Parser.SkipToTagClose();
			return true;
		default:
			return false;
		}
	}

	


	private void AddDataCell(TableDataCell cell)
	{
		TableCellElement element = new TableCellElement(cell, Parser, tableBody, styles);
		// A cell with no open row gets an implied row, which is added when the next tr starts or
		// the footer closes.
		if (currentRow == null)
		{
			currentRow = new TableRowElement2(new TableRowElement3(Parser, styles));
		}
		currentRow.Contents.Add(element);
	}

	private void AddHeaderCell(HeaderCell cell)
	{
		HeaderCellElement element = new HeaderCellElement(cell, Parser, tableBody, styles);
		if (currentRow == null)
		{
			currentRow = new TableRowElement2(new TableRowElement3(Parser, styles));
		}
		currentRow.Contents.Add(element);
	}

	private void AddRow(TableRowElement3 rowTag)
	{
		// An explicit tr row parses its own cells and is added at once.
		TableRowElement2 row = new TableRowElement2(rowTag, Parser, tableBody, styles);
		Add(row);
	}



	/// <summary>
	/// parse the rows and cells of the tfoot until its end tag
	/// </summary>
	protected internal override void ParseContents()
	{
		while (!Parser.IsEmpty)
		{
			// Position is saved before the token so the tokenizer can be rewound for the caller.
			int position = Parser.Position;
			Parser.ReadNextToken();
			if (Parser.StartTag)
			{
				if (HandleSectionStart(Parser.TagName, position))
				{
					if (currentRow != null)
					{
						Add(currentRow);
					}
                    return;
                }
					
				HandleStartTag(Parser.TagName);
			}
			else
			{
				if (Parser.TagClosed)
				{
					if (Parser.TagName == 144937050)
					{
						// This closing tag belongs to an outer element, so the tokenizer is
						// rewound for the caller to read it.
						Parser.SetPosition(position);
						if (currentRow != null)
						{
							Add(currentRow);
						}
						return;
					}
						
					if (Parser.TagName == 442866842)
					{
						// The tfoot end tag flushes any implied row still open.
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
					// Text between rows is handed to the table body.
					tableBody.HandleText();
				}
			}
		}
		// At the end of the input any implied row still open is added.
		if (currentRow != null)
		{
			Add(currentRow);
		}
	}

	/// <summary>
	/// open tag : th, tr, td; other tags go to the table body
	/// </summary>
	/// <param name="tagName">tag</param>
	protected internal override void HandleStartTag( int tagName)
	{
		switch (tagName)
		{
			case 3034:
			{
				AddHeaderCell(new HeaderCell(Parser, styles));
				break;
			}
			case 1946:
			{
				// A new tr closes any implied row built from loose cells before it.
				if (currentRow != null)
				{
					Add(currentRow);
					currentRow = null;
				}
				AddRow(new TableRowElement3(Parser, styles));
				break;
			}
			case 3418:
			{
				AddDataCell(new TableDataCell(Parser, styles));
				break;
			}
			default:
			{
				// Tags that are not th, tr or td are handled by the table body.
				tableBody.HandleStartTag( tagName);
				break;
			}
		}
	}
}
}
