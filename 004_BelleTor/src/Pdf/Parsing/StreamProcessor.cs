using PdfMerging;

namespace Pdf.Parsing
{
    /// <summary>
    /// Builds the cross-reference table of a file read in segments: the counterpart of
    /// DocumentParser (which works on a file held in memory), over a PdfStreamParser.
    /// </summary>
    internal class StreamProcessor : PdfObjectSource
    {
        private readonly PdfStreamParser parser;

        private long lastXrefPosition;

        internal StreamProcessor(PdfStreamParser parser)
        {
            this.parser = parser;
        }

        internal void Process()
        {
            Parse();
        }

        internal override void Parse()
        {
            parser.Document.SetVersion(parser.GetSegmentCount());
            lastXrefPosition = parser.ReadStartXref();
            parser.Document.IndirectObjects.Load(this);
        }

        internal override long LastXRefPosition
        {
            get { return lastXrefPosition; }
        }

        internal override bool IsXrefStream
        {
            get { return parser.IsObjectHeader(); }
        }

        internal override bool PeekXrefEntry(bool isStream)
        {
            return parser.MatchXrefEntry(isStream);
        }

        /// <summary>
        /// isStream marks the look one entry past a subsection: nothing is consumed then.
        /// Returns -1 for a free entry.
        /// </summary>
        internal override long ReadXrefOffset(bool isStream)
        {
            if (isStream)
            {
                return -1L;
            }
            return parser.ReadXrefEntry();
        }

        internal override void SkipXrefEntry()
        {
            parser.SkipXrefHeader();
        }

        internal override void SkipKeyword()
        {
            parser.Advance(4);
        }

        internal override void SeekTo(long target)
        {
            parser.SeekXref(target);
        }

        /// <summary>
        /// Looks back for the "xref" keyword and stays on it; returns how far back it was.
        /// </summary>
        internal override int ReadCount()
        {
            int distance = parser.FindXrefKeyword();
            parser.Advance(1);
            return distance + 1;
        }

        internal override StreamObject ReadStream(DocumentReaderBase documentReader)
        {
            return parser.ReadTypedDictionary(documentReader);
        }

        internal override TrailerDictionary ReadObject(CrossReferenceTable table, DocumentReaderBase documentReader)
        {
            return parser.ReadTrailer(table, documentReader);
        }

        internal override ObjectHandle Reader
        {
            get { return parser; }
        }

        internal override bool IsNumber
        {
            get { return parser.CurrentIsNumber; }
        }

        internal override int ReadInt()
        {
            parser.SkipWhitespace();
            return parser.ReadInt();
        }

        internal override void SkipWhitespace()
        {
            parser.SkipWhitespace();
        }
    }
}
