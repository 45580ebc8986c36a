namespace Core.BelleTor.IO
{
    internal partial class ContentCanvas
    {
        /// <summary>
        /// An appearance stream of the given size that belongs to no form field.
        /// </summary>
        internal ContentCanvas(float width, float height, PdfWriter writer, App.Pdf.Writing.ChunkedBufferWriter buffer)
            : this(null, width, height, writer, buffer)
        {
        }

        /// <summary>
        /// Paints an image at its own size (from its resolution) with its lower left corner at
        /// (x, y).
        /// </summary>
        internal void DrawImage(Graphics.BelleTor.Imaging.ImageData2 image, float x, float y)
        {
            image.Draw(this, x, y, image.Width * image.ScaleX, image.Height * image.ScaleY);
        }

        /// <summary>
        /// Leaves text mode: closes an open text object (ET) before paths, graphics states or the
        /// end of the stream.
        /// </summary>
        public void SetGraphicsMode()
        {
            if (textObjectOpen)
            {
                Write_ET();
            }
            textMode = false;
        }

        /// <summary>
        /// Sets the stroke colour from RGB components (RG).
        /// </summary>
        public void WriteStrokeRgb(float r, float g, float b)
        {
            Operator("RG", r, g, b);
        }
    }
}
