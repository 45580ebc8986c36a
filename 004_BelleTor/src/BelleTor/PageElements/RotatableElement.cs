using App.Pdf.Writing;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
    /// <summary>
    /// An element drawn through its own annotation and placed against the whole page (a
    /// watermark): a box at X, Y (from the top left of the page) with its opacity and angle. It is
    /// told the page size before its entries are written, and its page angle decides how the page
    /// content is turned for it. Its appearance (ElementContentWriter) covers the page.
    /// </summary>
    internal abstract class RotatableElement : IAnnotationDrawer
    {
        private static readonly byte[] WatermarkName = System.Text.Encoding.ASCII.GetBytes("Watermark");

        private float x;
        private float y;
        private float width;
        private float height;
        private float opacity = 1f;
        private float angle;
        private int pageAngle;
        private float pageWidth;
        private float pageHeight;

        protected RotatableElement(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        internal float X { get { return x; } set { x = value; } }
        internal float Y { get { return y; } set { y = value; } }
        internal float Width { get { return width; } set { width = value; } }
        internal float Height { get { return height; } set { height = value; } }

        /// <summary>
        /// 0 (transparent) to 1 (opaque).
        /// </summary>
        internal float Opacity { get { return opacity; } set { opacity = value; } }

        /// <summary>
        /// Rotation of the content about X, Y in degrees.
        /// </summary>
        internal float Angle { get { return angle; } set { angle = value; } }

        /// <summary>
        /// Rotation of the page the watermark is on, which the appearance turns back.
        /// </summary>
        internal int PageAngle { get { return pageAngle; } }

        internal void SetPageAngle(int angle)
        {
            pageAngle = angle;
        }

        internal void ApplyPageSize(float width, float height)
        {
            pageWidth = width;
            pageHeight = height;
        }

        /// <summary>
        /// The appearance of the page size, with the element's content written into it.
        /// </summary>
        internal abstract ElementContentWriter WriteAppearance(PdfWriter writer, float pageWidth, float pageHeight);

        /// <summary>
        /// The entries of the watermark annotation: its subtype, flags (print) and appearance.
        /// </summary>
        public void DrawAnnotation(PdfWriter writer)
        {
            ElementContentWriter appearance = WriteAppearance(writer, pageWidth, pageHeight);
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
