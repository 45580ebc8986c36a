/*
 * Reads a trailer dictionary by walking its entries and sorting them by key hash: document-wide
 * values go straight to the table passed in, while the chain and size values stay here for the
 * caller.
 */
namespace PdfMerging
{
    /// <summary>
    /// The trailer of a cross-reference section: hands Root, Info, Encrypt and ID to the table
    /// (the newest section read first wins) and keeps Prev, XRefStm and Size.
    /// </summary>
    internal class TrailerDictionary
    {
        /// <summary>
        /// -1 marks an absent entry here and in xrefStm; size stays 0 when its entry is absent.
        /// </summary>
        private long prev = -1L;

        private long xrefStm = -1L;

        private int size;

        internal void Load(PdfDictionary dictionary, CrossReferenceTable table)
        {
            for (EntryNode entry = dictionary.Head; entry != null; entry = entry.Next)
            {
                // The labels are the hashes GetObjectNumber returns for the keys, so matching
                // needs no string compare; keys with no case are ignored, and a value of another
                // type than its cast expects throws InvalidCastException.
                switch (entry.Key.GetObjectNumber())
                {
                    case 580:
                        table.SetId(entry.Value);
                        break;
                    case 2550191:
                        table.SetInfo(entry.Value);
                        break;
                    case 4401526:
                        prev = ((NumberObjectBase)entry.Value).GetLongValue();
                        break;
                    case 4914164:
                        table.SetRoot((IndirectReference)entry.Value);
                        break;
                    case 5152421:
                        size = ((NumberObjectBase)entry.Value).GetIntValue();
                        break;
                    case 96088205:
                        table.SetSecurity(entry.Value);
                        break;
                    case 407524542:
                        xrefStm = ((NumberObjectBase)entry.Value).GetLongValue();
                        break;
                }
            }
        }

        internal long Prev
        {
            get { return prev; }
        }

        internal long XRefStm
        {
            get { return xrefStm; }
        }

        internal int TableEntrySize
        {
            get { return size; }
        }
    }
}
