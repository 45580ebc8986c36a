using System;

namespace TextShaping
{
	/// <summary>
	/// Flags of a feature added to FeatureMapBuilder: 1 global, 2 has a fallback, 4 and 8 manual
	/// zero-width non-joiner and joiner handling, 16 global search, 32 random alternate (the bits
	/// FeatureMapBuilder tests).
	/// </summary>
	[Flags]
	internal enum FeatureFlags
	{
		None = 0,

		Global = 1,

		HasFallback = 2,

		ManualZwnj = 4,

		ManualZwj = 8,

		ManualJoiners = ManualZwnj | ManualZwj,

		GlobalSearch = 16,

		Random = 32,

		// IndicShaper's names.
		HB_OT_MAP_FEATURE_FLAG_GLOBAL = Global,

		HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ = ManualZwj
	}

	/// <summary>
	/// GlyphBuffer.Scratch_flags: what the shaping run found (bits 1, 2, 4 and 8 as ShapeExecutor
	/// tests them).
	/// </summary>
	[Flags]
	internal enum BufferFlags
	{
		Default = 0,

		HasNonAscii = 1,

		HasDefaultIgnorables = 2,

		HasSpaceFallback = 4,

		HasGposAttachment = 8,

		HasUnsafeToBreak = 16
	}

	/// <summary>
	/// ContextMatcher's answer to "may this glyph be skipped".
	/// </summary>
	internal enum MatchResult
	{
		No,

		Yes,

		Maybe
	}

	/// <summary>
	/// ContextMatcher's answer to "may this glyph match".
	/// </summary>
	internal enum MatchAction
	{
		No,

		Yes,

		Maybe
	}

	/// <summary>
	/// Direction and script of the text a GlyphBuffer holds.
	/// </summary>
	internal class SegmentProperties
	{
		internal SegmentProperties(TextDirection direction, ScriptTag script)
		{
			Direction = direction;
			Script = script;
		}

		internal TextDirection Direction { get; set; }

		internal ScriptTag Script { get; }
	}
}
