namespace TextLayout
{
	/// <summary>
	/// A font FontRegistry can find by PostScript or full name (both upper case), and its index
	/// in the registry's file list.
	/// </summary>
	internal class FontNameRecord
	{
		internal FontNameRecord(string postScriptName, string fullFontName, int index)
		{
			PostScriptName = postScriptName;
			FullFontName = fullFontName;
			Index = index;
		}

		internal string PostScriptName { get; }

		internal string FullFontName { get; }

		internal int Index { get; }
	}

	/// <summary>
	/// A font FontRegistry can find by family: family and preferred family name (upper case),
	/// weight and style with the file index, and the full name.
	/// </summary>
	internal class FontFamilyRecord
	{
		internal FontFamilyRecord(string familyName, string preferredFamilyName, FontSubFamily subFamily, string fontFullName)
		{
			FamilyName = familyName;
			PreferredFamilyName = preferredFamilyName;
			SubFamily = subFamily;
			FontFullName = fontFullName;
		}

		internal string FamilyName { get; }

		internal string PreferredFamilyName { get; }

		internal FontSubFamily SubFamily { get; }

		internal string FontFullName { get; }
	}
}
