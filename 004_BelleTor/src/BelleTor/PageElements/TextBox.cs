/*
 * Keeps the text and styling of a box that a page shows above its content. Its appearance is made
 * by handing itself to an ElementContentWriter for the page's size, which writes it as a text
 * element.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;

namespace BelleTor.PageElements
{
    /// <summary>
    /// Text shown as a watermark annotation over a page: the text in the box with its font,
    /// colours, outline and decoration.
    /// </summary>
    internal class TextBox : RotatableElement
    {
        private string text;
        /// <summary>
        /// Defaults are Helvetica at 12 points in black. The outline colour and width keep their
        /// type's default until they are set.
        /// </summary>
        private PdfFont font = PdfFont.Helvetica;
        private float fontSize = 12f;
        private Color2 textColor = GrayColor.Black;
        private Color2 textOutlineColor;
        private float textOutlineWidth;
        private bool underline;
        private bool strikethrough;

        internal TextBox(string text, float x, float y, float width, float height)
            : base(x, y, width, height)
        {
            // A null text is stored as an empty string, here and in the Text setter, so the text
            // is never null.
            this.text = text ?? "";
        }

        internal string Text { get { return text; } set { text = value ?? ""; } }
        /// <summary>
        /// A null font is ignored and the current font is kept.
        /// </summary>
        internal PdfFont Font { get { return font; } set { if (value != null) font = value; } }
        internal float FontSize { get { return fontSize; } set { fontSize = value; } }
        internal Color2 TextColor { get { return textColor; } set { textColor = value; } }
        internal Color2 TextOutlineColor { get { return textOutlineColor; } set { textOutlineColor = value; } }
        internal float TextOutlineWidth { get { return textOutlineWidth; } set { textOutlineWidth = value; } }
        internal bool Underline { get { return underline; } set { underline = value; } }
        internal bool Strikethrough { get { return strikethrough; } set { strikethrough = value; } }

        internal override ElementContentWriter WriteAppearance(PdfWriter writer, float pageWidth, float pageHeight)
        {
            // The writer is returned after the text is written, so the caller can go on using it.
            ElementContentWriter appearance = new ElementContentWriter(this, writer, pageWidth, pageHeight);
            appearance.WriteTextElement();
            return appearance;
        }
    }
}
