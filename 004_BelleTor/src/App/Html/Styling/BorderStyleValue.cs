/*
 * Wraps one BorderStyleKind, either produced by ParseBorderStyle or set to None by
 * BorderDeclaration. Overriding CssBorderStyle to return itself lets mixed BorderValueBase entries
 * be told apart without casts.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BorderStyleValue : BorderValueBase
	{
		private BorderStyleKind border;
		#region Constructors And Destructors
		internal BorderStyleValue (BorderStyleKind value)
		{
			border = value;
		}
		#endregion

		#region Properties
		internal BorderStyleKind Border {
			get { return border; }
		}

		internal override BorderStyleValue CssBorderStyle {
			get { return this; }
		}
		#endregion
	}
}
