/*
 * Applies a class-based chained context rule. The current glyph must be in the coverage table, and
 * its input class picks a rule set; each rule in that set then compares input, backtrack and
 * look-ahead glyph classes against the buffer. Tables are parsed lazily from fixed offsets in the
 * subtable header, and each loader runs once and caches its result in a field. On the first rule
 * whose classes all match, the rule's lookup records are applied through
 * CoverageChainSubstitution.ApplyLookupRecords; if no rule matches, Apply2 returns false.
 */
using System;
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	
	internal class ChainClassSubstitution : ISubTable {
	
		private ICoverageTable coverage;
	
		private IClassDefinition backtrackClassDef;
	
		private IClassDefinition inputClassDef;
	
		private IClassDefinition lookAheadClassDef;
	
		private ChainPosRuleSet[] ruleSets;
	
		private GposTable table;
	
		private int offset;
	
		/// <summary>
		/// Filled from the coverage table once at construction, so IsApplicable is a set lookup
		/// that never parses the table.
		/// </summary>
		private TextShaping.GlyphSet coveredGlyphs;
	
		/// <summary>
		/// Scratch array of 64 slots, reused across calls: MatchSequence fills it with buffer
		/// positions of matched input glyphs, and ApplyLookupRecords later shifts them.
		/// </summary>
		private int[] matchPositions;
	
		internal ChainClassSubstitution(int offset, GposTable table, LookupTable lookup)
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
				int coverageOffset = this.table.ReadUInt16(position);
				this.coverage = LookupSubtableFactory.CreateCoverage(this.offset + coverageOffset, this.table);
			}
		}
		
		/// <summary>
		/// A zero backtrack class definition offset leaves backtrackClassDef null; the look-ahead
		/// loader does the same, while the input class definition is created without that check.
		/// </summary>
		private void LoadBacktrackClassDef()
		{
			if (this.backtrackClassDef == null) {
				int position = this.offset;
				position += 4;
				int classDefOffset = this.table.ReadUInt16(position);
				if (classDefOffset > 0) {
					this.backtrackClassDef = LookupSubtableFactory.CreateClassDefinition(this.offset + classDefOffset, this.table);
				}
			}
		}
		
		private void LoadInputClassDef()
		{
			if (this.inputClassDef == null) {
				int position = this.offset;
				position += 6;
				int classDefOffset = this.table.ReadUInt16(position);
				this.inputClassDef = LookupSubtableFactory.CreateClassDefinition(this.offset + classDefOffset, this.table);
			}
		}
		
		private void LoadLookAheadClassDef()
		{
			if (this.lookAheadClassDef == null) {
				int position = this.offset;
				position += 8;
				int classDefOffset = this.table.ReadUInt16(position);
				if (classDefOffset > 0) {
					this.lookAheadClassDef = LookupSubtableFactory.CreateClassDefinition(this.offset + classDefOffset, this.table);
				}
			}
		}
		
		/// <summary>
		/// Rule sets are indexed by input class; zero offsets leave null entries, which Apply2
		/// treats as having no rule.
		/// </summary>
		private void LoadRuleSets()
		{
			if (this.ruleSets == null) {
				int position = this.offset;
				position += 10;
				int count = this.table.ReadUInt16(position);
				position += 2;
				this.ruleSets = new ChainPosRuleSet[count];
				for (int i = 0; i < count; i++) {
					int ruleSetOffset = this.table.ReadUInt16(position);
					position += 2;
					if (ruleSetOffset > 0) {
						this.ruleSets[i] = new ChainPosRuleSet(this.offset + ruleSetOffset, this.table);
					}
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
			// Only the input class definition is needed before the coverage test; the other class
			// definitions and the rule sets are parsed once a covered glyph with a class is seen.
			this.LoadInputClassDef();
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int codePoint = buffer.PeekGlyph(0).CodePoint;
			int idx = buffer.Idx;
			int coverageIndex = this.coverage.GetCoverageIndex(codePoint);
			int glyphClass = this.inputClassDef.GetClass(codePoint);
			if (coverageIndex != -1 && glyphClass != -1) {
				this.LoadBacktrackClassDef();
				this.LoadLookAheadClassDef();
				this.LoadRuleSets();
				// A class past the end of the rule set array, or one with no rule set, means no
				// rule applies; for example, class 5 with 3 rule sets returns false.
				if (glyphClass >= this.ruleSets.Length || this.ruleSets[glyphClass] == null) {
					return false;
				}
				ChainPosRuleSet ruleSet = this.ruleSets[glyphClass];
				for (int i = 0; i < ruleSet.ChainPosClassRules.Length; i++) {
					ChainPosRule rule = ruleSet.ChainPosClassRules[i];
					// Bounds are checked before any buffer access. With idx 2, two further inputs
					// and one look-ahead glyph, the buffer needs more than 5 glyphs, and idx must
					// be at least the backtrack length.
					bool fitsAhead = idx + rule.Inputs.Length + rule.LookAheads.Length < buffer.Len;
					bool fitsBehind = idx - rule.Backtracks.Length >= 0;
					if (fitsAhead && fitsBehind) {
						int inputCount = rule.Inputs.Length + 1;
						int length = 0;
						// Input classes are checked at the positions MatchSequence records, not at
						// consecutive indexes; the span length it returns is later used to move
						// past the match.
						if (!CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out length, ref this.matchPositions)) {
							continue;
						}
						int matched = 0;
						for (int j = 0; j < rule.Inputs.Length; j++) {
							if (rule.Inputs[j] != this.inputClassDef.GetClass(buffer.Info[this.matchPositions[j]].CodePoint)) {
								break;
							}
							matched++;
						}
						if (matched == rule.Inputs.Length) {
							matched = 0;
							// Backtrack classes are compared walking left from the glyph just
							// before idx, so Backtracks[0] is the nearest glyph.
							for (int k = 0; k < rule.Backtracks.Length; k++) {
								if (rule.Backtracks[k] != this.backtrackClassDef.GetClass(buffer.Info[idx - 1 - k].CodePoint)) {
									break;
								}
								matched++;
							}
							if (matched == rule.Backtracks.Length) {
								matched = 0;
								for (int l = 0; l < rule.LookAheads.Length; l++) {
									// Look-ahead glyphs are taken at consecutive indexes after the
									// inputs; for example, idx 4 with two further inputs starts
									// the look-ahead at 7.
									int position = idx + rule.Inputs.Length + 1 + l;
									if (rule.LookAheads[l] != this.lookAheadClassDef.GetClass(buffer.Info[position].CodePoint)) {
										break;
									}
									matched++;
								}
								if (matched == rule.LookAheads.Length) {
									// The first fully matching rule wins: its lookup records run,
									// and Apply2 returns their result without trying later rules.
									return CoverageChainSubstitution.ApplyLookupRecords(context, inputCount, this.matchPositions, rule.PosLookupRecords.Length, rule.PosLookupRecords, length);
								}
							}
						}
					}
				}
			}
			return false;
		}
	}
}
