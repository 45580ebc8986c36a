using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;

namespace BelleTor.PageElements
{
    /// <summary>
    /// Text shown as a watermark annotation over a page: the text in a box at X, Y (from the top
    /// left of the page) with its font, colours, outline, decoration, opacity and angle. Its
    /// appearance (ElementContentWriter) covers the page it is placed on.
    /// </summary>
    internal class TextBox : RotatableElement
    {
        private static readonly byte[] WatermarkName = System.Text.Encoding.ASCII.GetBytes("Watermark");

        private string text;
        private float x;
        private float y;
        private float width;
        private float height;
        private PdfFont font = PdfFont.Helvetica;
        private float fontSize = 12f;
        private Color2 textColor = GrayColor.Black;
        private Color2 textOutlineColor;
        private float textOutlineWidth;
        private bool underline;
        private bool strikethrough;
        private float opacity = 1f;
        private float angle;
        private int pageAngle;
        private float pageWidth;
        private float pageHeight;

        internal TextBox(string text, float x, float y, float width, float height)
        {
            this.text = text ?? "";
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        internal string Text { get { return text; } set { text = value ?? ""; } }
        internal float X { get { return x; } set { x = value; } }
        internal float Y { get { return y; } set { y = value; } }
        internal float Width { get { return width; } set { width = value; } }
        internal float Height { get { return height; } set { height = value; } }
        internal PdfFont Font { get { return font; } set { if (value != null) font = value; } }
        internal float FontSize { get { return fontSize; } set { fontSize = value; } }
        internal Color2 TextColor { get { return textColor; } set { textColor = value; } }
        internal Color2 TextOutlineColor { get { return textOutlineColor; } set { textOutlineColor = value; } }
        internal float TextOutlineWidth { get { return textOutlineWidth; } set { textOutlineWidth = value; } }
        internal bool Underline { get { return underline; } set { underline = value; } }
        internal bool Strikethrough { get { return strikethrough; } set { strikethrough = value; } }

        /// <summary>
        /// 0 (transparent) to 1 (opaque).
        /// </summary>
        internal float Opacity { get { return opacity; } set { opacity = value; } }

        /// <summary>
        /// Rotation of the text about X, Y in degrees.
        /// </summary>
        internal float Angle { get { return angle; } set { angle = value; } }

        /// <summary>
        /// Rotation of the page the watermark is on, which the appearance turns back.
        /// </summary>
        internal override int PageAngle { get { return pageAngle; } }

        internal void SetPageAngle(int angle)
        {
            pageAngle = angle;
        }

        internal override void ApplyPageSize(float width, float height)
        {
            pageWidth = width;
            pageHeight = height;
        }

        /// <summary>
        /// The entries of the watermark annotation: its subtype, flags (print) and appearance.
        /// </summary>
        public override void DrawAnnotation(PdfWriter writer)
        {
            ElementContentWriter appearance = new ElementContentWriter(this, writer, pageWidth, pageHeight);
            appearance.WriteTextElement();
            appearance.Finish();
            writer.WriteName(PdfObjectBase.SubtypeKey);
            writer.WriteName(WatermarkName);
            writer.WriteName((byte)'F');
            writer.WriteNumber(4);
            writer.WriteName("AP");
            writer.WriteDictionaryOpen();
            writer.WriteName((byte)'N');
            writer.WriteReference(writer.Resources.Add(appearance));
            writer.WriteDictionaryClose();
        }
    }
}
