using Core.BelleTor.IO;
using Graphics.BelleTor;
using ImageCodecs;
using PdfMerging;

namespace Core.BelleTor.Merger
{
    /// <summary>
    /// A page of another PDF as a form XObject: the page's content streams, decoded and joined,
    /// with its resources, clipped to its crop box. ImportedPageElement places it with Do.
    /// </summary>
    internal class ImportedPageContents : PdfObjectBase
    {
        private static readonly byte[] BBoxName = System.Text.Encoding.ASCII.GetBytes("BBox");

        private readonly ConditionalPdfPage pdfPage;
        private readonly Dimensions2 box;

        internal ImportedPageContents(ConditionalPdfPage pdfPage)
        {
            this.pdfPage = pdfPage;
            this.box = pdfPage.Dimensions.GetBox(PageBoxType.CropBox);
        }

        internal ConditionalPdfPage PdfPage
        {
            get { return pdfPage; }
        }

        /// <summary>
        /// The crop box of the page, in the page's own coordinates.
        /// </summary>
        internal Dimensions2 Dimensions
        {
            get { return box; }
        }

        internal float Width
        {
            get { return box.Width; }
        }

        internal float Height
        {
            get { return box.Height; }
        }

        /// <summary>
        /// Left edge of the crop box.
        /// </summary>
        internal float Left
        {
            get { return box.Left; }
        }

        /// <summary>
        /// Upper edge of the crop box in PDF space (its larger y).
        /// </summary>
        internal float Top
        {
            get { return box.Bottom; }
        }

        public override int RequiredPdfObjects
        {
            get { return 2; }
        }

        public override void Draw(PdfWriter writer)
        {
            byte[] content = GetContent();
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(TypeKey);
            writer.WriteName(XObjectName);
            writer.WriteName(SubtypeKey);
            writer.WriteName(FormName);
            writer.WriteName(BBoxName);
            writer.WriteArrayOpen();
            writer.WriteNumber(box.Left);
            writer.WriteNumber(box.Top);
            writer.WriteNumber(box.Right);
            writer.WriteNumber(box.Bottom);
            writer.WriteArrayClose();
            if (pdfPage.Resources != null)
            {
                pdfPage.Resources.WriteResources(writer);
            }
            writer.WriteName(LengthKey);
            // The compressed size is known only after the stream is written: Length refers to the
            // next object, which holds it.
            writer.WriteReference(writer.GetObjectNumber(1));
            writer.WriteName(FilterKey);
            writer.WriteName(FlateDecodeName);
            writer.WriteDictionaryClose();
            int length = writer.WriteStreamWithCompression(content, content.Length);
            writer.WriteEndObject();
            writer.WriteBeginObject();
            writer.WriteNumber(length);
            writer.WriteEndObject();
        }

        /// <summary>
        /// The page's content: one stream, or the streams of its array joined with a line break
        /// between them (an operator may not run across two of them).
        /// </summary>
        private byte[] GetContent()
        {
            System.IO.MemoryStream content = new System.IO.MemoryStream();
            PdfObject2 contents = pdfPage.Contents == null ? null : pdfPage.Contents.Resolve();
            PdfArray array = contents as PdfArray;
            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    AppendStream(content, array[i].Resolve() as StreamObject);
                }
            }
            else
            {
                AppendStream(content, contents as StreamObject);
            }
            return content.ToArray();
        }

        private static void AppendStream(System.IO.MemoryStream content, StreamObject stream)
        {
            if (stream == null)
            {
                return;
            }
            byte[] data = stream.GetDecodedData();
            content.Write(data, 0, data.Length);
            content.WriteByte((byte)'\n');
        }
    }
}
