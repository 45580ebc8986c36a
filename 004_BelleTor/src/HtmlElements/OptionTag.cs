/*
 * Reads an option start tag's attributes until the tag ends. Only the first id, class list and
 * inline style are kept, and a repeated one is ignored. Disabled and selected are set by the
 * attribute's presence alone, and label keeps the last value read. Any other attribute goes to
 * ReadAttribute, and the tokenizer is then moved past the tag close.
 */
using App.Html.Styling;
using Units;
using Graphics.BelleTor;

namespace HtmlElements
{
	internal class OptionTag : HtmlTagBase
	{
		private bool disabled;

		private bool selected;

		private string label;

		internal OptionTag(HtmlTokenizer tokenizer, StyleContext context)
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
				case 956344229:
					this.disabled = true;
					break;
				case 86255124:
					this.selected = true;
					break;
				case 673419368:
					this.label = tokenizer.ReadAttributeValue();
					break;
				default:
					this.ReadAttribute(tokenizer);
					break;
				}
			}
			tokenizer.SkipToTagClose();
		}

		/// <summary>
		/// Leaves all attributes unset, with disabled and selected false and a null label, as the
		/// empty OptionBlock needs.
		/// </summary>
		internal OptionTag()
		{
		}

		internal override int HashName
		{
			get
			{
				return 423471123;
			}
		}

		internal override string Name
		{
			get
			{
				return "option";
			}
		}

		internal bool Disabled
		{
			get
			{
				return this.disabled;
			}
		}

		internal bool Selected
		{
			get
			{
				return this.selected;
			}
		}

		internal string Label
		{
			get
			{
				return this.label;
			}
		}
	}
}
