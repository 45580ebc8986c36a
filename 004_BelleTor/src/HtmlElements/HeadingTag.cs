/*
 * Shared base for the six heading tags. It reads ID, class list, inline style and align from the
 * start tag, hands other attributes to ReadAttribute, and skips to the tag close. Subclasses add
 * only their hash and name.
 */
using System;
using App.Html.Styling;

namespace HtmlElements
{
	internal abstract class HeadingTag : HtmlTagBase
	{
		#region Member variables
		/// <summary>
		/// Read by HeadingElement, which adds a text-align level unless this is None.
		/// </summary>
		private HtmlAlignKind align;

		internal HtmlAlignKind Align
		{
			get
			{
				return this.align;
			}
		}
		#endregion

		#region Constructor
		internal HeadingTag(HtmlTokenizer parser, StyleContext usagePattern)
		{
			while (!parser.IsTagEnd())
			{
				switch (parser.ReadAttributeName())
				{
					case 3407:
						if (this.ID == null)
						{
							this.ID = parser.ReadIdentifierValue();
						}
						break;

					case 545266181:
						if (this.ClassRule == null)
						{
							this.ClassRule = parser.ReadClassList();
						}
						break;

					case 144877216:
						if (this.InlineStyle == null)
						{
							string inlineStyle = parser.ReadAttributeValueUntilQuote();
							if (inlineStyle != null)
							{
								this.InlineStyle = new StyleEntry2(usagePattern.ParseInline(inlineStyle.ToCharArray(), 0, inlineStyle.Length));
							}
						}
						break;

					case 623704577:
						// Read only while align still holds 0. An unrecognised value such as
						// "middle" also becomes Left.
						if (align == 0)
						{
							// ToLower makes the match case-insensitive. A missing value
							// falls through to the default case.
							string attrValue = parser.ReadAttributeValue();
							if (attrValue != null)
							{
								attrValue = attrValue.ToLower();
							}
							switch (attrValue)
							{
								case "left":
									align = HtmlAlignKind.Left;
									break;
								case "right":
									align = HtmlAlignKind.Right;
									break;
								case "center":
									align = HtmlAlignKind.Center;
									break;
								case "justify":
									align = HtmlAlignKind.Justify;
									break;
								default:
									align = HtmlAlignKind.Left;
									break;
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

	}
}
