/*
 * Holds the position and owning HTML area recorded for a named anchor; HtmlLinkElement.Split fills
 * Left, Top and HtmlAreaRef the first time that anchor is laid out.
 */
namespace Layout
{
	internal class AnchorTarget
	{
		Core.BelleTor.PageElements.Html.HtmlArea htmlAreaRef=null;
		Units.Length2 left=Units.Length2.Zero;
		Units.Length2 top=Units.Length2.Zero;

		internal AnchorTarget()
		{
		}

		internal Units.Length2 Left
		{
			get
			{
				return left;
			}
			set
			{
				left=value;
			}
		}

		internal Units.Length2 Top
		{
			get
			{
				return top;
			}
			set
			{
				top=value;
			}
		}

		internal Core.BelleTor.PageElements.Html.HtmlArea HtmlAreaRef
		{
			get
			{
				return htmlAreaRef;
			}
			set
			{
				htmlAreaRef=value;
			}
		}
	}
}
