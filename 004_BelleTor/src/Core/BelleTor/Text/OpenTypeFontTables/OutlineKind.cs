namespace Core.BelleTor.Text.OpenTypeFontTables
{
    /// <summary>
    /// Kind of glyph outlines in a font file: TrueType (glyf) or PostScript (CFF).
    /// </summary>
    internal enum OutlineKind
    {
        TrueTypeOutLine,

        PostScriptOutLine,

        TrueTypeOutline = TrueTypeOutLine
    }
}
