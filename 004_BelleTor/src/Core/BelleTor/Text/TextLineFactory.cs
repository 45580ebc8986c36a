/*
 * Chooses the line-wrapping implementation for a font: each method returns a
 * TextLayout.WrappedTextBlock when the font's OpentypeBasedFont flag is set and a WrappedTextLines
 * otherwise, passing the same text range, box size, font and size through.
 */
using Core.BelleTor.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace Core.BelleTor.Text
{
	internal class TextLineFactory:FontEmbedOptions
	{
		public override TextLayout2 GetLines(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize)
		{
			if (font.OpentypeBasedFont)
			{
				return new TextLayout.WrappedTextBlock(text, start, length, width, height, font, fontSize);
			}
			else
			{
				return new WrappedTextLines(text, start, length, width, height, font, fontSize);
			}
		}

		internal override TextLayout2 CreateLines(char[] text, int start, int length, float width, float height, PdfFont font, float fontSize, float leading)
		{
			if (font.OpentypeBasedFont)
			{
				return new TextLayout.WrappedTextBlock(text, start, length, width, height, font, fontSize, leading);
			}
			else
			{
				return new WrappedTextLines(text, start, length, width, height, font, fontSize, leading);
			}
		}

		/// <summary>
		/// Copies an existing layout, choosing the type from that layout's own font rather than
		/// from a font argument.
		/// </summary>
		internal override TextLayout2 CreateLines(TextLayout2 textLines)
		{
			if (textLines.Font.OpentypeBasedFont)
			{
				return new TextLayout.WrappedTextBlock(textLines);
			}
			else
			{
				return new WrappedTextLines(textLines);
			}
		}
	}
}
