namespace BelleTor.PageElements
{
	/// <summary>
	/// The text box of a report's recordArea, built from the area for the record being laid
	/// out.
	/// </summary>
	internal partial class ShapeElement
	{
		internal ShapeElement(global::BelleTor.LayoutEngine.LayoutElements.TextArea layoutElement, char[] text)
			: this(layoutElement.X, layoutElement.Y, layoutElement.Width, layoutElement.Height, layoutElement.Angle, new TextStyleInfo(layoutElement.Style), text)
		{
		}
	}
}
