/*
 * Shared base for font values, with six typed accessors that return null. A subclass overrides the
 * accessor for its own kind to return itself, so callers can pick out style, size, family,
 * variant, weight or line height by checking for null.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal abstract class FontValueBase : ValueBase
	{
		#region Properties
		internal virtual FontStyleValue CssFontStyle {
			get { return null; }
		}

		internal virtual FontSizeValue CssFontSize {
			get { return null; }
		}

		internal virtual FontFamilyValue CssFontFamily {
			get { return null; }
		}

		internal virtual FontVariantValue CssFontVariant {
			get { return null; }
		}

		internal virtual FontWeightValue CssFontWeight {
			get { return null; }
		}

		internal virtual LineHeightValue CssFontLineHeight {
			get { return null; }
		}
		#endregion
	}
}
