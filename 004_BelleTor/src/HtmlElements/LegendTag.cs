/*
 * Parses a legend start tag's attributes until the tag ends. The first ID, class list and inline
 * style are kept, with inline style text parsed via the style context. Any other attribute is left
 * to the base ReadAttribute, and the tokenizer then skips to the tag close.
 */
using App.Html.Styling;

namespace HtmlElements;

internal class LegendTag : HtmlTagBase
{
	internal override int HashName => 622899778;

	internal override string Name => "legend";

	internal LegendTag(HtmlTokenizer ccsParser, StyleContext containerHtmlBody)
	{
		while (!ccsParser.IsTagEnd())
		{
			switch (ccsParser.ReadAttributeName())
			{
			case 3407:
				if (ID == null)
				{
					ID = ccsParser.ReadIdentifierValue();
				}
				break;
			case 545266181:
				if (ClassRule == null)
				{
					ClassRule = ccsParser.ReadClassList();
				}
				break;
			case 144877216:
				if (InlineStyle == null)
				{
					string text = ccsParser.ReadAttributeValueUntilQuote();
					if (text != null)
					{
						InlineStyle = new StyleEntry2(containerHtmlBody.ParseInline(text.ToCharArray(), 0, text.Length));
					}
				}
				break;
			default:
				ReadAttribute(ccsParser);
				break;
			}
		}
		ccsParser.SkipToTagClose();
	}
}
