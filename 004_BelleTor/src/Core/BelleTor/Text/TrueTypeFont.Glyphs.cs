namespace Core.BelleTor.Text
{
    /// <summary>
    /// Widths of shaped glyphs from the font's horizontal metrics (thousandths of an em).
    /// </summary>
    internal partial class TrueTypeFont
    {
        internal override int GetGlyphAdvance(OpenTypeLayout.GlyphInfo glyph)
        {
            return openTypeFont.HmtxTable.GlyphWidths[glyph.CodePoint];
        }
    }
}
