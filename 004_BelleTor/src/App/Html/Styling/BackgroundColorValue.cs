/*
 * Keeps a background color as the string passed to the constructor. CssBackgroundColor returns
 * this instance, so a BackgroundValueBase reference yields a color only when it really is this
 * kind.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BackgroundColorValue : BackgroundValueBase
	{
		private string backgroundColor;
		#region Constructors And Destructors
		internal BackgroundColorValue (string value)
		{
			backgroundColor = value;
		}
		#endregion

		#region Properties
		internal string BackgroundColor {
			get { return backgroundColor; }
		}

		internal override BackgroundColorValue CssBackgroundColor {
			get { return this; }
		}
		#endregion
	}
}
