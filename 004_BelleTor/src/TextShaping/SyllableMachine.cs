using System.Text;
using System.Text.RegularExpressions;

namespace TextShaping;

/// <summary>
/// Splits an Indic run into syllables by the categories AssignCategories gave its glyphs. Each
/// syllable takes the longest match of the syllable grammar (ties go to the earlier kind), and
/// every glyph gets Syllable = serial &lt;&lt; 4 | SyllableType.
/// </summary>
internal static class SyllableMachine
{
	// One letter per category: C consonant, R ra, V independent vowel, N nukta, H virama,
	// W non-joiner, J joiner, M matra, S syllable modifier, A vedic sign, P placeholder,
	// D dotted circle, r register shifter, p repha, m medial consonant, y symbol,
	// s consonant with stacker, X anything else.
	private const string Consonant = "[CR]";
	private const string Nukta = "(?:W?r)?(?:NN?)?";
	private const string Joiner = "[JW]";
	private const string Reph = "(?:RH|p)";
	private const string ConsonantNukta = "(?:" + Consonant + "J?" + Nukta + ")";
	private const string MatraGroup = "(?:" + Joiner + "*MN?(?:H|JHJR)?)";
	private const string SyllableTail = "(?:" + Joiner + "?SS?W?)?A*";
	private const string HalantGroup = "(?:" + Joiner + "?H(?:JN?)?)";
	private const string HalantOrMatraGroup = "(?:" + HalantGroup + "|HW|" + MatraGroup + "*)";
	private const string ComplexTail = "(?:" + HalantGroup + ConsonantNukta + ")*m?" + HalantOrMatraGroup + SyllableTail;

	private static readonly Regex[] Kinds =
	{
		Whole("[ps]?" + ConsonantNukta + ComplexTail),
		Whole(Reph + "?V" + Nukta + "(?:J|" + ComplexTail + ")"),
		Whole("(?:[ps]?P|" + Reph + "?D)" + Nukta + ComplexTail),
		Whole("yN?" + SyllableTail),
		Whole(Reph + "?" + Nukta + ComplexTail)
	};

	private const int MaxSyllableLength = 32;

	private static Regex Whole(string pattern)
	{
		return new Regex("^(?:" + pattern + ")$", RegexOptions.CultureInvariant);
	}

	private static char Letter(IndicCategory category)
	{
		switch (category)
		{
			case IndicCategory.CONSONANT: return 'C';
			case IndicCategory.RA: return 'R';
			case IndicCategory.INDEPENDENT_VOWEL: return 'V';
			case IndicCategory.NUKTA: return 'N';
			case IndicCategory.VIRAMA: return 'H';
			case IndicCategory.NON_JOINER: return 'W';
			case IndicCategory.JOINER: return 'J';
			case IndicCategory.MATRA: return 'M';
			case IndicCategory.SYLLABLE_MODIFIER: return 'S';
			case IndicCategory.VEDIC_SIGN: return 'A';
			case IndicCategory.CONSONANT_PLACEHOLDER: return 'P';
			case IndicCategory.DOTTED_CIRCLE: return 'D';
			case IndicCategory.REGISTER_SHIFTER: return 'r';
			case IndicCategory.REPHA: return 'p';
			case IndicCategory.CONSONANT_MEDIAL: return 'm';
			case IndicCategory.SYMBOL: return 'y';
			case IndicCategory.CONSONANT_WITH_STACKER: return 's';
			default: return 'X';
		}
	}

	internal static void FindSyllables(GlyphBuffer buffer)
	{
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		int count = buffer.Len;
		StringBuilder letters = new StringBuilder(count);
		for (int i = 0; i < count; i++)
		{
			letters.Append(Letter(info[i].Indic_category));
		}
		string text = letters.ToString();
		int serial = 1;
		int start = 0;
		while (start < count)
		{
			int length = 1;
			SyllableType type = SyllableType.NON_INDIC_CLUSTER;
			for (int l = System.Math.Min(MaxSyllableLength, count - start); l > 0 && type == SyllableType.NON_INDIC_CLUSTER; l--)
			{
				string candidate = text.Substring(start, l);
				for (int k = 0; k < Kinds.Length; k++)
				{
					if (Kinds[k].IsMatch(candidate))
					{
						type = (SyllableType)k;
						length = l;
						break;
					}
				}
			}
			for (int i = start; i < start + length; i++)
			{
				info[i].Syllable = (serial << 4) | (int)type;
			}
			start += length;
			if (++serial == 16)
			{
				serial = 1;
			}
		}
	}
}
