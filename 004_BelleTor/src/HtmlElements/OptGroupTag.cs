using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	/// <summary>
	/// Parsed optgroup tag: id, class, inline style, and disabled.
	/// </summary>
	internal class OptGroupTag : HtmlTagBase
	{
		private bool disabled;

		internal OptGroupTag(HtmlTokenizer tokenizer, StyleContext context)
		{
			// For id, class and style the first occurrence wins.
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
				// Disabled is a boolean attribute; its value is not read.
				case 956344229:
					this.disabled = true;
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
				return 506042859;
			}
		}

		internal override string Name
		{
			get
			{
				return "optgroup";
			}
		}

		internal bool Disabled
		{
			get
			{
				return this.disabled;
			}
		}
	}
}
