/*
 * Gives the h6 heading its hash, 3567, and its name; attribute parsing, including align, comes
 * from HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingSixTag : HeadingTag
	{
		internal HeadingSixTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 3567;
			}
		}
		internal override string Name
		{
			get
			{
				return "h6";
			}
		}
	}
}
