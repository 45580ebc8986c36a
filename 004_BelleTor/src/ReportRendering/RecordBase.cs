/*
 * Adds copying and split-height helpers to the record base class.
 */
using Units;

namespace ReportRendering;

internal abstract partial class RecordBase : ElementCollection
{
	/// <summary>
	/// Builds a new ExpandableRecord with the same height and index and a CloneNode copy of each
	/// element, in order. This method carries over only elements, height and index.
	/// </summary>
	internal ExpandableRecord CloneRecord()
	{
		ElementRecord element = base.Head;
		ExpandableRecord copy = new ExpandableRecord(this.Height);
		for (; element != null; element = element.Next)
		{
			copy.AddElement(element.CloneNode());
		}
		copy.IndexNumber = this.IndexNumber;
		return copy;
	}

	/// <summary>
	/// Returns the larger of the record's height and the lowest bottom of any element that is not
	/// splittable, extends past the height, has no relation, has PageElementType 239 and no
	/// sub-report. Example: height 100 and such an element ending at 130 gives 130.
	/// </summary>
	internal Length2 ComputeSplitHeight()
	{
		ElementRecord element = base.Head;
		Length2 value = Length2.MinValue;
		for (; element != null; element = element.Next)
		{
			if (!element.PageElement.Splittable && element.PageElement.Bottom > this.height && !element.PageElement.HasRelation && value < element.PageElement.Bottom && element.PageElement.PageElementType == 239 && !element.PageElement.HasSubReport)
			{
				value = element.PageElement.Bottom;
			}
		}
		if (this.height < value)
		{
			return value;
		}
		return this.height;
	}
}
