using System.IO;
using Core.BelleTor.Merger;

namespace Core.BelleTor.IO
{
    internal abstract partial class PdfWriter
    {
        /// <summary>
        /// The writer of an incremental update of an opened file: the file as it is, then what
        /// the signable document appends.
        /// </summary>
        internal static PdfWriter BeginDraw(Stream stream, SignableDocument document, AcroFormHandler handler, MergeDocument source)
        {
            return new App.Pdf.Writing.PdfDocumentWriter(stream, new SignableContent(document, handler), handler, source);
        }
    }
}
