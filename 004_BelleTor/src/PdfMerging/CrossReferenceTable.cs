/*
 * Builds a table of cross-reference entries, indexed by object number, by walking a file's chain
 * of xref tables and xref streams through a PdfObjectSource. Load starts the walk in ReadXref,
 * which hands each section to ReadXrefTable or ReadXrefStream. Those seek to any XRefStm or
 * previous-section position, record it in xrefPositions and recurse back into ReadXref. After the
 * walk the positions are sorted and given to ObjectCache to bound each uncompressed entry, and the
 * ID and encryption dictionary build the document's security handler. The Set methods and AddEntry
 * only fill empty slots, so the value from the section read first is the one kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PdfMerging
{
    internal class CrossReferenceTable : DocumentScopedBase
    {
        /// <summary>
        /// Stays null until EnsureCapacity runs, so AddEntry, SetEntry and Length need
        /// EnsureCapacity to have been called first.
        /// </summary>
        private ObjectStore[] entries;
        private ObjectCache objectCache = new ObjectCache();
        private PdfObject2 security;
        private IndirectReference root;
        private PdfObject2 info;
        private PdfObject2 idObject;
        private StringObjectBase idString;
        private int tableEntrySize;
        private int trailerEntries;
        /// <summary>
        /// Starts at Int32.MaxValue so the first section's first object number always replaces it
        /// through the smaller-than test in ReadXrefTable.
        /// </summary>
        private int firstObject = Int32.MaxValue;
        /// <summary>
        /// One-shot handle: SetManagerState stores it and the next GetManagerState returns and
        /// clears it.
        /// </summary>
        private Pdf.Parsing.ObjectHandle pendingHandle;
        private bool passwordCheck;
        private long lastXRefPosition;
        private long lastEofPosition;
        /// <summary>
        /// Previous-section positions already followed, stored as int, used to stop a chain that
        /// loops back on itself.
        /// </summary>
        private ArrayList visitedPositions = new ArrayList();

        internal CrossReferenceTable(Core.BelleTor.Merger.MergeDocument doc) : base(doc)
        {
        }

        internal void Load(Pdf.Parsing.PdfObjectSource source)
        {
            DocumentReaderBase reader = new DocumentReaderBase(Document);
            ReadXref(source, reader);
            // ObjectCache.SetMaximumLengths walks the positions in step with offsets sorted
            // ascending, so the list must be sorted first.
            xrefPositions.Sort();
            objectCache.SetMaximumLengths(xrefPositions);
            if (idObject != null)
            {
                // The first string of the ID array is kept as idString and passed to the security
                // handler.
                PdfArray idArray = (PdfArray)idObject.Resolve();
                idString = (StringObjectBase)idArray[0];
            }
            // FileTrailer has the same value as Null, so a security entry that is a null object
            // creates no handler.
            if (security != null && security.PdfObjectType != PdfObjectKind.FileTrailer)
            {
                PdfDictionary encryptDictionary = (PdfDictionary)security.Resolve();
                Document.Security = ImageCodecs.SecurityHandler.Create(encryptDictionary, Document.Password, idString, passwordCheck);
            }
            lastXRefPosition = source.LastXRefPosition;
        }

        private List<long> xrefPositions = new List<long>();

        internal bool PasswordCheck
        {
            set
            {
                passwordCheck = value;
            }
        }

        internal StringObjectBase IDString
        {
            get
            {
                return idString;
            }
        }

        internal List<long> XrefPositions
        {
            get
            {
                return xrefPositions;
            }
        }

        internal long LastXRefPosition
        {
            get
            {
                return lastXRefPosition;
            }
        }

        internal long LastEofPosition
        {
            get
            {
                return this.lastEofPosition;
            }
            set
            {
                this.lastEofPosition = value;
            }
        }

        internal int Length
        {
            get
            {
                return entries.Length;
            }
        }

        internal IndirectReference Root
        {
            get
            {
                return root;
            }
        }

        internal PdfObject2 Info
        {
            get
            {
                return info;
            }
        }

        internal PdfObject2 Security
        {
            get
            {
                return security;
            }
        }

        /// <summary>
        /// Returns a handle stored by SetManagerState once; otherwise it falls back to the document
        /// manager's handle.
        /// </summary>
        internal override Pdf.Parsing.ObjectHandle GetManagerState()
        {
            if (pendingHandle != null)
            {
                Pdf.Parsing.ObjectHandle handle = pendingHandle;
                pendingHandle = null;
                return handle;
            }

            return Document.Manager.GetHandle();
        }

        internal override void SetManagerState(Pdf.Parsing.ObjectHandle handle)
        {
            pendingHandle = handle;
        }

        internal void SetSecurity(PdfObject2 value)
        {
            if (security == null)
            {
                security = value;
            }
        }

        internal void SetRoot(IndirectReference value)
        {
            if (root == null)
            {
                root = value;
            }
        }

        internal void SetInfo(PdfObject2 value)
        {
            if (info == null)
            {
                info = value;
            }
        }

        internal void SetId(PdfObject2 value)
        {
            if (idObject == null)
            {
                idObject = value;
            }
        }

        /// <summary>
        /// An object header at the current position means an xref stream; a matching table entry
        /// means a classic table read with no limit.
        /// </summary>
        private void ReadXref(Pdf.Parsing.PdfObjectSource source, DocumentReaderBase reader)
        {
            if (source.IsXrefStream)
            {
                Document.XrefTable = false;
                ReadXrefStream(source, reader);
            }
            else if (source.PeekXrefEntry(false))
            {
                Document.XrefTable = true;
                ReadXrefTable(source, reader, int.MaxValue);
            }
            else
            {
                // ReadCount returns how far back the xref keyword was, and that value becomes the
                // limit for the table read; -1 is rejected with an exception.
                int position = source.ReadCount();
                if (position != -1)
                {
                    Document.XrefTable = true;
                    ReadXrefTable(source, reader, position);
                }
                else
                {
                    throw new Core.BelleTor.Merger.MergeException("Invalid xref position present.");
                }
            }
        }

        internal void ReadXrefTable(Pdf.Parsing.PdfObjectSource source, DocumentReaderBase reader, int limit)
        {
            // Counts every classic table section read across the whole chain.
            trailerEntries++;
            XRefSectionReader sectionReader = new XRefSectionReader(this);
            long XRefStmPostion = sectionReader.ReadTrailer(source, reader, limit);
            // Keeps the largest entry size seen over all sections.
            if (sectionReader.TableEntrySize > tableEntrySize)
            {
                tableEntrySize = sectionReader.TableEntrySize;
            }

            if (firstObject > sectionReader.XRefFirstObject)
                firstObject = sectionReader.XRefFirstObject;

            // A hybrid file's XRefStm is read before the previous section, and only when it lies
            // inside the data.
            if (sectionReader.XRefStm > 0L && sectionReader.XRefStm < source.Reader.Length)
            {
                source.SeekTo(sectionReader.XRefStm);
                if (source.IsXrefStream)
                {
                    ReadXref(source, reader);
                }
                else
                {
                    throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref position invalid");
                }
            }

            if (XRefStmPostion > 0L && XRefStmPostion < source.Reader.Length)
            {
                // Repeats are only counted when the visit count is a multiple of five; at that
                // point a position already present three or more times throws. For example, with
                // ten visits that include the position three times, the count is 3 and the
                // exception follows.
                if (visitedPositions.Count % 5 == 0)
                {
                    short count = 0;

                    for (int i = 0; i < visitedPositions.Count; i++)
                    {
                        if ((int)visitedPositions[i] == XRefStmPostion)
                            count++;
                    }

                    if (count > 2)
                    {
                        throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref positions are repeated");
                    }
                }

                visitedPositions.Add((int)XRefStmPostion);
                xrefPositions.Add(XRefStmPostion);
                source.SeekTo(XRefStmPostion);
                ReadXref(source, reader);
            }
        }

        /// <summary>
        /// The position the stream reader returns is this stream's previous section, and it is
        /// followed after any XRefStm.
        /// </summary>
        internal void ReadXrefStream(Pdf.Parsing.PdfObjectSource source, DocumentReaderBase reader)
        {
            XRefStreamReader streamReader = new XRefStreamReader(this);
            long XRefStmPosition = streamReader.ReadStream(source, reader);
            // IndexOf and LastIndexOf differ only when the position is already present at least
            // twice, so a third arrival throws.
            if (XRefStmPosition > 0L && visitedPositions.IndexOf((int)XRefStmPosition) != visitedPositions.LastIndexOf((int)XRefStmPosition))
            {
                throw new Core.BelleTor.Merger.MergeException("Invalid PDF File. Xref positions are repeated");
            }
            visitedPositions.Add((int)XRefStmPosition);

            if (streamReader.XRefStm > 0L)
            {
                xrefPositions.Add(streamReader.XRefStm);
                source.SeekTo(streamReader.XRefStm);
                ReadXref(source, reader);
            }

            if (XRefStmPosition > 0L)
            {
                xrefPositions.Add(XRefStmPosition);
                source.SeekTo(XRefStmPosition);
                ReadXref(source, reader);
            }
        }

        /// <summary>
        /// Keeps only the first entry for an object number. Uncompressed entries also go to
        /// objectCache so that Load can give them a MaximumLength.
        /// </summary>
        internal void AddEntry(ObjectReference entry, long objectNumber)
        {
            if (entries[objectNumber] == null)
            {
                entries[objectNumber] = entry;
                objectCache.Add(entry);
            }
        }

        /// <summary>
        /// Compressed entries are not added to objectCache, so they never get a MaximumLength.
        /// </summary>
        internal void AddEntry(CompressedObject entry, long objectNumber)
        {
            if (entries[objectNumber] == null)
            {
                entries[objectNumber] = entry;
            }
        }

        /// <summary>
        /// Grows to maxObjectNumber + 1 slots and copies the existing entries over. For example, 10
        /// slots and a maximum of 15 give 16 slots.
        /// </summary>
        internal void EnsureCapacity(long maxObjectNumber)
        {
            if (entries == null)
            {
                entries = new ObjectStore[maxObjectNumber + 1L];
                objectCache.EnsureCapacity(entries.Length);
                return;
            }

            if (maxObjectNumber >= (long)entries.Length)
            {
                ObjectStore[] larger = new ObjectStore[maxObjectNumber + 1L];
                entries.CopyTo(larger, 0);
                entries = larger;
                objectCache.EnsureCapacity(larger.Length);
            }
        }

        public ObjectStore this[long objectNumber]
        {
            get
            {
                // An out-of-range number returns null instead of throwing, the same as an object
                // with no entry.
                if (objectNumber < 0L || objectNumber >= (long)entries.Length)
                {
                    return null;
                }

                return entries[objectNumber];
            }
        }

        public ObjectStore this[IndirectReference reference]
        {
            get
            {
                return this[(long)reference.ObjectNumber];
            }
        }

        internal int XRefTableEntrySize
        {
            get
            {
                return tableEntrySize;
            }
        }

        internal int TrailerEntries
        {
            get
            {
                return trailerEntries;
            }
        }

        internal int XRefFirstObject
        {
            get
            {
                return firstObject;
            }
        }

        /// <summary>
        /// Overwrites the slot unconditionally and skips objectCache, unlike AddEntry.
        /// </summary>
        internal void SetEntry(int objectNumber, ObjectStore entry)
        {
            entries[objectNumber] = entry;
        }
    }
}
