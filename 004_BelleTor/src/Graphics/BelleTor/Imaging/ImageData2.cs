using Core.BelleTor.IO;

namespace Graphics.BelleTor.Imaging
{
    /// <summary>
    /// An image written once as an image XObject and drawn wherever it is placed: its size in
    /// pixels and the resolution its source gives, which sets its natural size in points
    /// (ScaleX and ScaleY points a pixel). The decoders of the image formats derive from it and
    /// write the image stream.
    /// </summary>
    internal abstract partial class ImageData2 : PdfObjectBase
    {
        private readonly int width;
        private readonly int height;
        private readonly float horizontalDpi;
        private readonly float verticalDpi;

        protected ImageData2(int width, int height, float horizontalDpi, float verticalDpi)
        {
            this.width = width;
            this.height = height;
            this.horizontalDpi = horizontalDpi;
            this.verticalDpi = verticalDpi;
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public int Width
        {
            get { return width; }
        }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public int Height
        {
            get { return height; }
        }

        public float HorizontalDpi
        {
            get { return horizontalDpi; }
        }

        public float VerticalDpi
        {
            get { return verticalDpi; }
        }

        /// <summary>
        /// Points a pixel at the image's own resolution.
        /// </summary>
        public float ScaleX
        {
            get { return 72f / horizontalDpi; }
        }

        public float ScaleY
        {
            get { return 72f / verticalDpi; }
        }

        public override ResourceKind ResourceType
        {
            get { return ResourceKind.XObject; }
        }

        /// <summary>
        /// Paints the image into the box whose lower left corner is (x, y).
        /// </summary>
        internal void Draw(ContentCanvas canvas, float x, float y, float width, float height)
        {
            canvas.Write_q_();
            canvas.Write_cm(width, 0f, 0f, height, x, y);
            canvas.Write_Do(this);
            canvas.Write_Q();
        }
    }
}
