/*
 * Gives background values five typed accessors that return null by default. A subclass overrides
 * only the accessor matching its own kind to return itself, so callers test the kind by checking
 * for null instead of casting.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal abstract class BackgroundValueBase : ValueBase
	{
		#region Properties
		internal virtual BackgroundColorValue CssBackgroundColor {
			get { return null; }
		}

		internal virtual BackgroundImageValue CssBackgroundImage {
			get { return null; }
		}

		internal virtual BackgroundRepeatValue CssBackgroundRepeat {
			get { return null; }
		}

		internal virtual BackgroundAttachmentValue CssBackgroundAttachment {
			get { return null; }
		}

		internal virtual BackgroundPositionValue CssBackgroundPosition {
			get { return null; }
		}
		#endregion
	}
}
