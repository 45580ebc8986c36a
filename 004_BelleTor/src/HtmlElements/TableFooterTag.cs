/*
 * Reads the attributes of a footer start tag into the inherited ID, class, inline style and
 * alignment fields, then skips to the tag's close. Its HashName is the value TableFooterContent
 * compares end tags against to stop parsing the footer.
 */
using Styling = App.Html.Styling;

namespace HtmlElements
{


internal class TableFooterTag:ColumnTagBase
{

/// <summary>
/// init
/// </summary>
/// <param name="parser">parser</param>
/// <param name="styles">layout styles</param>
internal TableFooterTag(HtmlTokenizer parser, Styling.StyleContext styles)
{
	while (!parser.IsTagEnd())
	{
		switch (parser.ReadAttributeName())
		{
		case 3407:
		{
			// For the keys mapped to ID, ClassRule and InlineStyle, only the first occurrence sets
			// the field.
			if (ID == null)
			{
				ID = parser.ReadIdentifierValue();
			}
			continue;
		}
		case 545266181:
		{
			if (ClassRule == null)
			{
				ClassRule = parser.ReadClassList();
			}
			continue;
		}
		case 144877216:
		{
			if (InlineStyle == null)
			{
				string text = parser.ReadAttributeValueUntilQuote();
				if (text != null)
				{
                    InlineStyle = new Styling.StyleEntry2(styles.ParseInline(text.ToCharArray(), 0, text.Length));
                }
			}
			continue;
		}
		case 623704577:
		{
			ParseAlign(parser);
			continue;
		}
		case 188645405:
		{
			ParseVerticalAlign(parser);
			continue;
		}
		}
        // Any attribute not matched above goes to the base ReadAttribute.
        ReadAttribute(parser);
    }
	parser.SkipToTagClose();
}

/// <summary>
/// hash name
/// </summary>
internal override int HashName
{
	get
	{
		return 442866842;
	}
}

/// <summary>
/// name
/// </summary>
internal override string Name
{
	get
	{
		return "tfoot";
	}
}
}
}
