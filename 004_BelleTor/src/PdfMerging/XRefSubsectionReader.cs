/*
 * Reads the numbered ranges of a classic cross-reference section into a CrossReferenceTable. The
 * constructor skips the section keyword, and ReadSubsections reads a start and count pair with its
 * entries, repeating while the next token is a number. Slots already filled in the table keep
 * their entry, and the text for them is skipped. The smallest start number seen is exposed as
 * XRefFirstObject.
 */
using Pdf.Parsing;
using Core.BelleTor.Merger;

namespace PdfMerging
{    
    internal class XRefSubsectionReader
    {
        private Pdf.Parsing.PdfObjectSource source;
        private int firstObject = int.MaxValue;

        internal XRefSubsectionReader(PdfObjectSource objectSource)
        {
            this.source = objectSource;
            objectSource.SkipKeyword();
        }

        internal void ReadSubsections(CrossReferenceTable table, int sourceIndex)
        {
            this.ReadSubsection(table, sourceIndex);
            while (this.source.IsNumber == true)
            {
                this.ReadSubsection(table, sourceIndex);
            }
        }

        internal void ReadSubsection(CrossReferenceTable table, int sourceIndex)
        {
            int num = this.source.ReadInt();
            int num2 = this.source.ReadInt();
            if (num == -1 && num2 == -1)
            {
                throw new MergeException("Invalid xref position present.");
            }
            // Rejects negative values and any pair whose end, start + count, would exceed
            // int.MaxValue - 1: start int.MaxValue - 5 with count 5 fails because 5 > 4.
            if (num < 0 || num2 < 0 || num2 > int.MaxValue - 1 - num)
            {
                throw new MergeException("Invalid xref subsection range present.");
            }
            int num3 = num + num2;
            table.EnsureCapacity(num3);
            this.source.SkipWhitespace();
            long num4 = 0;
            // i runs from start through start + count inclusive, and only the last pass sets flag
            // for ReadXrefOffset; a filled slot is skipped with SkipXrefEntry on every pass except
            // that last one.
            for (int i = num; i <= num3; i++)
            {
                bool flag = false;
                if (i == num3)
                {
                    flag = true;
                }
                if (table[i] == null)
                {
                    long p = this.source.ReadXrefOffset(flag);
                    // Offsets of 7 or less are not added, so those slots stay empty.
                    if (p > 7L)
                    {
                        ObjectReference reference = new ObjectReference(this.source.Reader, i, p);
                        reference.SetSourceIndex(sourceIndex);
                        table.AddEntry(reference, (long)i);
                        // When an entry has the same offset as the entry added just before it, and
                        // the earlier index lies past the subsection start, the earlier entry's
                        // offset is reset to 0.
                        if (num4 == p && i - 1 > num)
                        {
                            ((ObjectReference)table[i - 1]).Offset = 0L;
                        }
                        num4 = p;
                    }
                }
                else if (flag == false)
                {
                    this.source.SkipXrefEntry();
                }
            }
            if (this.firstObject > num)
            {
                this.firstObject = num;
            }
        }

        
        internal int XRefFirstObject
        {
            get { return this.firstObject; }
        }
    }
}
