/*
 * Reads a samp start tag's id, class and style attributes, keeps the first of each, passes the
 * others to ReadAttribute and skips to the tag's close.
 */
using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Represents the samp element.
	/// The samp element displays sample output using a monospace font.
	/// </summary>
	internal class SampTag : HtmlTagBase
	{
		internal SampTag(HtmlTokenizer scanner, StyleContext styleSheet)
		{
			while (!scanner.IsTagEnd())
			{
				switch (scanner.ReadAttributeName())
				{
					case 3407: // id
						if (ID == null)
							ID = scanner.ReadIdentifierValue();
						break;
					case 545266181: // class
						if (ClassRule == null)
							ClassRule = scanner.ReadClassList();
						break;
					case 144877216: // style
						if (InlineStyle == null)
						{
							string styleValue = scanner.ReadAttributeValueUntilQuote();
							if (styleValue != null)
								InlineStyle = new StyleEntry2(styleSheet.ParseInline(styleValue.ToCharArray(), 0, styleValue.Length));
						}
						break;
					default:
						ReadAttribute(scanner);
						break;
				}
			}
			scanner.SkipToTagClose();
		}

		internal override int HashName
		{
			get { return 8736864; }
		}

		internal override string Name
		{
			get { return "samp"; }
		}
	}
}
