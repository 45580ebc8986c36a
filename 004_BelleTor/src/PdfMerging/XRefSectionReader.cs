/*
 * Reads one classic cross-reference section. XRefSubsectionReader fills the shared table from the
 * current source position, and then the trailer dictionary that follows is read. Its Prev, XRefStm
 * and TableEntrySize values are kept, and Prev is returned so a caller can move on to an earlier
 * section. XRefStm stays -1 until ReadTrailer sets it.
 */
using Pdf.Parsing;


namespace PdfMerging
{
    internal class XRefSectionReader
    {
        private CrossReferenceTable xrefTable;

        private int xrefFirstObject;

        private int tableEntrySize;

        private long xrefStm = -1;

        internal XRefSectionReader(CrossReferenceTable table)
        {
            this.xrefTable = table;
        }

        internal long ReadTrailer(PdfObjectSource source, DocumentReaderBase documentReader, int sourceIndex)
        {
            XRefSubsectionReader subsectionReader = new XRefSubsectionReader(source);
            subsectionReader.ReadSubsections(this.xrefTable, sourceIndex);
            this.xrefFirstObject = subsectionReader.XRefFirstObject;
            TrailerDictionary trailer = source.ReadObject(this.xrefTable, documentReader);

            long completewithprevrefoffset = trailer.Prev;
            xrefStm = trailer.XRefStm;
            tableEntrySize = trailer.TableEntrySize;
            return completewithprevrefoffset;
        }

        internal long XRefStm
        {
            get { return this.xrefStm; }
        }

        
        internal int TableEntrySize
        {
            get { return this.tableEntrySize; }
        }

        
        internal int XRefFirstObject
        {
            get { return this.xrefFirstObject; }
        }
    }
}
