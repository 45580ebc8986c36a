using ImageCodecs;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Factory methods for creating a TextExtractionEnum object.
	/// </summary>
	internal class TextExtractionOptions
	{
		/// <summary>
		/// Returns the SpatialAnalysisTextExtractionEnum for extracting text in order text appears in the content stream.
		/// </summary>
		public static StreamTextOption Stream
		{
			// Each read returns a new instance, so a caller that changes it does not affect other
			// callers.
			get
			{
				return new StreamTextOption();
			}
		}

		/// <summary>
		/// Returns the SpatialAnalysisTextExtractionEnum for extracting visible text only.
		/// </summary>
		public static TextVisibleOption Visible
		{
			get
			{
				return new TextVisibleOption();
			}
		}

		/// <summary>
		/// Returns the SpatialAnalysisTextExtractionEnum for extracting visible text and including spaces.
		/// </summary>
		/// <remarks>
		/// This should be used for reading non native PDF created files.
		/// </remarks>
		public static TextVisibleWithSpaceOption VisibleWithSpace
		{
			get
			{
				return new TextVisibleWithSpaceOption();
			}
		}
		/// <summary>
		/// Set by each derived option's constructor; a plain instance keeps the default value of
		/// TextExtractionMode.
		/// </summary>
		internal TextExtractionMode TextExtractionEnum { get; set; }
	}
}
