/*
 * Keeps the font family text exactly as passed in FontNames. CssFontFamily returns this instance,
 * so a FontValueBase can expose its family without a cast.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class FontFamilyValue : FontValueBase
	{
		private string fontNames;
		#region Constructors And Destructors
		internal FontFamilyValue (string value)
		{
			fontNames = value;
		}
		#endregion

		#region Properties
		internal string FontNames {
			get { return fontNames; }
		}

		internal override FontFamilyValue CssFontFamily {
			get { return this; }
		}
		#endregion
	}
}
