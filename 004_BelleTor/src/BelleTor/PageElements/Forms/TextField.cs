using Core.BelleTor.IO;
using Graphics.BelleTor;
using BelleTor.Forms;
using RichText;
using Units;

namespace BelleTor.PageElements.Forms
{
    /// <summary>
    /// A text field placed on a page (the base of the rich-text field): its value, alignment,
    /// maximum length, font and the field flags. Drawing adds its widget to the document's fields
    /// and the page's annotations.
    /// </summary>
    internal class TextField : FormFieldElement
    {
        private string defaultValue;
        private FieldAlignment align = FieldAlignment.Left;
        private int maxLength;
        private PdfFont font = PdfFont.Helvetica;
        private float fontSize = 12f;
        private bool multiLine;
        private bool password;
        private bool required;
        private bool noExport;

        public TextField(string name, float x, float y, float width, float height) : base(name, x, y, width, height)
        {
        }

        /// <summary>
        /// The field's value, also its default (/V and /DV).
        /// </summary>
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public FieldAlignment Align
        {
            get { return align; }
            set { align = value; }
        }

        /// <summary>
        /// The most characters the field takes; 0 for no limit.
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

        public PdfFont Font
        {
            get { return font; }
            set
            {
                if (value != null)
                    font = value;
            }
        }

        /// <summary>
        /// Size of the text; 0 sizes it to the field.
        /// </summary>
        public float FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public bool MultiLine
        {
            get { return multiLine; }
            set { multiLine = value; }
        }

        public bool Password
        {
            get { return password; }
            set { password = value; }
        }

        public bool Required
        {
            get { return required; }
            set { required = value; }
        }

        public bool NoExport
        {
            get { return noExport; }
            set { noExport = value; }
        }

        /// <summary>
        /// The field flags (/Ff): read-only 1, required 2, no-export 4, multiline 4096,
        /// password 8192.
        /// </summary>
        internal int Flag
        {
            get
            {
                int flag = 0;
                if (ReadOnly)
                    flag |= 1;
                if (required)
                    flag |= 2;
                if (noExport)
                    flag |= 4;
                if (multiLine)
                    flag |= 4096;
                if (password)
                    flag |= 8192;
                return flag;
            }
        }

        public override void Draw(ContentWriter writer)
        {
            string[] names = Name.Split('.');
            string fieldName = names[names.Length - 1];
            FieldCollection fields = writer.Document.GetFieldCollection(names, names.Length - 1);
            TextFieldWidget widget = CreateWidget(fieldName, writer);
            Annotation existing = fields[fieldName];
            // Same name resolution as the other fields: an existing text field of this name
            // becomes the parent, and the new widget joins it as an unnamed kid.
            if (existing != null)
            {
                if (!(existing is TextFieldWidget))
                {
                    throw new InvalidLineWidthException("Form Field with the same name already exist.");
                }
                Annotation parent = existing.HasChildFields ? existing : ((TextFieldWidget)existing).GetOrCreateChildField(fields);
                ((TextFieldWidget)parent).TextField = this;
                widget.Name = "";
                parent.ChildFields.Add(widget);
            }
            else
            {
                fields.Add(widget);
            }
            widget.Output = Output;
            writer.Annotations.Add(widget);
            SetAnnotationActionAndAddJavaScript(writer, widget);
            widget.StructureElement = (StructureElement)Tag;
        }

        /// <summary>
        /// Draws only the widget's appearance, for a field that is not kept as a field.
        /// </summary>
        internal override void ResolveAndDraw(ContentWriter writer)
        {
            string[] names = Name.Split('.');
            CreateWidget(names[names.Length - 1], writer).WriteAppearance(writer);
        }

        private TextFieldWidget CreateWidget(string fieldName, ContentWriter writer)
        {
            // A quarter-turned field swaps Width and Height for the far corner, and the combined
            // field, page and group angle decides which extent of the box is the width.
            bool sideways = Rotate % 360 == 90 || Rotate % 360 == 270;
            float llx = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
            float lly = writer.Dimensions.GetPdfY(Y, RelativeTo, IgnoreMargins);
            float urx = writer.Dimensions.GetPdfX(X + (sideways ? Height : Width), RelativeTo, IgnoreMargins);
            float ury = writer.Dimensions.GetPdfY(Y + (sideways ? Width : Height), RelativeTo, IgnoreMargins);
            BoundingBox2 rect = writer.Dimensions.GetBoundingBox(llx, lly, urx, ury);
            int angle = (Rotate + writer.Page.Rotate + writer.Dimensions.GetTransformationGroupAngle()) % 360;
            float width = rect.maxX - rect.minX;
            float height = rect.maxY - rect.minY;
            if (angle == 90 || angle == 270)
            {
                width = rect.maxY - rect.minY;
                height = rect.maxX - rect.minX;
            }
            TextFieldWidget widget = new TextFieldWidget(fieldName, this, width, height, rect.minY, rect.minX, rect.maxX, rect.maxY, writer.PageNumber);
            widget.PageAngle = writer.Page.Rotate;
            widget.TransformationGroupAngle = writer.Dimensions.GetTransformationGroupAngle();
            return widget;
        }
    }
}
