/*
 * Gives the h2 heading its hash, 3119, and its name; attribute parsing, including align, comes
 * from HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingTwoTag : HeadingTag
	{
		internal HeadingTwoTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 3119;
			}
		}
		internal override string Name
		{
			get
			{
				return "h2";
			}
		}
	}
}
