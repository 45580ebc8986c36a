using Styling = App.Html.Styling;

namespace HtmlElements
{
   

/// <summary>
/// Contents of a textarea: tokens up to the matching end tag, read as pre-formatted text.
/// </summary>
internal class TextAreaContent:ElementList
{

	/// <summary>
	/// text area
	/// </summary>
	/// <param name="parser">tag group</param>
	/// <param name="factory">element factory</param>
	/// <param name="styles">layout styles</param>
	internal TextAreaContent(HtmlTokenizer parser, ElementList2 factory, Styling.StyleContext styles):base(parser, factory, styles)
	{
	}

	/// <summary>
	/// have to parse a set of tokens that starts with text and ends with end tag. 
	/// since in PreText we don't want to trim heading and trailing spaces,
	/// we have to special cases : the end tag is prepended with spaces and the eotag is folled by spaces.
	/// </summary>
	protected internal override void ParseContents()
	{
		// Pre-text mode keeps the leading and trailing spaces in the contents.
		Parser.IsPreText = true;
		while (!Parser.IsEmpty)
		{
			Parser.ReadNextToken();
			// Stops only at the end tag whose hash matches TextAreaTag.HashName; other tags inside
			// are read as text.
			if (Parser.TagClosed && Parser.TagName == 23684646)
			{
				HandleEndTag(Parser.TagName);
                return;
			}
				
			if (Parser.TagName != 23684646 && !Parser.TagClosed)
			{
				// Any other start tag is rewound to just before its name plus one character, so
				// ReadLine reads the tag markup as plain text.
				Parser.SetPosition(Parser.Position - (Parser.TagNameLength + 1));
			}
			Parser.ReadLine(this);
		}
	}
}
}
