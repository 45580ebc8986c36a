namespace Layout
{
	/// <summary>
	/// A link of an HTML area that a PdfAnnotation draws: its action or destination entries.
	/// </summary>
	internal interface ILinkAction : BelleTor.PageElements.IAnnotationDrawer
	{
	}
}
