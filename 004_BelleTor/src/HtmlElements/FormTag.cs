/*
 * Reads the attributes of a form start tag. The first ID, class list and inline style are kept,
 * every other attribute is passed to ReadAttribute, and the tokenizer then moves past the tag
 * close. Its hash, 5629554, is the value FormContent checks for nested and closing forms.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class FormTag : HtmlTagBase
	{
		#region Constructor
		internal FormTag(HtmlTokenizer parser, StyleContext usagePattern)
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
							string inlineStyle = parser.ReadAttributeValueUntilQuote();
							if (inlineStyle != null)
							{
								this.InlineStyle = new StyleEntry2(usagePattern.ParseInline(inlineStyle.ToCharArray(), 0, inlineStyle.Length));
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
		#endregion

		#region Properties
		internal override int HashName
		{
			get
			{
				return 5629554;
			}
		}

		internal override string Name
		{
			get
			{
				return "form";
			}
		}
		#endregion

	}
}
