/*
 * Applies GSUB multiple substitution to the current glyph: its coverage index selects a sequence
 * of glyph ids, and the first id of that sequence replaces the glyph through SubstituteGlyph.
 * Coverage is parsed in the constructor and copied into a glyph set for IsApplicable. The
 * sequences are parsed on the first covered glyph and cached.
 */
using System;
using TextShaping;
using Fonts;

namespace OpenTypeLayout {
	
	internal class MultipleSubstitution : ISubTable {
	
		private ICoverageTable coverage;
	
		private GlyphSet[] sequences;
	
		private GsubTable table;
	
		private int offset;
	
		private TextShaping.GlyphSet coveredGlyphs;
	
		internal MultipleSubstitution(int offset, GsubTable table, LookupTable lookup)
		{
			this.table = table;
			this.offset = offset;
			this.LoadCoverage();
			this.coveredGlyphs = new TextShaping.GlyphSet();
			if (this.coverage != null) {
				lookup.usedGlyphs.Add(this.coverage);
				this.coveredGlyphs.Add(this.coverage);
			}
		}
		
		bool ISubTable.IsApplicable(int glyph)
		{
			return this.coveredGlyphs.Contains(glyph);
		}
		
		int ISubTable.SubTableSubFormat {
			get {
				return 1;
			}
		}
		
		private void LoadCoverage()
		{
			int position = this.offset + 2;
			if (this.coverage == null) {
				int coverageOffset = this.table.ReadUInt16(position);
				this.coverage = LookupSubtableFactory.CreateCoverage(this.offset + coverageOffset, this.table);
			}
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			int position = this.offset;
			position += 4;
			int codePoint = context.Shape_context.Buffer.PeekGlyph(0).CodePoint;
			int coverageIndex = this.coverage.GetCoverageIndex(codePoint);
			if (coverageIndex > -1) {
				if (this.sequences == null) {
					ushort count = (ushort)this.table.ReadUInt16(position);
					position += 2;
					this.sequences = new GlyphSet[(int)count];
					for (int i = 0; i < (int)count; i++) {
						int sequenceOffset = this.table.ReadUInt16(position);
						this.sequences[i] = new GlyphSet(this.offset + sequenceOffset, this.table);
						position += 2;
					}
				}
				// A coverage index with no matching sequence returns false; for example, index 4
				// when only 3 sequences exist.
				if (coverageIndex >= this.sequences.Length) {
					return false;
				}
				// An empty sequence leaves the glyph unchanged but still reports success.
				if (this.sequences[coverageIndex].Glyphs.Length != 0) {
					context.SubstituteGlyph(this.sequences[coverageIndex].Glyphs[0]);
				}
				return true;
			}
			return false;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}
}
