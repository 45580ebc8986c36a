/*
 * Builds an italic run from an XML element. It keeps the element's full inner text and takes any
 * style attribute as its TextStyle, then forces the font style to italic. Layout and text creation
 * are left to TextTag.
 */
using System.Collections.Generic;
using System.Xml;
using BelleTor.PageElements.Forms;

namespace RichText
{
	internal class ItalicTag : TextTag
	{
		private List<TextTag> childTags;
		private TextTag parentTag;

		internal ItalicTag(XmlNode em, TextTag parent)
		{
			parentTag = parent;
			Text = em.InnerText;

			var emAttributes = em.Attributes;

			for (var i = 0; i < emAttributes.Count; i++)
			{
				if (emAttributes[i].Name.ToLower() == "style")
				{
					Style = new TextStyle(emAttributes[i].Value);
				}
			}

			// Set after the attribute loop so italic overrides any font-style given in the style
			// attribute.
			Style.FontStyle = "italic";
		}

		internal override TextTag ParentTag
		{
			get { return parentTag; }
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


		internal override void LayoutContent(RichTextField field)
		{
			base.LayoutContent(field);
		}

		internal override Core.BelleTor.Text.TextLayout2 CreateTextAt(float pointY, float defStyleHeight)
		{
			return base.CreateTextAt(pointY, defStyleHeight);
		}
	}
}
