/*
 * Reads the tokens inside a form until the form's closing tag. A nested form start raises the
 * tokenizer's ParentCount. A form close lowers it, never below 1, and ends the loop. Closing tags
 * 3418 or 11228793 stop reading without being handled, and closing tag 1977 is passed to HandleTag
 * like a start tag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class FormContent : ElementList
	{
		internal FormContent(HtmlTokenizer parser, ElementList2 parent, StyleContext usagePattern) : base(parser, parent, usagePattern)
		{
		}
		protected override internal void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					// 5629554 is FormTag.HashName.
					if (Parser.TagName == 5629554)
					{
						Parser.ParentCount = Parser.ParentCount + 1;
					}
					HandleTag(this.Parser.TagName);
					AddChildElement(this.Parser.TagName);
				}
				else if (this.Parser.TagClosed)
				{
					if (this.Parser.TagName == 5629554)
					{
						if (Parser.ParentCount > 1)
						{
							Parser.ParentCount = Parser.ParentCount - 1;
						}
						HandleEndTag(this.Parser.TagName);

						break;
					}
					if (this.Parser.TagName == 1977)
					{
						HandleTag(this.Parser.TagName);
						continue;
					}
					else if (this.Parser.TagName == 3418 || this.Parser.TagName == 11228793)
					{
						return;
					}

					HandleEndTag(this.Parser.TagName);
				}
				else if (this.Parser.TextContent)
				{
					HandleText();
				}
			}
		}
	}
}
