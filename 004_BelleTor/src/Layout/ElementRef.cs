/*
 * Wraps a single LayoutElement reference in a value type that is fixed at construction and
 * read-only afterwards.
 */
namespace Layout
{
    internal struct ElementRef
    {
        private LayoutElement element;

        internal ElementRef(LayoutElement element)
        {
            this.element = element;
        }

        internal LayoutElement Element
        {
            get
            {
                return this.element;
            }
        }
    }
}
