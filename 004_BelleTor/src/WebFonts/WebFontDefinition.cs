using System.Collections.Generic;
using System.IO;
using System.Net;
using Core.BelleTor.Text;

namespace WebFonts
{
	/// <summary>
	/// A family of the web-font manifest. Each style is downloaded from the manifest's URL base the
	/// first time it is asked for and kept for later requests.
	/// </summary>
	internal class WebFontDefinition
	{
		private readonly string familyName;
		private readonly FontManifest manifest;
		private readonly Dictionary<string, WebOpenTypeFont> fonts = new Dictionary<string, WebOpenTypeFont>();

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

		public WebOpenTypeFont GetFont(int weight, bool italic)
		{
			string url = GetUrl(weight, italic);
			WebOpenTypeFont font;
			if (!fonts.TryGetValue(url, out font))
			{
				using (WebClient client = new WebClient())
				{
					font = new WebOpenTypeFont(new MemoryStream(client.DownloadData(url)));
				}
				fonts.Add(url, font);
			}
			return font;
		}
	}
}
