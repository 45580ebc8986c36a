using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// An element whose content can run on into a further element of the same kind when it does
	/// not fit the space it is given.
	/// </summary>
	internal interface FlowableElement
	{
		void Resize(float height, float width);

		void SetY(float y);

		DocumentElement GetElement();

		FlowableElement GetOverflow();

		FlowableElement GetOverflow(float height);

		bool LeadingExceeds(float height);

		/// <summary>
		/// The height the element's content needs at its width.
		/// </summary>
		float GetRequiredHeight();
	}

	/// <summary>
	/// Marks a page element that can be drawn turned about its own corner.
	/// </summary>
	internal interface IRotatableElement
	{
	}

	/// <summary>
	/// Marks a page element that writes its own accessibility tags.
	/// </summary>
	internal interface ITaggedElement
	{
	}
}
