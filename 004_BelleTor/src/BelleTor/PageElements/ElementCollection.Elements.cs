namespace BelleTor.PageElements
{
    internal partial class ElementCollection
    {
        /// <summary>
        /// Adds an element; it is drawn after those added before it.
        /// </summary>
        public void Add(Graphics.BelleTor.DocumentElement element)
        {
            elements.Add(element);
        }
    }
}
