/*
 * Parses one chained context rule from its offset as four consecutive counted arrays: backtrack
 * values, input values, look-ahead values and lookup records. The stored input count includes the
 * first glyph, so only count minus one values are read, and a stored count of 0 gives an empty
 * array. Each lookup record takes four bytes and is parsed by SubstLookupRecord.
 */
using Fonts;

namespace OpenTypeLayout {
	internal class ChainRule {
	
		internal ushort[] backtrack;
	
		internal ushort[] input;
	
		internal ushort[] lookAhead;
	
		internal SubstLookupRecord[] lookupRecords;
	
		internal ChainRule(int offset, GposTable table)
		{
			ushort backtrackCount = (ushort)table.ReadUInt16(offset);
			offset += 2;
			this.backtrack = new ushort[(int)backtrackCount];
			for (int i = 0; i < (int)backtrackCount; i++) {
				this.backtrack[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
			ushort inputCount = (ushort)table.ReadUInt16(offset);
			offset += 2;
			this.input = new ushort[inputCount > 0 ? inputCount - 1 : 0];
			for (int i = 0; i < (int)inputCount - 1; i++) {
				this.input[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
			ushort lookAheadCount = (ushort)table.ReadUInt16(offset);
			offset += 2;
			this.lookAhead = new ushort[(int)lookAheadCount];
			for (int i = 0; i < (int)lookAheadCount; i++) {
				this.lookAhead[i] = (ushort)table.ReadUInt16(offset);
				offset += 2;
			}
			ushort recordCount = (ushort)table.ReadUInt16(offset);
			offset += 2;
			this.lookupRecords = new SubstLookupRecord[(int)recordCount];
			for (int i = 0; i < (int)recordCount; i++) {
				this.lookupRecords[i] = new SubstLookupRecord(offset, table);
				offset += 4;
			}
		}
	}
}
