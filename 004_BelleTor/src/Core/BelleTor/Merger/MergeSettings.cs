using Graphics.BelleTor;
using ImageCodecs;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// What is taken over from a source PDF when its pages are appended to Document. Everything is
    /// taken by default; Resources maps the source's object numbers to the copies already written.
    /// </summary>
    internal class MergeSettings
    {
        internal MergeSettings(PdfResources document)
        {
            Document = document;
        }

        internal PdfResources Document { get; }

        /// <summary>The output document's top-level form fields, where merged fields go.</summary>
        internal global::BelleTor.Forms.FieldCollection RootFormFields
        {
            get { return Document.GetFormSettings().Fields; }
        }

        public bool FormFields { get; set; } = true;

        public bool PageAnnotations { get; set; } = true;

        public bool LogicalStructure { get; set; } = true;

        public bool PageLevelJavaScript { get; set; } = true;

        public bool AllOtherData { get; set; } = true;

        internal ObjectIndex Resources { get; } = new ObjectIndex();
    }
}
