using System;

namespace TextShaping
{
	#region Helper Classes
	internal class ShapeExecutor
	{
		// Static Methods
		#region Methods
		internal static void Shape(ShapePlan a, GlyphBuffer b, Fonts.OpenTypeFont c)
		{
			// An empty buffer returns before a ShapeContext is built, so none of the later steps
			// run and none of the buffer's flags or direction are touched.
			if (b.Len <= 0)
			{
				return;
			}
			ExecuteShaping(a, b, c);
		}

		private static bool ExecuteShaping(ShapePlan a, GlyphBuffer b, Fonts.OpenTypeFont c)
		{
			ShapeContext context = new ShapeContext(a, b, c); RunShaper(ref context);

			return true;
		}

		// Main shaper algorithm function
		private static void RunShaper(ref ShapeContext a)
		{
			//
			// Low-level clearing
			//
			a.Buffer.Scratch_flags = (BufferFlags)0;

			//
			// Initialize masks
			//
			InitializeMasks(a);

			// The requested direction is saved before EnsureNativeDirection may flip bit 0 of the
			// buffer's direction. It is written back at the very end, and RotateCharacters reads
			// this saved value rather than the flipped one.
			a.Target_direction = a.Buffer.Props.Direction;
			BufferSetup.SetUnicodeProps(a.Buffer);

			IndicShaper.InsertDottedCircleIfNeeded(a);

			BufferSetup.FormClusters(a.Buffer);

			EnsureNativeDirection(a.Buffer);

			a.Plan.Shaper.ReleaseBuffer(a);

			//
			// Convert Char to Glyph
			//
			Substitute(a);

			Position(a);

			PostprocessGlyphs(a);

			//
			// Restore the target direction
			//
			a.Buffer.Props.Direction = a.Target_direction;
		}

		/// <summary>
		/// The order matters. Positions are cleared, default advances are set, then the complex
		/// positioning runs. For direction 5 or 7 the Info array is reversed, and fallback kerning
		/// comes last on the reordered glyphs.
		/// </summary>
		private static void Position(ShapeContext a)
		{
			a.Buffer.ClearPositions();

			SetDefaultAdvances(a);

			PositionComplex(a);

			// ANDing with -3 clears bit 1, so this is true for direction 5 or 7.
			if ((a.Buffer.Props.Direction & (TextDirection)(-3)) == (TextDirection)5)
			{
				ReverseBuffer(a.Buffer);
			}

			if (a.Fallback_positioning)
			{
				PositionFallback(a);
			}
		}

		private static void PositionFallback(ShapeContext a)
		{
			if (!a.Plan.ApplyFallbackKern)
			{
				return;
			}

			LookupContext fallbackContext = new LookupContext(a);
			fallbackContext.SetMaskValue(a.Plan.KernMask);
			// Each of the SetMaskValue and SetMaxDepth calls rebuilds both matchers through
			// UpdateMatchers, so the kern mask and depth 8 are in place before ForwardSet is read.
			fallbackContext.SetMaxDepth(8);

			ContextMatcher q = fallbackContext.ForwardSet;
			q.Initialize(fallbackContext, false);

			int n = a.Buffer.Len;
			int index = 0;
			// From each index the matcher looks for one following glyph. On a miss the scan moves
			// on by one glyph. On a hit the pair from index to the match is passed to ResetLayout,
			// and the scan resumes at the matched glyph.
			while (index < n)
			{
				q.Reset(index, 1, false);

				if (!q.NextMatch())
				{
					index++;
					continue;
				}

				a.OutlineData.ResetLayout(a.Buffer, index, q.Position);

				index = q.Position;
			}
		}

		private static void ReverseBuffer(GlyphBuffer a)
		{
			OpenTypeLayout.GlyphInfo[] info = a.Info;
			var n = a.Len;
			var end = n;
			int start = 0;
			if (end - start < 2)
			{
				return;
			}
			for (int i = start, j = end - 1; i < j; i++, j--)
			{
				OpenTypeLayout.GlyphInfo temp = info[i];
				info[i] = info[j];
				info[j] = temp;
			}
		}

		private static void PositionComplex(ShapeContext a)
		{
			int n = a.Buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Buffer.Info;
			// Set only when fallback positioning is on, the shaper does not do its own fallback
			// positioning, and the direction is 4 or 6. It is passed on to ZeroMarkWidths and
			// PositionMarks.
			bool flag = a.Fallback_positioning && !a.Plan.Shaper.Fallback_position && (a.Buffer.Props.Direction & (TextDirection)(-3)) == (TextDirection)4;
			// The embeddable offset is applied to every glyph's offsets before positioning and
			// removed again after PropagateOffsets. That way the lookups and attachment sums work
			// in the shifted space.
			if (a.OutlineData.IsEmbeddable())
			{
				for (int i = 0; i < n; i++)
				{
					int x = info[i].x_offset;
					int y = info[i].y_offset;
					a.OutlineData.ApplyOffset(ref x, ref y);
					info[i].x_offset = x;
					info[i].y_offset = y;
				}
			}
			GlyphInfoHelper.ApplyPositioning(a.OutlineData, a.Buffer);
			MarkBehavior shaper_Zero_width_marks;
			// Zero_width_marks value 1 zeroes mark advances before the feature map's positioning,
			// and value 2 does it after. Any other value leaves mark advances alone.
			if (a.Plan.ZeroMarks)
			{
				shaper_Zero_width_marks = a.Plan.Shaper.Zero_width_marks;
				if (shaper_Zero_width_marks == (MarkBehavior)1)
				{
					ZeroMarkWidths(a.Buffer, flag);
				}
			}
			a.Plan.Map.ApplyPositioning(a);
			if (a.Plan.ZeroMarks)
			{
				shaper_Zero_width_marks = a.Plan.Shaper.Zero_width_marks;
				if (shaper_Zero_width_marks == (MarkBehavior)2)
				{
					ZeroMarkWidths(a.Buffer, flag);
				}
			}
			ZeroIgnorablePositions(a);
			PropagateOffsets(a.Buffer);
			if (a.OutlineData.IsEmbeddable())
			{
				for (int i = 0; i < n; i++)
				{
					int x = info[i].x_offset;
					int y = info[i].y_offset;
					a.OutlineData.RemoveOffset(ref x, ref y);
					info[i].x_offset = x;
					info[i].y_offset = y;
				}
			}
			if (a.Plan.FallbackMarkPositioning)
			{
				PostProcessor.PositionMarks(a, flag);
			}
		}

		private static void ZeroMarkWidths(GlyphBuffer a, bool b)
		{
			int n = a.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Info;
			for (int i = 0; i < n; i++)
			{
				if (GlyphInfoHelper.HasGlyphFlag8(info[i]))
				{
					if (b)
					{
						AdjustMarkOffset(a.Info[i]);
					}
					ZeroAdvance(a.Info[i]);
				}
			}
		}

		private static void PropagateOffsets(GlyphBuffer a)
		{
			PropagateAttachmentOffsets(a);
		}

		private static void PropagateAttachmentOffsets(GlyphBuffer a)
		{
			TextDirection direction_ = a.Props.Direction;
			// Scratch bit 8 gates the whole pass. The recursive helper clears each Attach_chain it
			// handles, so a glyph reached both directly and as a parent is adjusted only once.
			if ((a.Scratch_flags & (BufferFlags)8) != 0)
			{
				for (int n = a.Len, i = 0; i < n; i++)
				{
					PropagateAttachmentOffset(a, a.Len, i, direction_);
				}
			}
		}

		private static void PropagateAttachmentOffset(GlyphBuffer a, int n, int i, TextDirection direction_)
		{
			int chain = a.Info[i].Attach_chain;
			int type = a.Info[i].Attach_type;
			if (chain == 0)
			{
				return;
			}

			// The chain is cleared before recursing. A glyph that later turns up as another
			// glyph's parent then returns at once, and its offset is not added twice.
			a.Info[i].Attach_chain = 0;
			// Attach_chain is a relative distance. For example, i = 5 with chain -2 gives parent
			// 3.
			int parent = i + chain;
			if (parent >= n)
			{
				return;
			}

			// The parent is resolved first, so its offsets already hold everything it inherits
			// before they are added to this glyph.
			PropagateAttachmentOffset(a, n, parent, direction_);
			// For attach type bit 2, only one axis is inherited. Direction 4 or 5 (bit 0 cleared
			// gives 4) copies the parent's y offset, and any other direction copies the x offset.
			if ((type & 2) != 0)
			{
				if (((int)direction_ & 4294967294L) == 4L)
				{
					a.Info[i].y_offset += a.Info[parent].y_offset;
				}
				else
				{
					a.Info[i].x_offset += a.Info[parent].x_offset;
				}

				return;
			}

			a.Info[i].x_offset += a.Info[parent].x_offset;
			a.Info[i].y_offset += a.Info[parent].y_offset;
			// Masking with ~2 matches direction 4 or 6. For i = 5 and parent 3 this subtracts the
			// advances of glyphs 3 and 4. Otherwise the later loop adds the advances of glyphs 4
			// and 5.
			if (((int)direction_ & 4294967293L) == 4L)
			{
				for (int j = parent; j < i; j++)
				{
					a.Info[i].x_offset -= a.Info[j].x_advance;
					a.Info[i].y_offset -= a.Info[j].y_advance;
				}

				return;
			}

			for (int j = parent + 1; j < i + 1; j++)
			{
				a.Info[i].x_offset += a.Info[j].x_advance;
				a.Info[i].y_offset += a.Info[j].y_advance;
			}
		}

		private static void ZeroIgnorablePositions(ShapeContext a)
		{
			// Runs only when scratch bit 2 is set and neither buffer flag 4 nor flag 8 is set.
			// Each glyph that IsUnicodeMarkNotLigated accepts gets all four position values set to
			// zero.
			if ((a.Buffer.Scratch_flags & (BufferFlags)2) == 0 || (a.Buffer.Flags & 4) != 0 || (a.Buffer.Flags & 8) != 0)
			{
				return;
			}

			int n = a.Buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Buffer.Info;
			int j;
			for (j = 0; j < n; j++)
			{
				if (GlyphInfoHelper.IsUnicodeMarkNotLigated(info[j]))
				{
					info[j].y_advance = (info[j].x_advance = (info[j].y_offset = (info[j].x_offset = 0)));
				}
			}
		}

		private static void AdjustMarkOffset(OpenTypeLayout.GlyphInfo a)
		{
			a.x_offset -= a.x_advance;
			a.y_offset -= a.y_advance;
		}

		private static void ZeroAdvance(OpenTypeLayout.GlyphInfo a)
		{
			a.x_advance = 0;
			a.y_advance = 0;
		}

		private static void SetDefaultAdvances(ShapeContext a)
		{
			var direction_ = a.Buffer.Props.Direction;
			int n = a.Buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Buffer.Info;
			// Direction 4 or 5 fills x_advance from GetAdvanceWidth and then removes the
			// embeddable offset. Any other direction sets each y_advance from GetLayoutRevision
			// and calls FlushLayout on each glyph.
			if (((int)direction_ & 4294967294L) == 4L)
			{
				for (int i = 0; i < n; i++)
				{
					info[i].x_advance = a.OutlineData.GetAdvanceWidth(a, i);
				}

				if (a.OutlineData.IsEmbeddable())
				{
					for (int i = 0; i < n; i++)
					{
						int x = info[i].x_offset;
						int y = info[i].y_offset;
						a.OutlineData.RemoveOffset(ref x, ref y);
						info[i].x_offset = x;
						info[i].y_offset = y;
					}
				}
			}
			else
			{
				for (int i = 0; i < n; i++)
				{
					info[i].y_advance = a.OutlineData.GetLayoutRevision();
					a.OutlineData.FlushLayout(info[i]);
				}
			}

			// Scratch bit 4 gates the space adjustment, which runs only after the default advances
			// exist.
			if ((a.Buffer.Scratch_flags & (BufferFlags)4) != 0)
			{
				PostProcessor.AdjustSpaces(a, a.Buffer);
			}
		}

		private static void PostprocessGlyphs(ShapeContext a)
		{
			ReplaceOrRemoveIgnorables(a);
			a.Plan.Shaper.PreprocessText(a);
		}

		private static void ReplaceOrRemoveIgnorables(ShapeContext a)
		{
			GlyphBuffer buffer = a.Buffer;
			// The same gate as ZeroIgnorablePositions except for flag 8, so with flag 8 set the
			// glyphs keep their positions but are still replaced or removed here.
			if ((buffer.Scratch_flags & (BufferFlags)2) == 0 || (buffer.Flags & 4) != 0)
			{
				return;
			}

			int n = buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			int i;
			for (i = 0; i < n; i++)
			{
				if (GlyphInfoHelper.IsUnicodeMarkNotLigated(info[i]))
				{
					break;
				}
			}

			if (i == n)
			{
				return;
			}

			int spaceGlyph = 0;
			// If the font has a glyph for code 32, every matching glyph from the first match
			// onward has its CodePoint overwritten with that glyph and stays in the buffer.
			// Otherwise the matching glyphs are removed.
			if (a.OutlineData.TryGetGlyphIndex(32, ref spaceGlyph))
			{
				for (; i < n; i++)
				{
					if (GlyphInfoHelper.IsUnicodeMarkNotLigated(info[i]))
					{
						info[i].CodePoint = spaceGlyph;
					}
				}

				return;
			}

			// Compaction in place. The count is the write index, and every glyph before the first
			// match is already in its final slot.
			int count = i;
			while (i < n)
			{
				if (GlyphInfoHelper.IsUnicodeMarkNotLigated(info[i]))
				{
					int cluster = info[i].Cluster;
					// Cluster values are repaired only when the removed glyph is the last one of
					// its cluster.
					if (i + 1 >= n || cluster != info[i + 1].Cluster)
					{
						if (count != 0)
						{
							// A kept glyph precedes the removed one. If the removed cluster is
							// smaller, the trailing run of kept glyphs with the previous cluster
							// is relabelled. For example, kept clusters [0,2,2] and removed
							// cluster 1 become [0,1,1].
							if (cluster < info[count - 1].Cluster)
							{
								int prevCluster = info[count - 1].Cluster;
								for (int j = count; j != 0 && info[j - 1].Cluster == prevCluster; j--)
								{
									info[j - 1].Cluster = cluster;
								}
							}
						}
						else if (i + 1 < n)
						{
							// Nothing has been kept yet, so the removed glyph's cluster is merged
							// with the next glyph's cluster by merging the output range from i to
							// i + 2.
							buffer.MergeOutputRange(i, i + 2);
						}
					}

					i++;
					continue;
				}

				if (count != i)
				{
					info[count] = info[i];
				}

				count++;
				i++;
			}

			// Shortening Len drops the tail left over after compaction.
			buffer.Len = count;
		}

		private static void EnsureNativeDirection(GlyphBuffer a)
		{
			var direction = a.Props.Direction;
			// Triggers for direction 4 or 5 when it differs from GetScriptDirection for the
			// buffer's script, or for direction 7 (bit 0 cleared gives 6, but the value is not 6).
			if ((direction & (TextDirection)(-2)) == (TextDirection)4 && direction != GetScriptDirection(a.Props.Script) || (direction & (TextDirection)(-2)) == (TextDirection)6 && direction != (TextDirection)6)
			{
				// Reverse the Glyphs in the Buffer run.
				int n = a.Len;
				OpenTypeLayout.GlyphInfo[] info = a.Info;
				int a2 = 0;
				for (int iii = 1; iii < n; iii++)
				{
					// Glyphs whose general category is 10, 11 or 12 (mask 7168 covers bits 10 to
					// 12) are kept in the group of the glyph before them, so they are not reversed
					// away from it.
					if ((1 << (int)GetGeneralCategory(ref info[iii]) & 7168) != 0)
					{
						continue;
					}

					if (a.ClusterLevel == (ClusterLevelMode)1)
					{
						a.MergeOutputRange(a2, iii);
					}

					// Each group is reversed on its own here. The final ReverseAll then reverses
					// the group order and restores each group's inner order, leaving whole groups
					// in reverse order.
					a.ReverseRange(a2, iii);
					a2 = iii;
				}

				if (a.ClusterLevel == (ClusterLevelMode)1)
				{
					a.MergeOutputRange(a2, n);
				}

				a.ReverseRange(a2, n);

				//
				// Reverse the whole buffer to represent the fact that we reversed the glyphs
				//
				a.ReverseAll();

				//
				// Flip the direction
				//
				a.Props.Direction ^= (TextDirection)1;
			}
		}

		private static void Substitute(ShapeContext a)
		{
			SubstituteDefault(a);
			SubstituteComplex(a);
		}

		private static void CopyGlyphIndices(GlyphBuffer a)
		{
			int n = a.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Info;
			for (int i = 0; i < n; i++)
			{
				// After this copy, CodePoint holds the Glyph_index value, so later steps that read
				// CodePoint see glyph indices instead of the original character values.
				info[i].CodePoint = info[i].Glyph_index;
			}
		}

		private static void SubstituteDefault(ShapeContext a)
		{
			GlyphBuffer p = a.Buffer;

			RotateCharacters(a);
			GsubHelper.Normalize(a, p, a.OutlineData);
			SetupMasks(a);
			if (a.Plan.FallbackMarkPositioning)
			{
				PostProcessor.RecategorizeMarks(a);
			}

			// This runs last in default substitution, after normalization, mask setup and optional
			// mark recategorization have read the original CodePoint values.
			CopyGlyphIndices(p);
		}

		internal static GeneralCategory GetGeneralCategory(ref OpenTypeLayout.GlyphInfo a)
		{
			// The general category is the low 5 bits of UnicodeProps, so values range from 0 to
			// 31.
			return (GeneralCategory)((int)a.UnicodeProps & 31);
		}

		private static void SetupFractionMasks(ShapeContext a)
		{
			// Both scratch bit 1 and the plan's HasFrac are required.
			if ((a.Buffer.Scratch_flags & (BufferFlags)1) == 0 || !a.Plan.HasFrac)
			{
				return;
			}

			GlyphBuffer buffer = a.Buffer;
			int preMask;
			int postMask;
			// Direction 4 or 6 puts the numerator mask on the category-13 run before the code-8260
			// glyph and the denominator mask on the run after it. Other directions swap the two.
			if ((buffer.Props.Direction & (TextDirection)(-3)) == (TextDirection)4)
			{
				preMask = a.Plan.NumrMask | a.Plan.FracMask;
				postMask = a.Plan.FracMask | a.Plan.DnomMask;
			}
			else
			{
				preMask = a.Plan.FracMask | a.Plan.DnomMask;
				postMask = a.Plan.NumrMask | a.Plan.FracMask;
			}

			int n = buffer.Len;
			for (int i = 0; i < n; i++)
			{
				if (buffer.Info[i].CodePoint != 8260)
				{
					continue;
				}

				int start = i;
				// Runs of category-13 glyphs are collected on both sides. For [13, 13, 8260, 13],
				// start is 0 and j is 4: glyphs 0 and 1 get preMask, glyph 2 gets FracMask, and
				// glyph 3 gets postMask.
				while (start != 0 && GetGeneralCategory(ref buffer.Info[start - 1]) == (GeneralCategory)13)
				{
					start--;
				}

				int j;
				for (j = i + 1; j < n && GetGeneralCategory(ref buffer.Info[j]) == (GeneralCategory)13; j++)
				{
				}

				for (int k = start; k < i; k++)
				{
					buffer.Info[k].Mask |= preMask;
				}

				buffer.Info[i].Mask |= a.Plan.FracMask;
				for (int k = i + 1; k < j; k++)
				{
					buffer.Info[k].Mask |= postMask;
				}

				// The scan jumps past the run just marked, so its glyphs are not examined again.
				i = j - 1;
			}
		}

		private static void SetupMasks(ShapeContext a)
		{
			SetupFractionMasks(a);
			a.Plan.Shaper.SetupMasks(a.Plan, a.Buffer, 0, a.Buffer.Len);
		}

		private static void RotateCharacters(ShapeContext a)
		{
			var direction_ = a.Target_direction;
			// Direction 4 or 6 needs no rotation.
			if ((direction_ & (TextDirection)(-3)) == (TextDirection)4)
			{
				return;
			}

			GlyphBuffer buffer = a.Buffer;
			int map_Global_mask = a.Plan.RtlmMask;
			int n = buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = buffer.Info;
			for (int i = 0; i < n; i++)
			{
				int num = UnicodeNormalizer.FindCompositionMapping(info[i].CodePoint);
				// The mapped value is kept only if it differs from the original and the cmap has a
				// nonzero glyph for it. Otherwise the glyph keeps its code point and gains
				// RtlmMask instead.
				if (num == info[i].CodePoint || a.OutlineData.CmapTable.GetGlyph(num) == 0)
				{
					info[i].Mask |= map_Global_mask;
					continue;
				}

				info[i].CodePoint = num;
			}
		}

		private static void InitializeMasks(ShapeContext a) // Initializes masks
		{
			FeatureMap map = a.Plan.Map;
			GlyphBuffer buffer = a.Buffer;

			int n = map.Global_mask;

			buffer.SetAllMasks(n);
		}

		private static void SubstituteComplex(ShapeContext a)
		{
			// The existing GDEF properties are cleared before substitution. When the font has no
			// GDEF classes, each glyph's class is synthesized from its Unicode properties.
			GlyphInfoHelper.ClearGdefProps(a);
			if (!GlyphInfoHelper.HasGdefClasses(a.OutlineData))
			{
				SynthesizeGlyphClasses(a);
			}

			a.Plan.Map.ApplySubstitution(a);
		}

		private static void SynthesizeGlyphClasses(ShapeContext a)
		{
			int n = a.Buffer.Len;
			OpenTypeLayout.GlyphInfo[] info = a.Buffer.Info;
			for (int ia = 0; ia < n; ia++)
			{
				// A category-12 glyph that IsUnicodeMarkNotLigated rejects gets property 8, the
				// bit MatchesGlyph sends through mark filtering. Every other glyph gets 2.
				JoiningMask u = (JoiningMask)((GetGeneralCategory(ref info[ia]) == (GeneralCategory)12 && !GlyphInfoHelper.IsUnicodeMarkNotLigated(info[ia])) ? 8 : 2);
				GlyphInfoHelper.SetGlyphProps(info[ia], (short)u);
			}
		}

		internal static TextDirection GetScriptDirection(ScriptTag a)
		{
			// Returns 5 for each listed script tag and 4 for every other script.
			// EnsureNativeDirection compares the buffer direction against this value.
			switch (a)
			{
			default:
				return (TextDirection)4;
			case (ScriptTag)1633971309:
			case (ScriptTag)1634885986:
			case (ScriptTag)1634889065:
			case (ScriptTag)1635152756:
			case (ScriptTag)1668313716:
			case (ScriptTag)1751474802:
			case (ScriptTag)1752526439:
			case (ScriptTag)1802002802:
			case (ScriptTag)1819894889:
			case (ScriptTag)1835101796:
			case (ScriptTag)1835101801:
			case (ScriptTag)1835363940:
			case (ScriptTag)1835364963:
			case (ScriptTag)1835364975:
			case (ScriptTag)1851880034:
			case (ScriptTag)1851941236:
			case (ScriptTag)1852534639:
			case (ScriptTag)1869769576:
			case (ScriptTag)1885432941:
			case (ScriptTag)1885891689:
			case (ScriptTag)1885891696:
			case (ScriptTag)1885892216:
			case (ScriptTag)1886549097:
			case (ScriptTag)1935764850:
			case (ScriptTag)1935766114:
			case (ScriptTag)1937338979:
			case (ScriptTag)1952997729:
				return (TextDirection)5;
			}
		}
		#endregion
	}
	#endregion

	internal class Quad
	{
		#region Variables
		internal int Left = 0;
		internal int Top = 0;
		internal int Right = 0;
		internal int Bottom = 0;
		#endregion
	}

	internal class LookupContext
	{
		#region Properties etc

		internal int InputFlags = 0;
		internal int MaskValue = 0;
		internal int MaxDepth = 0;
		internal ContextMatcher ForwardSet = (ContextMatcher)null;
		internal ContextMatcher ReverseSet = (ContextMatcher)null;
		internal bool AllowSkipping = false;
		internal bool AllowMarks = false;
		private int lookupIndex = 0;
		private ShapeContext shapeContext = null;
		internal bool hasGlyphClasses = false;

		internal ShapeContext Shape_context
		{
			get
			{
				return this.shapeContext;
			}
			set
			{
				this.shapeContext = value;
			}
		}
		internal int Lookup_index
		{
			get
			{
				return this.lookupIndex;
			}
			set
			{
				this.lookupIndex = value;
			}
		}
		#endregion

		#region Variables
		internal LookupContext(ShapeContext a)
		{
			this.Shape_context = a;
			this.ForwardSet = new ContextMatcher();
			// Only ForwardSet is initialized here. ReverseSet is first initialized by a later
			// SetMaskValue, SetAllowSkipping, SetAllowMarks or SetMaxDepth call, each of which
			// rebuilds both matchers.
			this.ForwardSet.Initialize(this, false);
			this.ReverseSet = new ContextMatcher();
			this.Lookup_index = -1;
			this.MaxDepth = 0;
			if (((a != null) && (a.OutlineData != null)) && (a.OutlineData.GdefTable != null))
			{
				this.hasGlyphClasses = a.OutlineData.GdefTable.HasGlyphClassDef();
			}
			else
			{
				this.hasGlyphClasses = false;
			}
			this.AllowMarks = true;
			this.AllowSkipping = true;
		}
		#endregion

		#region Methods
		internal void SetLookupIndex(int a)
		{
			this.Lookup_index = a;
		}

		/// <summary>
		/// SetInputFlags and SetLookupIndex do not rebuild the matchers, unlike the other setters.
		/// </summary>
		internal void SetInputFlags(int a)
		{
			this.InputFlags = a;
		}

		internal void SetMaskValue(int a)
		{
			this.MaskValue = a;
			this.UpdateMatchers();
		}

		internal void SetAllowSkipping(bool a)
		{
			this.AllowSkipping = a;
			this.UpdateMatchers();
		}

		internal void SetAllowMarks(bool a)
		{
			this.AllowMarks = a;
			this.UpdateMatchers();
		}

		private void UpdateMatchers()
		{
			this.ForwardSet.Initialize(this, false);
			this.ReverseSet.Initialize(this, true);
		}

		internal void SetMaxDepth(int a)
		{
			this.MaxDepth = a;
			this.UpdateMatchers();
		}

		internal bool MatchesGlyph(OpenTypeLayout.GlyphInfo a, int b)
		{
			int num1 = GlyphInfoHelper.GetGlyphProps(a);
			// The glyph is rejected if its properties share any of bits 2, 4 or 8 with the flags
			// in b. For example, props 8 and b 8 give false.
			if ((((num1 & b) & 14) != 0))
			{
				return false;
			}
			// A glyph with property bit 8 must also pass the high-byte filter. Props 0x0308 with b
			// 0x0300 pass, but with b 0x0500 they fail.
			return (((num1 & 8) == 0) || this.MatchesMarkFilteringClass(num1, b));
		}

		internal void ReplaceWithLigature(int a, int b)
		{
			this.SetGlyphProperties(a, b, true, false);
			this.Shape_context.Buffer.AddOutputGlyph(a);
		}

		private void SetGlyphProperties(int a, int b = 0, bool c = false, bool d = false)
		{
			int prop_val = GlyphInfoHelper.GetGlyphProps(this.Shape_context.Buffer.PeekGlyph(0));
			// Only bits 16, 32 and 64 of the current glyph survive, and bit 16 is always added. A
			// ligature (c) sets 32 and clears 64, and a multiple substitution (d) sets 64.
			prop_val = (prop_val & 112) | 16;
			if (c)
			{
				prop_val |= 32;
				prop_val &= -65;
			}
			if (d)
			{
				prop_val |= 64;
			}
			// With GDEF classes, the new glyph's GDEF properties are ORed in. Without them, the
			// properties are written only when b is nonzero, so with b equal to 0 the current
			// glyph's properties stay unchanged.
			if (this.hasGlyphClasses)
			{
				GlyphInfoHelper.SetGlyphProps(this.Shape_context.Buffer.PeekGlyph(0), (short)(prop_val | this.Shape_context.OutlineData.GdefTable.GetGlyphProps(a)));
				return;
			}
			if (b != 0)
			{
				GlyphInfoHelper.SetGlyphProps(this.Shape_context.Buffer.PeekGlyph(0), (short)(prop_val | b));
			}
		}

		internal void MarkMultipleSubstitution(ushort a, int b)
		{
			this.SetGlyphProperties((int)a, b, false, true);
			this.Shape_context.Buffer.EmitGlyph((int)a);
		}

		internal void SubstituteGlyph(ushort a)
		{
			this.SetGlyphProperties((int)a, 0, false, false);
			this.Shape_context.Buffer.AddOutputGlyph((int)a);
		}

		internal void SetGlyphCodePoint(ushort a)
		{
			this.SetGlyphProperties((int)a, 0, false, false);
			// Unlike SubstituteGlyph, this overwrites the current input glyph at Buffer.Idx in
			// place instead of adding an output glyph.
			this.Shape_context.Buffer.Info[this.Shape_context.Buffer.Idx].CodePoint = (int)a;
		}

		private bool MatchesMarkFilteringClass(int a, int b)
		{
			// A zero high byte in b means no filter set is requested, so every mark passes.
			return (((b & 0xFF00) == 0) || ((b & 0xFF00) == (a & 0xFF00)));
		}
		#endregion
	}
}
