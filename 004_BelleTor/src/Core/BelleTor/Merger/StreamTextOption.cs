using ImageCodecs;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Text extraction option that returns text in the order it appears in the content stream.
	/// </summary>
	internal class StreamTextOption : TextExtractionOptions
	{
		/// <summary>
		/// Constructor
		/// </summary>
		internal StreamTextOption()
		{
			// Marks this option for content-stream ordering rather than any visual ordering.
			base.TextExtractionEnum = TextExtractionMode.StreamOrder;
		}
	}
}
