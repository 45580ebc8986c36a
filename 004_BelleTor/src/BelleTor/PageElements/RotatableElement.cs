using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
    /// <summary>
    /// An element drawn through its own annotation and placed against the whole page (a
    /// watermark): it is told the page size before its entries are written, and its page angle
    /// decides how the page content is turned for it.
    /// </summary>
    internal abstract class RotatableElement : IAnnotationDrawer
    {
        internal abstract int PageAngle { get; }

        internal abstract void ApplyPageSize(float width, float height);

        public abstract void DrawAnnotation(PdfWriter writer);
    }
}
