/*
 * Declares how layout code gets images, PDF documents and OpenType fonts by path; named font and
 * font family lookups return null unless a subclass overrides them.
 */
using Graphics.BelleTor;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.Merger;
using Core.BelleTor.Text;

namespace BelleTor.LayoutEngine
{

	internal abstract class ResourceProvider
	{
		public abstract ImageData2 GetImageData(string filePath);

		public abstract MergeDocument GetPdfDocument(string filePath);

		public abstract TrueTypeFont GetOpenTypeFont(string filePath);

		public virtual PdfFont GetFont(string name)
		{
			return null;
		}

		public virtual Graphics.BelleTor.FontFamily GetFontFamily(string name)
		{
			return null;
		}
	}

}
