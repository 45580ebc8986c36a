/*
 * Reads a pre start tag's attributes until the tag ends. Only the first id, class list and inline
 * style are kept, and every other attribute is passed to ReadAttribute. The tokenizer is then
 * moved past the tag close.
 */
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class PreTag : HtmlTagBase
	{
		internal PreTag(HtmlTokenizer tokenizer, StyleContext context)
		{
			while (!tokenizer.IsTagEnd())
			{
				switch (tokenizer.ReadAttributeName())
				{
				case 3407:
					if (this.ID == null)
					{
						this.ID = tokenizer.ReadIdentifierValue();
					}
					break;
				case 545266181:
					if (this.ClassRule == null)
					{
						this.ClassRule = tokenizer.ReadClassList();
					}
					break;
				case 144877216:
					if (this.InlineStyle == null)
					{
						string inlineStyle = tokenizer.ReadAttributeValueUntilQuote();
						if (inlineStyle != null)
						{
							this.InlineStyle = new StyleEntry2(context.ParseInline(inlineStyle.ToCharArray(), 0, inlineStyle.Length));
						}
					}
					break;
				default:
					this.ReadAttribute(tokenizer);
					break;
				}
			}
			tokenizer.SkipToTagClose();
		}

		/// <summary>
		/// PreContents compares closing tag names with this same number to find the end of the pre.
		/// </summary>
		internal override int HashName
		{
			get
			{
				return 34721;
			}
		}

		internal override string Name
		{
			get
			{
				return "pre";
			}
		}
	}
}
