/*
 * Gives the h3 heading its hash, 687, and its name; attribute parsing, including align, comes from
 * HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingThreeTag : HeadingTag
	{
		internal HeadingThreeTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 687;
			}
		}
		internal override string Name
		{
			get
			{
				return "h3";
			}
		}
	}
}
