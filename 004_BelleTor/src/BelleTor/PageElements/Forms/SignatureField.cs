using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.Forms;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// A signature field placed on a page: its box, the font, reason and location of a visible
    /// signature and the panels that the signature's appearance is split into.
    /// </summary>
    internal class SignatureField : FormFieldElement
    {
        private PdfFont font = PdfFont.Helvetica;
        private string reason;
        private string location;
        private SignaturePanelLayout panelLayout;
        private SignaturePanel leftPanel = new SignaturePanel(false, true, false, false, false, false);
        private SignaturePanel rightPanel = new SignaturePanel(true, false, true, true, true, true);
        private SignaturePanel fullPanel = new SignaturePanel(false, false, false, false, false, false);

        public SignatureField(string name, float x, float y, float width, float height)
            : base(name, x, y, width, height)
        {
        }

        /// <summary>
        /// A field with the appearance settings of a document being signed (FormSettings).
        /// </summary>
        internal SignatureField(string name, float x, float y, float width, float height, PdfFont font, string reason, string location, SignaturePanelLayout panelLayout, SignaturePanel leftPanel, SignaturePanel rightPanel, SignaturePanel fullPanel)
            : base(name, x, y, width, height)
        {
            this.font = font;
            this.reason = reason;
            this.location = location;
            this.panelLayout = panelLayout;
            this.leftPanel = leftPanel;
            this.rightPanel = rightPanel;
            this.fullPanel = fullPanel;
        }

        public PdfFont Font
        {
            get { return font; }
            set { font = value; }
        }

        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        public SignaturePanelLayout PanelLayout
        {
            get { return panelLayout; }
            set { panelLayout = value; }
        }

        public SignaturePanel LeftPanel
        {
            get { return leftPanel; }
        }

        public SignaturePanel RightPanel
        {
            get { return rightPanel; }
        }

        public SignaturePanel FullPanel
        {
            get { return fullPanel; }
        }

        /// <summary>
        /// The field flags (/Ff): read only (1) or none.
        /// </summary>
        internal int Flag
        {
            get { return ReadOnly ? 1 : 0; }
        }

        /// <summary>
        /// Adds the signature field to the document's fields and its widget to the page.
        /// </summary>
        public override void Draw(ContentWriter writer)
        {
            string[] names = Name.Split('.');
            string fieldName = names[names.Length - 1];
            FieldCollection fields = writer.Document.GetFieldCollection(names, names.Length - 1);
            if (fields[fieldName] != null)
            {
                throw new InvalidLineWidthException("Form Field with the same name already exist.");
            }
            float left = writer.Dimensions.GetPdfX(X);
            float top = writer.Dimensions.GetPdfY(Y);
            RichText.SignatureField field = new RichText.SignatureField(fieldName, this, Width, Height, top - Height, left, left + Width, top, writer.PageNumber);
            field.Output = Output;
            fields.Add(field);
            writer.Annotations.Add(field);
            TagAnnotation(writer, field);
        }
    }
}
