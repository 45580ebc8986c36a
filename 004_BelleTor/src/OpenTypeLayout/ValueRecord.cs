/*
 * Reads one positioning value record from a GPOS table at a running offset and keeps its placement
 * and advance adjustments. Format bits 1, 2, 4 and 8 choose which of four 16-bit fields are
 * present, in that order. Bits 16 to 128 each stand for a further 16-bit field that is skipped
 * without being stored. The offset is passed by ref so a caller can read consecutive records.
 */
namespace OpenTypeLayout
{
    internal class ValueRecord
    {
        /// <summary>
        /// A field stays 0 when its format bit is clear; the short cast makes the raw unsigned read
        /// signed, so 0xFFFF becomes -1.
        /// </summary>
        short xPlacement;
        short yPlacement;
        short xAdvance; 
        short yAdvance;
        //
        // Summary:
        //     Reads the value record at the offset and moves the offset past it (constructor) 
        internal ValueRecord(ref int offset, Fonts.GposTable table, LookupFlags format)
        {
            // The checks must stay in bit order because the fields are packed that way; for
            // example, format 5 reads xPlacement at offset and xAdvance at offset+2, and leaves
            // offset advanced by 4.
            if ((format & (LookupFlags)1) == (LookupFlags)1)
            {
                //Updating X Placement
                xPlacement = (short)(table.ReadUInt16Raw(offset));
                offset += 2;
            }
            if ((format & (LookupFlags)2) == (LookupFlags)2)
            {
                //Updating Y Placement
                yPlacement = (short)(table.ReadUInt16Raw(offset));
                offset += 2;
            }
            if ((format & (LookupFlags)4) == (LookupFlags)4)
            {
                //Updating X Advance
                xAdvance = (short)(table.ReadUInt16Raw(offset));
                offset += 2;
            }
            if ((format & (LookupFlags)8) == (LookupFlags)8)
            {
                //Updating Y Advance
                yAdvance = (short)(table.ReadUInt16Raw(offset));
                offset += 2;
            }
            // These fields are not read, but offset must still pass them or the next record would
            // start misaligned.
            if ((format & (LookupFlags)16) == (LookupFlags)16) { offset += 2; }
            if ((format & (LookupFlags)32) == (LookupFlags)32) { offset += 2; }
            if ((format & (LookupFlags)64) == (LookupFlags)64) {  offset += 2; }
            if ((format & (LookupFlags)128) == (LookupFlags)128) {    offset += 2; }
        }
        /// <summary>
        /// The getters widen the stored shorts to int.
        /// </summary>
        internal int XPlacement
        {
            get
            {
                return xPlacement;
            }
        }
        internal int YPlacement
        {
            get
            {
                return yPlacement;
            }
        }
        internal int XAdvance
        {
            get
            {
                return xAdvance;
            }
        }
        internal int YAdvance
        {
            get
            {
                return yAdvance;
            }
        }
    }
}
