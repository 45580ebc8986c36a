/*
 * GSUB and GPOS subtables that parse their binary layout in the constructor, from a table and a
 * subtable offset, and then act on the glyph at the buffer's read position. Each constructor reads
 * a coverage table whose offset is relative to the subtable start and adds it to the lookup's
 * usedGlyphs, and IsApplicable tests a glyph id against that coverage. Apply2 returns false and
 * leaves the buffer alone when the glyph or its context does not match. The substitution classes
 * change glyphs through the LookupContext; the positioning classes add values to GlyphInfo entries
 * and move the buffer with CopyAndAdvance or AdvanceTo. ApplyBackward2 reports a match only in the
 * two single substitution classes, and only for a covered one-glyph run.
 */
using Fonts;
using TextShaping;

namespace OpenTypeLayout
{
	/// <summary>
	/// Helpers shared by the single, alternate, pair and reverse-chaining subtables below.
	/// </summary>
	internal static class SubtableHelper
	{
		/// <summary>
		/// Adds a value record's placement and advance to a glyph.
		/// </summary>
		internal static void AddValue(GlyphInfo glyph, ValueRecord value)
		{
			// A null record is a no-op rather than an error, so callers need not check for it.
			if (value == null)
			{
				return;
			}
			// Each field is added, not assigned, so values from several lookups on the same glyph
			// build up: an x_advance of 500 followed by an XAdvance of -40 gives 460.
			glyph.x_offset += value.XPlacement;
			glyph.y_offset += value.YPlacement;
			glyph.x_advance += value.XAdvance;
			glyph.y_advance += value.YAdvance;
		}

		/// <summary>
		/// Moves the read position to position, copying each glyph passed over to the output.
		/// </summary>
		internal static void AdvanceTo(TextShaping.GlyphBuffer buffer, int position)
		{
			// The loop also stops at Len, so a target past the end copies only what is left. A
			// target at or before Idx copies nothing.
			while (buffer.Idx < position && buffer.Idx < buffer.Len)
			{
				buffer.CopyAndAdvance();
			}
		}

		/// <summary>
		/// Position of the next glyph that the lookup does not skip, or -1.
		/// </summary>
		internal static int NextGlyph(LookupContext context)
		{
			// Reset with a count of 1 asks for a single match starting at Idx. The Position it
			// returns indexes buffer.Info, the input side of the buffer.
			ContextMatcher matcher = context.ForwardSet;
			matcher.Reset(context.Shape_context.Buffer.Idx, 1, false);
			return matcher.NextMatch() ? matcher.Position : -1;
		}
	}

	/// <summary>
	/// GSUB single substitution, format 1: the glyph id plus a delta.
	/// </summary>
	internal class SingleSubstitutionFormat1 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly int delta;

		internal SingleSubstitutionFormat1(int offset, GsubTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			// The raw 16-bit value is read as signed, so 0xFFFE becomes -2 and the delta can lower
			// glyph ids.
			delta = (short)table.ReadUInt16Raw(offset + 4);
			// Adds this subtable's input glyphs to the coverages the lookup collects.
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			// A missing coverage gives false instead of an exception. Any non-negative coverage
			// index counts as covered.
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			int glyph = context.Shape_context.Buffer.PeekGlyph(0).CodePoint;
			if (coverage.GetCoverageIndex(glyph) < 0)
			{
				return false;
			}
			// The sum is cut to 16 bits, so it wraps: glyph 1 with delta -2 gives -1 & 0xFFFF =
			// 65535, and glyph 65535 with delta 1 gives 0.
			context.SubstituteGlyph((ushort)((glyph + delta) & 0xFFFF));
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			// This only tests whether a one-glyph run is covered; no glyph is changed here.
			return run.Glyphs_length == 1 && coverage.GetCoverageIndex(run.Glyphs[0]) > -1;
		}
	}

	/// <summary>
	/// GSUB single substitution, format 2: one substitute per covered glyph.
	/// </summary>
	internal class SingleSubstitutionFormat2 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly ushort[] substitutes;

		internal SingleSubstitutionFormat2(int offset, GsubTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			// The substitutes are read by GlyphSet from offset + 4. The entry at coverage index i
			// replaces the glyph with that index.
			substitutes = new GlyphSet(offset + 4, table).Glyphs;
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 2; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			int index = coverage.GetCoverageIndex(context.Shape_context.Buffer.PeekGlyph(0).CodePoint);
			// A coverage index past the end of the substitute list counts as no match, so the
			// array is never read out of range.
			if (index < 0 || index >= substitutes.Length)
			{
				return false;
			}
			context.SubstituteGlyph(substitutes[index]);
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return run.Glyphs_length == 1 && coverage.GetCoverageIndex(run.Glyphs[0]) > -1;
		}
	}

	/// <summary>
	/// GSUB alternate substitution: the feature value carried in the glyph's mask (under the
	/// lookup's mask) picks the alternate, 1 for the first.
	/// </summary>
	internal class PairAdjustment : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly GlyphSet[] alternateSets;

		internal PairAdjustment(int offset, GsubTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			int count = table.ReadUInt16(offset + 4);
			alternateSets = new GlyphSet[count];
			for (int i = 0; i < count; i++)
			{
				// Alternate-set offsets are relative to the subtable start. Set i belongs to the
				// glyph with coverage index i.
				alternateSets[i] = new GlyphSet(offset + table.ReadUInt16(offset + 6 + 2 * i), table);
			}
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			GlyphInfo glyph = context.Shape_context.Buffer.PeekGlyph(0);
			int index = coverage.GetCoverageIndex(glyph.CodePoint);
			// A MaskValue of 0 has to be rejected here, because the loop below searches for its
			// lowest set bit and would never end on zero.
			if (index < 0 || index >= alternateSets.Length || context.MaskValue == 0)
			{
				return false;
			}
			// shift ends at the position of MaskValue's lowest set bit. This turns the masked
			// feature value into a small number.
			int shift = 0;
			while (((context.MaskValue >> shift) & 1) == 0)
			{
				shift++;
			}
			// For example, MaskValue 0x30 gives shift 4. A glyph Mask of 0x2F ANDed with 0x30
			// gives 0x20, and 0x20 >> 4 gives 2, which picks alternates[1], the second alternate.
			int alternate = (int)((uint)(context.MaskValue & glyph.Mask) >> shift);
			ushort[] alternates = alternateSets[index].Glyphs;
			// A value of 0 means no alternate was asked for, and a value beyond the set's length
			// has none. Both leave the glyph unchanged.
			if (alternate == 0 || alternate > alternates.Length)
			{
				return false;
			}
			context.SubstituteGlyph(alternates[alternate - 1]);
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GSUB reverse chaining single substitution. The lookup runs from the end of the buffer
	/// backwards and replaces glyphs in place.
	/// </summary>
	internal class CursivePosition : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly ICoverageTable[] backtrack;

		private readonly ICoverageTable[] lookahead;

		private readonly ushort[] substitutes;

		internal CursivePosition(int offset, GsubTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			// The rest of the subtable is read in sequence: the backtrack count and offsets, then
			// the lookahead count and offsets, then the substitute list at whatever position is
			// reached.
			int position = offset + 4;
			backtrack = ReadCoverages(offset, table, ref position);
			lookahead = ReadCoverages(offset, table, ref position);
			substitutes = new GlyphSet(position, table).Glyphs;
			lookup.usedGlyphs.Add(coverage);
		}

		private static ICoverageTable[] ReadCoverages(int offset, GsubTable table, ref int position)
		{
			// Reads a count and that many 16-bit offsets, each relative to offset. It leaves
			// position just after the last offset, so the next array can be read from there.
			int count = table.ReadUInt16(position);
			position += 2;
			ICoverageTable[] coverages = new ICoverageTable[count];
			for (int i = 0; i < count; i++)
			{
				coverages[i] = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(position), table);
				position += 2;
			}
			return coverages;
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int index = coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
			if (index < 0 || index >= substitutes.Length)
			{
				return false;
			}
			// Backtrack glyphs are checked against Out_info, the glyphs already passed, walking
			// backwards with PreviousMatch. So backtrack[0] is checked against the glyph nearest
			// the current one.
			ContextMatcher matcher = context.ReverseSet;
			matcher.Reset(buffer.Idx, backtrack.Length, false);
			for (int i = 0; i < backtrack.Length; i++)
			{
				if (!matcher.PreviousMatch() || backtrack[i].GetCoverageIndex(buffer.Out_info[matcher.Position].CodePoint) < 0)
				{
					return false;
				}
			}
			// The matcher is reset at Idx for the lookahead, which is checked forward against
			// Info. Both sides must match in full; a single failed coverage test rejects the
			// subtable.
			matcher.Reset(buffer.Idx, lookahead.Length, false);
			for (int i = 0; i < lookahead.Length; i++)
			{
				if (!matcher.NextMatch() || lookahead[i].GetCoverageIndex(buffer.Info[matcher.Position].CodePoint) < 0)
				{
					return false;
				}
			}
			// The code point is set directly, and this method does not move the read position.
			context.SetGlyphCodePoint(substitutes[index]);
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GPOS single adjustment, format 1: one value record for every covered glyph.
	/// </summary>
	internal class SingleAdjustmentFormat1 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly ValueRecord value;

		internal SingleAdjustmentFormat1(int offset, GposTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			// The value format is kept as a LookupFlags value and passed to ValueRecord together
			// with position by reference.
			LookupFlags format = (LookupFlags)table.ReadUInt16(offset + 4);
			int position = offset + 6;
			value = new ValueRecord(ref position, table, format);
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			if (coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint) < 0)
			{
				return false;
			}
			// The value goes onto the glyph at Idx, and that glyph is then copied to the output. A
			// successful call therefore always moves the read position by exactly one.
			SubtableHelper.AddValue(buffer.Info[buffer.Idx], value);
			buffer.CopyAndAdvance();
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GPOS single adjustment, format 2: a value record per covered glyph.
	/// </summary>
	internal class SingleAdjustmentFormat2 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly ValueRecord[] values;

		internal SingleAdjustmentFormat2(int offset, GposTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			LookupFlags format = (LookupFlags)table.ReadUInt16(offset + 4);
			int count = table.ReadUInt16(offset + 6);
			int position = offset + 8;
			values = new ValueRecord[count];
			for (int i = 0; i < count; i++)
			{
				// All records share one format and lie back to back. Each ValueRecord moves
				// position past its own bytes, and record i belongs to coverage index i.
				values[i] = new ValueRecord(ref position, table, format);
			}
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 2; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int index = coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
			// An index beyond the value records counts as no match instead of an out-of-range
			// read.
			if (index < 0 || index >= values.Length)
			{
				return false;
			}
			SubtableHelper.AddValue(buffer.Info[buffer.Idx], values[index]);
			buffer.CopyAndAdvance();
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GPOS pair adjustment, format 1: for each covered first glyph a list of second glyphs with
	/// the two value records.
	/// </summary>
	internal class SingleSubstFormat1 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly LookupFlags format1;

		private readonly LookupFlags format2;

		private readonly int[] pairSetOffsets;

		private readonly GposTable table;

		internal SingleSubstFormat1(int offset, GposTable table, LookupTable lookup)
		{
			this.table = table;
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			format1 = (LookupFlags)table.ReadUInt16(offset + 4);
			// format1 describes the first glyph's value record and format2 the second's, in every
			// pair record of every set.
			format2 = (LookupFlags)table.ReadUInt16(offset + 6);
			int count = table.ReadUInt16(offset + 8);
			pairSetOffsets = new int[count];
			for (int i = 0; i < count; i++)
			{
				// Set offsets are stored as absolute positions, and the table is kept, so Apply2
				// can parse a set only when it is needed.
				pairSetOffsets[i] = offset + table.ReadUInt16(offset + 10 + 2 * i);
			}
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int index = coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
			if (index < 0 || index >= pairSetOffsets.Length)
			{
				return false;
			}
			// The second glyph is the next one the matcher does not skip. If none is left, the
			// pair cannot apply.
			int second = SubtableHelper.NextGlyph(context);
			if (second < 0)
			{
				return false;
			}
			int secondGlyph = buffer.Info[second].CodePoint;
			// A pair set is a count followed by records, each holding a second glyph id and two
			// value records. Record size depends on the two formats, so the records are parsed one
			// by one until the second glyph is found.
			int position = pairSetOffsets[index];
			int count = table.ReadUInt16(position);
			position += 2;
			for (int i = 0; i < count; i++)
			{
				int glyph = table.ReadUInt16(position);
				position += 2;
				ValueRecord value1 = new ValueRecord(ref position, table, format1);
				ValueRecord value2 = new ValueRecord(ref position, table, format2);
				if (glyph == secondGlyph)
				{
					SubtableHelper.AddValue(buffer.Info[buffer.Idx], value1);
					SubtableHelper.AddValue(buffer.Info[second], value2);
					// A second glyph with its own values is done too; otherwise it may start the
					// next pair.
					SubtableHelper.AdvanceTo(buffer, format2 != 0 ? second + 1 : second);
					return true;
				}
			}
			// No record names the second glyph, so neither glyph is changed and the read position
			// stays.
			return false;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GPOS pair adjustment, format 2: value records by the classes of the first and second glyph.
	/// </summary>
	internal class SingleSubstFormat2 : ISubTable
	{
		private readonly ICoverageTable coverage;

		private readonly LookupFlags format2;

		private readonly IClassDefinition classDef1;

		private readonly IClassDefinition classDef2;

		private readonly PairClass1Record[] class1Records;

		internal SingleSubstFormat2(int offset, GposTable table, LookupTable lookup)
		{
			coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			LookupFlags format1 = (LookupFlags)table.ReadUInt16(offset + 4);
			// format2 is kept because Apply2 uses it to decide how far to advance; format1 is
			// needed only while reading the records.
			format2 = (LookupFlags)table.ReadUInt16(offset + 6);
			classDef1 = LookupSubtableFactory.CreateClassDefinition(offset + table.ReadUInt16(offset + 8), table);
			classDef2 = LookupSubtableFactory.CreateClassDefinition(offset + table.ReadUInt16(offset + 10), table);
			int class1Count = table.ReadUInt16(offset + 12);
			int class2Count = table.ReadUInt16(offset + 14);
			int position = offset + 16;
			class1Records = new PairClass1Record[class1Count];
			for (int i = 0; i < class1Count; i++)
			{
				// The records form a class1Count by class2Count grid, read row by row. Each
				// PairClass1Record consumes class2Count pairs of value records from position.
				class1Records[i] = new PairClass1Record(ref position, table, class2Count, format1, format2);
			}
			lookup.usedGlyphs.Add(coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 2; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return coverage != null && coverage.GetCoverageIndex(glyphId) > -1;
		}

		private static int ClassOf(IClassDefinition classDef, int glyph)
		{
			// Glyphs a class definition does not list are class 0.
			int glyphClass = classDef == null ? 0 : classDef.GetClass(glyph);
			// A negative result from GetClass is also mapped to class 0.
			return glyphClass < 0 ? 0 : glyphClass;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			if (coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint) < 0)
			{
				return false;
			}
			int second = SubtableHelper.NextGlyph(context);
			if (second < 0)
			{
				return false;
			}
			int class1 = ClassOf(classDef1, buffer.Info[buffer.Idx].CodePoint);
			int class2 = ClassOf(classDef2, buffer.Info[second].CodePoint);
			// A class outside the grid read from the table gives no match instead of an index
			// error.
			if (class1 >= class1Records.Length || class2 >= class1Records[class1].Class2Records.Length)
			{
				return false;
			}
			PairClass2Record record = class1Records[class1].Class2Records[class2];
			SubtableHelper.AddValue(buffer.Info[buffer.Idx], record.Value1);
			SubtableHelper.AddValue(buffer.Info[second], record.Value2);
			// A second glyph whose value format is 0 is not passed, so it can start the next pair;
			// otherwise both glyphs are passed.
			SubtableHelper.AdvanceTo(buffer, format2 != 0 ? second + 1 : second);
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}

	/// <summary>
	/// GPOS mark-to-mark attachment: a mark is placed on the anchor of the mark before it.
	/// </summary>
	internal class ChainContextSubstitution : ISubTable
	{
		private readonly ICoverageTable mark1Coverage;

		private readonly ICoverageTable mark2Coverage;

		private readonly int classCount;

		private readonly MarkArray mark1Array;

		private readonly Mark2Array mark2Array;

		internal ChainContextSubstitution(int offset, GposTable table, LookupTable lookup)
		{
			mark1Coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 2), table);
			mark2Coverage = LookupSubtableFactory.CreateCoverage(offset + table.ReadUInt16(offset + 4), table);
			// classCount is the number of mark classes. Each Mark2Array record holds one anchor
			// per class.
			classCount = table.ReadUInt16(offset + 6);
			mark1Array = new MarkArray(offset + table.ReadUInt16(offset + 8), table);
			mark2Array = new Mark2Array(offset + table.ReadUInt16(offset + 10), classCount, table);
			// Only mark1Coverage is registered; the coverage of the preceding mark is consulted
			// only inside Apply2.
			lookup.usedGlyphs.Add(mark1Coverage);
		}

		int ISubTable.SubTableSubFormat
		{
			get { return 1; }
		}

		bool ISubTable.IsApplicable(int glyphId)
		{
			return mark1Coverage != null && mark1Coverage.GetCoverageIndex(glyphId) > -1;
		}

		bool ISubTable.Apply2(LookupContext context)
		{
			TextShaping.GlyphBuffer buffer = context.Shape_context.Buffer;
			int mark1 = mark1Coverage.GetCoverageIndex(buffer.PeekGlyph(0).CodePoint);
			// At Idx 0 there is no preceding glyph to attach to.
			if (mark1 < 0 || mark1 >= mark1Array.MarkRecords.Length || buffer.Idx == 0)
			{
				return false;
			}
			// The glyph before, with base glyphs and ligatures not skipped, must be a mark.
			ContextMatcher matcher = context.ForwardSet;
			matcher.Reset(buffer.Idx, 1, false);
			// The flag given to the matcher is MaxDepth with the ClassFlags.Mask14 bits cleared.
			matcher.SetLookupFlag((ClassFlags)(context.MaxDepth & ~(int)ClassFlags.Mask14));
			if (!matcher.PreviousMatch())
			{
				return false;
			}
			// j is the preceding mark's index in Info. It is used for the anchor lookup and for
			// the attachment distance.
			int j = matcher.Position;
			GlyphInfo previous = buffer.Info[j];
			if ((GlyphInfoHelper.GetGlyphProps(previous) & 8) == 0)
			{
				return false;
			}
			GlyphInfo current = buffer.Info[buffer.Idx];
			int id1 = GlyphInfoHelper.GetLigatureId(current);
			int id2 = GlyphInfoHelper.GetLigatureId(previous);
			int component1 = GlyphInfoHelper.GetLigatureComponent(current);
			int component2 = GlyphInfoHelper.GetLigatureComponent(previous);
			// If both ligature ids are equal, the marks match when neither belongs to a ligature
			// (id 0) or both sit on the same component. If the ids differ, one of them must have a
			// nonzero id with component 0. For example, ids 3 and 3 with components 2 and 1 fail,
			// while id1 0 against id2 5 with component2 0 passes.
			bool sameComponent = id1 == id2 ? (id1 == 0 || component1 == component2)
				: (id1 > 0 && component1 == 0) || (id2 > 0 && component2 == 0);
			if (!sameComponent)
			{
				return false;
			}
			int mark2 = mark2Coverage.GetCoverageIndex(previous.CodePoint);
			int markClass = mark1Array.MarkRecords[mark1].ClassIndex;
			// The class must lie below classCount, because each Mark2 record has only that many
			// anchors.
			if (mark2 < 0 || mark2 >= mark2Array.Mark2Records.Length || markClass < 0 || markClass >= classCount)
			{
				return false;
			}
			IGlyphPoint mark2Anchor = mark2Array.Mark2Records[mark2].Mark2Anchor[markClass];
			// A Mark2 record can have no anchor for this class, and then no attachment is made.
			if (mark2Anchor == null)
			{
				return false;
			}
			IGlyphPoint mark1Anchor = mark1Array.MarkRecords[mark1].MarkAnchor;
			// The offset moves the current mark's anchor onto the preceding mark's anchor. Anchors
			// (300, 500) and (50, -20) give an offset of (250, 520).
			current.x_offset = mark2Anchor.XCoordinate - mark1Anchor.XCoordinate;
			current.y_offset = mark2Anchor.YCoordinate - mark1Anchor.YCoordinate;
			current.Attach_type = 1;
			// The chain is stored as a negative distance back to the mark attached to: j 4 and Idx
			// 6 give -2.
			current.Attach_chain = j - buffer.Idx;
			// Records on the buffer that at least one glyph now carries an attachment.
			buffer.Scratch_flags |= BufferFlags.HasGposAttachment;
			buffer.CopyAndAdvance();
			return true;
		}

		bool ISubTable.ApplyBackward2(GlyphRun run)
		{
			return false;
		}
	}
}
