/*
 * Base for the width, style and color border values. Each accessor returns null here, and the
 * matching subclass overrides it to return itself.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal abstract class BorderValueBase : ValueBase
	{
		internal virtual BorderStyleValue CssBorderStyle {
			get { return null; }
		}

		internal virtual BorderWidthValue CssBorderWidth {
			get { return null; }
		}

		internal virtual BorderColorValue CssBorderColor {
			get { return null; }
		}
	}
}
