using System;

namespace TextShaping
{
	/// <summary>
	/// Per-glyph Unicode properties (GlyphInfo.UnicodeProps): the general category in bits 0-4,
	/// then the flag bits GlyphInfoHelper tests; bits 8 and up hold the extra properties.
	/// </summary>
	[Flags]
	internal enum UnicodeProps
	{
		None = 0,

		GeneralCategoryMask = 31,

		Ignorable = 32,

		Hidden = 64,

		Continuation = 128,

		Zwj = 256,

		Zwnj = 512
	}

	/// <summary>
	/// Unicode general category as stored in bits 0-4 of UnicodeProps. The three marks are 10-12
	/// (GlyphInfoHelper tests mask 7168 = bits 10, 11 and 12).
	/// </summary>
	internal enum GeneralCategory
	{
		Control = 0,

		Format = 1,

		OtherLetter = 7,

		SpacingMark = 10,

		EnclosingMark = 11,

		NON_SPACING_MARK = 12,

		DecimalNumber = 13,

		// LigatureSubstitution: a ligature formed on a non-spacing mark becomes a letter, so
		// later marks can still attach to it.
		NULL = NON_SPACING_MARK,

		LIGATURE = OtherLetter
	}

	/// <summary>
	/// Indic character category, as held in bits 0-6 of the Indic properties table.
	/// </summary>
	internal enum IndicCategory
	{
		None = 0,

		CONSONANT = 1,

		INDEPENDENT_VOWEL = 2,

		NUKTA = 3,

		VIRAMA = 4,

		NON_JOINER = 5,

		JOINER = 6,

		MATRA = 7,

		SYLLABLE_MODIFIER = 8,

		VEDIC_SIGN = 10,

		CONSONANT_PLACEHOLDER = 11,

		DOTTED_CIRCLE = 12,

		REGISTER_SHIFTER = 13,

		REPHA = 15,

		RA = 16,

		CONSONANT_MEDIAL = 17,

		SYMBOL = 18,

		CONSONANT_WITH_STACKER = 19
	}

	/// <summary>
	/// Position of a glyph within an Indic syllable, in reordering order (bits 8 and up of the
	/// Indic properties table).
	/// </summary>
	internal enum IndicPosition
	{
		POS_START = 0,

		POS_RA_TO_BECOME_REPH = 1,

		POS_PRE_M = 2,

		POS_PRE_C = 3,

		POS_BASE_C = 4,

		POS_AFTER_MAIN = 5,

		POS_ABOVE_C = 6,

		POS_BEFORE_SUB = 7,

		POS_BELOW_C = 8,

		POS_AFTER_SUB = 9,

		POS_BEFORE_POST = 10,

		POS_POST_C = 11,

		POS_AFTER_POST = 12,

		POS_FINAL_C = 13,

		POS_SMVD = 14,

		POS_END = 15
	}

	/// <summary>
	/// Arabic joining action of a glyph; GlyphInfo keeps it in the same field as the Indic
	/// category.
	/// </summary>
	internal enum ArabicAction
	{
	}
}
