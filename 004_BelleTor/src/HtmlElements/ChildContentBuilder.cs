/*
 * Reads the tokens inside an anchor into this element list until its content ends. A start tag
 * with TagName 1 stops reading without being handled, and any other start tag is handled and added
 * as a child. An end tag with TagName 1 is handled and stops reading, an end tag with 1977 is
 * handled and reading continues, and any other end tag stops reading. Text is handled only while
 * TagList contains hash 1; otherwise reading stops.
 */
using App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Reads the contents of an anchor tag.
	/// </summary>
	class ChildContentBuilder : ElementList
	{
		internal ChildContentBuilder(HtmlTokenizer parser,ElementList2 tagList,StyleContext layout):base(parser,tagList,layout)
		{
		}

		protected internal override void ParseContents()
		{
			while(this.Parser.IsEmpty == false)
			{
				this.Parser.ReadNextToken();
				if(this.Parser.StartTag==true)
				{
					if(this.Parser.TagName==1)
					{
						return;
					}
					this.HandleTag(this.Parser.TagName);
					this.AddChildElement(this.Parser.TagName);
				}
				else if(this.Parser.TagClosed==true)
				{
					switch (this.Parser.TagName)
					{
						case 1:
						{
							this.HandleEndTag(this.Parser.TagName);
							return;
						}
						case 1977:
						{
							this.HandleTag(this.Parser.TagName);
							break;
						}
						default:
						{
							return;
						}
					}
				}
				else if(this.Parser.TextContent==true)
				{
					if(this.TagList.ContainsHash(1))
					{
						this.HandleText();
						this.Parser.TextContent=false;
					}
					else
					{
						return;
					}
				}
			}
		}
	}//End of class ChildContentBuilder
}
