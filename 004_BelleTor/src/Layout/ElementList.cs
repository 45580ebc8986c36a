/*
 * Keeps layout elements in a doubly linked chain of ElementNode objects, with a head node and a
 * cursor that marks the tail. Append links each new node after the cursor and then moves the
 * cursor onto it. Copy rebuilds the whole chain from cloned elements and points the copy's cursor
 * at its last node. ElementCount is a separate counter beside the chain and is never recounted
 * from the nodes.
 */
using Core.BelleTor.PageElements.Html;
namespace Layout
{
    internal class ElementList
    {
        /// <summary>
        /// Head and Current both stay null here, and Append dereferences Current. Appending needs a
        /// list built with the element constructor or returned by Copy from a non-empty list.
        /// </summary>
        internal ElementList()
        { }
        internal  ElementList(LayoutElement element)
        {
            // A head node is made even for a null element, but the counter stays at 0. So
            // ElementList(null) has one node and an ElementCount of 0.
            _elementHead = new ElementNode(element);
            if (element != null)
            {
                _elementCount++;
            }
            _current = _elementHead;
        }

        internal void Append(LayoutElement element)
        {
            ElementNode node = new ElementNode(element);
            // The count rises for every appended node, including one that holds a null element.
            _elementCount += 1;
            _current.Next = node;
            node.Previous = _current;
            _current = node;
        }

        ElementNode _elementHead;
        ElementNode _current;

        /// <summary>
        /// Setting Head changes only the head reference. Current and ElementCount are left as they
        /// were.
        /// </summary>
        internal ElementNode Head
        {
            get
            {
                return _elementHead;
            }
            set
            {
                _elementHead = value;
            }
        }

        internal ElementNode Current
        {
            get
            {
                return _current;
            }
        }

        int _elementCount = 0;
        /// <summary>
        /// The setter overwrites the counter directly, so callers that relink nodes must keep it in
        /// step with the chain.
        /// </summary>
        internal int ElementCount
        {
            get
            {
                return _elementCount;
            }
            set
            {
                _elementCount = value;
            }
        }

        /// <summary>
        /// Deep-copies the chain by cloning each element. The copy's Current and ElementCount match
        /// the source. An empty list yields an empty copy, and a null element after the head would throw.
        /// </summary>
        internal ElementList Copy()
        {
            ElementList copy = new ElementList();
            ElementNode source = _elementHead;
            if (source != null)
            {
                // The head keeps a null element as null. Every later node is cloned without a null
                // check.
                ElementNode head = new ElementNode(source.Element != null ? source.Element.Clone() : null);

                ElementNode last = head;
                ElementNode node = null;
                source = source.Next;
                while (source != null)
                {
                    node = new ElementNode(source.Element.Clone());
                    last.Next = node;
                    node.Previous = last;
                    last = node;
                    source = source.Next;
                }
                copy.Head = head;
                // Pointing the copy's cursor at its last cloned node lets Append on the copy
                // continue at its tail.
                copy._current = last;
                copy.ElementCount = _elementCount;
            }

            return copy;
        }
    }
}
