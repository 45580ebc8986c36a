namespace Core.BelleTor.IO
{
    /// <summary>
    /// Pictures placed by a report.
    /// </summary>
    internal partial class ContentCanvas
    {
        /// <summary>
        /// Draws an image into the box whose top left corner is (x, y) in page coordinates.
        /// </summary>
        internal void DrawImage(Graphics.BelleTor.Imaging.ImageData2 image, float x, float y, float width, float height)
        {
            image.Draw(this, PdfX(x), PdfY(y + height), width, height);
        }
    }
}
