/*
 * Holds a run of glyphs for shaping as an input array read at cursor Idx and an output array
 * filled up to Out_len. The output starts as the same array as the input, and writes stay in place
 * while Out_len equals Idx; once the two diverge, EnsureOutputCapacity gives the output its own
 * array. A pass begins with BeginInput or BeginOutput and moves glyphs across with CopyAndAdvance,
 * AdvanceBy, AddOutputGlyph or EmitGlyph. It ends with SwapBuffers, which makes the output the
 * next input. The merge methods give the glyphs of a combined range their lowest cluster, or at
 * the Characters level only flag the glyphs whose cluster differs.
 */
namespace TextShaping;

internal class GlyphBuffer
{
	internal const int MaxOpsFactor = 64;

	private int serialCounter;

	internal OpenTypeLayout.GlyphInfo[] Info;

	internal BufferFlags scratchFlags;

	internal ClusterLevelMode mergeClusterLevel;

	/// <summary>
	/// BeginInput sets this to true, while BeginOutput, SwapBuffers and ClearPositions clear it.
	/// MoveTo and CurrentPosition use it to choose between moving only Idx and tracking Out_len.
	/// </summary>
	private bool haveOutput = true;

	private OpenTypeLayout.GlyphInfo[] outInfo;

	private int len;

	private int idx;

	private ClusterLevelMode clusterLevel;

	private SegmentProperties props;

	private int flags;

	private int outLen;

	internal OpenTypeLayout.GlyphInfo[] Out_info
	{
		get
		{
			return outInfo;
		}
		set
		{
			outInfo = value;
		}
	}

	internal int Out_len
	{
		get
		{
			return outLen;
		}
		set
		{
			outLen = value;
		}
	}

	internal int Len
	{
		get
		{
			return len;
		}
		set
		{
			len = value;
		}
	}

	internal int Idx
	{
		get
		{
			return idx;
		}
		set
		{
			idx = value;
		}
	}

	internal ClusterLevelMode ClusterLevel
	{
		get
		{
			return clusterLevel;
		}
		set
		{
			clusterLevel = value;
		}
	}

	internal SegmentProperties Props
	{
		get
		{
			return props;
		}
		set
		{
			props = value;
		}
	}

	internal int Flags => flags;

	/// <summary>
	/// Post-increment: the first read returns 0 and each later read returns one more.
	/// </summary>
	internal int next_serial => serialCounter++;

	/// <summary>
	/// Len times MaxOpsFactor, so 10 glyphs give 640.
	/// </summary>
	internal int max_ops => Len * 64;

	internal BufferFlags Scratch_flags
	{
		get
		{
			return scratchFlags;
		}
		set
		{
			scratchFlags = value;
		}
	}

	/// <summary>
	/// Each glyph is built from its code point and that code point's index in codePoints, so a
	/// start of 4 passes 4, 5 and so on.
	/// </summary>
	internal GlyphBuffer(int[] codePoints, int start, int count, ScriptTag script)
	{
		haveOutput = true;
		Info = new OpenTypeLayout.GlyphInfo[count];
		Idx = 0;
		int length = 0;
		TextDirection inputDirection = GetHorizontalDirection(script);
		for (int i = 0; i < count; i++)
		{
			Info[i] = new OpenTypeLayout.GlyphInfo(codePoints[start + i], start + i);
			length++;
		}
		Len = length;
		Scratch_flags = BufferFlags.Default;
		ClusterLevel = ClusterLevelMode.MonotoneGraphemes;
		Props = new SegmentProperties(inputDirection, script);
	}

	internal void AddOutputGlyph(int codePoint)
	{
		// When the output is a separate array or lags the cursor, the current input glyph is first
		// copied to the next output slot; when the two alias and are level, the glyph is rewritten
		// in place.
		if (Out_info != Info || Out_len != Idx)
		{
			if (Out_len >= Out_info.Length)
			{
				// When the output is full, this count makes Out_len + count exceed the length, so
				// the array doubles.
				EnsureOutputCapacity(Out_len - Out_info.Length + 1);
			}
			Out_info[Out_len] = Info[Idx];
		}
		Out_info[Out_len].CodePoint = codePoint;
		Idx++;
		Out_len++;
	}

	/// <summary>
	/// Acts only at the last glyph of a cluster. If the last output cluster is larger, that
	/// trailing output run is passed the current cluster and mask. With no output, the current
	/// glyph is merged with the next. The cursor then advances without copying the glyph to the
	/// output.
	/// </summary>
	internal void MergeClusters()
	{
		int cluster = Info[Idx].Cluster;
		if (Idx + 1 >= Len || cluster != Info[Idx + 1].Cluster)
		{
			if (Out_len != 0)
			{
				if (cluster < Out_info[Out_len - 1].Cluster)
				{
					int mask = Info[Idx].Mask;
					int lastCluster = Out_info[Out_len - 1].Cluster;
					for (int position = Out_len; position != 0 && Out_info[position - 1].Cluster == lastCluster; position--)
					{
						SetClusterAndMask(Out_info[position - 1], cluster, mask);
					}
				}
			}
			else if (Idx + 1 < Len)
			{
				MergeOutputRange(Idx, Idx + 2);
			}
		}
		AdvanceIndex();
	}

	internal void MergeClusterRange(int start, int end)
	{
		if (end - start >= 2)
		{
			MergeClustersImpl(start, end);
		}
	}

	private void MergeClustersImpl(int start, int end)
	{
		// At the Characters level, clusters stay apart and the range is only flagged through
		// UnsafeRange.
		if (ClusterLevel == ClusterLevelMode.Characters)
		{
			UnsafeRange(start, end);
			return;
		}
		// Example: clusters 5,5,7,9 with start 1, end 3 and Idx 0 give a minimum of 5. End stays
		// because 7 differs from 9, start widens to 0 because glyph 0 shares 5, and glyphs 0 to 2
		// get 5.
		int cluster = Info[start].Cluster;
		for (int i = start + 1; i < end; i++)
		{
			cluster = System.Math.Min(cluster, Info[i].Cluster);
		}
		while (end < Len && Info[end - 1].Cluster == Info[end].Cluster)
		{
			end++;
		}
		// Start is not widened below Idx, since glyphs before the cursor are already in the
		// output; when start reaches Idx, the output tail in the same cluster is updated instead.
		while (Idx < start && Info[start - 1].Cluster == Info[start].Cluster)
		{
			start--;
		}
		if (Idx == start)
		{
			for (int position = Out_len; position > 0 && Out_info[position - 1].Cluster == Info[start].Cluster; position--)
			{
				SetCluster(Out_info[position - 1], cluster);
			}
		}
		for (int j = start; j < end; j++)
		{
			SetCluster(Info[j], cluster);
		}
	}

	/// <summary>
	/// Only when the cluster changes, bit 0 of Mask is taken from mask, so the default of 0 clears
	/// it.
	/// </summary>
	private void SetCluster(OpenTypeLayout.GlyphInfo glyph, int cluster, int mask = 0)
	{
		if (glyph.Cluster != cluster)
		{
			if ((mask & 1) == 1)
			{
				glyph.Mask |= 1;
			}
			else
			{
				glyph.Mask &= ~1;
			}
		}
		glyph.Cluster = cluster;
	}

	internal void UnsafeRange(int start, int end)
	{
		if (end - start >= 2)
		{
			UnsafeRangeImpl(start, end);
		}
	}

	internal void BeginOutput()
	{
		haveOutput = false;
		Out_len = 0;
		Out_info = Info;
	}

	/// <summary>
	/// Example: clusters 3,4,4 give a minimum of 3, so glyphs 1 and 2 get bit 0 of Mask set and the
	/// buffer gets HasUnsafeToBreak.
	/// </summary>
	private void UnsafeRangeImpl(int start, int end)
	{
		int cluster = int.MaxValue;
		cluster = FindMinCluster(Info, start, end, cluster);
		MarkUnsafe(Info, start, end, cluster);
	}

	private int FindMinCluster(OpenTypeLayout.GlyphInfo[] glyphs, int start, int end, int cluster)
	{
		for (int i = start; i < end; i++)
		{
			cluster = System.Math.Min(cluster, glyphs[i].Cluster);
		}
		return cluster;
	}

	/// <summary>
	/// The old input array and length move to the output side, and reading restarts at 0.
	/// </summary>
	internal void SwapBuffers()
	{
		haveOutput = false;
		OpenTypeLayout.GlyphInfo[] previousInfo = Info;
		int previousLen = Len;
		Info = Out_info;
		Len = Out_len;
		Out_info = previousInfo;
		Out_len = previousLen;
		Idx = 0;
	}

	private void MarkUnsafe(OpenTypeLayout.GlyphInfo[] glyphs, int start, int end, int cluster)
	{
		for (int i = start; i < end; i++)
		{
			if (cluster != glyphs[i].Cluster)
			{
				scratchFlags |= BufferFlags.HasUnsafeToBreak;
				glyphs[i].Mask |= 1;
			}
		}
	}

	internal void SortGlyphs(int start, int end)
	{
		// Insertion by combining class. The glyph at i is moved before the first glyph from start
		// ranked above it, shifting the glyphs in between up by one, and the clusters in between
		// are merged first so reordered marks share one cluster.
		for (int i = start + 1; i < end; i++)
		{
			int target = i;
			// Only strictly higher ranks are passed, so glyphs of equal combining class keep their
			// order.
			while (target > start && GsubHelper.CompareCombiningClass(Info[target - 1], Info[i]) > 0)
			{
				target--;
			}
			if (i != target)
			{
				MergeClusterRange(target, i + 1);
				OpenTypeLayout.GlyphInfo glyph = Info[i];
				System.Array.Copy(Info, target, Info, target + 1, i - target);
				Info[target] = glyph;
			}
		}
	}

	internal void ClearPositions()
	{
		haveOutput = false;
		for (int i = 0; i < Len; i++)
		{
			Info[i].x_advance = 0;
			Info[i].y_advance = 0;
			Info[i].x_offset = 0;
			Info[i].y_offset = 0;
		}
		Out_len = 0;
		Out_info = Info;
	}

	private static TextDirection GetHorizontalDirection(ScriptTag script)
	{
		if (script == ScriptTag.Arabic || script == ScriptTag.Hebrew || script == ScriptTag.Syriac || script == ScriptTag.Thaana)
		{
			return TextDirection.RightToLeft;
		}
		if (script == ScriptTag.OldHungarian || script == ScriptTag.OldItalic || script == ScriptTag.Runic)
		{
			return TextDirection.Invalid;
		}
		return TextDirection.LeftToRight;
	}

	/// <summary>
	/// Position is an output index. Moving forward copies the gap from input to output; moving back
	/// returns glyphs to just before Idx. Example: with Out_len 5, position 3 and Idx 1,
	/// ShiftForward(2) lifts the unread tail so Idx becomes 3. Idx then drops to 1 and Out_len to
	/// 3, and output slots 3 and 4 land in input slots 1 and 2.
	/// </summary>
	internal bool MoveTo(int position)
	{
		if (!haveOutput)
		{
			Idx = position;
			return true;
		}
		if (Out_len < position)
		{
			int count = position - Out_len;
			EnsureOutputCapacity(count);
			CopyGlyphs(Out_info, Out_len, Info, Idx, count);
			Idx += count;
			Out_len += count;
			return true;
		}
		if (Out_len > position)
		{
			int count2 = Out_len - position;
			if (Idx < count2 && !ShiftForward(count2))
			{
				return false;
			}
			Idx -= count2;
			Out_len -= count2;
			CopyGlyphs(Info, Idx, Out_info, Out_len, count2);
		}
		return true;
	}

	internal static void CopyGlyphs(OpenTypeLayout.GlyphInfo[] destination, int destinationIndex, OpenTypeLayout.GlyphInfo[] source, int sourceIndex, int count)
	{
		// Returns without copying when sourceIndex is at or past the end of source.
		if (sourceIndex >= source.Length)
		{
			return;
		}
		System.Array.Copy(source, sourceIndex, destination, destinationIndex, count);
	}

	private bool ShiftForward(int count)
	{
		// Room is opened by moving the unread tail up by count. Info is enlarged first when it
		// cannot hold Len + count.
		if (Len + count > Info.Length)
		{
			System.Array.Resize(ref Info, Len + count);
		}
		CopyGlyphs(Info, Idx + count, Info, Idx, Len - Idx);
		Len += count;
		Idx += count;
		return true;
	}

	internal int RemainingCount()
	{
		return Len - Idx;
	}

	internal int CurrentPosition()
	{
		// Counts output glyphs while the output is tracked, and otherwise returns the read cursor.
		if (!haveOutput)
		{
			return Idx;
		}
		return Out_len;
	}

	internal void ReverseAll()
	{
		if (Len != 0)
		{
			ReverseRange(0, Len);
		}
	}

	internal void SetAllMasks(int mask)
	{
		for (int i = 0; i < Len; i++)
		{
			Info[i].Mask = mask;
		}
	}

	internal void EnsureCapacity(int size)
	{
		if (Info.Length < size)
		{
			Reallocate(size);
		}
	}

	/// <summary>
	/// Info and Out_info both end up pointing at the enlarged copy, which replaces any separate
	/// output array; the new slots hold GlyphInfo(0, 0).
	/// </summary>
	private void Reallocate(int size)
	{
		OpenTypeLayout.GlyphInfo[] newInfo = null;
		newInfo = new OpenTypeLayout.GlyphInfo[size];
		System.Array.Copy(Info, 0, newInfo, 0, Info.Length);
		for (int i = Info.Length; i < size; i++)
		{
			newInfo[i] = new OpenTypeLayout.GlyphInfo(0, 0);
		}
		Info = (Out_info = newInfo);
	}

	internal void ReverseRange(int start, int end)
	{
		if (end - start < 2)
		{
			return;
		}
		int i = start;
		int j = end - 1;
		for (; i < j; i++, j--)
		{
			OpenTypeLayout.GlyphInfo glyph = new OpenTypeLayout.GlyphInfo(Info[i]);
			Info[i] = new OpenTypeLayout.GlyphInfo(Info[j]);
			Info[j] = glyph;
		}
	}

	/// <summary>
	/// Widens the range like MergeClustersImpl, but tests mergeClusterLevel instead of ClusterLevel
	/// and writes through SetClusterAndMask.
	/// </summary>
	internal void MergeOutputRange(int start, int end)
	{
		if (end - start < 2)
		{
			return;
		}
		if (mergeClusterLevel == ClusterLevelMode.Characters)
		{
			UnsafeRange(start, end);
			return;
		}
		int cluster = Info[start].Cluster;
		for (int i = start + 1; i < end; i++)
		{
			cluster = System.Math.Min(cluster, Info[i].Cluster);
		}
		while (end < Len && Info[end - 1].Cluster == Info[end].Cluster)
		{
			end++;
		}
		while (Idx < start && Info[start - 1].Cluster == Info[start].Cluster)
		{
			start--;
		}
		if (Idx == start)
		{
			for (int position = Out_len; position != 0 && Out_info[position - 1].Cluster == Info[start].Cluster; position--)
			{
				SetClusterAndMask(Out_info[position - 1], cluster);
			}
		}
		for (int j = start; j < end; j++)
		{
			SetClusterAndMask(Info[j], cluster);
		}
	}

	internal static void SetClusterAndMask(OpenTypeLayout.GlyphInfo glyph, int cluster, int mask = 0)
	{
		if (glyph.Cluster != cluster)
		{
			if ((mask & 1) != 0)
			{
				glyph.Mask |= 1;
			}
			else
			{
				glyph.Mask &= ~1;
			}
		}
		glyph.Cluster = cluster;
	}

	internal void BeginInput()
	{
		haveOutput = true;
		Out_len = 0;
		Out_info = Info;
	}

	internal void CopyAndAdvance()
	{
		// When the output aliases Info but is behind the cursor, EnsureOutputCapacity first gives
		// it its own array, so the write does not land in the input.
		if (outInfo != Info || outLen != idx)
		{
			EnsureOutputCapacity(1);
			outInfo[outLen] = new OpenTypeLayout.GlyphInfo(Info[idx]);
		}
		outLen++;
		idx++;
	}

	/// <summary>
	/// Works on output indices. When the range reaches the end of the output, unread input glyphs
	/// from Idx that share the last output cluster are retagged too. Nothing happens at the
	/// Characters level or for ranges under two glyphs.
	/// </summary>
	internal void MergeOutputClusters(int start, int end)
	{
		if (ClusterLevel != ClusterLevelMode.Characters && end - start >= 2)
		{
			int cluster = Out_info[start].Cluster;
			for (int i = start + 1; i < end; i++)
			{
				cluster = System.Math.Min(cluster, Out_info[i].Cluster);
			}
			while (start > 0 && Out_info[start - 1].Cluster == Out_info[start].Cluster)
			{
				start--;
			}
			while (end < Out_len && Out_info[end - 1].Cluster == Out_info[end].Cluster)
			{
				end++;
			}
			if (end == Out_len)
			{
				for (int j = Idx; j < Len && Info[j].Cluster == Out_info[end - 1].Cluster; j++)
				{
					SetCluster(Info[j], cluster);
				}
			}
			for (int k = start; k < end; k++)
			{
				SetCluster(Out_info[k], cluster);
			}
		}
	}

	/// <summary>
	/// With no output array only Idx moves. Otherwise count glyphs are copied unless the output
	/// aliases the input at the same position, and Out_len grows by count.
	/// </summary>
	internal void AdvanceBy(int count)
	{
		if (Out_info != null)
		{
			if (Out_info != Info || Out_len != Idx)
			{
				EnsureOutputCapacity(count);
				for (int i = 0; i < count; i++)
				{
					Out_info[Out_len + i] = new OpenTypeLayout.GlyphInfo(Info[Idx + i]);
				}
			}
			Out_len += count;
		}
		Idx += count;
	}

	/// <summary>
	/// An output that aliases Info is copied into its own array even when it is large enough. A
	/// too-small one doubles once, so length 8 with Out_len 8 and count 1 becomes 16.
	/// </summary>
	internal void EnsureOutputCapacity(int count)
	{
		if (Out_info == Info || Out_info.Length < Out_len + count)
		{
			OpenTypeLayout.GlyphInfo[] newOutInfo = ((Out_info.Length < Out_len + count) ? new OpenTypeLayout.GlyphInfo[Out_info.Length * 2] : new OpenTypeLayout.GlyphInfo[Out_info.Length]);
			System.Array.Copy(Out_info, 0, newOutInfo, 0, Out_info.Length);
			Out_info = newOutInfo;
		}
	}

	internal OpenTypeLayout.GlyphInfo PeekGlyph(int offset = 0)
	{
		return Info[Idx + offset];
	}

	internal OpenTypeLayout.GlyphInfo LastOutputGlyph()
	{
		// An empty output yields slot 0 rather than an index of -1.
		return Out_info[(Out_len > 0) ? (Out_len - 1) : 0];
	}

	/// <summary>
	/// Appends a glyph modelled on the current input glyph, or on the last output glyph once the
	/// input is used up, without moving Idx. With no input left and an empty output, it returns a
	/// zero glyph that is not stored.
	/// </summary>
	internal OpenTypeLayout.GlyphInfo EmitGlyph(int codePoint)
	{
		EnsureOutputCapacity(1);
		if (Idx == Len && Out_len <= 0)
		{
			return new OpenTypeLayout.GlyphInfo(0, 0, 0, 0, 0, 0);
		}
		Out_info[Out_len] = ((Idx >= Len) ? new OpenTypeLayout.GlyphInfo(Out_info[Out_len - 1]) : new OpenTypeLayout.GlyphInfo(Info[Idx]));
		Out_info[Out_len].CodePoint = codePoint;
		Out_len++;
		return Out_info[Out_len - 1];
	}

	internal void AdvanceIndex()
	{
		Idx++;
	}

	internal void TrimGlyphs()
	{
		// Only Info shrinks to Len; Out_info keeps its own array.
		System.Array.Resize(ref Info, Len);
	}
}
