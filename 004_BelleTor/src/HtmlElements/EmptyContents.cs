/*
 * Element list whose ParseContents adds no children; it only evaluates the tokenizer's IsEmpty
 * property and discards the result.
 */
using Units;
using App.Html.Styling;

namespace HtmlElements;

internal class EmptyContents : ElementList
{
	internal EmptyContents(HtmlTokenizer parser, ElementList2 ancestor, StyleContext containerHtmlBody)
		: base(parser, ancestor, containerHtmlBody)
	{
	}

	protected internal override void ParseContents()
	{
		_ = base.Parser.IsEmpty;
	}
}
