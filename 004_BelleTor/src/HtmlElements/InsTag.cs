/*
 * Reads the attributes of an ins start tag until the tag ends. The first matches set ID, the class
 * list and an inline style parsed through the style context. All other names go to the base
 * ReadAttribute, and the tokenizer is then moved to the tag close.
 */
using App.Html.Styling;

namespace HtmlElements;

internal class InsTag : HtmlTagBase
{
	internal override int HashName => 133455;

	internal override string Name => "ins";

	internal InsTag(HtmlTokenizer parser, StyleContext containerHtmlBody)
	{
		while (!parser.IsTagEnd())
		{
			switch (parser.ReadAttributeName())
			{
			case 3407:
				if (ID == null)
				{
					ID = parser.ReadIdentifierValue();
				}
				break;
			case 545266181:
				if (ClassRule == null)
				{
					ClassRule = parser.ReadClassList();
				}
				break;
			case 144877216:
				if (InlineStyle == null)
				{
					string text = parser.ReadAttributeValueUntilQuote();
					if (text != null)
					{
						InlineStyle = new StyleEntry2(containerHtmlBody.ParseInline(text.ToCharArray(), 0, text.Length));
					}
				}
				break;
			default:
				ReadAttribute(parser);
				break;
			}
		}
		parser.SkipToTagClose();
	}
}
