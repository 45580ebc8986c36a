using Graphics.BelleTor;

namespace Core.BelleTor.Text
{
	/// <summary>
	/// A font's line breaker: makes the TextLayout2 that wraps a text in that font. TextLineFactory
	/// is the one breaker the library has; it picks the layout class by font kind.
	/// </summary>
	internal abstract class FontEmbedOptions
	{
		internal static readonly FontEmbedOptions Universal = new TextLineFactory();
		internal static readonly FontEmbedOptions Default = Universal;
		internal static readonly FontEmbedOptions Latin = Universal;

		public abstract TextLayout2 GetLines(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize);

		internal abstract TextLayout2 CreateLines(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize, float leading);

		internal abstract TextLayout2 CreateLines(TextLayout2 textLines);
	}
}
