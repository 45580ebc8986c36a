/*
 * Collects legend children until a closing legend tag or one of two other closing tags ends the
 * loop; other closing tags are handled and parsing goes on. Nested legend start tags raise the
 * tokenizer's ParentCount, and each legend close lowers it while it exceeds one.
 */
using App.Html.Styling;

namespace HtmlElements;

internal class LegendContents : ElementList
{
	internal LegendContents(HtmlTokenizer parser, ElementList2 ancestor, StyleContext containerHtmlBody)
		: base(parser, ancestor, containerHtmlBody)
	{
	}

	protected internal override void ParseContents()
	{
		while (!Parser.IsEmpty)
		{
			Parser.ReadNextToken();
			if (Parser.StartTag)
			{
				if (Parser.TagName == 622899778)
				{
					Parser.ParentCount++;
				}
				HandleTag(Parser.TagName);
				AddChildElement(Parser.TagName);
				continue;
			}
			if (Parser.TagClosed)
			{
				switch (Parser.TagName)
				{
				case 1977:
					HandleTag(Parser.TagName);
					continue;
				case 622899778:
					if (Parser.ParentCount > 1)
					{
						Parser.ParentCount--;
					}
					HandleEndTag(Parser.TagName);
					break;
				default:
					HandleEndTag(Parser.TagName);
					continue;
				case 3418:
				case 11228793:
					break;
				}
				break;
			}
			if (Parser.TextContent)
			{
				HandleText();
			}
		}
	}
}
