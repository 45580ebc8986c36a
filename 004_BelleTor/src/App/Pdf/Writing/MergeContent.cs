using Graphics.BelleTor;

namespace App.Pdf.Writing
{
    /// <summary>
    /// What an incremental update appends to an existing document, as PdfDocumentWriter draws it:
    /// Prepare runs before any object is written (the writer's cipher is set by then), Draw writes
    /// the new and changed objects, and Form, when there is one, writes the updated form
    /// dictionary. The caller that starts an update supplies it.
    /// </summary>
    internal abstract class MergeContent
    {
        internal abstract void Prepare(PdfDocumentWriter writer);

        internal abstract void Draw(PdfDocumentWriter writer);

        internal abstract PdfObjectBase Form { get; }
    }
}
