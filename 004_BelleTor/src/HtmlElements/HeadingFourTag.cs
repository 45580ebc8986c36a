/*
 * Gives the h4 heading its hash, 3375, and its name; attribute parsing, including align, comes
 * from HeadingTag.
 */
using App.Html.Styling;

namespace HtmlElements
{
	internal class HeadingFourTag : HeadingTag
	{
		internal HeadingFourTag(HtmlTokenizer parser, StyleContext usagePattern) : base(parser, usagePattern)
		{
		}
		internal override int HashName
		{
			get
			{
				return 3375;
			}
		}
		internal override string Name
		{
			get
			{
				return "h4";
			}
		}
	}
}
