/*
 * Holds a sorted font list with an expiry time and a URL base, built either from entries or by
 * parsing text. In the text form, the first line holds the UTC year, month, day, hour, minute,
 * second and URL base, separated by pipes, and each later line is one entry. FindFont
 * binary-searches the list, so it must be sorted by FontEntry's own ordering, and GetFontUrl
 * passes the URL request to the matching entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace WebFonts
{
	internal class FontManifest
	{
		private DateTime validUntil;

		internal DateTime ValidUntil
		{
			get => this.validUntil;
			set => this.validUntil = value;
		}

		private string urlBase = FontEntry.ExpectedUrlBase;

		internal string UrlBase
		{
			get => this.urlBase;
			set => this.urlBase = value;
		}

		private List<WebFonts.FontEntry> fonts;

		internal List<WebFonts.FontEntry> Fonts
		{
			get => this.fonts;
			set => this.fonts = value;
		}

		internal FontManifest()
		{
		}

		internal FontManifest(List<WebFonts.FontEntry> fonts)
		{
			this.Fonts = fonts;
			var now = System.DateTime.UtcNow;
			// The expiry is counted from the current UTC time.
			this.ValidUntil = now.AddHours(24.1);
		}

		internal FontManifest(string content)
		{
			using (var stringReader = new StringReader(content))
			{
				var line = stringReader.ReadLine();
				var parts = line.Split('|');
				// Fields 0 to 5 form the UTC expiry and field 6 is the URL base, so the header
				// line needs at least seven fields or parsing throws.
				this.ValidUntil = new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]), DateTimeKind.Utc);
				this.UrlBase = parts[6];

				this.Fonts = new List<WebFonts.FontEntry>();
				while ((line = stringReader.ReadLine()) != null)
				{
					var value = FontEntry.Parse(line);
					this.Fonts.Add(value);
				}
			}
		}

		internal WebFonts.FontEntry FindFont(string name)
		{
			name = name.Trim();
			var item = new WebFonts.FontEntry(name);
			// A negative result means no entry matches this exact trimmed key.
			var num = this.Fonts.BinarySearch(item);
			// Is the exact key present?
			if (num < 0)
			{
				// No... try normalizing it.
				var text = name.ToLower();
				if (text.EndsWith("japanese"))
				{
					// For example, "Noto Sans Japanese" becomes "noto sans jp", because each
					// branch cuts exactly the length of its suffix.
					text = text.Substring(0, text.Length - 8) + "jp";
				}
				else if (text.EndsWith("korean"))
				{
					text = text.Substring(0, text.Length - 6) + "kr";
				}
				else if (text.EndsWith("hong kong"))
				{
					text = text.Substring(0, text.Length - 9) + "hk";
				}
				else if (text.EndsWith("simplified chinese"))
				{
					text = text.Substring(0, text.Length - 18) + "sc";
				}
				else if (text.EndsWith("traditional chinese"))
				{
					text = text.Substring(0, text.Length - 19) + "tc";
				}
				else if (text.EndsWith("nyiakeng puachue hmong"))
				{
					text = text.Substring(0, text.Length - 22) + "np hmong";
				}
				// The retry uses the lowercased name even when no suffix matched.
				item.Name = text;
				num = this.Fonts.BinarySearch(item);
			}

			if (num < 0)
			{
				return null;
			}

			item = this.Fonts[num];
			return item;
		}

		internal string GetFontUrl(string name, int weight, bool italic)
		{
			var font = this.FindFont(name);
			if (font == null)
			{
				// A missing font throws here, while FindFont returns null for it.
				throw new Exception($"{name} font not found.");
			}

			return font.GetUrl(weight, italic);
		}
	}
}
