using App.Pdf.Writing;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;
using Graphics.BelleTor;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// The form-field side of a content canvas: an appearance stream drawn for one field, in a box of
    /// the field's width and height, with the field's border applied.
    /// </summary>
    internal partial class ContentCanvas
    {
        private Annotation formField;
        private float fieldWidth;
        private float fieldHeight;

        internal ContentCanvas(Annotation field, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
            : this(writer, buffer, new FormAppearance.AppearanceStreamDimensions(width, height))
        {
            formField = field;
            fieldWidth = width;
            fieldHeight = height;
        }

        internal Annotation FormField
        {
            get { return formField; }
        }

        internal float FieldWidth
        {
            get { return fieldWidth; }
        }

        internal float FieldHeight
        {
            get { return fieldHeight; }
        }

        /// <summary>
        /// The width of the field's border; 1 when the field has no border style.
        /// </summary>
        internal float BorderWidth
        {
            get
            {
                BorderStyleInfo style = formField == null ? null : formField.BorderStyle;
                return style == null ? 1f : style.BorderWidth;
            }
        }

        /// <summary>
        /// Sets the line width of the border, and a dash for a dashed border.
        /// </summary>
        internal void ApplyBorderStyle(BorderStyleInfo style)
        {
            SetLineWidth(style.BorderWidth);
            if (style.Type == BorderStyleType.Dashed)
            {
                SetLineStyle(DashPattern.Dash);
            }
        }

        /// <summary>
        /// Opens the marked-content section that holds a text field's variable text (/Tx BMC).
        /// </summary>
        internal void BeginVariableText()
        {
            WriteRaw("/Tx BMC\n");
        }

        /// <summary>
        /// Closes the section opened by BeginVariableText (EMC).
        /// </summary>
        internal void EndVariableText()
        {
            WriteRaw("EMC\n");
        }

        internal void Close()
        {
            Finish();
        }

        /// <summary>
        /// The fonts a field's text may be drawn in: an embedded copy first, then the original
        /// font (either may be null).
        /// </summary>
        internal System.Collections.Generic.List<PdfFont> Fonts { get; set; }

        /// <summary>
        /// Sets a dash pattern of equal dashes and gaps of the given length (d).
        /// </summary>
        internal void Write_d(float dash, float phase)
        {
            WriteRaw("[" + Number(dash) + "] " + Number(phase) + " d\n");
        }

        /// <summary>
        /// Shows the text (Tj) in the current font's encoding, right to left when asked.
        /// </summary>
        internal void Write_Tj_(char[] text, bool rightToLeft)
        {
            ShowText(text, 0, text.Length, rightToLeft);
        }
    }
}
