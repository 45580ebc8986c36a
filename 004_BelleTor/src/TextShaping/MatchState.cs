namespace TextShaping
{
	/// <summary>
	/// The tests ContextMatcher applies to each glyph it walks over: whether the lookup flags
	/// let it be skipped, and whether its mask and syllable let it match.
	/// </summary>
	internal class MatchState
	{
		private int lookupProps;

		private bool ignoreZwnj;

		private bool ignoreZwj;

		private int mask = -1;

		private int syllable;

		internal void SetLookupProps(int props)
		{
			lookupProps = props;
		}

		internal void SetIgnoreZwnj(bool ignore)
		{
			ignoreZwnj = ignore;
		}

		internal void SetIgnoreZwj(bool ignore)
		{
			ignoreZwj = ignore;
		}

		internal void SetMask(int value)
		{
			mask = value;
		}

		internal void SetSyllable(int value)
		{
			syllable = value;
		}

		/// <summary>
		/// Yes when the lookup flags exclude the glyph; Maybe for a default-ignorable glyph that is
		/// not hidden (a ZWNJ or ZWJ only when those are ignored); otherwise No.
		/// </summary>
		internal MatchResult MaySkip(LookupContext context, OpenTypeLayout.GlyphInfo glyph)
		{
			if (!context.MatchesGlyph(glyph, lookupProps))
			{
				return MatchResult.Yes;
			}
			if (GlyphInfoHelper.IsModifierMark(glyph)
				&& (ignoreZwnj || !GlyphInfoHelper.IsType1WithFlag512(glyph))
				&& (ignoreZwj || !GlyphInfoHelper.IsType1WithFlag256(glyph)))
			{
				return MatchResult.Maybe;
			}
			return MatchResult.No;
		}

		/// <summary>
		/// No when the glyph's mask or syllable rules it out, otherwise Maybe: the caller decides.
		/// </summary>
		internal MatchAction MayMatch(OpenTypeLayout.GlyphInfo glyph)
		{
			if ((glyph.Mask & mask) == 0)
			{
				return MatchAction.No;
			}
			if (syllable != 0 && glyph.Syllable != syllable)
			{
				return MatchAction.No;
			}
			return MatchAction.Maybe;
		}
	}
}
