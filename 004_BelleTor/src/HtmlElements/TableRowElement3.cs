/*
 * Reads the attributes of a tr start tag from the tokenizer until the tag ends, keeping ID, class
 * list, inline style, background color and the two alignments. Any other attribute name goes to
 * the base ReadAttribute, and the rest of the tag is skipped once the loop ends.
 */
using App.Html.Styling;
using HtmlElements;

namespace HtmlElements;

internal class TableRowElement3 : ColumnTagBase
{
	private string bgColor;

	internal string BgColor => bgColor;

	internal override int HashName => 1946;

	internal override string Name => "tr";

	internal TableRowElement3(HtmlTokenizer tokenizer, StyleContext styleContext)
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
					// A null value leaves InlineStyle unset, so a later style attribute can still
					// fill it.
					if (text != null)
					{
						InlineStyle = new StyleEntry2(styleContext.ParseInline(text.ToCharArray(), 0, text.Length));
					}
				}
				break;
			case 623704577:
				ParseAlign(tokenizer);
				break;
			case 677666251:
				if (bgColor == null)
				{
					bgColor = tokenizer.ReadAttributeValue();
				}
				break;
			case 188645405:
				ParseVerticalAlign(tokenizer);
				break;
			default:
				ReadAttribute(tokenizer);
				break;
			}
		}
		tokenizer.SkipToTagClose();
	}
}
