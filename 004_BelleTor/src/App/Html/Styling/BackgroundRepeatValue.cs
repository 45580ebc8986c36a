/*
 * Holds one BackgroundRepeatKind for a background. The CssBackgroundRepeat override returns this
 * instance, so a BackgroundValueBase can be asked for its repeat setting and answers null when it
 * is another kind.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BackgroundRepeatValue : BackgroundValueBase
	{
		private BackgroundRepeatKind repeat;
		#region Constructors And Destructors
		internal BackgroundRepeatValue (BackgroundRepeatKind value)
		{
			repeat = value;
		}
		#endregion

		#region Properties
		internal BackgroundRepeatKind Repeat {
			get { return repeat; }
		}

		internal override BackgroundRepeatValue CssBackgroundRepeat {
			get { return this; }
		}
		#endregion
	}
}
