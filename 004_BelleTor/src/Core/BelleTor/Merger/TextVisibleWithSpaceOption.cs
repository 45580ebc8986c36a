/*
 * Selects visible-text extraction with spacing by setting the inherited extraction mode when
 * constructed.
 */
namespace Core.BelleTor.Merger
{
	internal class TextVisibleWithSpaceOption : TextExtractionOptions
	{
		internal TextVisibleWithSpaceOption()
		{
			base.TextExtractionEnum = ImageCodecs.TextExtractionMode.TextVisibleWithSpace;
		}
	}
}
