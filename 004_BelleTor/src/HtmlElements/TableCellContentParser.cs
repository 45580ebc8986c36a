/*
 * Parses the inner content of one table cell with the base ElementList handlers. It stops at a
 * boundary start tag, which is rewound so the enclosing parser reads it again, or at a closing tag
 * that ends the cell.
 */
using Graphics.BelleTor;
using App.Html.Styling;

namespace HtmlElements
{
	internal class TableCellContentParser : ElementList
	{
		internal TableCellContentParser(HtmlTokenizer parser, ElementList2 tagList, StyleContext context) : base(parser, tagList, context)
		{
		}
		
		private bool IsCellBoundary(int tagName, int position)
		{
			switch (tagName)
			{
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
				default:
					return false;
			}
		}
		
		protected internal override void Parse()
		{
			while (!Parser.IsEmpty)
			{
				int position = Parser.Position;
				Parser.ReadNextToken();
				if (Parser.StartTag)
				{
					if (IsCellBoundary(Parser.TagName, position))
					{
						return;
					}
					switch (Parser.TagName)
					{
						case 144877216:
						case 352709791:
						case 504715003:
						case 557703508:
							// These four tags are skipped together with their contents and add
							// nothing to the cell.
							Parser.SkipTagContents(Parser.TagName);
							continue;
						default:
							HandleStartTag(Parser.TagName);
							continue;
					}
				}
				if (Parser.TagClosed)
				{
					if (Parser.TagName == 144937050)
					{
						Parser.SetPosition(position);
						return;
					}
					if (Parser.TagName == 1977)
					{
						HandleStartTag(Parser.TagName);
					}
					else
					{
						// A closing tag with TableDataCell's hash ends the cell and is consumed,
						// unlike the rewound closing tag above.
						if (Parser.TagName == 3418)
						{
							return;
						}
						HandleEndTag(Parser.TagName);
					}
				}
				else if (Parser.TextContent)
				{
					HandleText();
				}
			}
		}
	}
}
