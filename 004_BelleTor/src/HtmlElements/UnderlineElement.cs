/*
 * Reads the attributes of a u start tag until the tag ends. ID, class list and inline style are
 * each kept from their first occurrence, any other name goes to ReadAttribute, and the remainder
 * of the tag is skipped after the loop.
 */
using App.Html.Styling;
using HtmlElements;

namespace HtmlElements;

internal class UnderlineElement : HtmlTagBase
{
	internal override int HashName => 35;

	internal override string Name => "u";

	internal UnderlineElement(HtmlTokenizer tokenizer, StyleContext styleContext)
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
						InlineStyle = new StyleEntry2(styleContext.ParseInline(text.ToCharArray(), 0, text.Length));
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
}
