/*
 * Keeps the image data beside the box held by RotatableElement, and builds its appearance by
 * handing itself to a new ElementContentWriter, which writes the image element and is returned to
 * the caller.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;

namespace BelleTor.PageElements
{
    /// <summary>
    /// An image shown as a watermark annotation over a page: the image in the box.
    /// </summary>
    internal class ImageElement2 : RotatableElement
    {
        private Graphics.BelleTor.Imaging.ImageData2 imageData;

        internal ImageElement2(Graphics.BelleTor.Imaging.ImageData2 imageData, float x, float y, float width, float height)
            : base(x, y, width, height)
        {
            this.imageData = imageData;
        }

        internal Graphics.BelleTor.Imaging.ImageData2 ImageData { get { return imageData; } set { imageData = value; } }

        /// <summary>
        /// Each call makes a fresh appearance writer for the given page size; nothing is stored on
        /// the element between calls.
        /// </summary>
        internal override ElementContentWriter WriteAppearance(PdfWriter writer, float pageWidth, float pageHeight)
        {
            ElementContentWriter appearance = new ElementContentWriter(this, writer, pageWidth, pageHeight);
            appearance.WriteImageElement();
            return appearance;
        }
    }
}
