/*
 * Stores the image reference string it was given as Url. CssBackgroundImage returns this object,
 * while the base class answers null for that accessor on other background values.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BackgroundImageValue : BackgroundValueBase
	{
		private string url;
		#region Constructors And Destructors
		internal BackgroundImageValue (string value)
		{
			url = value;
		}
		#endregion

		#region Properties
		internal string Url {
			get { return url; }
		}

		internal override BackgroundImageValue CssBackgroundImage {
			get { return this; }
		}
		#endregion
	}
}
