/*
 * Reads a cross-reference stream. ReadStream parses the stream object and walks its dictionary,
 * which fills the table's document-level entries and the local size, index, widths, predictor,
 * Prev and XRefStm values. It then picks an entry decoder from the filter flags and predictor, and
 * that decoder adds the entries to the shared CrossReferenceTable. The dictionary must be read
 * before decoding, because the decoders are built from those values. The returned Prev offset is
 * -1 when the dictionary has none.
 */
using Pdf.Parsing;
using Core.BelleTor.Merger;

namespace PdfMerging
{
    internal class XRefStreamReader
    {
        private CrossReferenceTable xrefTable;
        private long prevOffset = -1;
        private int size = -1;
        
        private PdfArray index;
        
        private PdfArray widths;
        
        /// <summary>
        /// Stays 1 when the decode parameters name no predictor, which selects PredictedFlateStream
        /// for a compressed stream.
        /// </summary>
        private int predictor = 1;
        
        private long xrefStm = -1;
        
        internal XRefStreamReader(CrossReferenceTable table)
        {
            this.xrefTable = table;
        }
        internal long ReadStream(PdfObjectSource source, DocumentReaderBase documentReader)
        {
            StreamObject streamObject = source.ReadStream(documentReader);
            this.ReadDictionary(streamObject.Head);
            this.DecodeEntries(source.Reader, streamObject);
            return this.prevOffset;
        }
        
        
        /// <summary>
        /// For a compressed stream, the predictor chooses the decoder: 2 selects
        /// TiffPredictorFilter, 1 selects PredictedFlateStream, and any value of 10 or more, such
        /// as 12, selects PngPredictorDecoder. The three tests cannot overlap, so at most one
        /// applies. Any other predictor, or an uncompressed stream that is LZW or ASCII85 encoded,
        /// leaves decoder null and raises MergeException.
        /// </summary>
        private void DecodeEntries(ObjectHandle handle, StreamObject streamObject)
        {
            byte[] data = streamObject.GetEncodedData();
            PredictorBase decoder = null;
            if (streamObject.IsZipped == true)
            {
                if (this.predictor >= 10)
                {
                    decoder = new PngPredictorDecoder(data, 0, data.Length, this.size, this.index, this.widths);
                }
                if (this.predictor == 2)
                {
                    decoder = new TiffPredictorFilter(data, 0, data.Length, this.size, this.index, this.widths);
                }
                if (this.predictor == 1)
                {
                    decoder = new PredictedFlateStream(data, 0, data.Length, this.size, this.index, this.widths);
                }
            }
            else
            {
                if (streamObject.IsLZWEncoded == false && streamObject.IsAscii85Encoded == false)
                {
                    decoder = new PassThroughFilter(data, 0, this.size, this.index, this.widths);
                }
            }
            if (decoder == null)
            {
                throw new MergeException("Invalid XRef Stream Filter Specified.");
            }
            decoder.LoadEntries(handle, this.xrefTable);
        }
        
        private void ReadDictionary(EntryNode head)
        {
            // Keys are told apart by the integer from GetNameHash, and keys matching no case are
            // ignored. When a key repeats, the later entry overwrites the earlier value. The casts
            // throw InvalidCastException when an entry has a different object type.
            for (EntryNode entry = head; entry != null; entry = entry.Next)
            {
                switch (entry.Key.GetNameHash())
                {
                    case 580:
                        this.xrefTable.SetId(entry.Value);
                        break;
                    case 2550191:
                        this.xrefTable.SetInfo(((IndirectReference)entry.Value));
                        break;
                    case 4401526:
                        this.prevOffset = ((NumberObjectBase)entry.Value).GetLongValue();
                        break;
                    case 4914164:
                        this.xrefTable.SetRoot(((IndirectReference)entry.Value));
                        break;
                    case 5152421:
                        this.size = ((NumberObjectBase)entry.Value).GetIntValue();
                        break;
                    case 23:
                        this.widths = ((PdfArray)entry.Value);
                        break;
                    case 96088205:
                        this.xrefTable.SetSecurity(entry.Value);
                        break;
                    case 163203448:
                        this.index = ((PdfArray)entry.Value);
                        break;
                    case 407524542:
                        this.xrefStm = ((NumberObjectBase)entry.Value).GetLongValue();
                        break;
                    case 567551866:
                        this.ReadDecodeParms(((PdfDictionary)entry.Value));
                        break;
                    default:
                        break;
                }
            }
        }
        
        private void ReadDecodeParms(PdfDictionary parms)
        {
            // Only the first entry with the matching hash is used, and the loop stops there;
            // without one, the predictor stays at 1.
            EntryNode entry = parms.Head;
            while (entry != null)
            {
                if (entry.Key.GetNameHash() == 272962267)
                {
                    this.predictor = ((NumberObjectBase)entry.Value).GetIntValue();
                    break;
                }
                entry = entry.Next;
            }
        }
        ///
        ///Returns the location in the PDF file of another XRef Stream containing another fragment of the
        ///cross-reference table. 
        internal long XRefStm
        {
            get { return this.xrefStm; }
        }
    }
}
