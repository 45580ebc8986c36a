/*
 * Applies a coverage-based chained context rule, in which each backtrack, input and look-ahead
 * position has its own coverage table. It also hosts ApplyLookupRecords, which the glyph-based and
 * class-based chain subtables call too. The constructor reads the four counts by walking the
 * header's variable-length arrays and parses the input coverages right away, since the first one
 * feeds IsApplicable. Apply2 checks bounds, gathers input positions, tests the input coverages,
 * then the backtrack and look-ahead glyphs, and finally runs the nested lookups.
 */
using System;
using System.Runtime.CompilerServices;
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	
	internal class CoverageChainSubstitution : ISubTable {
	
		private ICoverageTable[] backtrackCoverages;
	
		private ICoverageTable[] inputCoverages;
	
		private ICoverageTable[] lookAheadCoverages;
	
		private SubstLookupRecord[] lookupRecords;
	
		private GposTable table;
	
		private int offset;
	
		private int backtrackCount;
	
		private int inputCount;
	
		private int lookAheadCount;
	
		private int lookupCount;
	
		private TextShaping.GlyphSet coveredGlyphs;
	
		private int[] matchPositions;
	
		internal CoverageChainSubstitution(int offset, GposTable table, LookupTable lookup)
		{
			this.table = table;
			this.offset = offset;
			// Each count follows the previous array at two bytes per entry; for example, with 2
			// backtrack offsets, the input count is read at offset + 8.
			this.backtrackCount = table.ReadUInt16(offset + 2);
			this.inputCount = table.ReadUInt16(offset + 2 + this.backtrackCount * 2 + 2);
			this.lookAheadCount = table.ReadUInt16(offset + 2 + this.backtrackCount * 2 + 2 + this.inputCount * 2 + 2);
			this.lookupCount = table.ReadUInt16(offset + 2 + this.backtrackCount * 2 + 2 + this.inputCount * 2 + 2 + this.lookAheadCount * 2 + 2);
			this.LoadInputCoverages();
			this.coveredGlyphs = new TextShaping.GlyphSet();
			// Only the first input coverage feeds IsApplicable; indexing [0] needs an input count
			// of at least one.
			if (this.inputCoverages[0] != null) {
				lookup.usedGlyphs.Add(this.inputCoverages[0]);
				this.coveredGlyphs.Add(this.inputCoverages[0]);
			}
			this.matchPositions = new int[64];
		}
		
		bool ISubTable.IsApplicable(int glyph)
		{
			return this.coveredGlyphs.Contains(glyph);
		}
		
		private void LoadBacktrackCoverages()
		{
			if (this.backtrackCoverages == null) {
				int position = this.offset;
				position += 4;
				this.backtrackCoverages = new ICoverageTable[this.backtrackCount];
				for (int i = 0; i < this.backtrackCount; i++) {
					int coverageOffset = this.table.ReadUInt16(position);
					position += 2;
					this.backtrackCoverages[i] = LookupSubtableFactory.CreateCoverage(this.offset + coverageOffset, this.table);
				}
			}
		}
		
		private void LoadInputCoverages()
		{
			if (this.inputCoverages == null) {
				int position = this.offset + 2 + this.backtrackCount * 2 + 2;
				position += 2;
				this.inputCoverages = new ICoverageTable[this.inputCount];
				for (int i = 0; i < this.inputCount; i++) {
					int coverageOffset = this.table.ReadUInt16(position);
					position += 2;
					this.inputCoverages[i] = LookupSubtableFactory.CreateCoverage(this.offset + coverageOffset, this.table);
				}
			}
		}
		
		private void LoadLookAheadCoverages()
		{
			if (this.lookAheadCoverages == null) {
				int position = this.offset + 2 + this.backtrackCount * 2 + 2 + this.inputCount * 2 + 2;
				position += 2;
				this.lookAheadCoverages = new ICoverageTable[this.lookAheadCount];
				for (int i = 0; i < this.lookAheadCount; i++) {
					int coverageOffset = this.table.ReadUInt16(position);
					position += 2;
					this.lookAheadCoverages[i] = LookupSubtableFactory.CreateCoverage(this.offset + coverageOffset, this.table);
				}
			}
		}
		
		private void LoadLookupRecords()
		{
			if (this.lookupRecords == null) {
				int position = this.offset + 2 + this.backtrackCount * 2 + 2 + this.inputCount * 2 + 2 + this.lookAheadCount * 2 + 2;
				position += 2;
				this.lookupRecords = new SubstLookupRecord[this.lookupCount];
				for (int i = 0; i < this.lookupCount; i++) {
					this.lookupRecords[i] = new SubstLookupRecord(position, this.table);
					position += 4;
				}
			}
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
		
		int ISubTable.SubTableSubFormat {
			get {
				return 2;
			}
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int idx = buffer.Idx;
			// Early bounds checks: idx 1 with two backtrack glyphs fails the first check. With idx
			// 5, three inputs and one look-ahead glyph, the buffer needs more than 8 glyphs.
			if (idx - this.backtrackCount < 0) {
				return false;
			}
			if (idx + (this.inputCount - 1) + this.lookAheadCount >= buffer.Len) {
				return false;
			}
			int matchLength = 1;
			// A single input glyph needs no sequence matching and keeps matchLength 1; longer
			// inputs get their positions and span from MatchSequence.
			if (this.inputCount == 1) {
				this.matchPositions[0] = idx;
			} else if (!CoverageContextFormat3Subtable.MatchSequence(context, this.inputCount, buffer, out matchLength, ref this.matchPositions)) {
				return false;
			}
			GlyphInfo[] info = buffer.Info;
			for (int i = 0; i < this.inputCoverages.Length; i++) {
				if (this.inputCoverages[i].GetCoverageIndex(info[this.matchPositions[i]].CodePoint) == -1) {
					return false;
				}
			}
			// Backtrack glyphs are read from Out_info, walking back from the current output
			// position with the ReverseSet matcher; backtrackCoverages[0] is checked against the
			// first glyph PreviousMatch finds.
			if (this.backtrackCount > 0) {
				if (idx > 0) {
					this.LoadBacktrackCoverages();
					ContextMatcher backtrackMatcher = context.ReverseSet;
					backtrackMatcher.Reset(buffer.CurrentPosition(), this.backtrackCoverages.Length, false);
					int position = idx;
					int matched = 0;
					while (position >= 0 && matched < this.backtrackCoverages.Length) {
						if (!backtrackMatcher.PreviousMatch()) {
							return false;
						}
						position = backtrackMatcher.Position;
						if (this.backtrackCoverages[matched].GetCoverageIndex(buffer.Out_info[position].CodePoint) == -1) {
							return false;
						}
						matched++;
					}
				} else {
					return false;
				}
			}
			// Look-ahead matching starts from the last matched input position and steps forward
			// with NextMatch, checking each glyph found against the next look-ahead coverage.
			if (this.lookAheadCount > 0) {
				if (idx < buffer.Len - 1) {
					this.LoadLookAheadCoverages();
					ContextMatcher lookAheadMatcher = context.ReverseSet;
					lookAheadMatcher.Reset(this.matchPositions[this.inputCoverages.Length - 1], this.lookAheadCoverages.Length, false);
					int position = this.matchPositions[this.inputCoverages.Length - 1];
					int matched = 0;
					while (position < buffer.Len && matched < this.lookAheadCoverages.Length) {
						if (!lookAheadMatcher.NextMatch()) {
							return false;
						}
						position = lookAheadMatcher.Position;
						if (this.lookAheadCoverages[matched].GetCoverageIndex(info[position].CodePoint) == -1) {
							return false;
						}
						position++;
						matched++;
					}
				} else {
					return false;
				}
			}
			// Lookup records are parsed only once all coverage checks have passed.
			if (idx + this.inputCoverages.Length <= buffer.Len) {
				this.LoadLookupRecords();
				return CoverageChainSubstitution.ApplyLookupRecords(context, this.inputCount, this.matchPositions, this.lookupRecords.Length, this.lookupRecords, matchLength);
			}
			return false;
		}
		
		/// <summary>
		/// Runs each record's nested lookup at its recorded input position. When a nested lookup
		/// changes the glyph count, it keeps matchPositions in step, then moves the buffer to the
		/// end of the resized match. Positions are first shifted by CurrentPosition minus Idx, so
		/// they match the coordinates used by CurrentPosition and MoveTo.
		/// </summary>
		internal static bool ApplyLookupRecords(LookupContext context, int count, int[] matchPositions, int recordCount, SubstLookupRecord[] records, int matchLength)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int start = buffer.CurrentPosition();
			int end = start + matchLength;
			int shift = start - buffer.Idx;
			for (int i = 0; i < count; i++) {
				matchPositions[i] += shift;
			}
			for (int i = 0; i < recordCount; i++) {
				int sequenceIndex = records[i].SequenceIndex;
				if (sequenceIndex < count) {
					// A record at sequence index 0 that names the lookup now running is skipped,
					// so a lookup does not reapply itself at the same glyph; records whose index
					// is past the matched count are ignored.
					if (sequenceIndex != 0 || records[i].LookupListIndex != context.Lookup_index) {
						// Application stops when the buffer cannot move to the position or max_ops
						// is no longer positive.
						if (!buffer.MoveTo(matchPositions[sequenceIndex]) || buffer.max_ops <= 0) {
							break;
						}
						// Length is measured before and after the nested lookup, so a change in
						// glyph count shows up as delta; for example, a three-glyph ligature gives
						// a delta of -2.
						int lengthBefore = buffer.CurrentPosition() + buffer.RemainingCount();
						if (context.Shape_context.OutlineData.GposTable.Lookups.LookupTables[(int)records[i].LookupListIndex].TryApplySubTables(context)) {
							int delta = buffer.CurrentPosition() + buffer.RemainingCount() - lengthBefore;
							if (delta != 0) {
								end += delta;
								// If shrinking pulls the end to or before this record's position,
								// the end is clamped there and no further records run.
								if (end <= matchPositions[sequenceIndex]) {
									end = matchPositions[sequenceIndex];
									break;
								}
								int next = sequenceIndex + 1;
								if (delta > 0) {
									// Growth that would exceed the 64-slot array stops processing;
									// for example, 62 positions plus 3 new glyphs breaks here.
									if (delta + count > 64) {
										break;
									}
								} else {
									// Shrinking cannot remove more positions than follow this
									// record: delta is limited to next - count, so next 2 and
									// count 4 allow at most -2.
									delta = Math.Max(delta, next - count);
									next -= delta;
								}
								// Later entries are moved by delta slots. Any inserted slots get
								// consecutive positions after the record's glyph, and every entry
								// after them is shifted by delta so it still points at the same
								// glyph.
								Array.Copy(matchPositions, next + delta, matchPositions, next, count - next);
								next += delta;
								count += delta;
								for (int j = sequenceIndex + 1; j < next; j++) {
									matchPositions[j] = matchPositions[j - 1] + 1;
								}
								while (next < count) {
									matchPositions[next] += delta;
									next++;
								}
							}
						}
					}
				}
			}
			buffer.MoveTo(end);
			return true;
		}
	}
}
