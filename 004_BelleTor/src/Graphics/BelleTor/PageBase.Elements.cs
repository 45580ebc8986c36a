namespace Graphics.BelleTor
{
    internal abstract partial class PageBase
    {
        /// <summary>
        /// A layout x (from the body's left) as a PDF x on the page.
        /// </summary>
        internal float TranslateX(float x)
        {
            return GetPdfX(x);
        }

        /// <summary>
        /// A layout y (down from the body's top) as a PDF y (up from the bottom edge).
        /// </summary>
        internal float TranslateY(float y)
        {
            return GetPdfY(y);
        }
    }
}
