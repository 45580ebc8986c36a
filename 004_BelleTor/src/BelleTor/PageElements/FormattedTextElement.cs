using Graphics.BelleTor;
using RichText;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A text area whose look comes from a style (RichText.TextStyle, as an inline style attribute
	/// gives it): the font of its family, weight and style, its size, colour and alignment, and
	/// underline or strike-through from its text decoration. It flows over pages like a TextArea.
	/// </summary>
	internal class FormattedTextElement : TextArea
	{
		public FormattedTextElement(string text, float x, float y, float width, float height, TextStyle style)
			: base(text, x, y, width, height, ResolveFont(style), style.FontSize, style.Align, style.TextColor)
		{
			if (style.TextDecoration != null)
			{
				string decoration = style.TextDecoration.ToLowerInvariant();
				Underline = decoration.Contains("underline");
				Strikethrough = decoration.Contains("line-through");
			}
		}

		/// <summary>
		/// The registered font of the style's family, weight and style; Helvetica when the style
		/// names no family or the family is not found.
		/// </summary>
		private static PdfFont ResolveFont(TextStyle style)
		{
			PdfFont font = null;
			if (style.FontFamily != null)
			{
				font = TextLayout.FontRegistry.ResolveFont(style.FontFamily, style.FontWeight, style.FontStyle, PageSettings.UseCharacterShaping);
			}
			return font ?? PdfFont.Helvetica;
		}
	}
}
