/*
 * Reads the attributes of a table body start tag, keeping only the first id, class list and inline
 * style, handing alignment attributes to the base class and passing any other attribute to
 * ReadAttribute, then skips to the tag's close.
 */
using Graphics.BelleTor;
using App.Html.Styling;

namespace HtmlElements
{
	internal class TableBodyElement : ColumnTagBase
	{
		internal TableBodyElement(HtmlTokenizer parser, StyleContext context)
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
							string styleText = parser.ReadAttributeValueUntilQuote();
							if (styleText != null)
							{
								InlineStyle = new StyleEntry2(context.ParseInline(styleText.ToCharArray(), 0, styleText.Length));
							}
						}
						break;
					case 623704577:
						ParseAlign(parser);
						break;
					case 188645405:
						ParseVerticalAlign(parser);
						break;
					default:
						ReadAttribute(parser);
						break;
				}
			}
			parser.SkipToTagClose();
		}
		
		/// <summary>
		/// TableBodyParser treats a closing tag with this same hash as the end of the body.
		/// </summary>
		internal override int HashName
		{
			get
			{
				return 718642778;
			}
		}
		
		internal override string Name
		{
			get
			{
				return "tbody";
			}
		}
	}
}
