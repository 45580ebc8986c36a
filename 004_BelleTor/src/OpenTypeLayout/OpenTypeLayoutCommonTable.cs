using System;
using System.Collections.Generic;
using System.IO;

namespace OpenTypeLayout
{
	// Contextual lookup (format 3): input sequence described by coverage tables
	internal class CoverageContextFormat3 : ISubTable
	{
		private ICoverageTable[] coverages;
		
		internal SubstLookupRecord[] sequenceRules;
		private Fonts.GposTable table;
		private int subTableOffset;
		
		// to check if glyphs are covered in coverage table
		// key:glyph_id
		private TextShaping.GlyphSet coveredGlyphs;
		private int[] matchPositions;
		
		internal CoverageContextFormat3(int offset, Fonts.GposTable gposTable, LookupTable lookup)
		{
			table = gposTable;
			subTableOffset = offset;
			ReadCoverages();
			coveredGlyphs = new TextShaping.GlyphSet();
			// Only the first coverage feeds IsApplicable, so only the glyph at the cursor decides
			// whether the subtable is tried.
			if (coverages != null && coverages.Length != 0 && coverages[0] != null)
			{
				lookup.usedGlyphs.Add(coverages[0]);
				coveredGlyphs.Add(coverages[0]);
			}
			// Capacity for match positions. It is passed by ref, so MatchSequence can replace it.
			matchPositions = new int[64];
		}

		// check if glyphs is covered in the coverage table
		bool ISubTable.IsApplicable(int glyphId)
		{
			return coveredGlyphs.Contains(glyphId);
		}

		private void ReadCoverages()
		{
			int position = subTableOffset;
			position += 2; // position to GlyphCount
			int glyphCount = table.ReadUInt16(position);
			// Skips GlyphCount and the lookup record count, which together take 4 bytes, to reach
			// the coverage offsets that follow.
			position += 4; // position to Coverage table offsets
			coverages = new ICoverageTable[glyphCount];
			for (int i = 0; i < glyphCount; i++)
			{
				// Coverage offsets are relative to the start of this subtable.
				int coverageOffset = subTableOffset + table.ReadUInt16(position);
				coverages[i] = LookupSubtableFactory.CreateCoverage(coverageOffset, table);
				position += 2;
			}
		}

		private void ReadSequenceRules()
		{
			int position = subTableOffset;
			position += 2; // position to GlyphCount
			int glyphCount = table.ReadUInt16(position);
			position += 2; // position to lookup record count
			int recordCount = table.ReadUInt16(position);
			position += 2;
			// Lookup records follow the glyphCount coverage offsets of 2 bytes each. Each record
			// takes 4 bytes.
			position += glyphCount * 2; // position to lookup records
			sequenceRules = new SubstLookupRecord[recordCount];
			for (int i = 0; i < recordCount; i++)
			{
				sequenceRules[i] = new SubstLookupRecord(position, table);
				position += 4;
			}
		}

		bool ISubTable.Apply2(TextShaping.LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int inputCount = coverages.Length;
			int matchEnd = 0;
			
			// match sequence of glyphs
			if (!CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out matchEnd, ref matchPositions))
			{
				return false;
			}
			
			// check if these glyphs is covered in Coverage table
			for (int i = 0; i < coverages.Length; i++)
			{
				if (coverages[i].GetCoverageIndex(buffer.Info[matchPositions[i]].CodePoint) == -1)
				{
					return false;
				}
			}
			// Records are read again on every successful match; sequenceRules is replaced each
			// time.
			ReadSequenceRules();
			return CoverageChainSubstitution.ApplyLookupRecords(context, inputCount, matchPositions, sequenceRules.Length, sequenceRules, matchEnd);
		}

		public bool ApplyBackward2(TextShaping.GlyphRun run)
		{
			return false;
		}

		int ISubTable.SubTableSubFormat
		{
			get
			{
				return 3;
			}
		}
	}
	
	// GSUB context substitution (format 1)
	internal class SimpleContextFormat1 : ISubTable
	{
		private ICoverageTable coverage;
		private RuleSet[] ruleSets;
		private Fonts.GsubTable table;
		private int subTableOffset;
		
		// to check if glyphs are covered in coverage table
		// key:glyph_id
		private TextShaping.GlyphSet coveredGlyphs;
		private int[] matchPositions;

		internal SimpleContextFormat1(int offset, Fonts.GsubTable gsubTable, LookupTable lookup)
		{
			table = gsubTable;
			subTableOffset = offset;
			ReadCoverage();
			coveredGlyphs = new TextShaping.GlyphSet();
			if (coverage != null)
			{
				lookup.usedGlyphs.Add(coverage);
				coveredGlyphs.Add(coverage);
			}
			matchPositions = new int[64];
		}

		// check if glyphs is covered in the coverage table
		bool ISubTable.IsApplicable(int glyphId)
		{
			return coveredGlyphs.Contains(glyphId);
		}

		private void ReadCoverage()
		{
			int position = subTableOffset + 2; // 2: SubstFormat, position to Coverage table offset
			if (coverage == null)
			{
				int coverageOffset = subTableOffset + table.ReadUInt16(position);
				coverage = LookupSubtableFactory.CreateCoverage(coverageOffset, table);
			}
		}

		public bool Apply2(TextShaping.LookupContext context)
		{
			int position = subTableOffset;
			// Skips SubstFormat and the Coverage offset to reach RuleSetCount.
			position += 4;
			
			// Matched glyph
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int glyph = buffer.PeekGlyph(0).CodePoint;
			int index = buffer.Idx;
			int coverageIndex = coverage.GetCoverageIndex(glyph);
			if (coverageIndex > -1)
			{
				RuleSet ruleSet;
				// Rule sets are read once, on the first covered glyph, and cached for later calls.
				if (ruleSets == null)
				{
					int ruleSetCount = table.ReadUInt16(position);
					position += 2;
					ruleSets = new RuleSet[ruleSetCount];
					for (int i = 0; i < ruleSetCount; i++)
					{
						int ruleSetOffset = table.ReadUInt16(position);
						ruleSets[i] = new RuleSet(subTableOffset + ruleSetOffset, table);
						position += 2;
					}
				}
				// The coverage index selects the rule set. An index past the stored count leaves
				// the glyph unchanged.
				if (coverageIndex >= ruleSets.Length)
				{
					return false;
				}
				ruleSet = ruleSets[coverageIndex];
				// Rules are tried in order, and the first rule that fully matches and applies ends
				// the search.
				for (int ruleIndex = 0; ruleIndex < ruleSet.rules.Length; ruleIndex++)
				{
					int matched = 0; // number of matched glyph
					Rule rule = ruleSet.rules[ruleIndex];
					for (int glyphIndex = 0; glyphIndex < rule.inputGlyphs.Length; glyphIndex++)
					{
						// The quick test compares glyphs directly after the cursor with no
						// skipping. MatchSequence then rematches under the context's skipping
						// rules.
						if (index + glyphIndex + 1 >= buffer.Len || buffer.Info[index + glyphIndex + 1].CodePoint != rule.inputGlyphs[glyphIndex])
						{
							break;
						}
						matched++;
					}
					if (matched == rule.inputGlyphs.Length)
					{
						// The count includes the covered first glyph, so a rule listing 2 more
						// glyphs matches 3.
						int inputCount = rule.inputGlyphs.Length + 1;
						int matchEnd = 0;
						if (CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out matchEnd, ref matchPositions))
						{
							return CoverageContextFormat3Subtable.ApplyLookups(context, inputCount, matchPositions, rule.lookupRecords.Length, rule.lookupRecords, matchEnd);
						}
					}
				}
			}
			return false;
		}

		public bool ApplyBackward2(TextShaping.GlyphRun run)
		{
			return false;
		}

		int ISubTable.SubTableSubFormat
		{
			get
			{
				return 1;
			}
		}
	}
	internal class RuleSet
	{
		internal Rule[] rules;

		public RuleSet(int offset, Fonts.GsubTable table)
		{
			int start = offset;
			int ruleCount = table.ReadUInt16(offset);
			offset += 2;
			rules = new Rule[ruleCount];
			for (int i = 0; i < ruleCount; i++)
			{
				// Rule offsets are relative to the start of this RuleSet.
				int ruleOffset = start + table.ReadUInt16(offset);
				rules[i] = new Rule(ruleOffset, table);
				offset += 2;
			}
		}
	}
	internal class Rule
	{
		internal ushort[] inputGlyphs;
		internal SubstLookupRecord[] lookupRecords;

		public Rule(int offset, Fonts.GsubTable table)
		{
			// The stored count includes the first glyph, which the coverage already matched, so
			// only glyphCount - 1 ids follow.
			int glyphCount = table.ReadUInt16(offset); // GlyphCount(include first glyph)
			offset += 2;
			int recordCount = table.ReadUInt16(offset);
			offset += 2;
			
			// not include the first glyph
			inputGlyphs = new ushort[Math.Max(glyphCount - 1, 0)];
			for (int i = 0; i < glyphCount - 1; i++)
			{
				inputGlyphs[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
			lookupRecords = new SubstLookupRecord[recordCount];
			for (int i = 0; i < recordCount; i++)
			{
				// Lookup records start right after the input glyph ids.
				lookupRecords[i] = new SubstLookupRecord(offset, table);
				offset += 4;
			}
		}
	}
	
	// GSUB context substitution format 2 (class based)
	internal class ClassContextFormat2 : ISubTable
	{
		private ICoverageTable coverage;
		private IClassDefinition classDef;
		private ClassSetRules[] classSets;
		private Fonts.GsubTable table;
		private int subTableOffset;

		// to check if glyphs are covered in coverage table
		private TextShaping.GlyphSet coveredGlyphs;
		private int[] matchPositions;

		internal ClassContextFormat2(int offset, Fonts.GsubTable gsubTable, LookupTable lookup)
		{
			table = gsubTable;
			subTableOffset = offset;
			ReadCoverage();
			coveredGlyphs = new TextShaping.GlyphSet();
			if (coverage != null)
			{
				lookup.usedGlyphs.Add(coverage);
				coveredGlyphs.Add(coverage);
			}
			matchPositions = new int[64];
		}

		// check if glyphs is covered in the coverage table
		bool ISubTable.IsApplicable(int glyphId)
		{
			return coveredGlyphs.Contains(glyphId);
		}

		bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
		{
			return false;
		}

		int ISubTable.SubTableSubFormat
		{
			get
			{
				return 2;
			}
		}

		private void ReadCoverage()
		{
			int position = subTableOffset + 2;
			if (coverage == null)
			{
				int coverageOffset = subTableOffset + table.ReadUInt16(position);
				coverage = LookupSubtableFactory.CreateCoverage(coverageOffset, table);
				
			}
		}

		bool ISubTable.Apply2(TextShaping.LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int position = subTableOffset;
			// Skips SubstFormat and the Coverage offset to reach the ClassDef offset.
			position += 4;
			int curGlyph = buffer.PeekGlyph(0).CodePoint;
			int glyph = curGlyph;
			int index = buffer.Idx;
			if (coverage.GetCoverageIndex(glyph) > -1)
			{
				if (classDef == null)
				{
					int classDefOffset = subTableOffset + table.ReadUInt16(position); // class def offset
					classDef = LookupSubtableFactory.CreateClassDefinition(classDefOffset, table);
				}
				// Advances past the ClassDef offset even when classDef was already cached, so
				// position stays on the class set count.
				position += 2;
				int inputClassDefCls = classDef.GetClass(glyph);
				if (inputClassDefCls > -1)
				{
					if (classSets == null)
					{
						int classSetCount = table.ReadUInt16(position);
						position += 2;
						classSets = new ClassSetRules[classSetCount];
						for (int i = 0; i < classSetCount; i++)
						{
							int classSetOffset = table.ReadUInt16(position);
							position += 2;
							// A class set offset of 0 means no rules exist for that class, and the
							// entry stays null.
							if (classSetOffset != 0)
							{
								classSets[i] = new ClassSetRules(subTableOffset + classSetOffset, table);
							}
						}
					}
					if (inputClassDefCls >= classSets.Length)
					{
						return false;
					}
					ClassSetRules classSet = classSets[inputClassDefCls];
					// A glyph whose class has no rule set is left unchanged.
					if (classSet == null)
					{
						return false;
					}
					for (int ruleIndex = 0; ruleIndex < classSet.SubClassRules.Length; ruleIndex++)
					{
						SubClassRule rule = classSet.SubClassRules[ruleIndex];
						// Rejects a rule early when fewer glyphs remain after the cursor than the
						// rule lists.
						if (index + rule.inputClasses.Length < buffer.Len)
						{
							TextShaping.ContextMatcher matcher = context.ForwardSet;
							matcher.Reset(buffer.Idx, rule.inputClasses.Length, false);
							bool matched = true;
							for (int classIndex = 0; classIndex < rule.inputClasses.Length; classIndex++)
							{
								if (!matcher.NextMatch())
								{
									matched = false;
									break;
								}
								
								// Each class is compared at the position the matcher reached, so
								// glyphs the context skips do not count.
								if (classDef.GetClass(buffer.Info[matcher.Position].CodePoint) != rule.inputClasses[classIndex])
								{
									matched = false;
									break;
								}
							}
							// A rule with no classes after the first glyph is never applied here.
							if (matched && rule.inputClasses.Length != 0)
							{
								// The count adds the first glyph, which the coverage matched and
								// the rule does not list.
								int inputCount = rule.inputClasses.Length + 1;
								int matchEnd = 0;
								if (CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out matchEnd, ref matchPositions))
								{
									return CoverageContextFormat3Subtable.ApplyLookups(context, inputCount, matchPositions, rule.SubstLookupRecords.Length, rule.SubstLookupRecords, matchEnd);
								}
							}
						}
					}
				}
			}
			return false;
		}
	}
	internal class ClassSetRules
	{
		// ascending
		private SubClassRule[] subClassRules;

		internal SubClassRule[] SubClassRules
		{
			get
			{
				return subClassRules;
			}
		}

		internal ClassSetRules(int offset, Fonts.GsubTable table)
		{
			int start = offset;
			int ruleCount = table.ReadUInt16(offset);
			offset += 2;
			subClassRules = new SubClassRule[ruleCount];
			for (int i = 0; i < ruleCount; i++)
			{
				int ruleOffset = start + table.ReadUInt16(offset);
				offset += 2;
				subClassRules[i] = new SubClassRule(ruleOffset, table);
			}
		}
	}
	internal class SubClassRule
	{
		// do not include the first glyph
		internal ushort[] inputClasses;
		private SubstLookupRecord[] substLookupRecords;

		internal SubstLookupRecord[] SubstLookupRecords
		{
			get
			{
				return substLookupRecords;
			}
		}

		internal SubClassRule(int offset, Fonts.GsubTable table)
		{
			int glyphCount = table.ReadUInt16(offset);
			offset += 2;
			int recordCount = table.ReadUInt16(offset);
			offset += 2;
			// The first glyph's class is implied by the class set index, so only glyphCount - 1
			// classes are stored.
			inputClasses = new ushort[Math.Max(glyphCount - 1, 0)];
			for (int i = 0; i < glyphCount - 1; i++)
			{
				inputClasses[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
			
			substLookupRecords = new SubstLookupRecord[recordCount];
			for (int i = 0; i < recordCount; i++)
			{
				substLookupRecords[i] = new SubstLookupRecord(offset, table);
				offset += 4;
			}
		}
	}
	
	// GSUB context substitution format 3
	internal class ChainCoverageContextFormat3 : ISubTable
	{
		// input is list of coverage table
		private ICoverageTable[] coverages;
		internal SubstLookupRecord[] lookupRecords;
		private Fonts.GsubTable table;
		private int subTableOffset;
		
		// to check if glyphs are covered in coverage table
		private TextShaping.GlyphSet coveredGlyphs;
		private int[] matchPositions;
		
		internal ChainCoverageContextFormat3(int offset, Fonts.GsubTable gsubTable, LookupTable lookup)
		{
			table = gsubTable;
			subTableOffset = offset;
			ReadCoverages();
			coveredGlyphs = new TextShaping.GlyphSet();
			if (coverages != null && coverages.Length != 0 && coverages[0] != null)
			{
				lookup.usedGlyphs.Add(coverages[0]);
				coveredGlyphs.Add(coverages[0]);
			}
			matchPositions = new int[64];
		}

		// check if glyphs is covered in the coverage table
		bool ISubTable.IsApplicable(int glyphId)
		{
			return coveredGlyphs.Contains(glyphId);
		}

		private void ReadCoverages()
		{
			if (coverages == null)
			{
				int position = subTableOffset;
				position += 2;
				int glyphCount = table.ReadUInt16(position);
				// Same layout as the contextual format 3 subtable: the 4 bytes skip GlyphCount and
				// the record count.
				position += 4;
				coverages = new ICoverageTable[glyphCount];
				for (int i = 0; i < glyphCount; i++)
				{
					int coverageOffset = subTableOffset + table.ReadUInt16(position);
					coverages[i] = LookupSubtableFactory.CreateCoverage(coverageOffset, table);
					position += 2;
				}
			}
		}

		private void ReadLookupRecords()
		{
			// Cached after the first successful match; later calls reuse the records.
			if (lookupRecords == null)
			{
				int position = subTableOffset;
				position += 2;
				int glyphCount = table.ReadUInt16(position);
				position += 2;
				int recordCount = table.ReadUInt16(position);
				position += 2;
				position += glyphCount * 2;
				lookupRecords = new SubstLookupRecord[recordCount];
				for (int i = 0; i < recordCount; i++)
				{
					lookupRecords[i] = new SubstLookupRecord(position, table);
					position += 4;
				}
			}
		}

		public bool Apply2(TextShaping.LookupContext context)
		{
			// check if number of glyphs match the input
			int inputCount = coverages.Length;
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int curGlyph = 0;
			// curGlyph receives the end of the match and is passed on to ApplyLookups.
			if (!CoverageContextFormat3Subtable.MatchSequence(context, inputCount, buffer, out curGlyph, ref matchPositions))
			{
				return false;
			}
			for (int i = 0; i < coverages.Length; i++)
			{
				if (coverages[i].GetCoverageIndex(buffer.Info[matchPositions[i]].CodePoint) == -1)
				{
					return false;
				}
			}
			ReadLookupRecords();
			return CoverageContextFormat3Subtable.ApplyLookups(context, inputCount, matchPositions, lookupRecords.Length, lookupRecords, curGlyph);
		}

		public bool ApplyBackward2(TextShaping.GlyphRun run)
		{
			return false;
		}

		int ISubTable.SubTableSubFormat
		{
			get
			{
				return 3;
			}
		}
	}

	// Coverage table (format 1): list of glyph ids
	internal class CoverageFormat1 : ICoverageTable
	{
		
		// SortedArray. glyph ids that forms the coverage
		private ushort[] glyphs;

		internal ushort[] GlyphArray
		{
			get
			{
				return glyphs;
			}
		}

		internal CoverageFormat1(int offset, Fonts.LayoutTable table)
		{
			// offset: Offset to coverage table.Start at this table

			offset += 2; // moving forward to GlyphCount
			ushort glyphCount = (ushort)table.ReadUInt16(offset);
			offset += 2; // moving forward to Glyphs array
			glyphs = new ushort[(int)glyphCount];
			for (int i = 0; i < glyphCount; i++)
			{
				GlyphArray[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
		}

		int ICoverageTable.GetCoverageIndex(int glyphId)
		{
			// Glyph ids must be sorted ascending for the search to work. The array index found is
			// the coverage index, and an empty array gives -1.
			return BinarySearch(0, glyphs.Length - 1, glyphId);
		}

		// binary search
		private int BinarySearch(int low, int high, int glyphId)
		{
			if (high >= low)
			{
				// Written as low + half the span so the midpoint cannot overflow for large
				// indices.
				int mid = low + (high - low) / 2;

				// If the element is present at the 
				// middle itself 
				if (glyphs[mid] == glyphId)
				{
					return mid;
				}

				// If element is smaller than mid, then 
				// it can only be present in left subarray 
				if (glyphs[mid] > glyphId)
				{
					return BinarySearch(low, mid - 1, glyphId);
				}

				// Else the element can only be present 
				// in right subarray 
				return BinarySearch(mid + 1, high, glyphId);
			}
			return -1;
		}
	}

	// Coverage table (format 2): ranges of glyph ids
	// Each RangeRecord assigned an incremental Index Value beginning with 0.
	// Adjacent ranges should be merged.
	internal class CoverageFormat2 : ICoverageTable
	{
		private RangeRecord[] rangeRecords;

		// Adjacent ranges should be merged
		internal RangeRecord[] RangeRecord
		{
			get
			{
				return rangeRecords;
			}
			private set
			{
				rangeRecords = value;
			}
		}

		internal CoverageFormat2(int offset, Fonts.LayoutTable table)
		{
			// offset: Offset to coverage table.Start at this table

			offset += 2; // moving forward to RangeCount
			ushort rangeCount = (ushort)table.ReadUInt16(offset);
			offset += 2; // moving forward to RangeRecord
			// Each RangeRecord takes 6 bytes: Start, End and StartCoverageIndex.
			RangeRecord = new RangeRecord[(int)rangeCount];
			for (int i = 0; i < rangeCount; i++)
			{
				RangeRecord[i] = new RangeRecord(offset, table);
				offset += 6;
			}
		}

		int ICoverageTable.GetCoverageIndex(int glyphId)
		{
			// Ranges must be sorted by Start and must not overlap, or the search can miss a
			// covered glyph.
			return BinarySearch(0, RangeRecord.Length - 1, glyphId);
		}

		private int BinarySearch(int low, int high, int glyphId)
		{
			if (high >= low)
			{
				int mid = low + (high - low) / 2;

				// If the element is present at the 
				// middle itself 
				RangeRecord curRange = RangeRecord[mid];
				if (glyphId >= curRange.Start && glyphId <= curRange.End)
				{
					// The index counts up from the range's first index: Start 10, End 20 and
					// StartCoverageIndex 5 give glyph 13 the index 8.
					return curRange.StartCoverageIndex + glyphId - curRange.Start;
				}

				// If element is smaller than mid, then 
				// it can only be present in left subarray 
				if (curRange.Start > glyphId)
				{
					return BinarySearch(low, mid - 1, glyphId);
				}

				// Else the element can only be present 
				// in right subarray 
				return BinarySearch(mid + 1, high, glyphId);
			}
			return -1;
		}
	}

	// GPOS cursive attachment subtable (Format 1)
	internal class CursivePositioning : ISubTable
	{
		// coverage of the glyphs
		private ICoverageTable coverage;
		
		// entry and exit anchors per covered glyph
		private EntryExitRecord[] entryExitRecords;
		private Fonts.GposTable table;
		private int subTableOffset;
		private TextShaping.GlyphSet coveredGlyphs;

		internal CursivePositioning(int offset, Fonts.GposTable gposTable, LookupTable lookup)
		{
			table = gposTable;
			subTableOffset = offset;
			ReadCoverage();
			coveredGlyphs = new TextShaping.GlyphSet();
			if (coverage != null)
			{
				lookup.usedGlyphs.Add(coverage);
				coveredGlyphs.Add(coverage);
			}
		}

		// check if glyphs is covered in the coverage table
		bool ISubTable.IsApplicable(int glyphId)
		{
			return coveredGlyphs.Contains(glyphId);
		}

		private void ReadCoverage()
		{
			if (coverage == null)
			{
				int position = subTableOffset;
				position += 2; // 2: Format, moving forward to Coverage table offset
				int coverageOffset = subTableOffset + table.ReadUInt16(position);
				coverage = LookupSubtableFactory.CreateCoverage(coverageOffset, table);
			}
		}

		private void ReadEntryExitRecords()
		{
			if (entryExitRecords == null)
			{
				int position = subTableOffset;
				position += 4; // 4: Format and Coverage offset, moving forward to EntryExitCount
				int recordCount = table.ReadUInt16(position);
				position += 2;
				entryExitRecords = new EntryExitRecord[recordCount];
				for (int i = 0; i < recordCount; i++)
				{
					// Anchor offsets in each record are relative to the subtable start, so that
					// start is passed along with the record position.
					entryExitRecords[i] = new EntryExitRecord(subTableOffset, position, table);
					// Each record holds an entry offset and an exit offset, 2 bytes each.
					position += 4; // size of EntryExitRecord
				}
			}
		}

		bool ISubTable.Apply2(TextShaping.LookupContext context)
		{
			int glyph = context.Shape_context.Buffer.PeekGlyph(0).CodePoint;
			int coverageIndex = coverage.GetCoverageIndex(glyph);

			// the current glyph must be covered and follow another glyph
			if (coverageIndex > -1 && context.Shape_context.Buffer.Idx != 0)
			{
				ReadEntryExitRecords();
				if (coverageIndex >= entryExitRecords.Length)
				{
					return false;
				}
				EntryExitRecord current = entryExitRecords[coverageIndex]; // record of the current glyph
				
				if (current.entryAnchor == null)
				{
					return false;
				}
				TextShaping.ContextMatcher matcher = context.ForwardSet;
				// PreviousMatch finds the preceding glyph under the context's skipping rules, so
				// it may not be Idx - 1.
				matcher.Reset(context.Shape_context.Buffer.Idx, 1, false);
				if (!matcher.PreviousMatch())
				{
					return false;
				}
				int previousIndex = matcher.Position;
				int currentIndex = context.Shape_context.Buffer.Idx;
				int previousGlyph = context.Shape_context.Buffer.Info[previousIndex].CodePoint;
				
				// find the record of the previous glyph
				int previousCoverageIndex = coverage.GetCoverageIndex(previousGlyph);
				if (previousCoverageIndex > -1 && previousCoverageIndex < entryExitRecords.Length)
				{
					EntryExitRecord previous = entryExitRecords[previousCoverageIndex];
					if (previous.exitAnchor == null)
					{
						return false;
					}
					
					// entry anchor of the current glyph and exit anchor of the previous glyph
					float entryX = 0f;
					float exitX = 0f;
					float exitY = 0f;
					entryX = current.entryAnchor.XCoordinate;
					float entryY = current.entryAnchor.YCoordinate;
					exitX = previous.exitAnchor.XCoordinate;
					exitY = previous.exitAnchor.YCoordinate;
					if (context.Shape_context.Plan.Props.Direction == TextShaping.TextDirection.LeftToRight)
					{
						// LTR: the previous glyph's advance ends at its exit anchor. The current
						// glyph is pulled back by its entry x, so with entry x 50, offset 0 and
						// advance 600 it ends with advance 550 and offset -50.
						context.Shape_context.Buffer.Info[previousIndex].x_advance = (int)exitX + context.Shape_context.Buffer.Info[previousIndex].x_offset;
						
						// current glyph
						int delta = (int)entryX + context.Shape_context.Buffer.Info[currentIndex].x_offset;
						context.Shape_context.Buffer.Info[currentIndex].x_advance -= delta;
						context.Shape_context.Buffer.Info[currentIndex].x_offset -= delta;
					}
					else if (context.Shape_context.Plan.Props.Direction == TextShaping.TextDirection.RightToLeft)
					{
						
						// previous glyph
						int delta = (int)exitX + context.Shape_context.Buffer.Info[previousIndex].x_offset;
						context.Shape_context.Buffer.Info[previousIndex].x_advance -= delta;
						context.Shape_context.Buffer.Info[previousIndex].x_offset -= delta;
						
						// current glyph
						context.Shape_context.Buffer.Info[currentIndex].x_advance = (int)entryX + context.Shape_context.Buffer.Info[currentIndex].x_offset;
					}
					int child = previousIndex;
					int parent = currentIndex;
					int xOffset = (int)(entryX - exitX);
					int yOffset = (int)(entryY - exitY);
					// By default the previous glyph is attached to the current one. When the low
					// bit of MaxDepth is clear the roles swap, so the offsets change sign to stay
					// measured from the new parent.
					if ((context.MaxDepth & 1) == 0)
					{
						int swap = child;
						child = parent;
						parent = swap;
						xOffset = -xOffset;
						yOffset = -yOffset;
					}
					
					// attachment chain
					PropagateAttachmentOffsets(ref context.Shape_context.Buffer.Info, child, context.Shape_context.Plan.Props.Direction, parent);
					// Type 2 marks a cursive link, which is the bit PropagateAttachmentOffsets
					// tests before walking a chain.
					context.Shape_context.Buffer.Info[child].Attach_type = 2;
					// Stores a relative distance, not an index: child 3 and parent 4 store 1, and
					// the swapped case stores -1.
					context.Shape_context.Buffer.Info[child].Attach_chain = parent - child;
					context.Shape_context.Buffer.Scratch_flags |= TextShaping.BufferFlags.HasGposAttachment;
					
					// horizontal text adjusts the vertical offset of the attached glyph
					if (((int)context.Shape_context.Plan.Props.Direction & -2) == 4)
					{
						context.Shape_context.Buffer.Info[child].y_offset = yOffset;
					}
					else
					{
						context.Shape_context.Buffer.Info[child].x_offset = xOffset;
					}
					// Advances the buffer only on success. Every false return leaves the cursor
					// where it was.
					context.Shape_context.Buffer.CopyAndAdvance();
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reverses an existing cursive chain starting at index so that each former parent now
		/// points back to its former child, with its offset negated. Ends at newParent so the new
		/// link does not form a loop.
		/// </summary>
		private static void PropagateAttachmentOffsets(ref GlyphInfo[] infos, int index, TextShaping.TextDirection direction, int newParent)
		{
			int chain = infos[index].Attach_chain;
			int type = infos[index].Attach_type;
			
			// no attach chain or not a cursive attachment
			if (chain == 0 || (type & 2) == 0)
			{
				return;
			}
			
			// reset attach chain
			infos[index].Attach_chain = 0;
			int baseGlyphIndex = index + chain;
			
			// stop at the glyph that becomes the new parent
			if (baseGlyphIndex == newParent)
			{
				return;
			}
			// Recursion comes first, so the far end of the chain is reversed before this link is.
			PropagateAttachmentOffsets(ref infos, baseGlyphIndex, direction, newParent);
			if (((int)direction & -2) == 4)
			{
				
				// horizontal text: reverse the vertical offset
				infos[baseGlyphIndex].y_offset = -infos[index].y_offset;
			}
			else
			{
				infos[baseGlyphIndex].x_offset = -infos[index].x_offset;
			}
			// The link now runs the other way: a glyph that was chain steps away points back by
			// -chain.
			infos[baseGlyphIndex].Attach_chain = -chain;
			infos[baseGlyphIndex].Attach_type = type;
		}

		bool ISubTable.ApplyBackward2(TextShaping.GlyphRun run)
		{
			return false;
		}

		int ISubTable.SubTableSubFormat
		{
			get
			{
				return 1;
			}
		}
	}

	// GPOS entry/exit record
	internal class EntryExitRecord
	{
		// entry anchor of the glyph
		internal IGlyphPoint entryAnchor;
		
		// exit anchor of the glyph
		internal IGlyphPoint exitAnchor;

		internal EntryExitRecord(int subTableOffset, int position, Fonts.GposTable table)
		{
			// An offset of 0 means the glyph has no such anchor. A null anchor makes Apply2 return
			// false.
			if (table.ReadUInt16(position) != 0)
			{
				int entryOffset = subTableOffset + table.ReadUInt16(position);
				entryAnchor = LookupSubtableFactory.CreateAnchor(entryOffset, table);
			}
			else
			{
				entryAnchor = null;
			}
			position += 2;
			if (table.ReadUInt16(position) != 0)
			{
				int exitOffset = subTableOffset + table.ReadUInt16(position);
				exitAnchor = LookupSubtableFactory.CreateAnchor(exitOffset, table);
				return;
			}
			exitAnchor = null;
		}
	}

	internal class LookupHeader
	{
		internal LookupHeader(int offset, Fonts.LayoutTable table)
		{
			table.ReadUInt16(offset);
			offset += 2;
			table.ReadUInt16(offset);
			offset += 2;
			table.ReadUInt16(offset);
			offset += 2;
			table.ReadUInt16(offset);
			offset += 2;
		}
	}

	// Feature Table
	internal class FeatureParams
	{
		private ushort[] lookupListIndices;

		internal FeatureParams(int offset, Fonts.LayoutTable table)
		{
			// Skips the FeatureParams offset to reach LookupIndexCount.
			offset += 2; // 2: FeatureParams offset; jump to LookupIndexCount
			ushort lookupCount = (ushort)table.ReadUInt16(offset);
			offset += 2;
			lookupListIndices = new ushort[(int)lookupCount];
			for (int i = 0; i < lookupCount; i++)
			{
				lookupListIndices[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
		}

		// Array of indices into the LookupList
		internal ushort[] LookupListIndex
		{
			get
			{
				return lookupListIndices;
			}
		}
	}

	// Feature List Table
	internal class FeatureList
	{
		private FeatureRecord[] featureRecords;
		private int listOffset;
		private Fonts.LayoutTable table;

		internal FeatureList(int offset, Fonts.LayoutTable layoutTable)
		{
			listOffset = offset;
			table = layoutTable;
		}

		internal FeatureList()
		{
		}

		private void ReadFeatureRecords()
		{
			int offset = listOffset;
			ushort featureCount = (ushort)table.ReadUInt16(offset);
			featureRecords = new FeatureRecord[(int)featureCount];
			ReadRecords(offset, table);
		}

		private void ReadRecords(int offset, Fonts.LayoutTable layoutTable)
		{
			int start = offset;

			// 2: FeatureCount; jump to FeatureRecords start
			offset += 2;
			for (int i = 0; i < featureRecords.Length; i++)
			{
				// Each record takes 6 bytes, a 4-byte tag and a 2-byte offset, and is told the
				// list start its offset is relative to.
				featureRecords[i] = new FeatureRecord(offset + 6 * i, start, layoutTable);
			}
		}

		// Array of feature records. 
		// Each feature record contains tage ID and offset
		internal FeatureRecord[] FeatureRecords
		{
			get
			{
				// Records are read on first access and cached.
				if (featureRecords == null)
				{
					ReadFeatureRecords();
				}
				return featureRecords;
			}
		}
	}

	internal class FeatureRecord
	{
		// feature tag packed into an integer
		private int tag;
		private string tagName;
		private FeatureParams feature; // Feature Table
		private int position;
		private int featureListOffset; // Feature List Table position
		private Fonts.LayoutTable table;

		internal FeatureRecord(int recordPosition, int listOffset, Fonts.LayoutTable layoutTable)
		{
			// The four ReadByte calls below advance position past the tag, so once construction
			// ends it points at the Feature offset field that ReadFeature reads.
			position = recordPosition;
			featureListOffset = listOffset;
			table = layoutTable;
			tagName = new string(new char[]
			{
				(char)layoutTable.ReadByte(position++),
				(char)layoutTable.ReadByte(position++),
				(char)layoutTable.ReadByte(position++),
				(char)layoutTable.ReadByte(position++)
			});
			// Packs the four tag bytes big-endian, so "kern" becomes 0x6B65726E and can be
			// compared to tags built the same way.
			tag = ((int)tagName[0] << 24 | (int)tagName[1] << 16 | (int)tagName[2] << 8 | (int)tagName[3]);
		}

		private void ReadFeature()
		{
			// The Feature offset is relative to the start of the Feature List, not to this record.
			feature = new FeatureParams(featureListOffset + table.ReadUInt16(position), table);
		}

		// Offset from the beginning of Feature List Table 
		// to Feature table for this feature, from beginning of FeatureList
		internal FeatureParams Feature
		{
			get
			{
				if (feature == null)
				{
					ReadFeature();
				}
				return feature;
			}
		}

		internal int Tag
		{
			get
			{
				return tag;
			}
		}
	}

	// Glyph Definition Table (GDEF)
	internal class GlyphDefinitionTable : Fonts.LayoutTable
	{
		// GlyphClassDef offset in GDEF table
		private ushort glyphClassDefOffset;

		// MarkAttachClassDef offset in GDEF table
		private ushort markAttachClassDefOffset;

		private IClassDefinition glyphClassDef; // GlyphClassDef table
		private IClassDefinition markAttachClassDef; // MarkAttachClassDef table

		internal GlyphDefinitionTable(Stream stream, byte[] data, int offset) : base(stream, data, offset)
		{
			// Reads header fields at bytes 4 and 10. Only this constructor loads the class
			// definitions, so the others leave GetGlyphProps returning -1.
			glyphClassDefOffset = (ushort)ReadUInt16(4);
			markAttachClassDefOffset = (ushort)ReadUInt16(10);
			ReadGlyphClassDef();
			ReadMarkAttachClassDef();
		}

		internal GlyphDefinitionTable(App.Imaging.Fax.FontStreamReader reader, byte[] data, int offset) : base(reader, data, offset)
		{
		}

		internal GlyphDefinitionTable(Stream stream, byte[] data, int offset, int length) : base(stream, data, offset, length)
		{
		}

		private void ReadGlyphClassDef()
		{
			// An offset of 5 or less would point inside the header, so no class definition is
			// built from it.
			if (glyphClassDefOffset != 0 && glyphClassDefOffset > 5)
			{
				glyphClassDef = LookupSubtableFactory.CreateClassDefinition(glyphClassDefOffset, this);
			}
		}

		private void ReadMarkAttachClassDef()
		{
			// An offset of 11 or less would point inside the header that holds this field.
			if (markAttachClassDefOffset != 0 && markAttachClassDefOffset > 11)
			{
				markAttachClassDef = LookupSubtableFactory.CreateClassDefinition(markAttachClassDefOffset, this);
			}
		}

		internal void WriteTable(Fonts.TableBuilder builder, int tableIndex)
		{
			// Padding comes before the table record so the copied data starts on a 4-byte
			// boundary.
			builder.PadToFourBytes();
			builder.WriteTableRecord(tableIndex, Data.Length, tableTag);
			builder.AppendBytes(Data); // Copy gdef font table in serializable copy
		}

		internal IClassDefinition GlyphClassDef
		{
			get
			{
				return glyphClassDef;
			}
		}

		internal bool HasGlyphClassDef()
		{
			return GlyphClassDef != null;
		}

		internal short GetGlyphProps(int glyphId)
		{
			// -1 tells callers that the font has no glyph classes, which is different from 0 for
			// an unclassified glyph.
			if (glyphClassDef == null)
			{
				return -1;
			}
			int glyphClass = glyphClassDef.GetClass(glyphId);
			switch ((GlyphClass)glyphClass)
			{
					// Classes not listed here, including a glyph absent from the class definition,
					// give 0.
					default:
					return 0;
				case GlyphClass.Base:
					return 2;
				case GlyphClass.Ligature:
					return 4;
				case GlyphClass.Mark:
					if (markAttachClassDef != null)
					{
						glyphClass = markAttachClassDef.GetClass(glyphId);
						if (glyphClass == -1)
						{
							glyphClass = 0;
						}
					}
					// The mark attachment class goes in the high byte: class 3 gives 8 | 0x300 =
					// 776. A missing class gives 0 there.
					return (short)(8 | glyphClass << 8);
			}
		}

		private static byte[] tableTag = new byte[] { 71, 68, 69, 70 }; // "GDEF"
	}

	// Glyph information data structure
	internal class GlyphInfo
	{
		internal int Mask {
			get {
				return mask;
			}
			set {
				mask = value;
			}
		}

		/// <summary>
		/// glyph index which is unique for each glyph value can mapped to unicode cluster value.
		/// </summary>
		internal int Glyph_index {
			get {
				return glyphIndex;
			}
			set {
				glyphIndex = value;
			}
		}

		/// <summary>
		/// unicode code point value of the character
		/// </summary>
		internal int CodePoint {
			get {
				return codePoint;
			}
			set {
				codePoint = value;
			}
		}

		/// <summary>
		/// to store startvalue index where the character presents in the text to be shaped
		/// </summary>
		internal int Cluster {
			get {
				return cluster;
			}
			set {
				cluster = value;
			}
		}

		internal int x_advance {
			get {
				return xAdvance;
			}
			set {
				xAdvance = value;
			}
		}

		internal int y_advance {
			get {
				return yAdvance;
			}
			set {
				yAdvance = value;
			}
		}

		internal int x_offset {
			get {
				return xOffset;
			}
			set {
				xOffset = value;
			}
		}

		internal int y_offset {
			get {
				return yOffset;
			}
			set {
				yOffset = value;
			}
		}

		// additional properties apart from glyph index
		internal TextShaping.UnicodeProps UnicodeProps {
			get {
				return unicodeProps;
			}
			set {
				unicodeProps = value;
			}
		}

		// glyph properties
		internal short GlyphPros {
			get {
				return glyphProps;
			}
			set {
				glyphProps = value;
			}
		}

		// Used for ligatures
		internal byte LigProps {
			get {
				return ligProps;
			}
			set {
				ligProps = value;
			}
		}

		// identifying grapheme clusters for complex text shaping
		internal int Syllable {
			get {
				return syllable;
			}
			set {
				syllable = value;
			}
		}

		// Used for Arabic shaping
		internal TextShaping.ArabicAction arabic_action {
			get {
				// Shares storage with Indic_category, so setting either property changes the
				// other.
				return (TextShaping.ArabicAction)indicCategory;
			}
			set {
				indicCategory = (TextShaping.IndicCategory)value;
			}
		}

		// Used for reordering
		internal TextShaping.IndicCategory Indic_category {
			get {
				return indicCategory;
			}
			set {
				indicCategory = value;
			}
		}

		internal TextShaping.IndicPosition Indic_position {
			get {
				return indicPosition;
			}
			set {
				indicPosition = value;
			}
		}

		internal int Attach_chain {
			get {
				return attachChain;
			}
			set {
				attachChain = value;
			}
		}

		// mark attachment type
		internal int Attach_type {
			get {
				return attachType;
			}
			set {
				attachType = value;
			}
		}

		private int codePoint;

		// starIndex. mapping between character and glyphs
		private int cluster;

		// glyph advance offset
		private int xAdvance;
		private int yAdvance;
		private int xOffset;
		private int yOffset;

		// Unicode properties
		private TextShaping.UnicodeProps unicodeProps;

		// Glyph properties set by the gdef( glyphs definition table )
		private short glyphProps;

		// Used for ligatures
		private byte ligProps;

		// Identifying grapheme clusters for complex text shaping
		private int syllable;

		// Used for Arabic shaping
		private TextShaping.IndicCategory indicCategory = TextShaping.IndicCategory.None;

		// Used for reordering
		private TextShaping.IndicPosition indicPosition;
		private int mask;
		private int glyphIndex;
		private int attachChain;
		private int attachType;
		
		internal GlyphInfo(int codePoint, int cluster, int xAdvance, int yAdvance, int xOffset, int yOffset)
		{
			this.codePoint = codePoint;
			this.cluster = cluster;
			this.xAdvance = xAdvance;
			this.yAdvance = yAdvance;
			this.xOffset = xOffset;
			this.yOffset = yOffset;
		}

		internal GlyphInfo(int codePoint)
		{
			this.codePoint = codePoint;
			cluster = 0;
			xAdvance = 0;
			yAdvance = 0;
			xOffset = 0;
			yOffset = 0;
			Mask = 0;
		}

		internal GlyphInfo(int codePoint, int cluster)
		{
			this.codePoint = codePoint;
			this.cluster = cluster;
			xAdvance = 0;
			yAdvance = 0;
			xOffset = 0;
			yOffset = 0;
			Mask = 0;
		}

		/// <summary>
		/// Cloning
		/// </summary>
		/// <param name="source">The information that needs to be copied</param>
		internal GlyphInfo(GlyphInfo source)
		{
			codePoint = source.codePoint;
			cluster = source.cluster;
			xAdvance = source.xAdvance;
			yAdvance = source.yAdvance;
			xOffset = source.xOffset;
			yOffset = source.yOffset;
			unicodeProps = source.unicodeProps;
			glyphProps = source.glyphProps;
			ligProps = source.ligProps;
			syllable = source.syllable;
			indicCategory = source.Indic_category;
			indicPosition = source.Indic_position;
			Mask = source.Mask;
			Glyph_index = source.Glyph_index;
			Attach_chain = source.Attach_chain;
			Attach_type = source.Attach_type;
		}
	}

	// Array containing glyph information
	// (Each entry in the array represents one glyph)
	internal class GlyphBuffer
	{
		// Sources of Glyphs Information
		internal GlyphInfo[] glyphs;
		
		// position mapping values
		private int[] positionMap;

		// for complex text shaping
		private System.Collections.Generic.List<BidiRun> rightToLeftRuns;

		internal GlyphBuffer(int length, int[] positions)
		{
			glyphs = new GlyphInfo[length];
			positionMap = positions;
		}

		internal GlyphBuffer Clone()
		{
			// Shallow copy: GlyphInfo objects, the position map and the run list are shared, so
			// edits through the copy also reach the source.
			GlyphBuffer copy = new GlyphBuffer(glyphs.Length, positionMap);

			for (int i = 0; i < glyphs.Length; i++)
			{
				copy[i] = glyphs[i];
			}
			copy.rightToLeftRuns = rightToLeftRuns;
			return copy;
		}

		internal int Length
		{
			get
			{
				return glyphs.Length;
			}
		}

		// for complex text shaping
		internal System.Collections.Generic.List<BidiRun> RightToLeftGlyphInformation
		{
			get
			{
				return rightToLeftRuns;
			}
			set
			{
				rightToLeftRuns = value;
			}
		}

		internal GlyphInfo this[int index]
		{
			get
			{
				return glyphs[index];
			}
			set
			{
				glyphs[index] = value;
			}
		}

		// maps an internal position to its stored value
		internal int GetTableValue(int position)
		{
			// Only positive positions index the map. -1 returns 10, while 0 and other negatives
			// return 0.
			if (position > 0)
			{
				return positionMap[position];
			}
			if (position == -1)
			{
				return 10;
			}
			return 0;
		}

		// reverse count glyphs starting at index start
		internal void ReverseRange(int start, int count)
		{
			// Array.Reverse throws if start and count run past the end of the array.
			System.Array.Reverse(glyphs, start, count);
		}
	}

}
