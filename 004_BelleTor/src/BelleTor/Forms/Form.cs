using Graphics.BelleTor;

namespace BelleTor.Forms
{
    /// <summary>
    /// The output document's interactive form: its fields, what happens to form fields and signature
    /// fields on output, and whether the viewer is asked to build the appearances. Filling or
    /// flattening fields needs a licence level, which is required of the document.
    /// </summary>
    internal class Form
    {
        private readonly PdfResources document;
        private readonly FieldCollection fields;
        private DocumentOutputMode output = DocumentOutputMode.Retain;
        private OutputMode signatureFieldsOutput = OutputMode.Inherit;
        private bool flatteningOptionSet;

        internal Form(PdfResources document)
        {
            this.document = document;
            fields = new FieldCollection(this);
        }

        internal FieldCollection Fields
        {
            get { return fields; }
        }

        internal DocumentOutputMode Output
        {
            get { return output; }
            set
            {
                output = value;
                flatteningOptionSet |= value == DocumentOutputMode.Flatten;
            }
        }

        internal OutputMode SignatureFieldsOutput
        {
            get { return signatureFieldsOutput; }
            set
            {
                signatureFieldsOutput = value;
                flatteningOptionSet |= value == OutputMode.Flatten;
            }
        }

        /// <summary>
        /// True once the document or its signature fields have been set to be flattened.
        /// </summary>
        internal bool FormFieldFlatteningOptionSet
        {
            get { return flatteningOptionSet; }
        }

        internal bool NeedsAppearances { get; set; }

        internal bool FormFilling { get; set; }

        internal PdfFont SubstituteFont { get; set; }

        internal void RequireLicense(int level)
        {
            document.RequireLicense(level);
        }
    }
}
