using System.Collections.Generic;
using System.IO;
using System.Net;
using Core.BelleTor.Text;
using Graphics.BelleTor;

namespace WebFonts
{
	/// <summary>
	/// A family of the web-font manifest. Each style is downloaded from the manifest's URL base the
	/// first time it is asked for and kept for later requests: a WOFF or WOFF2 file as a
	/// WebOpenTypeFont, a TrueType or OpenType file as a TrueTypeFont.
	/// </summary>
	internal class WebFontDefinition
	{
		private readonly string familyName;
		private readonly FontManifest manifest;
		private readonly Dictionary<string, PdfFont> fonts = new Dictionary<string, PdfFont>();

		internal WebFontDefinition(string familyName, FontManifest manifest)
		{
			this.familyName = familyName;
			this.manifest = manifest;
		}

		public string FamilyName
		{
			get { return familyName; }
		}

		/// <summary>The address of the file of the style nearest weight and italic.</summary>
		public string GetUrl(int weight, bool italic)
		{
			return manifest.UrlBase + manifest.GetFontUrl(familyName, weight, italic);
		}

		public PdfFont GetFont(int weight, bool italic)
		{
			string url = GetUrl(weight, italic);
			PdfFont font;
			if (!fonts.TryGetValue(url, out font))
			{
				byte[] data;
				using (WebClient client = new WebClient())
				{
					data = client.DownloadData(url);
				}
				bool woff = data.Length > 4 && data[0] == 'w' && data[1] == 'O' && data[2] == 'F';
				font = woff ? (PdfFont)new WebOpenTypeFont(new MemoryStream(data)) : new TrueTypeFont(data);
				fonts.Add(url, font);
			}
			return font;
		}
	}
}
