/*
 * Reads a paragraph start tag's attributes until the tag ends. Only the first id, class list and
 * inline style are kept. Align is matched case-insensitively and only the first non-null value
 * counts. Any other attribute goes to ReadAttribute, and the tokenizer is then moved past the tag
 * close.
 */
using System;
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class ParagraphTag : HtmlTagBase
	{
		private HtmlAlignKind align;

		internal ParagraphTag(HtmlTokenizer tokenizer, StyleContext context)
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
				case 623704577:
					string alignValue = tokenizer.ReadAttributeValue();
					// The value is read before the check, so a repeated align is read but ignored.
					// For example, align="CENTER" gives Center through ToLower, and an unknown
					// value such as "middle" gives Left.
					if (this.align == HtmlAlignKind.None && alignValue != null)
					{
						switch (alignValue.ToLower())
						{
						case "left":
							this.align = HtmlAlignKind.Left;
							break;
						case "right":
							this.align = HtmlAlignKind.Right;
							break;
						case "center":
							this.align = HtmlAlignKind.Center;
							break;
						case "justify":
							this.align = HtmlAlignKind.Justify;
							break;
						default:
							this.align = HtmlAlignKind.Left;
							break;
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

		internal override int HashName
		{
			get
			{
				return 33;
			}
		}

		internal HtmlAlignKind ParagraphAlign
		{
			get
			{
				return this.align;
			}
		}

		internal override string Name
		{
			get
			{
				return "p";
			}
		}
	}
}
