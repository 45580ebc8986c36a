using System.Collections.Generic;

namespace PdfMerging
{
    /// <summary>
    /// Collects the uncompressed entries of a cross-reference table and, once every section is
    /// read, gives each the room up to the next object or cross-reference section.
    /// </summary>
    internal class ObjectCache
    {
        private List<ObjectReference> entries = new List<ObjectReference>();

        internal void Add(ObjectReference entry)
        {
            entries.Add(entry);
        }

        internal void EnsureCapacity(int capacity)
        {
            if (capacity > entries.Capacity)
            {
                entries.Capacity = capacity;
            }
        }

        /// <summary>
        /// xrefPositions must be sorted. An entry with offset 0 (a duplicate of the next entry's
        /// offset) keeps -5 and reads as missing.
        /// </summary>
        internal void SetMaximumLengths(List<long> xrefPositions)
        {
            entries.Sort((a, b) => a.Offset.CompareTo(b.Offset));
            int xref = 0;
            for (int i = 0; i < entries.Count; i++)
            {
                ObjectReference entry = entries[i];
                if (entry.Offset <= 0L)
                {
                    entry.MaximumLength = -5L;
                    continue;
                }
                long end = long.MaxValue;
                if (i + 1 < entries.Count)
                {
                    end = entries[i + 1].Offset;
                }
                while (xref < xrefPositions.Count && xrefPositions[xref] <= entry.Offset)
                {
                    xref++;
                }
                if (xref < xrefPositions.Count && xrefPositions[xref] < end)
                {
                    end = xrefPositions[xref];
                }
                if (end == long.MaxValue)
                {
                    end = entry.Reader.Length;
                }
                long room = end - entry.Offset;
                entry.MaximumLength = room > int.MaxValue ? int.MaxValue : room;
            }
        }
    }
}
