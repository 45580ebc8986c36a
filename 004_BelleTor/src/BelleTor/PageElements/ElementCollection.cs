using System.Collections.Generic;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
    /// <summary>
    /// The page elements of a page, a layer or a block, drawn in the order they were added.
    /// </summary>
    internal partial class ElementCollection : PageElement
    {
        private readonly List<Graphics.BelleTor.DocumentElement> elements = new List<Graphics.BelleTor.DocumentElement>();

        public int Count
        {
            get { return elements.Count; }
        }

        internal bool HasElements
        {
            get { return elements.Count > 0; }
        }

        public override void Draw(ContentWriter writer)
        {
            base.Draw(writer);
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].Draw(writer);
            }
        }
    }
}
