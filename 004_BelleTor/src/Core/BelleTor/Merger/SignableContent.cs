using BelleTor.Forms;
using App.Pdf.Writing;
using Graphics.BelleTor;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// What the incremental update of a SignableDocument appends: the encryption reference of
    /// the file, a new information dictionary (and the catalog when long-term validation data
    /// is added), and the fields that are signed, written again under their object numbers with
    /// their signature dictionaries.
    /// </summary>
    internal class SignableContent : MergeContent
    {
        private readonly SignableDocument document;
        private readonly AcroFormHandler handler;

        internal SignableContent(SignableDocument document, AcroFormHandler handler)
        {
            this.document = document;
            this.handler = handler;
        }

        internal override void Prepare(PdfDocumentWriter writer)
        {
            document.WriteEncryptionReference(writer);
        }

        internal override void Draw(PdfDocumentWriter writer)
        {
            document.WriteInfoDictionary(writer);
            document.WriteRootObject(writer);
            RegisterSignatures(handler.Form.Fields, writer);
        }

        /// <summary>
        /// The form dictionary of the file is kept as it is.
        /// </summary>
        internal override PdfObjectBase Form
        {
            get { return null; }
        }

        private static void RegisterSignatures(FieldCollection fields, PdfDocumentWriter writer)
        {
            for (int i = 0; i < fields.Count; i++)
            {
                fields[i].RegisterSignature(writer);
                if (fields[i].HasChildFields)
                {
                    RegisterSignatures(fields[i].ChildFields, writer);
                }
            }
        }
    }
}
