namespace Core.BelleTor.Text
{
    /// <summary>
    /// A font that is embedded as a subset: the writer keeps one FontSubset per such font and
    /// marks in it the glyphs that the document's text uses.
    /// </summary>
    internal interface IFontResource
    {
        FontSubset GetFontSubsetter();
    }
}
