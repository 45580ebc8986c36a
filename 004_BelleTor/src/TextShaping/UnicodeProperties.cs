using System;
using System.Collections.Generic;

namespace TextShaping;

/// <summary>
/// Indic character properties from the Unicode Character Database (IndicSyllabicCategory.txt,
/// IndicPositionalCategory.txt, letter names in UnicodeData.txt): the shaper's category in bits
/// 0-6 and its position from bit 8, the Ra letters, and the position of each matra.
/// </summary>
internal static class UnicodeProperties
{
	private static readonly Dictionary<int, int> properties = new Dictionary<int, int>();

	private static readonly HashSet<int> raLetters = new HashSet<int>();

	static UnicodeProperties()
	{
		Dictionary<int, IndicCategory> categories = new Dictionary<int, IndicCategory>();
		foreach (string[] f in UnicodeDataFiles.Read("IndicSyllabicCategory.txt"))
		{
			IndicCategory category = MapCategory(f[1]);
			UnicodeDataFiles.ParseRange(f[0], out int first, out int last);
			for (int c = first; c <= last; c++)
			{
				categories[c] = category;
			}
		}
		Dictionary<int, IndicPosition> positions = new Dictionary<int, IndicPosition>();
		foreach (string[] f in UnicodeDataFiles.Read("IndicPositionalCategory.txt"))
		{
			IndicPosition position = MapPosition(f[1]);
			UnicodeDataFiles.ParseRange(f[0], out int first, out int last);
			for (int c = first; c <= last; c++)
			{
				positions[c] = position;
			}
		}
		HashSet<int> all = new HashSet<int>(categories.Keys);
		all.UnionWith(positions.Keys);
		foreach (int c in all)
		{
			IndicCategory category;
			IndicPosition position;
			if (!categories.TryGetValue(c, out category))
			{
				category = IndicCategory.None;
			}
			if (!positions.TryGetValue(c, out position))
			{
				position = IndicPosition.POS_END;
			}
			properties[c] = (int)category | (int)position << 8;
		}
		// Ra: the letters named "<script> LETTER RA" (and its variants "LETTER RA WITH …") of the
		// nine Indic scripts.
		foreach (string[] f in UnicodeDataFiles.Read("UnicodeData.txt"))
		{
			int c = UnicodeDataFiles.ParseCodePoint(f[0]);
			if (c >= 0x0900 && c <= 0x0D7F && (f[1].EndsWith(" LETTER RA", StringComparison.Ordinal) || f[1].Contains(" LETTER RA WITH ")))
			{
				raLetters.Add(c);
			}
		}
	}

	private static IndicCategory MapCategory(string name)
	{
		switch (name)
		{
			case "Bindu":
			case "Visarga":
			case "Gemination_Mark":
			case "Syllable_Modifier":
				return IndicCategory.SYLLABLE_MODIFIER;
			case "Avagraha":
				return IndicCategory.SYMBOL;
			case "Cantillation_Mark":
				return IndicCategory.VEDIC_SIGN;
			case "Consonant":
			case "Consonant_Dead":
			case "Consonant_Head_Letter":
			case "Consonant_Initial_Postfixed":
				return IndicCategory.CONSONANT;
			case "Consonant_Final":
			case "Consonant_Medial":
			case "Consonant_Subjoined":
			case "Consonant_Succeeding_Repha":
				return IndicCategory.CONSONANT_MEDIAL;
			case "Consonant_Placeholder":
			case "Brahmi_Joining_Number":
			case "Number":
			case "Number_Joiner":
				return IndicCategory.CONSONANT_PLACEHOLDER;
			case "Consonant_Preceding_Repha":
				return IndicCategory.REPHA;
			case "Consonant_With_Stacker":
				return IndicCategory.CONSONANT_WITH_STACKER;
			case "Consonant_Killer":
			case "Pure_Killer":
			case "Vowel_Dependent":
				return IndicCategory.MATRA;
			case "Invisible_Stacker":
			case "Virama":
				return IndicCategory.VIRAMA;
			case "Joiner":
				return IndicCategory.JOINER;
			case "Non_Joiner":
				return IndicCategory.NON_JOINER;
			case "Nukta":
			case "Tone_Mark":
				return IndicCategory.NUKTA;
			case "Register_Shifter":
				return IndicCategory.REGISTER_SHIFTER;
			case "Vowel":
			case "Vowel_Independent":
				return IndicCategory.INDEPENDENT_VOWEL;
			default:
				return IndicCategory.None;
		}
	}

	/// <summary>
	/// A mark drawn in several parts takes the position of its last part.
	/// </summary>
	private static IndicPosition MapPosition(string name)
	{
		switch (name)
		{
			case "Left":
				return IndicPosition.POS_PRE_C;
			case "Top":
			case "Top_And_Left":
				return IndicPosition.POS_ABOVE_C;
			case "Bottom":
			case "Top_And_Bottom":
			case "Top_And_Bottom_And_Left":
				return IndicPosition.POS_BELOW_C;
			case "Right":
			case "Bottom_And_Right":
			case "Bottom_And_Left":
			case "Left_And_Right":
			case "Top_And_Right":
			case "Top_And_Left_And_Right":
			case "Top_And_Bottom_And_Right":
				return IndicPosition.POS_POST_C;
			case "Overstruck":
				return IndicPosition.POS_AFTER_MAIN;
			case "Visual_Order_Left":
				return IndicPosition.POS_PRE_M;
			default:
				return IndicPosition.POS_END;
		}
	}

	internal static int GetCategories(int codePoint)
	{
		int value;
		return properties.TryGetValue(codePoint, out value) ? value : (int)IndicPosition.POS_END << 8;
	}

	internal static bool IsRa(int codePoint)
	{
		return raLetters.Contains(codePoint);
	}

	/// <summary>
	/// The reordering position of a matra: left matras go before the base, the others after the
	/// base or after the below-base consonants, as each script orders them.
	/// </summary>
	internal static IndicPosition GetMatraPosition(int codePoint, IndicPosition position)
	{
		int block = codePoint & ~0x7F;
		switch (position)
		{
			case IndicPosition.POS_PRE_C:
				return IndicPosition.POS_PRE_M;
			case IndicPosition.POS_POST_C:
				switch (block)
				{
					case 0x0900: return IndicPosition.POS_AFTER_SUB;
					case 0x0C00: return codePoint <= 0x0C42 ? IndicPosition.POS_BEFORE_SUB : IndicPosition.POS_AFTER_SUB;
					case 0x0C80: return codePoint < 0x0CC3 || codePoint > 0x0CD6 ? IndicPosition.POS_BEFORE_SUB : IndicPosition.POS_AFTER_SUB;
					case 0x0980:
					case 0x0A00:
					case 0x0A80:
					case 0x0B00:
					case 0x0B80:
					case 0x0D00:
						return IndicPosition.POS_AFTER_POST;
					default: return IndicPosition.POS_AFTER_SUB;
				}
			case IndicPosition.POS_ABOVE_C:
				switch (block)
				{
					case 0x0A00: return IndicPosition.POS_AFTER_POST;
					case 0x0B00: return IndicPosition.POS_AFTER_MAIN;
					case 0x0C00:
					case 0x0C80:
						return IndicPosition.POS_BEFORE_SUB;
					default: return IndicPosition.POS_AFTER_SUB;
				}
			case IndicPosition.POS_BELOW_C:
				switch (block)
				{
					case 0x0A00:
					case 0x0A80:
					case 0x0B80:
					case 0x0D00:
						return IndicPosition.POS_AFTER_POST;
					case 0x0C00:
					case 0x0C80:
						return IndicPosition.POS_BEFORE_SUB;
					default: return IndicPosition.POS_AFTER_SUB;
				}
			default:
				return position;
		}
	}
}

/// <summary>
/// Glyph helpers the Indic shaper uses on glyphs it inserts.
/// </summary>
internal static class IndicGlyphHelper
{
	internal static GeneralCategory GetGeneralCategory(OpenTypeLayout.GlyphInfo info)
	{
		return GlyphInfoHelper.GetUnicodeType(info);
	}

	/// <summary>
	/// Gives an inserted glyph the Unicode properties every glyph of the buffer has.
	/// </summary>
	internal static void InitializeGlyph(OpenTypeLayout.GlyphInfo info, GlyphBuffer buffer)
	{
		BufferSetup.SetUnicodeProps(buffer, info);
	}
}

/// <summary>
/// Buffer step of the Indic shaper before substitution.
/// </summary>
internal static class BufferHelper
{
	/// <summary>
	/// Clears the syllable numbers left in the glyphs, so syllables are found afresh.
	/// </summary>
	internal static void Release(GlyphBuffer buffer)
	{
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		for (int i = 0; i < buffer.Len; i++)
		{
			info[i].Syllable = 0;
		}
	}
}
