using System.Collections.Generic;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The annotations drawn on a page. They are registered as resources of the document (which
    /// numbers and writes them) and the page's /Annots array references them.
    /// </summary>
    internal class AnnotationList
    {
        private readonly List<PdfObjectBase> annotations = new List<PdfObjectBase>();

        internal int Count
        {
            get { return annotations.Count; }
        }

        internal void Add(PdfObjectBase annotation)
        {
            annotations.Add(annotation);
        }

        internal void WriteReferences(PdfWriter writer)
        {
            for (int i = 0; i < annotations.Count; i++)
            {
                writer.WriteReference(writer.Resources.Add(annotations[i]));
            }
        }
    }
}
