using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;

namespace BelleTor.PageElements
{
    /// <summary>
    /// An image shown as a watermark annotation over a page: the image in a box at X, Y (from the top
    /// left of the page) with its opacity and angle. Its
    /// appearance (ElementContentWriter) covers the page it is placed on.
    /// </summary>
    internal class ImageElement2 : RotatableElement
    {
        private static readonly byte[] WatermarkName = System.Text.Encoding.ASCII.GetBytes("Watermark");

        private Graphics.BelleTor.Imaging.ImageData2 imageData;
        private float x;
        private float y;
        private float width;
        private float height;
        private float opacity = 1f;
        private float angle;
        private int pageAngle;
        private float pageWidth;
        private float pageHeight;

        internal ImageElement2(Graphics.BelleTor.Imaging.ImageData2 imageData, float x, float y, float width, float height)
        {
            this.imageData = imageData;
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        internal Graphics.BelleTor.Imaging.ImageData2 ImageData { get { return imageData; } set { imageData = value; } }
        internal float X { get { return x; } set { x = value; } }
        internal float Y { get { return y; } set { y = value; } }
        internal float Width { get { return width; } set { width = value; } }
        internal float Height { get { return height; } set { height = value; } }

        /// <summary>
        /// 0 (transparent) to 1 (opaque).
        /// </summary>
        internal float Opacity { get { return opacity; } set { opacity = value; } }

        /// <summary>
        /// Rotation of the image about X, Y in degrees.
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
            appearance.WriteImageElement();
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
