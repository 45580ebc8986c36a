/*
 * Gives the h5 heading its hash, 431, and its name; attribute parsing, including align, comes from
 * HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingFiveTag : HeadingTag
	{
		internal HeadingFiveTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 431;
			}
		}
		internal override string Name
		{
			get
			{
				return "h5";
			}
		}
	}
}
