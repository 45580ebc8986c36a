/*
 * Applies a glyph-based chained context rule. The coverage index of the current glyph picks a rule
 * set, and each rule's backtrack, input and look-ahead glyph ids are compared with the buffer at
 * consecutive positions. Coverage is parsed in the constructor and cached as a glyph set for
 * IsApplicable, while the rule sets are parsed on the first covered glyph. The first rule that
 * matches, and whose input sequence MatchSequence also accepts, has its lookup records applied.
 */
using System;
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	
	internal class ChainRuleSubstitution : ISubTable {
	
		private ICoverageTable coverage;
	
		private ChainRuleSet[] ruleSets;
	
		private GposTable table;
	
		private int offset;
	
		private TextShaping.GlyphSet coveredGlyphs;
	
		private int[] matchPositions;
	
		internal ChainRuleSubstitution(int offset, GposTable table, LookupTable lookup)
		{
			this.table = table;
			this.offset = offset;
			this.LoadCoverage();
			this.coveredGlyphs = new TextShaping.GlyphSet();
			if (this.coverage != null) {
				lookup.usedGlyphs.Add(this.coverage);
				this.coveredGlyphs.Add(this.coverage);
			}
			this.matchPositions = new int[64];
		}
		
		bool ISubTable.IsApplicable(int glyph)
		{
			return this.coveredGlyphs.Contains(glyph);
		}
		
		private void LoadCoverage()
		{
			if (this.coverage == null) {
				int position = this.offset;
				position += 2;
				int coverageOffset = this.offset + this.table.ReadUInt16(position);
				this.coverage = LookupSubtableFactory.CreateCoverage(coverageOffset, this.table);
			}
		}
		
		/// <summary>
		/// Rule sets are indexed by coverage index and are all built on first use, then cached.
		/// </summary>
		private void LoadRuleSets()
		{
			if (this.ruleSets == null) {
				int position = this.offset;
				position += 4;
				ushort count = (ushort)this.table.ReadUInt16(position);
				position += 2;
				this.ruleSets = new ChainRuleSet[(int)count];
				for (int i = 0; i < (int)count; i++) {
					int ruleSetOffset = this.offset + this.table.ReadUInt16(position);
					this.ruleSets[i] = new ChainRuleSet(ruleSetOffset, this.table);
					position += 2;
				}
			}
		}
		
		int ISubTable.SubTableSubFormat {
			get {
				return 1;
			}
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int coverageIndex = this.coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
			int idx = buffer.Idx;
			if (coverageIndex > -1) {
				this.LoadRuleSets();
				if (coverageIndex >= this.ruleSets.Length) {
					return false;
				}
				ChainRule[] rules = this.ruleSets[coverageIndex].rules;
				for (int i = 0; i < rules.Length; i++) {
					// With idx 3, one further input and two look-ahead glyphs, the buffer needs
					// more than 6 glyphs; idx must also be at least the backtrack length.
					bool fitsAhead = idx + rules[i].input.Length + rules[i].lookAhead.Length < buffer.Len;
					bool fitsBehind = idx - rules[i].backtrack.Length >= 0;
					if (fitsAhead && fitsBehind) {
						int matched = 0;
						// backtrack[0] is the glyph just before idx. Walking j down from the
						// backtrack length compares backtrack[j-1] with the glyph j places back;
						// for example, with two entries, backtrack[1] is checked against idx-2
						// first.
						for (int j = rules[i].backtrack.Length; j > 0; j--) {
							if (buffer.Info[idx - j].CodePoint != (int)rules[i].backtrack[j - 1]) {
								break;
							}
							matched++;
						}
						if (matched == rules[i].backtrack.Length) {
							matched = 0;
							// input holds only the glyphs after the first, so input[k] is compared
							// with the glyph at idx+1+k.
							for (int k = 0; k < rules[i].input.Length; k++) {
								if (buffer.Info[idx + 1 + k].CodePoint != (int)rules[i].input[k]) {
									break;
								}
								matched++;
							}
							if (matched == rules[i].input.Length) {
								matched = 0;
								for (int l = 0; l < rules[i].lookAhead.Length; l++) {
									if (buffer.Info[idx + 1 + rules[i].input.Length + l].CodePoint != (int)rules[i].lookAhead[l]) {
										break;
									}
									matched++;
								}
								if (matched == rules[i].lookAhead.Length) {
									int inputCount = rules[i].input.Length + 1;
									int matchLength = 0;
									// After the glyph-id checks, MatchSequence gathers the input
									// positions and span that ApplyLookupRecords needs; if it
									// fails, the loop moves on to the next rule.
									if (CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out matchLength, ref this.matchPositions)) {
										return CoverageChainSubstitution.ApplyLookupRecords(context, inputCount, this.matchPositions, rules[i].lookupRecords.Length, rules[i].lookupRecords, matchLength);
									}
								}
							}
						}
					}
				}
			}
			return false;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}
}
