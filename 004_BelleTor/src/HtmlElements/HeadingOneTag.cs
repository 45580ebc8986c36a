/*
 * Gives the h1 heading its hash, 879, and its name; attribute parsing, including align, comes from
 * HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingOneTag : HeadingTag
	{
		internal HeadingOneTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 879;
			}
		}
		internal override string Name
		{
			get
			{
				return "h1";
			}
		}
	}
}
