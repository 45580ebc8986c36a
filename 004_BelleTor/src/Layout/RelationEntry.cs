/*
 * Pairs an integer key with a structure element; TableBox.Render adds one for each row, using the
 * row's hash code as the key and its TableRow element as the value.
 */
using Graphics.BelleTor;

namespace Layout
{
    internal class RelationEntry
    {
        private int relationHashName;
        private StructureElement element;

        internal RelationEntry(int relationHashName, StructureElement element)
        {
            this.relationHashName = relationHashName;
            this.element = element;
        }

        internal int RelationHashName
        {
            get { return relationHashName; }
        }

        internal StructureElement Element
        {
            get { return element; }
        }
    }
}
