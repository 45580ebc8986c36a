using Core.BelleTor.Text;

namespace Graphics.BelleTor
{
    /// <summary>
    /// Wrapping a text into lines of this font, through the font's line breaker.
    /// </summary>
    internal abstract partial class PdfFont
    {
        public virtual FontEmbedOptions LineBreaker
        {
            get { return FontEmbedOptions.Default; }
        }

        /// <summary>Underline position below (negative) the baseline, in points at fontSize.</summary>
        public float GetUnderlineOffset(float fontSize)
        {
            return UnderlinePosition * fontSize / 1000f;
        }

        public float GetUnderlinePos(float fontSize)
        {
            return GetUnderlineOffset(fontSize);
        }

        public float GetUnderlineThickness(float fontSize)
        {
            return UnderlineThickness * fontSize / 1000f;
        }

        /// <summary>Strikeout position above the baseline, in points at fontSize.</summary>
        public float GetStrikeOffset(float fontSize)
        {
            return StrikeOutPosition * fontSize / 1000f;
        }

        public float GetStrikethroughPos(float fontSize)
        {
            return GetStrikeOffset(fontSize);
        }

        public float GetStrikeoutThickness(float fontSize)
        {
            return StrikeOutSize * fontSize / 1000f;
        }

        /// <summary>
        /// Advance of a shaped glyph in thousandths of an em; fonts with their own glyph widths
        /// override it.
        /// </summary>
        internal virtual int GetGlyphAdvance(OpenTypeLayout.GlyphInfo glyph)
        {
            return glyph.x_advance;
        }

        public TextLayout2 GetTextLines(char[] text, float width, float height, float fontSize)
        {
            return LineBreaker.GetLines(text, 0, text.Length, width, height, this, fontSize);
        }

        public TextLayout2 GetTextLines(char[] text, float width, float fontSize)
        {
            return GetTextLines(text, width, float.MaxValue, fontSize);
        }

        /// <summary>
        /// The lines of text in a box of width by height, leading apart.
        /// </summary>
        internal TextLayout2 GetFormattedText(char[] text, float width, float height, float fontSize, float leading)
        {
            TextLayout2 lines = GetTextLines(text, width, height, fontSize);
            lines.Leading = leading;
            return lines;
        }

        /// <summary>
        /// The lines laid out again by this font's line breaker, which shapes the glyphs of an
        /// OpenType-based font.
        /// </summary>
        internal TextLayout2 ApplyCharacterShaping(TextLayout2 lines)
        {
            return LineBreaker.CreateLines(lines);
        }

        /// <summary>
        /// The lines laid out again as right-to-left paragraphs (bidirectional runs in visual
        /// order); for OpenType-based fonts.
        /// </summary>
        internal TextLayout2 ToRightToLeftLines(TextLayout2 lines)
        {
            return new TextLayout.ParagraphLayout(lines);
        }

        /// <summary>
        /// Right-to-left lines laid out again by this font's line breaker; other lines as they are.
        /// </summary>
        internal TextLayout2 ToStandardLines(TextLayout2 lines)
        {
            return lines.RtlTextLines ? LineBreaker.CreateLines(lines) : lines;
        }
    }
}
