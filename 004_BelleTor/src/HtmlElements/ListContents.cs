/*
 * Parses a list item's children until a boundary. A start tag with TagName 1000, or a closing tag
 * matching the enclosing list tag's HashName when one is given, rewinds the tokenizer so that
 * token stays unread. A closing tag with TagName 1000 is consumed and ends parsing. Other closing
 * tags go to HandleEndTag, those with TagName 1977 first also to HandleTag, and text goes to
 * HandleText.
 */
using Layout;
using App.Html.Styling;

namespace HtmlElements;

internal class ListContents : ElementList
{
	private ListTagBase mainMasterContainer;

	internal ListContents(ListTagBase mainMasterContainer, HtmlTokenizer parser, ElementList2 ancestor, StyleContext containerHtmlBody)
		: base(parser, ancestor, containerHtmlBody)
	{
		this.mainMasterContainer = mainMasterContainer;
	}

	protected internal override void ParseContents()
	{
		while (!Parser.IsEmpty)
		{
			int position = Parser.Position;
			Parser.ReadNextToken();
			if (Parser.StartTag)
			{
				if (Parser.TagName == 1000)
				{
					Parser.SetPosition(position);
					break;
				}
				HandleTag(Parser.TagName);
				AddChildElement(Parser.TagName);
			}
			else if (Parser.TagClosed)
			{
				if (mainMasterContainer != null && mainMasterContainer.HashName == Parser.TagName)
				{
					Parser.SetPosition(position);
					break;
				}
				else
				{
					if (Parser.TagName == 1000)
					{
						break;
					}
					if (Parser.TagName == 1977)
					{
						HandleTag(Parser.TagName);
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
