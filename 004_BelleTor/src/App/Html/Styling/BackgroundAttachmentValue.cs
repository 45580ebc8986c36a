/*
 * Wraps one BackgroundAttachmentKind as a background value. Overriding CssBackgroundAttachment to
 * return itself lets code holding a BackgroundValueBase reach the attachment without a cast, while
 * the other accessors stay null.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109


namespace App.Html.Styling
{
	internal class BackgroundAttachmentValue : BackgroundValueBase
	{
		private BackgroundAttachmentKind attachment;
		#region Constructors And Destructors
		internal BackgroundAttachmentValue (BackgroundAttachmentKind value)
		{
			attachment = value;
		}
		#endregion

		#region Properties
		internal BackgroundAttachmentKind Attachment {
			get { return attachment; }
		}

		internal override BackgroundAttachmentValue CssBackgroundAttachment {
			get { return this; }
		}
		#endregion
	}
}
