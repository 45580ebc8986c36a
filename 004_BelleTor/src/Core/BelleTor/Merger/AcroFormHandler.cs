using BelleTor.Forms;
using MergerAnnotationField = BelleTor.Merger.Forms.AnnotationField;
using MergerFieldCollection = BelleTor.Merger.Forms.AcroFieldCollection;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// The output side of an incremental update of an opened PDF (what SignableDocument appends):
    /// the document settings the update writer reads, with the form of the file, whose fields
    /// are the output fields made from the file's own (a signature field can then be signed and
    /// written again under its object number).
    /// </summary>
    internal class AcroFormHandler : App.Pdf.Writing.WriterOptions
    {
        private readonly MergeDocument document;

        /// <param name="document">The opened file.</param>
        /// <param name="readFields">Whether the file's form fields are made into output fields.</param>
        internal AcroFormHandler(MergeDocument document, bool readFields)
        {
            this.document = document;
            if (readFields && document.Form != null)
            {
                AddFields(document.Form.Fields);
            }
        }

        /// <summary>
        /// The form whose signature fields the long-term validation data is read from.
        /// </summary>
        internal Form GetReader()
        {
            return Form;
        }

        /// <summary>
        /// Each terminal field of the file (one without kids) becomes an output field on the page
        /// its widget is on.
        /// </summary>
        private void AddFields(MergerFieldCollection fields)
        {
            if (fields == null)
            {
                return;
            }
            for (int i = 0; i < fields.Count; i++)
            {
                MergerAnnotationField field = fields[i];
                if (field.ChildFields != null && field.ChildFields.Count > 0)
                {
                    AddFields(field.ChildFields);
                }
                else
                {
                    field.CreateAnnotation(Form.Fields, this, field.GetOriginalPageNumber());
                }
            }
        }
    }
}
