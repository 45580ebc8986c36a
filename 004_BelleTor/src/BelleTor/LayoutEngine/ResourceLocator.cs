/*
 * Resolves image, PDF and OpenType font files against a base directory and loads each at most once
 * per resolved path. It keeps one case-insensitive cache per resource kind. All three getters
 * follow the same steps: reject a null or empty path, resolve it, then return the cached object or
 * load, store and return a new one.
 */
using System.Collections.Generic;
using System.IO;
using Graphics.BelleTor.Imaging;
using Core.BelleTor.Merger;
using Core.BelleTor.Text;

namespace BelleTor.LayoutEngine
{

	internal class ResourceLocator : ResourceProvider
	{
		private string basePath;

		private Dictionary<string, ImageData2> images = new Dictionary<string, ImageData2>(System.StringComparer.OrdinalIgnoreCase);

		private Dictionary<string, MergeDocument> documents = new Dictionary<string, MergeDocument>(System.StringComparer.OrdinalIgnoreCase);

		private Dictionary<string, TrueTypeFont> fonts = new Dictionary<string, TrueTypeFont>(System.StringComparer.OrdinalIgnoreCase);

		public ResourceLocator(string basePath)
		{
			this.basePath = basePath;
		}

		public string BasePath => basePath;

		public override ImageData2 GetImageData(string filePath)
		{
			if (filePath == null || filePath == string.Empty)
			{
				throw new FormulaException("Image path not specified.");
			}
			// The cache key is the resolved path, so a relative path and the rooted path it
			// combines to share one entry. If loading throws, nothing is stored and the next call
			// tries again.
			string fullPath = GetFullPath(filePath);
			if (images.TryGetValue(fullPath, out var value))
			{
				return value;
			}
			value = ImageData2.GetImage(fullPath);
			images.Add(fullPath, value);
			return value;
		}

		public override MergeDocument GetPdfDocument(string filePath)
		{
			if (filePath == null || filePath == string.Empty)
			{
				throw new FormulaException("PDF path not specified.");
			}
			string fullPath = GetFullPath(filePath);
			if (documents.TryGetValue(fullPath, out var value))
			{
				return value;
			}
			value = new MergeDocument(fullPath);
			documents.Add(fullPath, value);
			return value;
		}

		public override TrueTypeFont GetOpenTypeFont(string filePath)
		{
			if (filePath == null || filePath == string.Empty)
			{
				throw new FormulaException("OpenType font path not specified.");
			}
			string fullPath = GetFullPath(filePath);
			if (fonts.TryGetValue(fullPath, out var value))
			{
				return value;
			}
			value = new TrueTypeFont(fullPath);
			fonts.Add(fullPath, value);
			return value;
		}

		private string GetFullPath(string filePath)
		{
			// Rooted paths bypass basePath; relative ones are joined to it.
			if (Path.IsPathRooted(filePath))
			{
				return filePath;
			}
			return Path.Combine(basePath, filePath);
		}
	}

}
