/*
 * Represents a styled run, built either from an XML element or from a string and an existing
 * style. The element form parses the style attribute, keeps the full inner text and records a
 * parent. Children live in a list created on first access.
 */
using System.Collections.Generic;
using System.Xml;

namespace RichText
{
	internal class StyledText : TextTag
	{
		private List<TextTag> childTags;
		private TextTag parentTag;

		internal StyledText(XmlNode span, TextTag parent)
		{
			parentTag = parent;

			var spanAttributes = span.Attributes;

			for (var i = 0; i < spanAttributes.Count; i++)
			{
				if (spanAttributes[i].Name.ToLower() == "style")
				{
					Style = new TextStyle(spanAttributes[i].Value);
				}
			}

			Text = span.InnerText;
		}

		/// <summary>
		/// This form sets no parent, so ParentTag returns null.
		/// </summary>
		internal StyledText(string spanText, TextStyle spanStyle)
		{
			Text = spanText;
			Style = spanStyle;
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
