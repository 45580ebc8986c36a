/*
 * Holds a border color string. In BorderDeclaration it comes from NormalizeColor or is the literal
 * none. CssBorderColor returns this instance, so a BorderValueBase entry shows whether it is a
 * color.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BorderColorValue : BorderValueBase
	{
		private string color;
		#region Constructors And Destructors
		internal BorderColorValue (string value)
		{
			color = value;
		}
		#endregion

		#region Properties
		internal string Color {
			get { return color; }
		}

		internal override BorderColorValue CssBorderColor {
			get { return this; }
		}
		#endregion
	}
}
