using System;

namespace WebFonts
{
	/// <summary>
	/// The web fonts the library can fetch: the manifest a caller loaded (FontManifest from the
	/// manifest text), looked up by family name. Without a manifest, or once it has expired, no
	/// family is found.
	/// </summary>
	internal static class WebFontCatalog
	{
		internal static FontManifest Manifest { get; set; }

		internal static WebFontDefinition GetFontByFamilyName(string familyName)
		{
			FontManifest manifest = Manifest;
			if (manifest == null || manifest.Fonts == null || manifest.ValidUntil < DateTime.UtcNow)
			{
				return null;
			}
			FontEntry entry = manifest.FindFont(familyName);
			return entry == null ? null : new WebFontDefinition(entry.Name, manifest);
		}
	}
}
