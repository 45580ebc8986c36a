namespace Core.BelleTor.PageElements.Html
{
    /// <summary>
    /// CSS font-style of HTML text; oblique is drawn as italic.
    /// </summary>
    internal enum FontStyleKind
    {
        Normal = 0,

        Italic = 1
    }
}
