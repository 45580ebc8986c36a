using System.Collections.Generic;

namespace TextShaping;

/// <summary>Where the final reordering puts a reph.</summary>
internal enum RephPosition
{
	HB_INDIC_REPH_POSITION_AFTER_MAIN,

	HB_INDIC_REPH_POSITION_BEFORE_SUB,

	HB_INDIC_REPH_POSITION_AFTER_SUBJOINED,

	HB_INDIC_REPH_POSITION_BEFORE_POST,

	HB_INDIC_REPH_POSITION_AFTER_POST
}

/// <summary>How a reph is written: Ra+virama (implicit), Ra+virama+joiner (explicit), or a
/// separate repha character (logical).</summary>
internal enum RephMode
{
	HB_INDIC_REPH_MODE_IMPLICIT,

	HB_INDIC_REPH_MODE_EXPLICIT,

	HB_INDIC_REPH_MODE_LOG_REPHA
}

/// <summary>Which consonant of a syllable is its base.</summary>
internal enum BasePosition
{
	HB_INDIC_BASE_POSITION_FIRST,

	HB_INDIC_BASE_POSITION_LAST
}

/// <summary>Syllable kind in the low four bits of GlyphInfo.Syllable (SyllableMachine).</summary>
internal enum SyllableType
{
	CONSONANT_SYLLABLE = 0,

	VOWEL_SYLLABLE = 1,

	STANDALONE_CLUSTER = 2,

	SYMBOL_CLUSTER = 3,

	BROKEN_CLUSTER = 4,

	NON_INDIC_CLUSTER = 5
}

/// <summary>Per-script settings of the Indic shaper.</summary>
internal class IndicConfig
{
	internal IndicConfig(ScriptTag script, bool hasOldSpec, int virama, BasePosition basePos, RephPosition rephPos, RephMode rephMode, int blwfMode)
	{
		Script = script;
		Has_old_spec = hasOldSpec;
		Virama = virama;
		Base_pos = basePos;
		Reph_pos = rephPos;
		Reph_mode = rephMode;
		Blwf_mode = blwfMode;
	}

	internal ScriptTag Script { get; }

	internal bool Has_old_spec { get; }

	internal int Virama { get; }

	internal BasePosition Base_pos { get; }

	internal RephPosition Reph_pos { get; }

	internal RephMode Reph_mode { get; }

	/// <summary>0: below-base forms before and after the base; 1: after it only.</summary>
	internal int Blwf_mode { get; }

	internal static readonly IndicConfig Default = new IndicConfig(0, false, 0, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_BEFORE_POST, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0);

	internal static readonly IndicConfig[] Configs =
	{
		new IndicConfig(ScriptTag.Deva, true, 0x094D, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_BEFORE_POST, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Beng, true, 0x09CD, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_SUBJOINED, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Guru, true, 0x0A4D, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_BEFORE_SUB, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Gujr, true, 0x0ACD, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_BEFORE_POST, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Orya, true, 0x0B4D, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_MAIN, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Taml, true, 0x0BCD, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_POST, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 0),
		new IndicConfig(ScriptTag.Telu, true, 0x0C4D, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_POST, RephMode.HB_INDIC_REPH_MODE_EXPLICIT, 1),
		new IndicConfig(ScriptTag.Knda, true, 0x0CCD, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_POST, RephMode.HB_INDIC_REPH_MODE_IMPLICIT, 1),
		new IndicConfig(ScriptTag.Mlym, true, 0x0D4D, BasePosition.HB_INDIC_BASE_POSITION_LAST, RephPosition.HB_INDIC_REPH_POSITION_AFTER_MAIN, RephMode.HB_INDIC_REPH_MODE_LOG_REPHA, 0)
	};

	internal static IndicConfig For(ScriptTag script)
	{
		foreach (IndicConfig config in Configs)
		{
			if (config.Script == script)
			{
				return config;
			}
		}
		return Default;
	}
}

/// <summary>
/// The GSUB lookups of one feature, to test whether the font would substitute a glyph sequence
/// (rphf, blwf, pstf, pref decide reph and consonant positions).
/// </summary>
internal class FeatureLookups
{
	private readonly ushort[] lookups;

	internal FeatureLookups(ShapeContext context, char a, char b, char c, char d)
	{
		uint index = context.Plan.Map.GetFeatureIndex(0, (uint)ComplexShaperBase.MakeTag(a, b, c, d));
		OpenTypeLayout.FeatureRecord[] records = context.OutlineData.GsubTable?.Features?.FeatureRecords;
		if (index != 0xFFFF && records != null && index < records.Length)
		{
			lookups = records[index].Feature.LookupListIndex;
		}
	}

	internal bool WouldSubstitute(int[] glyphs, int start, int count, Fonts.OpenTypeFont font)
	{
		if (lookups == null)
		{
			return false;
		}
		foreach (ushort lookup in lookups)
		{
			if (GlyphInfoHelper.ApplyLookup(font, lookup, glyphs, start, count))
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// What the Indic shaper's reordering steps need for one run: the script's settings, its virama
/// glyph, the masks of the Indic features (in IndicShaper.IndicFeatures order) and the lookups of
/// the features that classify consonants.
/// </summary>
internal class IndicPlanData
{
	internal IndicPlanData(ShapeContext context)
	{
		Config = IndicConfig.For(context.Buffer.Props.Script);
		// Old-spec fonts are those whose chosen GSUB script tag is not the "…2" (new spec) one.
		Is_old_spec = Config.Has_old_spec && ((int)context.Plan.Map.Chosen_script[0] & 0xFF) != '2';
		int glyph = 0;
		if (Config.Virama != 0 && context.OutlineData.TryGetGlyphIndex(Config.Virama, ref glyph))
		{
			Virama_glyph = glyph;
		}
		MaskArray = new int[IndicShaper.IndicFeatures.Length];
		for (int i = 0; i < MaskArray.Length; i++)
		{
			int shift = 0;
			MaskArray[i] = context.Plan.Map.GetFeatureMask((uint)IndicShaper.IndicFeatures[i].Tag, ref shift);
		}
		Rphf = new FeatureLookups(context, 'r', 'p', 'h', 'f');
		Pref = new FeatureLookups(context, 'p', 'r', 'e', 'f');
		Blwf = new FeatureLookups(context, 'b', 'l', 'w', 'f');
		Pstf = new FeatureLookups(context, 'p', 's', 't', 'f');
	}

	internal IndicConfig Config { get; }

	internal bool Is_old_spec { get; }

	internal int Virama_glyph { get; }

	internal int[] MaskArray { get; }

	internal FeatureLookups Rphf { get; }

	internal FeatureLookups Pref { get; }

	internal FeatureLookups Blwf { get; }

	internal FeatureLookups Pstf { get; }
}
