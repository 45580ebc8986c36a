/*
 * Searches for the next or previous glyph that a lookup may match, asking a MatchState whether
 * each glyph may be skipped and whether it may match. Initialize binds the LookupContext and must
 * run first. Reset then sets the start position, how many items are still to be found and the
 * buffer end. NextMatch reads the input array forward and PreviousMatch reads the output array
 * backward; each hit uses up one remaining item, and Rollback gives it back.
 */
namespace TextShaping;

internal class ContextMatcher
{
	internal int Position;

	private LookupContext context;

	private MatchState matchState;

	private int stepCount;

	private int remaining;

	private int end;

	private bool maybeAsMatch;

	/// <summary>
	/// With contextMatch set, the mask becomes -1 so every mask bit passes, and ZWJ is ignored
	/// regardless of AllowSkipping.
	/// </summary>
	internal void Initialize(LookupContext lookupContext, bool contextMatch = false)
	{
		context = lookupContext;
		matchState = new MatchState();
		stepCount = 0;
		matchState.SetLookupProps(context.MaxDepth);
		matchState.SetIgnoreZwnj(context.InputFlags == 1 || (contextMatch && context.AllowMarks));
		matchState.SetIgnoreZwj(contextMatch || context.AllowSkipping);
		matchState.SetMask(contextMatch ? -1 : context.MaskValue);
	}

	internal void Reset(int startPosition, int itemCount, bool treatMaybeAsMatch)
	{
		Position = startPosition;
		remaining = itemCount;
		end = context.Shape_context.Buffer.Len;
		matchState.SetSyllable((startPosition == context.Shape_context.Buffer.Idx) ? context.Shape_context.Buffer.PeekGlyph().Syllable : 0);
		maybeAsMatch = treatMaybeAsMatch;
	}

	internal bool PreviousMatch()
	{
		while (Position > remaining - 1)
		{
			Position--;
			if (Position < 0)
			{
				return false;
			}
			OpenTypeLayout.GlyphInfo glyph = context.Shape_context.Buffer.Out_info[Position];
			MatchResult skip = matchState.MaySkip(context, glyph);
			if (skip != MatchResult.Yes)
			{
				MatchAction match = matchState.MayMatch(glyph);
				if (maybeAsMatch && match == MatchAction.Maybe)
				{
					match = MatchAction.Yes;
				}
				// A glyph counts when it surely matches, or when it may match and cannot be
				// skipped; a skippable glyph that does not match is passed over.
				if (match == MatchAction.Yes || (match == MatchAction.Maybe && skip == MatchResult.No))
				{
					remaining--;
					if (stepCount != 0)
					{
						stepCount++;
					}
					return true;
				}
				if (skip == MatchResult.No)
				{
					return false;
				}
			}
		}
		return false;
	}

	internal bool NextMatch()
	{
		// This keeps room for the items still needed: Position 3, remaining 2 and end 6 reads
		// glyph 4, then stops at 4 without a hit.
		while (Position + remaining < end)
		{
			Position++;
			OpenTypeLayout.GlyphInfo glyph = context.Shape_context.Buffer.Info[Position];
			MatchResult skip = matchState.MaySkip(context, glyph);
			if (skip != MatchResult.Yes)
			{
				MatchAction match = matchState.MayMatch(glyph);
				if (maybeAsMatch && match == MatchAction.Maybe)
				{
					match = MatchAction.Yes;
				}
				if (match == MatchAction.Yes || (match == MatchAction.Maybe && skip == MatchResult.No))
				{
					remaining--;
					if (stepCount != 0)
					{
						stepCount++;
					}
					return true;
				}
				if (skip == MatchResult.No)
				{
					return false;
				}
			}
		}
		return false;
	}

	internal MatchResult GetMatchResult(OpenTypeLayout.GlyphInfo glyph)
	{
		return matchState.MaySkip(context, glyph);
	}

	internal void SetLookupFlag(OpenTypeLayout.ClassFlags lookupFlags)
	{
		matchState.SetLookupProps((int)lookupFlags);
	}

	internal void Rollback()
	{
		remaining++;
		if (stepCount != 0)
		{
			stepCount--;
		}
	}
}
