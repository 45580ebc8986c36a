/*
 * Reads the tokens inside an h1 to h6 heading. It stops at the heading's own closing tag or at
 * closing tags 11228793 or 3418. It also stops at the start of any heading; in that case the
 * tokenizer is rewound to just before that tag, so the tag is left unread.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingContent : ElementList
	{
		#region Variables
		private HeadingTag headingTag;
		#endregion

		#region Constructor
		internal HeadingContent(HeadingTag htag, HtmlTokenizer parser, ElementList2 parent, StyleContext usagePattern) : base(parser, parent, usagePattern)
		{
			this.headingTag = htag;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The six hashes are the HashName values of the six heading tag classes, so any heading
		/// start, even one of the same level, ends the current heading.
		/// </summary>
		private bool IsNextHeading(int tagName, int pos)
		{
			switch (tagName)
			{
				case 431:
				case 687:
				case 879:
				case 3119:
				case 3375:
				case 3567:
					//heading without the end tag will be considered till the next heading
					{
						Parser.SetPosition(pos);
						return true;
					}
			}
			return false;
		}
		override protected internal void ParseContents()
		{
			while (!this.Parser.IsEmpty)
			{
				// Recorded before reading so that IsNextHeading can rewind to the start of this
				// token.
				int pos = this.Parser.Position;
				this.Parser.ReadNextToken();
				if (this.Parser.StartTag)
				{
					if (IsNextHeading(Parser.TagName, pos) == true)
					{
						break;
					}
					HandleTag(this.Parser.TagName);
					AddChildElement(this.Parser.TagName);
				}
				else if (this.Parser.TagClosed)
				{
					if (this.Parser.TagName == this.headingTag.HashName)
					{	//returns aftern encountering closing tag.
						HandleEndTag(this.Parser.TagName);
						break;
					}
					if (this.Parser.TagName == 1977)
					{
						HandleTag(Parser.TagName);
						continue;
					}
					else if (this.Parser.TagName == 11228793 || this.Parser.TagName == 3418)
					{
						break;
					}
					else if (TagList.ContainsHash(this.Parser.TagName))
					{
						HandleEndTag(this.Parser.TagName);
						continue;
					}
					else
					{
						this.Parser.SkipToTagClose();

					}
				}
				else if (this.Parser.TextContent)
				{
					HandleText();
				}
			}
		}
		#endregion

	}
}
