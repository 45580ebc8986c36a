/*
 * Selects visible-text extraction by setting the inherited extraction mode when constructed.
 */
namespace Core.BelleTor.Merger
{
	internal class TextVisibleOption : TextExtractionOptions
	{
		internal TextVisibleOption()
		{
			base.TextExtractionEnum = ImageCodecs.TextExtractionMode.TextVisible;
		}
	}
}
