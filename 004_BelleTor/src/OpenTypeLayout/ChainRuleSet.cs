/*
 * Reads a count of rule offsets, each relative to the set's start, and parses every rule right
 * away into the rules array.
 */
using Fonts;

namespace OpenTypeLayout {
	internal class ChainRuleSet {
	
		internal ChainRule[] rules;
	
		internal ChainRuleSet(int offset, GposTable table)
		{
			int start = offset;
			ushort count = (ushort)table.ReadUInt16(offset);
			offset += 2;
			this.rules = new ChainRule[(int)count];
			for (int i = 0; i < (int)count; i++) {
				int ruleOffset = start + table.ReadUInt16(offset);
				this.rules[i] = new ChainRule(ruleOffset, table);
				offset += 2;
			}
		}
	}
}
