/*
 * Reads a label start tag's attributes until the tag ends, keeping the first ID, class list and
 * inline style, then skips to the tag close.
 */
using App.Html.Styling;

namespace HtmlElements;

internal class LabelTag : HtmlTagBase
{
	internal override int HashName => 673419368;

	internal override string Name => "label";

	internal LabelTag(HtmlTokenizer ccsParser, StyleContext containerHtmlBody)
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
			// This attribute name is matched and dropped: its value is neither read here nor
			// passed to ReadAttribute.
			case 124530:
				break;
			default:
				ReadAttribute(ccsParser);
				break;
			}
		}
		ccsParser.SkipToTagClose();
	}
}
