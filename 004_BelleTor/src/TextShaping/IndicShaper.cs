/*
 * Shapes Indic-script text for OpenType layout by deciding how code points split and join,
 * registering GSUB feature stages separated by named pauses, and running a syllable-level step on
 * the shared glyph buffer at each pause. The pauses fire in the order "setup_syllables",
 * "initial_reordering", "final_reordering", "hb_clear_syllables", and ApplyPhase maps them to
 * AssignSyllables, ReorderInitial, ReorderFinal and ClearSyllables. AssignCategories writes a
 * category and position into each glyph. ShapeSyllable then uses these to pick a base, sort the
 * syllable by position and set feature masks. After substitution, FinalReorderSyllable moves
 * pre-base matras, reph and pre-base forms. Syllable numbers stored in each GlyphInfo bound every
 * per-syllable loop, so they must exist before reordering; they are zeroed at the end.
 */
using System;

namespace TextShaping;

internal class IndicShaper : ComplexShaperBase
{

	/// <summary>
	/// Goes through the overriding property, which only forwards to the base storage.
	/// </summary>
	internal IndicShaper()
	{
		Normalization_preference = NormalizationMode.HB_OT_SHAPE_NORMALIZATION_MODE_COMPOSED_DIACRITICS;
	}

	/// <summary>
	/// Reports whether codepoint splits into first and second, using TryDecompose to fill both; the
	/// four listed code points always return false, so they are never split.
	/// </summary>
	internal override bool CanCompose(int codepoint, ref int first, ref int second)
	{
		switch (codepoint)
		{
			case 0x0931:
			case 0x09DC:
			case 0x09DD:
			case 0x0B94:
				return false;
		}
		return UnicodeNormalizer.TryDecompose(codepoint, ref first, ref second);
	}

	/// <summary>
	/// Refuses any first code point whose normalization flags are excluded. One pair is composed
	/// directly before the general lookup: first 0x09AF with second 0x09BC sets composed to 0x09DF
	/// and returns true without calling TryCompose.
	/// </summary>
	internal override bool Compose(ShapeContext context, int first, int second, ref int composed)
	{
		if (BufferSetup.IsExcluded(UnicodeNormalizer.GetNormalizationFlags(first)))
		{
			return false;
		}
		if (first == 0x09AF && second == 0x09BC)
		{
			composed = 0x09DF;
			return true;
		}
		return UnicodeNormalizer.TryCompose(ref composed, (uint)first, (uint)second);
	}

	internal override void CollectFeatures(ShapePlan plan)
	{
		FeatureMapBuilder map = plan.Map_Builder;
		map.AddGsubPause("setup_syllables");
		map.AddOptionalFeature(ComplexShaperBase.MakeTag('l', 'o', 'c', 'l'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL, 1);
		map.AddOptionalFeature(ComplexShaperBase.MakeTag('c', 'c', 'm', 'p'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL, 1);
		// i is shared by both loops below, so the second loop resumes where the first stopped.
		int i = 0;

		map.AddGsubPause("initial_reordering");
		// Table entries 0 to 10 each get their own stage, because a null-named pause follows each
		// one; ApplyPhase does nothing for a null phase, since it matches none of its names.
		for(; i < 11; i++)
		{
			map.AddFeatureInfo(IndicFeatures[i].Tag, IndicFeatures[i].Flags, 1);
			map.AddGsubPause(null);
		}

		map.AddGsubPause("final_reordering");
		// Continues with i at 11, so entries 11 through 16 are added together as one stage after
		// final reordering.
		for(; i < 17; i++)
		{
			map.AddFeatureInfo(IndicFeatures[i].Tag, IndicFeatures[i].Flags, 1);
		}

		map.AddOptionalFeature(ComplexShaperBase.MakeTag('c', 'a', 'l', 't'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL, 1);
		map.AddOptionalFeature(ComplexShaperBase.MakeTag('c', 'l', 'i', 'g'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL, 1);
		map.AddGsubPause("hb_clear_syllables");
	}

	internal override void ReleaseBuffer(ShapeContext context)
	{
		BufferHelper.Release(context.Buffer);
	}

	/// <summary>
	/// This and the next three property overrides only forward to the base class and add no
	/// behavior.
	/// </summary>
	internal override NormalizationMode Normalization_preference
	{
		get
		{
			return base.Normalization_preference;

		}
		set
		{
			base.Normalization_preference = value;

		}
	}

	
	internal override int Gpos_tag
	{
		get
		{
			return base.Gpos_tag;

		}
		set
		{
			base.Gpos_tag = value;

		}
	}

	
	internal override MarkBehavior Zero_width_marks
	{
		get
		{
			return base.Zero_width_marks;

		}
		set
		{
			base.Zero_width_marks = value;

		}
	}

	
	internal override bool Fallback_position
	{
		get
		{
			return base.Fallback_position;

		}
		set
		{
			base.Fallback_position = value;

		}
	}

	/// <summary>
	/// Runs at the last pause and zeroes every glyph's syllable number, so no syllable boundaries
	/// remain after shaping.
	/// </summary>
	internal static void ClearSyllables(ShapeContext context)
	{
		OpenTypeLayout.GlyphInfo[] inf = context.Buffer.Info;
		for (int count = context.Buffer.Len, i = 0; i < count; i++)
		{
			inf[i].Syllable = 0;
		}
	}

	/// <summary>
	/// FindSyllables writes a syllable value into each glyph; the loop then passes each syllable's
	/// [start, end) range to UnsafeRange.
	/// </summary>
	internal static void AssignSyllables(ShapeContext context)
	{
		GlyphBuffer buffer = context.Buffer;
		SyllableMachine.FindSyllables(buffer);
		// Per-syllable walk also used by the reordering passes: last begins at the end of the
		// first syllable (0 for an empty buffer), and each step sets i to last and finds the next
		// end. Example: syllables [0,3) and [3,5) visit i=0,last=3, then i=3,last=5, then stop.
		for (int count = buffer.Len, i = 0, last = count != 0 ? GlyphInfoHelper.FindSyllableEnd(buffer, 0) : 0; i < count; i = last, last = GlyphInfoHelper.FindSyllableEnd(buffer, i))
		{
			buffer.UnsafeRange(i, last);
		}
	}

	/// <summary>
	/// The phase strings must match the pause names registered in CollectFeatures exactly; any
	/// other name, or null, leaves the buffer unchanged.
	/// </summary>
	internal override void ApplyPhase(ShapeContext context, string phase)
	{
		if (phase == "setup_syllables")
		{
			AssignSyllables(context);
		}
		else if (phase == "initial_reordering")
		{
			ReorderInitial(context);
		}
		else if (phase == "final_reordering")
		{
			ReorderFinal(context);
		}
		else if (phase == "hb_clear_syllables")
		{
			ClearSyllables(context);
		}
	}

	/// <summary>
	/// Returns false only for an empty buffer; otherwise it final-reorders each syllable in turn
	/// and returns true.
	/// </summary>
	internal static bool ReorderFinal(ShapeContext context)
	{
		IndicPlanData data = new IndicPlanData(context);
		GlyphBuffer buffer = context.Buffer;
		if (buffer.Len == 0)
		{
			return false;
		}
		for (int count = buffer.Len, i = 0, last = count != 0 ? GlyphInfoHelper.FindSyllableEnd(buffer, 0) : 0; i < count; i = last, last = GlyphInfoHelper.FindSyllableEnd(buffer, i))
		{
			FinalReorderSyllable(data, buffer, i, last);
		}
		return true;
	}

	/// <summary>
	/// Virama positions are resolved over the whole buffer first, then dotted circles are inserted,
	/// then each syllable is shaped.
	/// </summary>
	internal static bool ReorderInitial(ShapeContext context)
	{
		IndicPlanData data = new IndicPlanData(context);


		ResolveViramaPositions(context, data);
		// Insertion can replace Buffer.Info and change Len. It must therefore come before the
		// loop, which reads context.Buffer and its Len only after this call.
		InsertDottedCircles(context);

		
		for (int count = context.Buffer.Len, i = 0, last = count != 0 ? GlyphInfoHelper.FindSyllableEnd(context.Buffer, 0) : 0; i < count; i = last, last = GlyphInfoHelper.FindSyllableEnd(context.Buffer, i))
		{
			ReorderSyllable(data, context.Buffer, i, last, ref context.Buffer.Info, context.OutlineData);
		}

		return true;
	}

	private static void FinalReorderSyllable(IndicPlanData planData, GlyphBuffer buffer, int start, int end)
	{
		IndicPlanData data = planData;
		OpenTypeLayout.GlyphInfo[] inf = buffer.Info;
		int virama = data.Virama_glyph;
		// Skipped when no virama glyph is known. Otherwise, any glyph equal to the virama glyph
		// with both flag 32 and flag 64 set gets back the VIRAMA category and has its flags
		// cleared.
		if (virama != 0)
		{
			for (int i = start; i < end; i++)
			{
				if (inf[i].CodePoint == virama && GlyphInfoHelper.HasGlyphFlag32(inf[i]) && GlyphInfoHelper.HasGlyphFlag64(inf[i]))
				{
					inf[i].Indic_category = IndicCategory.VIRAMA;
					GlyphInfoHelper.ClearGlyphFlags(inf[i]);
				}
			}
		}
		
		// -- locate base
		bool is_standard_indic = data.MaskArray[4] != 0;

		// The base is the first glyph whose position is POS_BASE_C or later; if no glyph
		// qualifies, base_ finishes equal to end.
		int base_ = 0;
		base_ = start;

		for(; base_ < end; base_++)
		{
			if (inf[base_].Indic_position >= IndicPosition.POS_BASE_C)
			{
				// When mask slot 4 is in use, the first later glyph carrying it is examined. A
				// glyph with flag 16 that is a mark without flag stops the search. Any other such
				// glyph becomes the base after skipping viramas, and is_standard_indic is cleared,
				// which turns off the pre-base-forms step further down.
				if (is_standard_indic && (base_ + 1) < end)
				{
					for (int next_pos_glyph = base_ + 1; next_pos_glyph < end; next_pos_glyph++)
					{
						if ((inf[next_pos_glyph].Mask & data.MaskArray[4]) != 0)
						{
							if (GlyphInfoHelper.HasGlyphFlag16(ref inf[next_pos_glyph]) && GlyphInfoHelper.IsMarkWithoutFlag(inf[next_pos_glyph]))
							{
								break;
							}
							base_ = next_pos_glyph;

							while (base_ < end && IsVirama(inf[base_])) base_++;
							inf[base_].Indic_position = IndicPosition.POS_BASE_C;
							is_standard_indic = false;
							break;
						}
					}
				}

				// Malayalam only: from the base, skip joiner/non-joiner glyphs, require a virama,
				// skip joiners again, and if a consonant-like below-base glyph follows, it becomes
				// the new base. Example: base C1, virama, below-base C2 moves the base to C2, and
				// the scan repeats from there.
				if (buffer.Props.Script == ScriptTag.HB_SCRIPT_MALAYALAM)
				{
					for (int j = base_ + 1; j < end; j++)
					{
						while (j < end && IsMatra(inf[j])) {j++;}
						if (j == end || !IsVirama(inf[j])) {
							break;
						}
						j++;
						while (j < end && IsMatra(inf[j])) { j++; }

						if (j < end && IsConsonantLike(inf[j]) && inf[j].Indic_position == IndicPosition.POS_BELOW_C)
						{
							base_ = j;
							inf[base_].Indic_position = IndicPosition.POS_BASE_C;
						}
					}
				}

				// A base whose position lies after POS_BASE_C steps back one glyph, but never
				// before start.
				if (start < base_ && inf[base_].Indic_position > IndicPosition.POS_BASE_C)
				{
					base_--;
				}
				break;
			}
		}

		// When no base was found and the last glyph is a JOINER, that joiner is taken as the base.
		if (base_ == end && start < base_ && HasCategory(inf[base_ - 1], CategoryMask(IndicCategory.JOINER)))
		{
			base_--;
		}

		if (base_ < end)
		{
			// Moves the base back over nukta and virama glyphs until it reaches a glyph of another
			// category or reaches start.
			for (; start < base_ && HasCategory(inf[base_], CategoryMask(IndicCategory.NUKTA) | CategoryMask(IndicCategory.VIRAMA)); base_--)
			{
					
			}
		}

		// -- reorder pre-base matras
		if (start + 1 < end && start < base_)
		{
			// new_pos is the last slot a pre-base matra may move to: the glyph just before the
			// base, or two before end when no base was found.
			int new_pos = base_ == end ? base_ - 2 : base_ - 1;
			if (buffer.Props.Script != ScriptTag.HB_SCRIPT_MALAYALAM && buffer.Props.Script != ScriptTag.HB_SCRIPT_TAMIL)
			{
				// Walks back to the nearest virama or MATRA glyph. A non-virama, or a virama
				// already at POS_PRE_M, sends new_pos to start, so nothing moves. A virama
				// followed by a JOINER is passed over and the search continues before it.
				while (true)
				{
					while (new_pos > start && !HasCategory(inf[new_pos], CategoryMask(IndicCategory.VIRAMA) | CategoryMask(IndicCategory.MATRA)))
					{
						new_pos--;
					}
					if (!IsVirama(inf[new_pos]) || inf[new_pos].Indic_position == IndicPosition.POS_PRE_M)
					{
						new_pos = start;
						break;
					}
					if (new_pos + 1 >= end || inf[new_pos + 1].Indic_category != IndicCategory.JOINER || new_pos <= start)
					{
						break;
					}
					new_pos--;
				}
			}

			// Each pre-base matra found scanning back from new_pos is rotated to new_pos, and
			// new_pos drops by one so the next lands just before it. Example: [M, C1, V, C2] with
			// base 3 and new_pos 2 becomes [C1, V, M, C2]; the base stays at 3 because it lies
			// outside the shifted span.
			if (start < new_pos && inf[new_pos].Indic_position != IndicPosition.POS_PRE_M)
			{
				for(int i = new_pos; i > start; i--)
				{
					if(inf[i - 1].Indic_position == IndicPosition.POS_PRE_M)
					{
						var pos = i - 1;
						if (pos < base_ && base_ <= new_pos)
						{
							base_--;
						}
						
						OpenTypeLayout.GlyphInfo temp = inf[pos];
						MoveGlyphs(buffer, pos, pos + 1, new_pos - pos);
						inf[new_pos] = temp;
						buffer.MergeOutputRange(new_pos, System.Math.Min(end, base_ + 1));
						new_pos--;
					}
				}
			}
			else
			{
				// When nothing moves, only the clusters from the first pre-base matra through the
				// base are merged.
				for(int j = start; j < base_; j++)
				{
					if(inf[j].Indic_position == IndicPosition.POS_PRE_M)
					{
						buffer.MergeOutputRange(j, System.Math.Min(end, base_ + 1));
						break;
					}
				}
			}
		}
		
		// -- reph
		if (start + 1 < end && inf[start].Indic_position == IndicPosition.POS_RA_TO_BECOME_REPH && (inf[start].Indic_category == IndicCategory.REPHA ^ GlyphInfoHelper.IsMarkWithoutFlag(inf[start])))
		{
			// AFTER_POST skips straight to the fallback below. Other modes first try the slot
			// after the first virama before the base, plus one following joiner/non-joiner.
			// AFTER_MAIN then walks from the base while the next position is at most
			// POS_AFTER_MAIN. AFTER_SUBJOINED walks until the next glyph is post-base, after-post
			// or SMVD.
			RephPosition reph_pos = data.Config.Reph_pos;
			int new_reph_pos = start + 1;
			bool found = false;
			if (reph_pos != RephPosition.HB_INDIC_REPH_POSITION_AFTER_POST)
			{
				for (; new_reph_pos < base_ && !IsVirama(inf[new_reph_pos]); new_reph_pos++) {}
				if (new_reph_pos < base_ && IsVirama(inf[new_reph_pos]))
				{
					if (new_reph_pos + 1 < base_ && IsMatra(inf[new_reph_pos + 1]))
					{
						new_reph_pos++;
					}
					found = true;
				}
				if (!found && reph_pos == RephPosition.HB_INDIC_REPH_POSITION_AFTER_MAIN)
				{
					for (new_reph_pos = base_; new_reph_pos + 1 < end && inf[new_reph_pos + 1].Indic_position <= IndicPosition.POS_AFTER_MAIN; new_reph_pos++) {}
					found = new_reph_pos < end;
				}
				if (!found && reph_pos == RephPosition.HB_INDIC_REPH_POSITION_AFTER_SUBJOINED)
				{
					// Positions of 32 or more give a zero bit rather than a wrapped shift, so they
					// count as not matching the stop set.
					for (new_reph_pos = base_; new_reph_pos + 1 < end && ((((int)inf[new_reph_pos + 1].Indic_position < 32 ? 1 << (int)inf[new_reph_pos + 1].Indic_position : 0) & ((1 << (int)IndicPosition.POS_POST_C) | (1 << (int)IndicPosition.POS_AFTER_POST) | (1 << (int)IndicPosition.POS_SMVD))) == 0); new_reph_pos++) {}
					found = new_reph_pos < end;
				}
			}
			// Fallback: the same virama search, else the last glyph of the syllable after stepping
			// back over trailing SMVD glyphs. If that lands on a virama, it steps back once for
			// each MATRA-category glyph between the base and it.
			if (!found)
			{
				for (new_reph_pos = start + 1; new_reph_pos < base_ && !IsVirama(inf[new_reph_pos]); new_reph_pos++) {}
				if (new_reph_pos < base_ && IsVirama(inf[new_reph_pos]))
				{
					if (new_reph_pos + 1 < base_ && IsMatra(inf[new_reph_pos + 1]))
					{
						new_reph_pos++;
					}
				}
				else
				{
					// -- skip to end of syllable
					new_reph_pos = end - 1;
					for(; new_reph_pos > start && inf[new_reph_pos].Indic_position == IndicPosition.POS_SMVD; new_reph_pos--) {}
					if (IsVirama(inf[new_reph_pos]))
					{
						for (int new_position = base_ + 1; new_position < new_reph_pos; new_position++)
						{
							if (inf[new_position].Indic_category == IndicCategory.MATRA)
							{
								new_reph_pos--;
							}
						}
					}
				}
			}
			// Clusters are merged before the reph is rotated to new_reph_pos. Example: reph at 0,
			// base 1, target 3 shifts glyphs 1..3 down to 0..2, puts the reph at 3, and moves the
			// base to 0.
			buffer.MergeOutputRange(start, new_reph_pos + 1);
			OpenTypeLayout.GlyphInfo temp = inf[start];
			MoveGlyphs(buffer, start, start + 1, new_reph_pos - start);
			inf[new_reph_pos] = temp;
			if (start < base_ && base_ <= new_reph_pos)
			{
				base_--;
			}
		}
		
		// -- pre-base reordering forms
		if (is_standard_indic && (base_ + 1) < end)
		{
			// Only the first glyph after the base carrying mask slot 4 is considered, and only if
			// it is a mark without flag. Outside Malayalam and Tamil, the target j walks back from
			// the base to just after the nearest virama or MATRA.
			for(int i = base_ + 1; i < end; i++)
			{
				if ((inf[i].Mask & data.MaskArray[4]) != 0)
				{
					if (!GlyphInfoHelper.IsMarkWithoutFlag(inf[i])) {break;}
					int j = base_;
					if (buffer.Props.Script != ScriptTag.HB_SCRIPT_MALAYALAM && buffer.Props.Script != ScriptTag.HB_SCRIPT_TAMIL)
					{
						for(; j > start && !HasCategory(inf[j - 1], CategoryMask(IndicCategory.VIRAMA) | CategoryMask(IndicCategory.MATRA)); j--) {}
					}
					
					// When a virama sits just before j and a joiner/non-joiner sits at j, the
					// target moves past that joiner.
					if (j > start && IsVirama(inf[j - 1]) && j < end && IsMatra((inf[j])))
					{
						j++;
					}

					int old_pos = i;
					buffer.MergeOutputRange(j, old_pos + 1);
					OpenTypeLayout.GlyphInfo temp = inf[old_pos];
					// Shifts glyphs j..old_pos-1 up by one so the saved glyph can go in at j. The
					// base moves up one when it lay inside that shifted span.
					MoveGlyphs(buffer, j + 1, j, old_pos - j);
					inf[j] = temp;

					if (j <= base_ && base_ < old_pos)
					{
						base_++;
					}
					break;
				}
			}
		}

		// For a syllable starting with a pre-base matra, mask slot 11 is set when it opens the
		// buffer or the previous glyph's Unicode type has no bit in the 8190 mask (types of 32 or
		// more give no bit). Otherwise the two-glyph range is passed to UnsafeRange.
		if (inf[start].Indic_position == IndicPosition.POS_PRE_M)
		{
			if (start == 0 || ((((int)GlyphInfoHelper.GetUnicodeType(inf[start - 1]) < 32 ? 1 << (int)GlyphInfoHelper.GetUnicodeType(inf[start - 1]) : 0) & 8190) == 0))
			{
				inf[start].Mask |= data.MaskArray[11];
			}
			else
			{
				buffer.UnsafeRange(start - 1, start + 1);
			}
		}
	}

	/// <summary>
	/// Rotates the window covering both ranges so the count glyphs at source end at destination,
	/// and the displaced glyphs fill the gap. It throws ColorException if either range passes Len.
	/// Example: [A,B,C,D], destination 0, source 1, count 3 gives [B,C,D,A]; destination 1, source
	/// 0, count 3 gives [D,A,B,C].
	/// </summary>
	internal static void MoveGlyphs(GlyphBuffer glyphs, int destination, int source, int count)
	{
		int glyphs_len = glyphs.Len;
		OpenTypeLayout.GlyphInfo[] infos = glyphs.Info;
		if (source + count <= glyphs_len && (destination + count <= glyphs_len))
		{
			OpenTypeLayout.GlyphInfo[] temp = new OpenTypeLayout.GlyphInfo[count];
			Array.Copy(infos, source, temp, 0, count);
			
			if (source > destination)
			{
				OpenTypeLayout.GlyphInfo[] buffer = new OpenTypeLayout.GlyphInfo[source - destination];
				Array.Copy(infos, destination, buffer, 0, buffer.Length);
				Array.Copy(buffer, 0, infos, source + count - buffer.Length, buffer.Length);
			}
			else if (destination > source)
			{
				// This reduces to source + count, so the block copied down runs from the end of
				// the moved range up to destination + count.
				int start = destination - (destination - (source + count));
				OpenTypeLayout.GlyphInfo[] buffer = new OpenTypeLayout.GlyphInfo[destination - start + count];

				Array.Copy(infos, start, buffer, 0, buffer.Length);
				Array.Copy(buffer, 0, infos, source, buffer.Length);
			}
			
			Array.Copy(temp, 0, infos, destination, count);
			return;
		}
		throw new Graphics.BelleTor.ColorException("Incorrect index for move array");		
	}

	/// <summary>
	/// The low four bits of the syllable value select the handling: types 0 and 1 are shaped
	/// directly, types 2 and 4 go through the fallback, and any other type is left as it is.
	/// </summary>
	internal static void ReorderSyllable(IndicPlanData planData, GlyphBuffer buffer, int start, int end, ref OpenTypeLayout.GlyphInfo[] infos, Fonts.OpenTypeFont font)
	{
		switch(buffer.Info[start].Syllable & 15)
		{
			case 0:
			case 1:
				ShapeSyllable(planData, buffer, start, end, ref infos, font);
				break;
			case 2:
			case 4:
				ReorderSyllableFallback(planData, buffer, start, end, ref infos, font);
				break;
		}
	}

	internal static void ReorderSyllableFallback(IndicPlanData planData, GlyphBuffer buffer, int start, int end, ref OpenTypeLayout.GlyphInfo[] infos, Fonts.OpenTypeFont font)
	{
		ShapeSyllable(planData, buffer, start, end, ref infos, font);
	}

	/// <summary>
	/// Returns early unless some glyph has syllable type 4 and the font maps 9676 (0x25CC, which
	/// SetCategoryAndPosition classifies as DOTTED_CIRCLE). It rebuilds the glyph list with one
	/// circle per broken-cluster syllable, then replaces Info and Len.
	/// </summary>
	internal static void InsertDottedCircles(ShapeContext context)
	{
		GlyphBuffer buffer = context.Buffer;
		Fonts.OpenTypeFont font = context.OutlineData;

		bool has_broken = false;
		int count = buffer.Len;
		OpenTypeLayout.GlyphInfo[] infos = buffer.Info;
		for(int i = 0; i < count; i++)
		{
			if((infos[i].Syllable & 15) == 4)
			{
				has_broken = true;
				break;
			}
		}

		if(!has_broken)
		{
			return;
		}
		int dotted_glyph = 0;
		if(!font.TryGetGlyphIndex(9676, ref dotted_glyph))
		{
			return;
		}

		// The circle is classified from its code point first; only then is CodePoint replaced by
		// the font's glyph index.
		OpenTypeLayout.GlyphInfo dotted_circle = new OpenTypeLayout.GlyphInfo(9676);
		SetCategoryAndPosition(dotted_circle);
		dotted_circle.CodePoint = dotted_glyph;

		System.Collections.Generic.List<OpenTypeLayout.GlyphInfo> output = new System.Collections.Generic.List<OpenTypeLayout.GlyphInfo>();

		buffer.Idx = 0;
		int last_syllable = 0;

		while(buffer.Idx < buffer.Len)
		{
			int syllable = buffer.Info[buffer.Idx].Syllable;
			SyllableType type = (SyllableType)(syllable & 15);
			// Comparing with last_syllable makes only the first glyph of each broken syllable add
			// a circle. The circle copies that glyph's cluster, mask and syllable so it joins the
			// same syllable.
			if(last_syllable != syllable && type == SyllableType.BROKEN_CLUSTER)
			{
				last_syllable = syllable;
				OpenTypeLayout.GlyphInfo circle = new OpenTypeLayout.GlyphInfo(dotted_circle);
				circle.Cluster = buffer.Info[buffer.Idx].Cluster;
				circle.Mask = buffer.Info[buffer.Idx].Mask;
				circle.Syllable = buffer.Info[buffer.Idx].Syllable;

				// Leading REPHA glyphs are kept ahead of the circle. The next glyph is then
				// emitted through the else branch, because its syllable now equals last_syllable.
				while(buffer.Idx < buffer.Len && last_syllable == buffer.Info[buffer.Idx].Syllable && buffer.Info[buffer.Idx].Indic_category == IndicCategory.REPHA)
				{
					output.Add(infos[buffer.Idx]);
					buffer.Idx++;
				}

				output.Add(circle);
			}
			else
			{
				output.Add(infos[buffer.Idx]);
				buffer.Idx++;
			}
		}

		buffer.Info = output.ToArray();
		buffer.Len = buffer.Info.Length;
	}

	/// <summary>
	/// Prepends a single circle only when buffer flag bit 1 is set, the first glyph is a
	/// non-spacing mark and the cmap maps 9676. The circle takes the first glyph's cluster and
	/// mask.
	/// </summary>
	internal static void InsertDottedCircleIfNeeded(ShapeContext context)
	{
		GlyphBuffer buffer = context.Buffer;

		System.Collections.Generic.List<OpenTypeLayout.GlyphInfo> output = new System.Collections.Generic.List<OpenTypeLayout.GlyphInfo>();

		if((buffer.Flags & 1) == 0 || IndicGlyphHelper.GetGeneralCategory(buffer.Info[0]) != GeneralCategory.NON_SPACING_MARK)
		{
			return;
		}

		if(context.OutlineData.CmapTable.GetGlyph(9676) == 0)
		{
			return;
		}

		int first = 0;
		OpenTypeLayout.GlyphInfo dotted_circle = new OpenTypeLayout.GlyphInfo(9676);
		IndicGlyphHelper.InitializeGlyph(dotted_circle, buffer);

		buffer.Idx = 0;
		OpenTypeLayout.GlyphInfo circle = dotted_circle;
		circle.Cluster = buffer.Info[first].Cluster;
		circle.Mask = buffer.Info[first].Mask;

		output.Add(circle);
		while(buffer.Idx < buffer.Len)
		{
			output.Add(buffer.Info[buffer.Idx]);
			buffer.Idx++;
		}

		buffer.Info = output.ToArray();
		buffer.Len = buffer.Info.Length;
	}

	/// <summary>
	/// Applies only when the base position is LAST and a positive virama glyph is known. Each glyph
	/// currently at POS_BASE_C is reclassified by probing the font with it and the virama.
	/// </summary>
	internal static void ResolveViramaPositions(ShapeContext context, IndicPlanData planData)
	{
		Fonts.OpenTypeFont font = context.OutlineData;
		GlyphBuffer buffer = context.Buffer;

		if(planData.Config.Base_pos != BasePosition.HB_INDIC_BASE_POSITION_LAST)
		{
			return;
		}

		if(planData.Virama_glyph > 0)
		{
			for(int count = buffer.Len, i = 0; i < count; i++)
			{
				if(buffer.Info[i].Indic_position == IndicPosition.POS_BASE_C)
				{
					int glyph = buffer.Info[i].CodePoint;
					buffer.Info[i].Indic_position = ClassifyPosition(planData, glyph, planData.Virama_glyph, font);
				}
			}
		}
	}

	internal static int CategoryBit(IndicCategory category)
	{
		return 1 << (int)category;
	}

	/// <summary>
	/// C# uses only the low five bits of a shift count, so 1 &lt;&lt; 32 would give 1. CategoryMask
	/// returns 0 for categories of 32 or more instead, while CategoryBit shifts without that check.
	/// </summary>
	internal static int CategoryMask(IndicCategory category)
	{
		if((int)category >= 32)
		{
			return 0;
		}
		return (1 << (int)category);
	}

	/// <summary>
	/// Combines only the JOINER and NON_JOINER bits; IsMatra is built on this mask.
	/// </summary>
	internal static int MatraMask()
	{
		return CategoryBit(IndicCategory.JOINER) | CategoryBit(IndicCategory.NON_JOINER);
	}

	internal static int ConsonantMask()
	{
		return CategoryBit(IndicCategory.CONSONANT) | CategoryBit(IndicCategory.CONSONANT_WITH_STACKER) | CategoryBit(IndicCategory.RA) | CategoryBit(IndicCategory.CONSONANT_MEDIAL) | CategoryBit(IndicCategory.INDEPENDENT_VOWEL) | CategoryBit(IndicCategory.CONSONANT_PLACEHOLDER) | CategoryBit(IndicCategory.DOTTED_CIRCLE);
	}

	internal static void ShapeSyllable(IndicPlanData planData, GlyphBuffer buffer, int start, int end, ref OpenTypeLayout.GlyphInfo[] infos, Fonts.OpenTypeFont font)
	{
		OpenTypeLayout.GlyphInfo[] info = buffer.Info;
		int base_;
		bool has_reph;
		int pref_len;
		OpenTypeLayout.GlyphInfo temp;

		// Kannada only: a syllable opening with RA, VIRAMA, JOINER has the last two glyphs
		// swapped, after their clusters are merged, giving RA, JOINER, VIRAMA.
		if(buffer.Props.Script == ScriptTag.HB_SCRIPT_KANNADA && start + 3 <= end && HasCategory(info[start], CategoryBit(IndicCategory.RA)) && HasCategory(info[start + 1], CategoryBit(IndicCategory.VIRAMA)) && HasCategory(info[start + 2], CategoryBit(IndicCategory.JOINER)))
		{
			buffer.MergeOutputRange(start + 1, start + 3);
			temp = info[start + 1];
			info[start + 1] = info[start + 2];
			info[start + 2] = temp;
		}

		// base_ == end means no base yet; limit is the first index the base search may use, and it
		// grows past any reph glyphs.
		base_ = end;
		has_reph = false;

		int limit = start;

		int[] glyphs;
		// A reph candidate needs mask slot 2, at least three glyphs, and either implicit mode with
		// no joiner/non-joiner third glyph or explicit mode with a JOINER third glyph. rphf is
		// probed on the first two glyphs, and in explicit mode also on all three.
		if(planData.MaskArray[2] != 0 && (start + 3) <= end && (planData.Config.Reph_mode == RephMode.HB_INDIC_REPH_MODE_IMPLICIT && !IsMatra(info[start + 2]) || planData.Config.Reph_mode == RephMode.HB_INDIC_REPH_MODE_EXPLICIT && info[start + 2].Indic_category == IndicCategory.JOINER))
		{
			glyphs = new int[]
			{
				info[start].CodePoint,
				info[start + 1].CodePoint,
				planData.Config.Reph_mode == RephMode.HB_INDIC_REPH_MODE_EXPLICIT ? info[start + 2].CodePoint : 0
			};

			if(planData.Rphf.WouldSubstitute(glyphs, 0, 2, font) || (planData.Config.Reph_mode == RephMode.HB_INDIC_REPH_MODE_EXPLICIT && planData.Rphf.WouldSubstitute(glyphs, 0, 3, font)))
			{
				limit += 2;

				while(limit < end && IsMatra(info[limit]))
				{
					limit++;
				}

				base_ = start;
				has_reph = true;
			}
		}
		else if(planData.Config.Reph_mode == RephMode.HB_INDIC_REPH_MODE_LOG_REPHA && info[start].Indic_category == IndicCategory.REPHA)
		{
			// In log-repha mode a leading REPHA glyph forms the reph by itself, along with any
			// joiner/non-joiner glyphs that follow it.
			limit++;

			while(limit < end && IsMatra(info[limit]))
			{
				limit++;
			}

			base_ = start;
			has_reph = true;
		}

		BasePosition base_pos = planData.Config.Base_pos;
		if(base_pos == BasePosition.HB_INDIC_BASE_POSITION_FIRST)
		{
			if(has_reph == false)
			{
				base_ = limit;
			}

			// The base moves to each consonant-like glyph in turn. The scan stops at one preceded
			// by a JOINER, so the base ends on the last consonant before such a joiner; every
			// consonant after the base becomes below-base.
			for(int i = limit; i < end; i++)
			{
				if(IsConsonantLike(info[i]))
				{
					if(limit < i && info[i - 1].Indic_category == IndicCategory.JOINER)
					{
						break;
					}
					base_ = i;
				}
			}

			for(int i = base_ + 1; i < end; i++)
			{
				if(IsConsonantLike(info[i]))
				{
					info[i].Indic_position = IndicPosition.POS_BELOW_C;
				}
			}
		}
		else if (base_pos == BasePosition.HB_INDIC_BASE_POSITION_LAST)
		{
			// Scans backward from end - 1 down to limit. A consonant that is not below-base, and
			// is not post-base unless a below-base consonant was already seen, becomes the base
			// and ends the scan. Other consonants are only tentative bases. A JOINER after a
			// VIRAMA ends the scan.
			int i = end;
			
			bool seen_below = false;
			
			do
			{
				i--;
				if(IsConsonantLike(info[i]))
				{
					if(info[i].Indic_position != IndicPosition.POS_BELOW_C && (info[i].Indic_position != IndicPosition.POS_POST_C || seen_below))
					{
						base_ = i;
						break;
					}
					if(info[i].Indic_position == IndicPosition.POS_BELOW_C)
					{
						seen_below = true;
					}
					base_ = i;
				}
				else if(start < i && info[i].Indic_category == IndicCategory.JOINER && info[i - 1].Indic_category == IndicCategory.VIRAMA)
				{
					break;
				}
				
			}
			while(i > limit);
		}

		// When the scan found no base other than the reph candidate and the reph took at most two
		// glyphs, the reph is dropped and that glyph stays as the base.
		if(has_reph && base_ == start && (limit - base_) <= 2)
		{
			has_reph = false;
		}

		for(int i = start; i < base_; i++)
		{
			// Positions before the base are capped at POS_PRE_C; lower values stay as they are.
			info[i].Indic_position = (IndicPosition)System.Math.Min((int)IndicPosition.POS_PRE_C, (int)info[i].Indic_position);
		}

		if(base_ < end)
		{
			info[base_].Indic_position = IndicPosition.POS_BASE_C;
		}

		// Only the first MATRA-category glyph after the base that is not last matters: the next
		// consonant-like glyph after it becomes POS_FINAL_C.
		for(int i = base_ + 1; i < end; i++)
		{
			if(info[i].Indic_category == IndicCategory.MATRA && i + 1 < end)
			{
				int j;
				for(j = i + 1; j < end && !IsConsonantLike(info[j]); j++) {}
				if(j < end)
				{
					info[j].Indic_position = IndicPosition.POS_FINAL_C;
				}
				break;
			}
		}

		if(has_reph)
		{
			info[start].Indic_position = IndicPosition.POS_RA_TO_BECOME_REPH;
		}

		// Old-spec fonts move the first virama after the base to just after the last
		// consonant-like glyph. Example: [B, V, C] with base 0 becomes [B, C, V]. In Kannada a
		// later virama stops the search, and then no move happens.
		if(planData.Is_old_spec)
		{
			bool disallow_double_virama = buffer.Props.Script == ScriptTag.HB_SCRIPT_KANNADA;
			for(int i = base_ + 1; i < end; i++)
			{
				if(info[i].Indic_category == IndicCategory.VIRAMA)
				{
					int j = end - 1;
					for(; j > i; j--)
					{
						if(IsConsonantLike(info[j]) || (disallow_double_virama && info[j].Indic_category == IndicCategory.VIRAMA))
						{
							break;
						}
					}

					if(info[j].Indic_category == IndicCategory.VIRAMA || j <= i)
					{
						break;
					}

					OpenTypeLayout.GlyphInfo virama = info[i];
					MoveGlyphs(buffer, i, i + 1, j - i);
					info[j] = virama;
					break;
				}
			}
		}

		// Joiners, non-joiners, nukta, register shifters, medials and viramas take the position of
		// the last preceding glyph outside that set that is not SMVD.
		IndicPosition last_pos = IndicPosition.POS_START;
		for(int i = start; i < end; i++)
		{
			if((CategoryMask(info[i].Indic_category) & (MatraMask() | CategoryBit(IndicCategory.NUKTA) | CategoryBit(IndicCategory.REGISTER_SHIFTER) | CategoryBit(IndicCategory.CONSONANT_MEDIAL) | CategoryBit(IndicCategory.VIRAMA))) != 0)
			{
				info[i].Indic_position = last_pos;
				if(info[i].Indic_category == IndicCategory.VIRAMA && info[i].Indic_position == IndicPosition.POS_PRE_M)
				{
					// A virama that would inherit POS_PRE_M takes the position of the nearest
					// earlier glyph that is not at POS_PRE_M.
					for(int j = i; j > start; j--)
					{
						if(info[j - 1].Indic_position != IndicPosition.POS_PRE_M)
						{
							info[i].Indic_position = info[j - 1].Indic_position;
							break;
						}
					}
				}
			}
			else if(info[i].Indic_position != IndicPosition.POS_SMVD)
			{
				last_pos = info[i].Indic_position;
			}
		}

		// Glyphs after the base that lie between two consonants, and whose position is below
		// POS_SMVD, take the following consonant's position. A MATRA-category glyph restarts the
		// span.
		int last = base_;
		for(int i = base_ + 1; i < end; i++)
		{
			if(IsConsonantLike(info[i]))
			{
				for(int j = last + 1; j < i; j++)
				{
					if(info[j].Indic_position < IndicPosition.POS_SMVD)
					{
						info[j].Indic_position = info[i].Indic_position;
					}
				}

				last = i;
			}
			else if(info[i].Indic_category == IndicCategory.MATRA)
			{
				last = i;
			}
		}

		// Syllable temporarily holds each glyph's offset within the syllable, so the order set by
		// the sort can be traced to merge clusters. The saved value is written back afterwards.
		int syllable = info[start].Syllable;

		for(int i = start; i < end; i++)
		{
			info[i].Syllable = (i - start);
		}

		SortByPosition(info, start, end - start, ref infos);

		base_ = end;
		for(int i = start; i < end; i++)
		{
			if(info[i].Indic_position == IndicPosition.POS_BASE_C)
			{
				base_ = i;
				break;
			}
		}

		// Old-spec fonts and syllables longer than 127 glyphs merge the whole range from the base
		// to end. Otherwise each permutation cycle is followed from the base on, visited glyphs
		// are marked 255, and only i through the cycle's highest index is merged. Example: glyphs
		// 3 and 4 swapped merges [3,5).
		if(planData.Is_old_spec || end - start > 127)
		{
			buffer.MergeOutputRange(base_, end);
		}
		else
		{
			for(int i = base_; i < end; i++)
			{
				if(info[i].Syllable != 255)
				{
					int max = i;
					int j = start + info[i].Syllable;
					while(j != i)
					{
						max = System.Math.Max(max, j);
						int next = start + info[j].Syllable;
						info[j].Syllable = 255;
						j = next;
					}

					if(i != max)
					{
						buffer.MergeOutputRange(i, max + 1);
					}
				}
			}
		}

		for(int i = start; i < end; i++)
		{
			info[i].Syllable = syllable;
		}

		// Only the leading run of glyphs marked to become reph receives mask slot 2.
		for(int i = start; i < end && info[i].Indic_position == IndicPosition.POS_RA_TO_BECOME_REPH; i++)
		{
			info[i].Mask |= planData.MaskArray[2];
		}

		// Glyphs before the base get slot 7, plus slot 5 when the font is not old-spec and the
		// blwf mode is 0.
		int mask = planData.MaskArray[7];
		if(!planData.Is_old_spec && planData.Config.Blwf_mode == 0)
		{
			mask |= planData.MaskArray[5];
		}

		for(int i = start; i < base_; i++)
		{
			info[i].Mask |= mask;
		}

		// mask is zero here, so the base glyph gains no mask bits.
		mask = 0;
		if(base_ < end)
		{
			info[base_].Mask |= mask;
		}

		mask = planData.MaskArray[5] | planData.MaskArray[6] | planData.MaskArray[8];
		for(int i = base_ + 1; i < end; i++)
		{
			info[i].Mask |= mask;
		}

		// Old-spec Devanagari: an RA, VIRAMA pair before the base that is not followed by a JOINER
		// gets slot 5 on both glyphs.
		if(planData.Is_old_spec && buffer.Props.Script == ScriptTag.HB_SCRIPT_DEVANAGARI)
		{
			for(int i = start; (i + 1) < base_; i++)
			{
				if(info[i].Indic_category == IndicCategory.RA && info[i + 1].Indic_category == IndicCategory.VIRAMA && (((i + 2) == base_ || info[i + 2].Indic_category != IndicCategory.JOINER)))
				{
					info[i].Mask |= planData.MaskArray[5];
					info[i + 1].Mask |= planData.MaskArray[5];
				}
			}
		}

		// The first adjacent pair after the base that pref would substitute gets slot 4 on both
		// glyphs. This needs base + 2 < end.
		pref_len = 2;
		if(planData.MaskArray[4] != 0 && (base_ + pref_len) < end)
		{
			for(int i = base_ + 1; (i + pref_len - 1) < end; i++)
			{
				int[] pref_glyphs = new int[2];
				for(int j = 0; j < pref_len; j++)
				{
					pref_glyphs[j] = info[i + j].CodePoint;
				}

				if(planData.Pref.WouldSubstitute(pref_glyphs, 0, pref_len, font))
				{
					for(int j = 0; j < pref_len; j++)
					{
						info[i++].Mask |= planData.MaskArray[4];
					}
					break;
				}
			}
		}

		// For each NON_JOINER, slot 7 is cleared on the glyphs before it, back through the nearest
		// consonant-like glyph or start. For a JOINER the walk runs but changes nothing.
		for(int i = start + 1; i < end; i++)
		{
			if(IsMatra(info[i]))
			{
				bool non_joiner = info[i].Indic_category == IndicCategory.NON_JOINER;
				int j = i;

				do
				{
					j--;
					if(non_joiner)
					{
						info[j].Mask &= ~planData.MaskArray[7];
					}

				}
				while(j > start && !IsConsonantLike(info[j]));
			}
		}
	}

	/// <summary>
	/// Probes blwf, then pstf, then pref, each with the pairs virama+glyph and glyph+virama; the
	/// first hit decides. A pref hit also gives POS_POST_C, and no hit gives POS_BASE_C. Only the
	/// first two entries of virama_first are probed.
	/// </summary>
	internal static IndicPosition ClassifyPosition(IndicPlanData planData, int glyph, int viramaGlyph, Fonts.OpenTypeFont font)
	{
		int[] virama_first = new int[]
		{
			viramaGlyph,
			glyph,
			viramaGlyph
		};

		int[] glyph_first = new int[]
		{
			glyph,
			viramaGlyph
		};

		if(planData.Blwf.WouldSubstitute(virama_first, 0, 2, font) || planData.Blwf.WouldSubstitute(glyph_first, 0, 2, font))
		{
			return IndicPosition.POS_BELOW_C;
		}
		else if(planData.Pstf.WouldSubstitute(virama_first, 0, 2, font) || planData.Pstf.WouldSubstitute(glyph_first, 0, 2, font))
		{
			return IndicPosition.POS_POST_C;
		}
		else if(planData.Pref.WouldSubstitute(virama_first, 0, 2, font) || planData.Pref.WouldSubstitute(glyph_first, 0, 2, font))
		{
			return IndicPosition.POS_POST_C;
		}
		return IndicPosition.POS_BASE_C;
	}

	/// <summary>
	/// Ignored glyphs never match, so every Is* helper returns false for them.
	/// </summary>
	internal static bool HasCategory(OpenTypeLayout.GlyphInfo info, int mask)
	{
		if(IsIgnored(info))
		{
			return false;
		}

		return ((CategoryMask(info.Indic_category) & mask) != 0);
	}

	/// <summary>
	/// Tests the JOINER and NON_JOINER categories through MatraMask, not the MATRA category.
	/// </summary>
	internal static bool IsMatra(OpenTypeLayout.GlyphInfo info)
	{
		return HasCategory(info, MatraMask());
	}

	internal static bool IsConsonantLike(OpenTypeLayout.GlyphInfo info)
	{
		return HasCategory(info, ConsonantMask());
	}

	internal static bool IsVirama(OpenTypeLayout.GlyphInfo info)
	{
		return HasCategory(info, CategoryMask(IndicCategory.VIRAMA));
	}

	internal static bool IsIgnored(OpenTypeLayout.GlyphInfo info)
	{
		// Bit 32 of the glyph properties marks a glyph as ignored.
		return ((info.GlyphPros & 32) != 0);
	}

	/// <summary>
	/// Copies length entries of both arrays from `from` to `to` through temporary copies, so
	/// overlapping source and target ranges do not overwrite each other.
	/// </summary>
	internal static void SwapRange(OpenTypeLayout.GlyphInfo[] infos, int from, int to, int length, ref OpenTypeLayout.GlyphInfo[] others)
	{
		OpenTypeLayout.GlyphInfo[] copy = new OpenTypeLayout.GlyphInfo[length];
		OpenTypeLayout.GlyphInfo[] other_copy = new OpenTypeLayout.GlyphInfo[length];

		for(int i = from; i < from + length; i++)
		{
			copy[i - from] = infos[i];
			other_copy[i - from] = others[i];
		}

		for(int i = to; i < to + length; i++)
		{
			infos[i] = copy[i - to];
			others[i] = other_copy[i - to];
		}
	}

	/// <summary>
	/// Stable insertion sort by position that moves others in step with infos. Equal positions
	/// never pass each other because the comparison is strict. Example: positions [3,1,2] become
	/// [1,3,2], then [1,2,3].
	/// </summary>
	internal static void SortByPosition(OpenTypeLayout.GlyphInfo[] infos, int start, int length, ref OpenTypeLayout.GlyphInfo[] others)
	{
		for(int i = 1; i < length; i++)
		{
			int j = i;
			while(j != 0 && ComparePosition(infos[start + (j - 1)], infos[start + i]) > 0)
			{
				j--;
			}

			if(i != j)
			{
				OpenTypeLayout.GlyphInfo info = infos[start + i];
				OpenTypeLayout.GlyphInfo other = others[start + i];
				SwapRange(infos, start + j, start + j + 1, i - j, ref others);
				infos[j + start] = info;
				others[j + start] = other;
			}
		}
	}

	/// <summary>
	/// Returns 1, 0 or -1 as the first position is greater than, equal to or less than the second.
	/// </summary>
	internal static int ComparePosition(OpenTypeLayout.GlyphInfo first, OpenTypeLayout.GlyphInfo second)
	{
		int first_pos = (int)first.Indic_position;
		int second_pos = (int)second.Indic_position;
		if(first_pos >= second_pos)
		{
			return first_pos != second_pos ? 1 : 0;
		}
		return -1;
	}

	/// <summary>
	/// The property table packs the category in the low seven bits and the position from bit 8 up;
	/// the listed code points then override the category. Consonant-like glyphs are forced to
	/// POS_BASE_C and become RA when IsRa holds. Matras get a refined position, and modifiers,
	/// vedic signs and symbols get POS_SMVD.
	/// </summary>
	internal static void SetCategoryAndPosition(OpenTypeLayout.GlyphInfo info)
	{
		int codepoint = info.CodePoint;

		int properties = UnicodeProperties.GetCategories(codepoint);
		IndicCategory category = (IndicCategory)(properties & 127);
		IndicPosition position = (IndicPosition)(properties >> 8);

		if(UnicodeNormalizer.InRange(codepoint, 0x0953, 0x0954))
		{
			category = IndicCategory.SYLLABLE_MODIFIER;
		}
		else if(UnicodeNormalizer.InRange(codepoint, 0x0A72, 0x0A73, 0x1CF5, 0x1CF6))
		{
			category = IndicCategory.CONSONANT;
		}
		else if(UnicodeNormalizer.InRange(codepoint, 0x1CE2, 0x1CE8))
		{
			category = IndicCategory.VEDIC_SIGN;
		}
		else if(codepoint == 0x1CED)
		{
			category = IndicCategory.VEDIC_SIGN;
		}
		else if(UnicodeNormalizer.InRange(codepoint, 0xA8F2, 0xA8F7, 0x1CE9, 0x1CEC, 0x1CEE, 0x1CF1))
		{
			category = IndicCategory.SYMBOL;
		}
		else if(codepoint == 0x17C6)
		{
			category = IndicCategory.NUKTA;
		}
		else if(UnicodeNormalizer.InRange(codepoint, 0x2010, 0x2011))
		{
			category = IndicCategory.CONSONANT_PLACEHOLDER;
		}
		else if(codepoint == 0x25CC)
		{
			category = IndicCategory.DOTTED_CIRCLE;
		}

		if((CategoryMask(category) & ConsonantMask()) != 0)
		{
			position = IndicPosition.POS_BASE_C;
			if(UnicodeProperties.IsRa(codepoint))
			{
				category = IndicCategory.RA;
			}
		}
		else if(category == IndicCategory.MATRA)
		{
			position = UnicodeProperties.GetMatraPosition(codepoint, position);
		}
		else if((CategoryMask(category) & (CategoryBit(IndicCategory.SYLLABLE_MODIFIER) | CategoryBit(IndicCategory.VEDIC_SIGN) | CategoryBit(IndicCategory.SYMBOL))) != 0)
		{
			position = IndicPosition.POS_SMVD;
		}

		if(codepoint == 0x0B01)
		{
			position = IndicPosition.POS_BEFORE_SUB;
		}

		info.Indic_category = category;
		info.Indic_position = position;
	}
	internal override void OverrideFeatures(ShapePlan plan)
	{
		// Makes 'liga' a required feature for this shaper.
		plan.Map_Builder.AddRequiredFeature(ComplexShaperBase.MakeTag('l', 'i', 'g', 'a'));
	}

	/// <summary>
	/// InitPlan, SetData, PreprocessText and SetupMasks only call the base and add no behavior.
	/// </summary>
	internal override void InitPlan(ShapePlan plan)
	{
		base.InitPlan(plan);

	}

	
	internal override void SetData(object data)
	{
		base.SetData(data);

	}

	
	internal override void PreprocessText(ShapeContext context)
	{
		base.PreprocessText(context);

	}

	
	/// <summary>
	/// Classifies every glyph in the buffer before syllables are found and reordered.
	/// </summary>
	internal override void AssignCategories(ShapeContext context)
	{
		int count = context.Buffer.Len;
		OpenTypeLayout.GlyphInfo[] info = context.Buffer.Info;
		for(int i = 0; i < count; i++)
		{
			SetCategoryAndPosition(info[i]);
		}
	}

	
	internal override void SetupMasks(ShapePlan plan, GlyphBuffer buffer, int start, int end)
	{
		base.SetupMasks(plan, buffer, start, end);
	}
	/// <summary>
	/// CollectFeatures reads this table by index, so its order sets the stages: entries 0 to 10
	/// before final reordering, one per stage, and 11 to 16 together after it.
	/// </summary>
	internal static TagFlagPair[] IndicFeatures = new TagFlagPair[]
	{
		new TagFlagPair(ComplexShaperBase.MakeTag('n', 'u', 'k', 't'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('a', 'k', 'h', 'n'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('r', 'p', 'h', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('r', 'k', 'r', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('p', 'r', 'e', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('b', 'l', 'w', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('a', 'b', 'v', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('h', 'a', 'l', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('p', 's', 't', 'f'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('v', 'a', 't', 'u'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('c', 'j', 'c', 't'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('i', 'n', 'i', 't'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_GLOBAL),
		new TagFlagPair(ComplexShaperBase.MakeTag('p', 'r', 'e', 's'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('a', 'b', 'v', 's'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('b', 'l', 'w', 's'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('p', 's', 't', 's'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('h', 'a', 'l', 'n'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('d', 'i', 's', 't'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('a', 'b', 'v', 'm'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ),
		new TagFlagPair(ComplexShaperBase.MakeTag('b', 'l', 'w', 'm'), FeatureFlags.HB_OT_MAP_FEATURE_FLAG_MANUAL_ZWJ)
	};
}
