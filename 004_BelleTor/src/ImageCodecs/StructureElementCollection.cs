namespace ImageCodecs;

/// <summary>
/// The structure elements read from a merged document's structure tree, by position. SetElement
/// grows the array as needed, so slots past the last set one may be null.
/// </summary>
internal class StructureElementCollection
{
        private global::Graphics.BelleTor.StructureElement[] elements = new global::Graphics.BelleTor.StructureElement[8];

        internal global::Graphics.BelleTor.StructureElement[] Elements
        {
                get { return elements; }
        }

        internal void SetElement(int index, global::Graphics.BelleTor.StructureElement element)
        {
                if (index >= elements.Length)
                {
                        global::Graphics.BelleTor.StructureElement[] grown = new global::Graphics.BelleTor.StructureElement[System.Math.Max(elements.Length * 2, index + 1)];
                        elements.CopyTo(grown, 0);
                        elements = grown;
                }
                elements[index] = element;
        }
}
