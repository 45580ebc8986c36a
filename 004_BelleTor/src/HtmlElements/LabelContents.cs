using App.Html.Styling;

namespace HtmlElements;

/// <summary>
/// Parses label children until the label closes, an ancestor closes, or an unexpected closing tag
/// appears.
/// </summary>
internal class LabelContents : ElementList
{
	internal LabelContents(HtmlTokenizer parser, ElementList2 ancestor, StyleContext containerHtmlBody)
		: base(parser, ancestor, containerHtmlBody)
	{
	}

	protected internal override void ParseContents()
	{
		while (!Parser.IsEmpty)
		{
			int position = Parser.Position;
			Parser.ReadNextToken();
			if (Parser.StartTag)
			{
				HandleTag(Parser.TagName);
				AddChildElement(Parser.TagName);
				continue;
			}
			if (Parser.TagClosed)
			{
				// A closing tag that belongs to an ancestor ends the label early, so a missing
				// closing label tag does not swallow the rest of the document; the tags left open
				// inside the label are closed with it by the enclosing content.
				if (IsEndingTag(Parser.TagName, position))
				{
					break;
				}
				if (Parser.TagName == 673419368)
				{
					HandleEndTag(Parser.TagName);
					// Clears the flag so the enclosing parser does not handle this closing tag a
					// second time.
					Parser.TagClosed = false;
					break;
				}
				// This closing tag is treated as a line break, and parsing continues rather than
				// ending.
				if (Parser.TagName == 1977)
				{
					HandleTag(Parser.TagName);
					continue;
				}
				break;
			}
			if (Parser.TextContent)
			{
				HandleText();
				Parser.TextContent = false;
			}
		}
	}
}
