/*
 * Builds a paragraph tag from an XML element, taking its style attribute as the TextStyle and
 * keeping child tags in a list created on first access. Layout defers to TextTag.
 */
using System.Collections.Generic;
using System.Xml;

namespace RichText
{
	internal class ParagraphTag : TextTag
	{
		List<TextTag> childTags;

		internal ParagraphTag(XmlNode htag)
		{
			var htagAttributes = htag.Attributes;

			for (var i = 0; i < htagAttributes.Count; i++)
			{
				if (htagAttributes[i].Name.ToLower() == "style")
				{
					Style = new TextStyle(htagAttributes[i].Value);
				}
			}

			// Only the first child node's value is stored, so an element first child gives null
			// and later text is not kept here.
			Text = htag.FirstChild != null ? htag.FirstChild.Value : null;
		}

		internal override List<TextTag> ChildTags
		{
			get
			{
				if (childTags == null)
				{
					childTags = new List<TextTag>();
				}

				return childTags;
			}
		}

		internal override void LayoutContent(BelleTor.PageElements.Forms.RichTextField field)
		{
			base.LayoutContent(field);
		}

		internal override Core.BelleTor.Text.TextLayout2 CreateTextAt(float pointY, float defStyleHeight)
		{
			return base.CreateTextAt(pointY, defStyleHeight);
		}
	}
}
