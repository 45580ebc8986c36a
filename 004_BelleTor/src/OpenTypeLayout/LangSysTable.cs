/*
 * Parses a language-system table into a required feature index and a list of feature indices,
 * reading every value from the layout table during construction.
 */
using TextShaping;
using Fonts;

namespace OpenTypeLayout
{
    internal class LangSysTable
    {
        internal LangSysTable(int offset, LayoutTable table)
        {
            // The pre-increment skips the table's first 2-byte field. The required index therefore
            // comes from offset+2 and the count from offset+4.
            reqFeatureIndex = (ushort)table.ReadUInt16(offset += 2);
            ushort featureCount = (ushort)table.ReadUInt16(offset += 2);
            // Step past the count so the index array starts at offset+6. A count of zero gives an
            // empty array.
            offset += 2;
            featureIndex = new ushort[featureCount];
            for (int i = 0; i < featureCount; ++i)
            {
                featureIndex[i] = (ushort)table.ReadUInt16(offset);
                offset += 2;
            }
        }

        internal ushort ReqFeatureIndex
        {
            get { return reqFeatureIndex; }
        }

        internal ushort[] FeatureIndex
        {
            get { return featureIndex; }
        }

        ushort reqFeatureIndex;
        ushort[] featureIndex;
    }
}
