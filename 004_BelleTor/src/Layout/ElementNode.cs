/*
 * Holds one layout element and the forward and backward links that ElementList uses to chain
 * nodes; every link and the element can be replaced through setters.
 */
using Core.BelleTor.PageElements.Html;
namespace Layout
{
    internal class ElementNode
    {
        internal ElementNode(LayoutElement element)
        {
            this._element = element;
        }

        /// <summary>
        /// Only the forward link is dropped. The following node's Previous still points back here
        /// unless the caller clears it.
        /// </summary>
        internal void ClearNext()
        {
            _next = null;
        }

        LayoutElement _element;
        internal LayoutElement Element
        {
            get
            {
                return _element;
            }
            set
            {
                _element = value;
            }
        }

        ElementNode _next;
        internal ElementNode Next
        {
            get
            {
                return _next;
            }
            set
            {
                _next = value;
            }
        }

        ElementNode _previous;
        internal ElementNode Previous
        {
            get
            {
                return _previous;
            }
            set
            {
                _previous = value;
            }
        }
    }
}
