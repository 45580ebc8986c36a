using System.IO;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;

namespace BelleTor.PageElements
{
	/// <summary>
	/// A picture on the page (page-element kind Image, tagged as a figure): an ImageData2 drawn in
	/// a box whose top left corner is X, Y. Its size is the image's natural size in points (pixels
	/// at the image's own resolution) times the scale; setting Width or Height stretches it. In a
	/// flow layout (PageLayout) it keeps that height and is placed at the left.
	/// </summary>
	internal class PictureElement : PageElementBase, ISizedElement
	{
		private readonly ImageData2 imageData;
		private float width;

		public PictureElement(string filePath, float x, float y, float scale) : this(ImageData2.GetImage(filePath), x, y, scale)
		{
		}

		public PictureElement(ImageData2 imageData, float x, float y) : this(imageData, x, y, 1f)
		{
		}

		public PictureElement(Stream stream, float x, float y, float scale) : this(ImageData2.GetImage(ReadAll(stream)), x, y, scale)
		{
		}

		public PictureElement(ImageData2 imageData, float x, float y, float scale) : base(x, y, imageData.Height * imageData.ScaleY * scale)
		{
			this.imageData = imageData;
			this.width = imageData.Width * imageData.ScaleX * scale;
		}

		private static byte[] ReadAll(Stream stream)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			return buffer.ToArray();
		}

		public ImageData2 ImageData
		{
			get { return imageData; }
		}

		public float Width
		{
			get { return width; }
			set { width = value; }
		}

		internal override byte PageElementType
		{
			get { return (byte)PageElementKind.Image; }
		}

		protected override void DrawRotated(ContentWriter writer)
		{
			if (writer.Document.Tag != null)
			{
				if (Tag == null)
				{
					Tag = new StructureElement(StructureTagType.Figure, true);
					((StructureElement)Tag).Order = TagOrder;
				}
				Tag.BeginMarkedContent(writer, this);
			}
			// The image is painted from the box's lower left corner in PDF space.
			float left = writer.Dimensions.GetPdfX(X, RelativeTo, IgnoreMargins);
			float bottom = writer.Dimensions.GetPdfY(Y + Height, RelativeTo, IgnoreMargins);
			imageData.Draw(writer, left, bottom, width, Height);
			if (writer.Document.Tag != null)
			{
				PdfDocumentHelper.EndMarkedContent(writer);
			}
		}
	}
}
