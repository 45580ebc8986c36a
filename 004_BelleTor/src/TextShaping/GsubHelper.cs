using System;
using System.Globalization;

namespace TextShaping
{
	/// <summary>
	/// Sets the Unicode properties of the glyphs of a new buffer and groups them into clusters
	/// (ShapeExecutor runs both before substitution).
	/// </summary>
	internal static class BufferSetup
	{
		/// <summary>
		/// A character whose normalization flags mark it as a mark does not start a composition
		/// (so split matras stay split).
		/// </summary>
		internal static bool IsExcluded(int normalizationFlags)
		{
			return (normalizationFlags & UnicodeNormalizer.MarkFlag) != 0;
		}

		/// <summary>
		/// General category, default-ignorable, joiner and continuation flags, and for marks the
		/// combining class, of every glyph; notes non-ASCII text and ignorables on the buffer.
		/// </summary>
		internal static void SetUnicodeProps(GlyphBuffer buffer)
		{
			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			for (int i = 0; i < buffer.Len; i++)
			{
				SetUnicodeProps(buffer, info[i]);
			}
		}

		internal static void SetUnicodeProps(GlyphBuffer buffer, OpenTypeLayout.GlyphInfo glyph)
		{
			int codePoint = glyph.CodePoint;
			GeneralCategory category = GetGeneralCategory(codePoint);
			UnicodeProps props = (UnicodeProps)(int)category;
			if (codePoint >= 0x80)
			{
				buffer.Scratch_flags |= BufferFlags.HasNonAscii;
			}
			if (IsDefaultIgnorable(codePoint))
			{
				buffer.Scratch_flags |= BufferFlags.HasDefaultIgnorables;
				props |= UnicodeProps.Ignorable;
				if (codePoint == 0x200C)
				{
					props |= UnicodeProps.Zwnj;
				}
				else if (codePoint == 0x200D)
				{
					props |= UnicodeProps.Zwj | UnicodeProps.Continuation;
				}
				else if (codePoint == 0x034F || (codePoint >= 0x180B && codePoint <= 0x180D) || (codePoint >= 0xE0020 && codePoint <= 0xE007F))
				{
					// Glyphs that other characters' shaping still needs to see.
					props |= UnicodeProps.Hidden;
				}
			}
			glyph.UnicodeProps = props;
			if (GlyphInfoHelper.IsMarkCategory(glyph))
			{
				glyph.UnicodeProps |= UnicodeProps.Continuation;
				GlyphInfoHelper.SetSyllableValue(glyph, UnicodeNormalizer.GetCanonicalClass(codePoint));
			}
		}

		/// <summary>
		/// Joins each character with the continuation characters (marks, joiners) after it: one
		/// cluster when the buffer keeps graphemes together, otherwise only marked unsafe to break.
		/// </summary>
		internal static void FormClusters(GlyphBuffer buffer)
		{
			if ((buffer.Scratch_flags & BufferFlags.HasNonAscii) == 0)
			{
				return;
			}
			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			int start = 0;
			for (int i = 1; i <= buffer.Len; i++)
			{
				if (i < buffer.Len && (info[i].UnicodeProps & UnicodeProps.Continuation) != 0)
				{
					continue;
				}
				if (buffer.ClusterLevel == ClusterLevelMode.MonotoneGraphemes)
				{
					buffer.MergeClusterRange(start, i);
				}
				else
				{
					buffer.UnsafeRange(start, i);
				}
				start = i;
			}
		}

		private static bool IsDefaultIgnorable(int c)
		{
			return c == 0x00AD || c == 0x034F || c == 0x061C || (c >= 0x115F && c <= 0x1160)
				|| (c >= 0x17B4 && c <= 0x17B5) || (c >= 0x180B && c <= 0x180E) || (c >= 0x200B && c <= 0x200F)
				|| (c >= 0x202A && c <= 0x202E) || (c >= 0x2060 && c <= 0x206F) || c == 0x3164
				|| (c >= 0xFE00 && c <= 0xFE0F) || c == 0xFEFF || c == 0xFFA0 || (c >= 0xFFF0 && c <= 0xFFF8)
				|| (c >= 0x1BCA0 && c <= 0x1BCA3) || (c >= 0x1D173 && c <= 0x1D17A) || (c >= 0xE0000 && c <= 0xE0FFF);
		}

		/// <summary>
		/// The general category in the numbering GeneralCategory uses (marks are 10-12).
		/// </summary>
		internal static GeneralCategory GetGeneralCategory(int codePoint)
		{
			UnicodeCategory category;
			if (codePoint < 0 || codePoint > 0x10FFFF || (codePoint >= 0xD800 && codePoint <= 0xDFFF))
			{
				category = codePoint >= 0xD800 && codePoint <= 0xDFFF ? UnicodeCategory.Surrogate : UnicodeCategory.OtherNotAssigned;
			}
			else
			{
				category = CharUnicodeInfo.GetUnicodeCategory(char.ConvertFromUtf32(codePoint), 0);
			}
			return (GeneralCategory)CategoryOrder[(int)category];
		}

		// UnicodeCategory (framework order) to the numbering of GeneralCategory: control 0,
		// format 1, unassigned 2, private use 3, surrogate 4, lower 5, modifier letter 6, other
		// letter 7, title 8, upper 9, spacing mark 10, enclosing 11, non-spacing 12, decimal 13,
		// letter number 14, other number 15, connector 16, dash 17, close 18, final quote 19,
		// initial quote 20, other punctuation 21, open 22, currency 23, modifier symbol 24,
		// math 25, other symbol 26, line 27, paragraph 28, space 29.
		private static readonly int[] CategoryOrder =
		{
			9, 5, 8, 6, 7, 12, 10, 11, 13, 14, 15, 29, 27, 28, 0, 1, 4, 3, 16, 17, 22, 18, 20, 19, 21, 25, 23, 24, 26, 2
		};
	}

	/// <summary>
	/// Unicode normalization of a buffer before substitution, and the mark order it relies on.
	/// </summary>
	internal static class GsubHelper
	{
		/// <summary>
		/// Orders two glyphs by the combining class of marks (0 for other glyphs).
		/// </summary>
		internal static int CompareCombiningClass(OpenTypeLayout.GlyphInfo a, OpenTypeLayout.GlyphInfo b)
		{
			return GlyphInfoHelper.GetExtraProps(a).CompareTo(GlyphInfoHelper.GetExtraProps(b));
		}

		/// <summary>
		/// Decomposes characters the font has no glyph for into parts it has glyphs for, puts each
		/// run of marks in combining-class order, and (when the shaper prefers composed text)
		/// composes a base and a following mark into one character the font has; then gives every
		/// glyph its index in the font's cmap (0 where the font has none).
		/// </summary>
		internal static void Normalize(ShapeContext context, GlyphBuffer buffer, Fonts.OpenTypeFont font)
		{
			NormalizeCharacters(context, buffer, font);
			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			for (int i = 0; i < buffer.Len; i++)
			{
				int glyph = 0;
				font.TryGetGlyphIndex(info[i].CodePoint, ref glyph);
				info[i].Glyph_index = glyph;
			}
		}

		private static void NormalizeCharacters(ShapeContext context, GlyphBuffer buffer, Fonts.OpenTypeFont font)
		{
			ComplexShaperBase shaper = context.Plan.Shaper;
			NormalizationMode mode = shaper.Normalization_preference;
			if (buffer.Len == 0 || mode == NormalizationMode.HB_OT_SHAPE_NORMALIZATION_MODE_NONE)
			{
				return;
			}
			Fonts.CharacterMapTable cmap = font.CmapTable;

			buffer.BeginInput();
			buffer.Idx = 0;
			while (buffer.Idx < buffer.Len)
			{
				int codePoint = buffer.PeekGlyph(0).CodePoint;
				int first = 0;
				int second = 0;
				if (cmap.GetGlyph(codePoint) == 0 && shaper.CanCompose(codePoint, ref first, ref second)
					&& cmap.GetGlyph(first) != 0 && (second == 0 || cmap.GetGlyph(second) != 0))
				{
					BufferSetup.SetUnicodeProps(buffer, buffer.EmitGlyph(first));
					if (second != 0)
					{
						BufferSetup.SetUnicodeProps(buffer, buffer.EmitGlyph(second));
					}
					buffer.AdvanceIndex();
				}
				else
				{
					buffer.CopyAndAdvance();
				}
			}
			buffer.SwapBuffers();

			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			for (int i = 0; i < buffer.Len; i++)
			{
				if (GlyphInfoHelper.GetExtraProps(info[i]) == 0)
				{
					continue;
				}
				int end = i + 1;
				while (end < buffer.Len && GlyphInfoHelper.GetExtraProps(info[end]) != 0)
				{
					end++;
				}
				if (end - i <= 32)
				{
					buffer.SortGlyphs(i, end);
				}
				i = end;
			}

			if (mode != NormalizationMode.HB_OT_SHAPE_NORMALIZATION_MODE_COMPOSED_DIACRITICS)
			{
				return;
			}
			buffer.BeginInput();
			buffer.Idx = 0;
			int starter = -1;
			while (buffer.Idx < buffer.Len)
			{
				OpenTypeLayout.GlyphInfo glyph = buffer.PeekGlyph(0);
				int combiningClass = GlyphInfoHelper.GetExtraProps(glyph);
				if (starter >= 0 && GlyphInfoHelper.GetUnicodeType(glyph) == GeneralCategory.NON_SPACING_MARK
					&& (starter == buffer.Out_len - 1 || GlyphInfoHelper.GetExtraProps(buffer.Out_info[buffer.Out_len - 1]) < combiningClass))
				{
					int composed = 0;
					if (shaper.Compose(context, buffer.Out_info[starter].CodePoint, glyph.CodePoint, ref composed) && cmap.GetGlyph(composed) != 0)
					{
						buffer.CopyAndAdvance();
						buffer.MergeOutputClusters(starter, buffer.Out_len);
						buffer.Out_len--;
						buffer.Out_info[starter].CodePoint = composed;
						BufferSetup.SetUnicodeProps(buffer, buffer.Out_info[starter]);
						continue;
					}
				}
				buffer.CopyAndAdvance();
				if (combiningClass == 0)
				{
					starter = buffer.Out_len - 1;
				}
			}
			buffer.SwapBuffers();
		}
	}
}
