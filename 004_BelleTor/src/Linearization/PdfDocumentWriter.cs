/*
 * Serializes a document into growing in-memory byte buffers, records each indirect object's
 * content as a list of parts in an ObjectTable, and only at the end hands that table to
 * BuildDocument and writes the linearized result out. Draw runs the whole sequence, while the many
 * Write methods append tokens to BufferBytes at BufferOffset. Bytes between SegmentStart and
 * BufferOffset belong to CurrentObject until FlushSegment turns them into a part. That happens
 * before every reference or stream part and before EnsureCapacity swaps buffers. Objects are
 * bracketed by WriteBeginObject and WriteEndObject, which share currentObjectNumber, currentOrder
 * and currentPageOrder.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;
using Pdf.Parsing;
using Compression.Filters;
using System;
using System.Runtime.InteropServices;

namespace Linearization
{
    internal class PdfDocumentWriter : PdfWriter
    {
        private const int InitialBufferSize = 4096;

        private const int BufferSizeIncrement = 4096;

        /// <summary>
        /// Object number of the first page; page i (0-based) is numbered firstPageObjectNumber + i.
        /// With 3 page tree nodes it is 4, so a 10-page document uses 4 to 13.
        /// </summary>
        private int firstPageObjectNumber;

        /// <summary>
        /// Number the next WriteBeginObject uses. Only WriteEndObject advances it, and it starts at
        /// 0, the entry the Info property reads.
        /// </summary>
        private int currentObjectNumber;

        private ObjectTable objectTable;

        private System.IO.Stream outputStream;

        internal SecuritySettings Security;

        /// <summary>
        /// Built in Draw only when Security is set; otherwise it stays null, and the Encrypter
        /// property then returns null.
        /// </summary>
        private Rc4Encryption encrypter;

        /// <summary>
        /// True after a token that needs a space before the next value. Value writers call
        /// WriteSeparator first and set it afterwards, and delimiters clear it.
        /// </summary>
        internal bool NeedsSeparator;

        /// <summary>
        /// The object whose parts are being collected. It is null between WriteEndObject and the
        /// next WriteBeginObject, and FlushSegment needs it set.
        /// </summary>
        internal IndirectObject CurrentObject;

        /// <summary>
        /// Stamped onto each object at WriteBeginObject. Draw switches it between int.MaxValue - 2
        /// and int.MaxValue - 1, and DrawPages later overrides the page objects' values directly in
        /// the table.
        /// </summary>
        private int currentOrder = int.MinValue;

        /// <summary>
        /// The object most recently closed by WriteEndObject; DrawPages passes it to the page hints
        /// after each page.
        /// </summary>
        private IndirectObject previousObject;

        /// <summary>
        /// Created in Draw, either plain or optimized. Resources returns it, so it is null before
        /// Draw.
        /// </summary>
        private PageTree pageTree;

        /// <summary>
        /// Sixteen bytes from a fresh Guid, so each writer gets its own; it feeds the encrypter and
        /// is exposed through ID.
        /// </summary>
        private byte[] documentId = System.Guid.NewGuid().ToByteArray();

        /// <summary>
        /// Buffers retired by EnsureCapacity, in order, with filledBufferLengths holding how many
        /// bytes of each were used. Room starts at 3 and triples when full.
        /// </summary>
        private byte[][] filledBuffers = new byte[3][];

        private int[] filledBufferLengths = new int[3];

        /// <summary>
        /// Stamped onto each object at WriteBeginObject and set through
        /// CurrentIndirectObjectPageOrder. The stream writers OR 128 into the current object's
        /// value.
        /// </summary>
        private byte currentPageOrder;

        /// <summary>
        /// Current buffer. EnsureCapacity replaces it with a new array instead of growing it, and
        /// keeps the old one in filledBuffers.
        /// </summary>
        internal byte[] BufferBytes = new byte[4096];

        /// <summary>
        /// Size of the next buffer, growing by 4096 per swap: 8192, 12288, 16384 and so on, unless
        /// a single request needs more.
        /// </summary>
        private int nextBufferSize = 8192;

        private int filledBufferCount;

        /// <summary>
        /// Next free byte in BufferBytes; every writer advances it after storing bytes.
        /// </summary>
        internal int BufferOffset;

        /// <summary>
        /// Start of the bytes not yet given to CurrentObject. FlushSegment turns
        /// SegmentStart..BufferOffset into a part and moves this up to BufferOffset, and a buffer
        /// swap resets it to 0.
        /// </summary>
        internal int SegmentStart;

        /// <summary>
        /// Bytes of stream data counted by the stream writers; GetTotalLength adds it to
        /// bufferedLength.
        /// </summary>
        internal long StreamBytesWritten;

        /// <summary>
        /// Total capacity of all buffers allocated, starting with the initial 4096. It counts whole
        /// arrays, not the bytes used in them.
        /// </summary>
        private int bufferedLength = 4096;

        /// <summary>
        /// Created in DrawPages, so Pages is null before then and AssignSegments can only run
        /// afterwards.
        /// </summary>
        private PageHintTable pageHints;

        /// <summary>
        /// Only stores the stream, the security settings and an object table sized for the page
        /// count; nothing is written until Draw.
        /// </summary>
        internal PdfDocumentWriter(System.IO.Stream stream, PdfResources document) : base(document)
        {
            this.outputStream = stream;
            this.Security = document.Security;
            this.objectTable = new ObjectTable(this.Document.Pages.Count);
        }

        public override ResourceRegistry Resources
        {
            get
            {
                return this.pageTree;
            }
        }

        /// <summary>
        /// Runs the whole output in a fixed order. It sets up encryption, numbers the pages and
        /// writes the header, then draws info, tree, pages, catalog, resources and the encryption
        /// object into buffers. Last it builds the linearized layout and writes it.
        /// </summary>
        public override void Draw()
        {
            // Encryption needs the license check and an encrypter tied to this writer's document
            // ID, both before any object is drawn.
            if (this.Security != null)
            {
                this.Document.RequireLicense(3);
                this.encrypter = this.Security.GetEncrypter(this.documentId);
            }
            PageCollection pages = this.Document.Pages;
            // Page object numbers follow the page tree nodes: with 3 nodes the first page is
            // object 4.
            this.firstPageObjectNumber = 1 + pages.GetPageTreeNodeCount();
            for (int i = 0; i < pages.Count; i++)
            {
                // Each imported page is mapped to the object number it will have before anything
                // is drawn.
                if (pages[i].PdfPage != null)
                {
                    this.MapImportedPage(pages[i], this.firstPageObjectNumber + i);
                }
            }

            // The header goes straight to outputStream, ahead of every buffered object. Any
            // version not listed gets the 1.4 header.
            switch (this.Document.PdfVersion)
            {
                case PdfVersion.v1_4:
                    this.outputStream.Write(PdfWriter.HeaderPdf14, 0, PdfWriter.HeaderPdf14.Length);
                    break;
                case PdfVersion.v1_3:
                    this.outputStream.Write(PdfWriter.HeaderPdf13, 0, PdfWriter.HeaderPdf13.Length);
                    break;
                case PdfVersion.v1_5:
                    this.outputStream.Write(PdfWriter.HeaderPdf15, 0, PdfWriter.HeaderPdf15.Length);
                    break;
                case PdfVersion.v1_6:
                    this.outputStream.Write(PdfWriter.HeaderPdf16, 0, PdfWriter.HeaderPdf16.Length);
                    break;
                case PdfVersion.v1_7:
                    this.outputStream.Write(PdfWriter.HeaderPdf17, 0, PdfWriter.HeaderPdf17.Length);
                    break;
                case PdfVersion.v2_0:
                    this.outputStream.Write(PdfWriter.HeaderPdf20, 0, PdfWriter.HeaderPdf20.Length);
                    break;
                default:
                    this.outputStream.Write(PdfWriter.HeaderPdf14, 0, PdfWriter.HeaderPdf14.Length);
                    break;
            }
            // Worked: first page 4 and 10 pages give 15. WritePageTree below gets 15 - 2 = 13, the
            // last page's object number.
            int pageTreeObjectNumber = this.firstPageObjectNumber + this.Document.Pages.Count + 1;
            // Image optimization picks OptimizedPageTree and needs the same license check as
            // encryption.
            if (this.Document.Optimization != null && this.Document.Optimization.Images)
            {
                this.Document.RequireLicense(3);
                this.pageTree = new OptimizedPageTree(pageTreeObjectNumber, this.Document.Pages.Count);
                this.pageTree.Writer = this;
            }
            else
            {
                this.pageTree = new PageTree(pageTreeObjectNumber, this.Document.Pages.Count);
                this.pageTree.Writer = this;
            }
            // Info and page tree objects are stamped int.MaxValue - 2, and DrawPages keeps that
            // value for the objects it begins.
            this.currentOrder = 2147483645;
            this.Document.DrawInfo(this);
            pages.WritePageTree(this, this.firstPageObjectNumber, pageTreeObjectNumber - 2);
            this.currentOrder = 2147483645;
            this.DrawPages();
            // Catalog and resources use int.MaxValue - 1. The root number is taken before
            // DrawCatalog, so the next object begun becomes the root.
            this.currentOrder = 2147483646;
            base.RootObjectNumber = this.currentObjectNumber;
            this.Document.DrawCatalog(this);
            this.DrawResources(this.pageTree);
            // Back to int.MaxValue - 2 for the objects pageTree.Draw writes.
            this.currentOrder = 2147483645;
            this.pageTree.Draw(this);
            // Needs pageHints from DrawPages and runs after the page tree has been drawn.
            this.pageHints.AssignSegments();
            // The encryption object, if any, is stamped int.MaxValue - 1 like the catalog.
            this.currentOrder = 2147483646;
            this.DrawEncryption();
            // The layout is computed only here, after all objects exist. Signature offsets are
            // derived from it before WriteObjects sends anything.
            LinearizedDocument linearizedDocument = this.objectTable.BuildDocument(this);
            if (base.SignatureInformation != null)
            {
                this.SetSignatureOffsets();
            }
            linearizedDocument.WriteObjects(this.outputStream);

            this.FinishDocument();
        }

        /// <summary>
        /// Derives byte offsets from the signature object's Position, which is read after
        /// BuildDocument. Worked: object 42 at 1000 gives 1000 + 2 + 18 = 1020. With ContentLength
        /// 8192 the byte range offset is 1020 + 8192 + 10 = 9222.
        /// </summary>
        private void SetSignatureOffsets()
        {
            IndirectObject signatureObject = this.objectTable.GetOrCreate(base.SignatureInformation.ObjectNumber);
            // ToString().Length is the digit count of the object number.
            long offset = signatureObject.Position + (long)signatureObject.ObjectNumber.ToString().Length + 18L;
            base.SignatureInformation.SigStartOffset = offset;
            offset += base.SignatureInformation.ContentLength + 10;
            base.SignatureInformation.ByteRangeStartOffset = offset;
        }

        /// <summary>
        /// Draws each page in turn. Each page gets a level that grows every 16 pages, its 1-based
        /// index and a printed page number that sections can restart. The page is then recorded in
        /// the hints and its page object's order is set.
        /// </summary>
        private void DrawPages()
        {
            int pageCount = this.Document.Pages.Count;
            this.pageHints = new PageHintTable(pageCount);
            bool hasSections = this.Document.Sections.Count > 0;
            int pageIndex = 0;
            int pageNumber = 1;
            int pageObjectNumber = this.firstPageObjectNumber;
            int order = int.MinValue;
            // Level starts at 1, or at 2 above 16 pages, and rises after each 16th page. For 40
            // pages, pages 1-16 get 2, pages 17-32 get 3 and pages 33-40 get 4; with 16 or fewer
            // pages it stays at 1.
            int level = 1;
            if (this.Document.Pages.Count > 16)
            {
                level++;
            }
            while (pageIndex < this.Document.Pages.Count)
            {
                // At a section start the printed number restarts from the section's
                // StartingPageNumber.
                if (hasSections && this.IsSectionStart(pageIndex))
                {
                    pageNumber = this.CurrentSection.StartingPageNumber;
                }
                // Incremented before drawing, so Draw receives the 1-based index.
                pageIndex++;
                // Records the object number current when the page starts drawing.
                this.Document.Pages[pageIndex - 1].PageObjectNumber = this.currentObjectNumber;
                this.Document.Pages[pageIndex - 1].Draw(this, level, pageIndex, pageNumber);
                // The last object closed by the page's Draw is what the hint table records.
                this.pageHints.AddPage(this.previousObject);
                // The first page's object gets int.MaxValue, and pages 2, 3, ... get int.MinValue,
                // int.MinValue + 1 and so on. These override the order stamped at
                // WriteBeginObject.
                if (pageIndex == 1)
                {
                    this.objectTable[pageObjectNumber++].Order = int.MaxValue;
                }
                else
                {
                    this.objectTable[pageObjectNumber++].Order = order;
                    order++;
                }
                this.pageTree.EndPage();
                pageNumber++;
                if (pageIndex % 16 == 0)
                {
                    level++;
                }
            }
        }

        public override int GetObjectNumber()
        {
            return this.currentObjectNumber;
        }

        /// <summary>
        /// Returns currentObjectNumber + offset, letting callers name objects not begun yet.
        /// </summary>
        public override int GetObjectNumber(int offset)
        {
            return this.currentObjectNumber + offset;
        }

        /// <summary>
        /// Maps a 1-based page number to its object number: first page 4 and page 3 give 6.
        /// Out-of-range numbers throw ColorException, or EmptyDocumentException when there are no
        /// pages.
        /// </summary>
        public override int GetPageObject(int pageNumber)
        {
            if (pageNumber > this.Document.Pages.Count || pageNumber < 1)
            {
                if (this.Document.Pages.Count > 0)
                {
                    throw new ColorException("Invalid page number.");
                }
                throw new EmptyDocumentException("Document has no pages.");
            }
            return this.firstPageObjectNumber + (pageNumber - 1);
        }

        /// <summary>
        /// The Write overloads append to BufferBytes, never to outputStream; EnsureCapacity may
        /// first move to a fresh buffer.
        /// </summary>
        public override void Write(byte[] data)
        {
            this.EnsureCapacity(data.Length);
            System.Array.Copy(data, 0, this.BufferBytes, this.BufferOffset, data.Length);
            this.BufferOffset += data.Length;
        }

        /// <summary>
        /// Copies the first length bytes of data.
        /// </summary>
        public override void Write(byte[] data, int length)
        {
            this.EnsureCapacity(length);
            System.Array.Copy(data, 0, this.BufferBytes, this.BufferOffset, length);
            this.BufferOffset += length;
        }

        public override void Write(byte[] data, int start, int length)
        {
            this.EnsureCapacity(length);
            System.Array.Copy(data, start, this.BufferBytes, this.BufferOffset, length);
            this.BufferOffset += length;
        }

        /// <summary>
        /// Array delimiters neither call WriteSeparator nor leave NeedsSeparator set, since the
        /// delimiter itself divides tokens.
        /// </summary>
        public override void WriteArrayClose()
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 93;
            this.NeedsSeparator = false;
        }

        public override void WriteArrayOpen()
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 91;
            this.NeedsSeparator = false;
        }

        /// <summary>
        /// Fetches or creates the table entry for currentObjectNumber and stamps it with the
        /// current order values. The number isn't advanced until WriteEndObject.
        /// </summary>
        public override int WriteBeginObject()
        {
            this.CurrentObject = this.objectTable.GetOrCreate(this.currentObjectNumber);
            this.CurrentObject.Order = this.currentOrder;
            this.CurrentObject.PageOrder = this.currentPageOrder;
            this.NeedsSeparator = false;
            return this.currentObjectNumber;
        }

        /// <summary>
        /// Turns the pending bytes into one part of CurrentObject; an empty range adds nothing.
        /// CurrentObject must be set.
        /// </summary>
        internal void FlushSegment()
        {
            if (this.SegmentStart != this.BufferOffset)
            {
                this.CurrentObject.Segments.AddPart(new ByteArrayContent(this.BufferBytes, this.SegmentStart, this.BufferOffset - this.SegmentStart));
                this.SegmentStart = this.BufferOffset;
            }
        }

        /// <summary>
        /// Emits the 4- or 5-byte keyword arrays from PdfWriter.
        /// </summary>
        public override void WriteBoolean(bool value)
        {
            this.WriteSeparator();
            if (value)
            {
                this.EnsureCapacity(4);
                PdfWriter.TrueBytes.CopyTo(this.BufferBytes, this.BufferOffset);
                this.BufferOffset += 4;
            }
            else
            {
                this.EnsureCapacity(5);
                PdfWriter.FalseBytes.CopyTo(this.BufferBytes, this.BufferOffset);
                this.BufferOffset += 5;
            }
            this.NeedsSeparator = true;
        }

        public override void WriteDictionaryClose()
        {
            this.EnsureCapacity(2);
            this.BufferBytes[this.BufferOffset++] = 62;
            this.BufferBytes[this.BufferOffset++] = 62;
            this.NeedsSeparator = false;
        }

        public override void WriteDictionaryOpen()
        {
            this.EnsureCapacity(2);
            this.BufferBytes[this.BufferOffset++] = 60;
            this.BufferBytes[this.BufferOffset++] = 60;
            this.NeedsSeparator = false;
        }

        /// <summary>
        /// Flushes before clearing CurrentObject, because FlushSegment needs it. Then it advances
        /// the number so the next WriteBeginObject gets a new entry.
        /// </summary>
        public override void WriteEndObject()
        {
            this.FlushSegment();
            this.previousObject = this.CurrentObject;
            this.CurrentObject = null;
            this.currentObjectNumber++;
        }

        /// <summary>
        /// Names start with their own delimiter byte, so no separator is written before them, but
        /// one is needed after.
        /// </summary>
        public override void WriteName(string name)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.WriteAscii(name);
            this.NeedsSeparator = true;
        }

        public override void WriteName(byte[] name)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.Write(name);
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Appends nameSufix as ASCII after the byte name.
        /// </summary>
        public override void WriteName(byte[] name, string nameSufix)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.Write(name);
            this.WriteAscii(nameSufix);
            this.NeedsSeparator = true;
        }

        public override void WriteName(byte nameByte)
        {
            this.EnsureCapacity(2);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.BufferBytes[this.BufferOffset++] = nameByte;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Writes the delimiter, nameCharacter and nameNumber in decimal with leading zeros
        /// suppressed. nameNumber must be below 100000000, at most 8 digits, so 12 bytes are ample.
        /// Worked: 305 runs divisors from 10000000 down, skips five zeros and writes 3, 0, 5. A
        /// value of 0 writes one zero digit.
        /// </summary>
        public override void WriteName(byte nameCharacter, int nameNumber)
        {
            this.EnsureCapacity(12);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.BufferBytes[this.BufferOffset++] = nameCharacter;
            int divisor = 100000000;
            bool started = false;
            if (nameNumber >= divisor)
            {
                throw new Exception("Maximum Integer Value Exceeded.");
            }
            divisor /= 10;
            while (divisor >= 1)
            {
                int digit = (byte)(nameNumber / divisor);
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                nameNumber -= digit * divisor;
                divisor /= 10;
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// The long version picks its starting divisor from the magnitude, so no leading zeros
        /// arise. The 21 bytes cover the delimiter, nameCharacter and 19 digits. Worked: 12345
        /// starts at 10000 and writes 1, 2, 3, 4, 5.
        /// </summary>
        internal override void WriteName(byte nameCharacter, long nameNumber)
        {
            this.EnsureCapacity(21);
            this.BufferBytes[this.BufferOffset++] = 47;
            this.BufferBytes[this.BufferOffset++] = nameCharacter;
            long divisor;
            if (nameNumber < 10)
            {
                divisor = 1L;
            }
            else if (nameNumber < 100)
            {
                divisor = 10L;
            }
            else if (nameNumber < 1000)
            {
                divisor = 100L;
            }
            else if (nameNumber < 10000)
            {
                divisor = 1000L;
            }
            else if (nameNumber < 100000)
            {
                divisor = 10000L;
            }
            else if (nameNumber < 1000000)
            {
                divisor = 100000L;
            }
            else if (nameNumber < 10000000)
            {
                divisor = 1000000L;
            }
            else if (nameNumber < 100000000)
            {
                divisor = 10000000L;
            }
            else if (nameNumber < 1000000000)
            {
                divisor = 100000000L;
            }
            else if (nameNumber < 10000000000L)
            {
                divisor = 1000000000L;
            }
            else if (nameNumber < 100000000000L)
            {
                divisor = 10000000000L;
            }
            else if (nameNumber < 1000000000000L)
            {
                divisor = 100000000000L;
            }
            else if (nameNumber < 10000000000000L)
            {
                divisor = 1000000000000L;
            }
            else if (nameNumber < 100000000000000L)
            {
                divisor = 10000000000000L;
            }
            else if (nameNumber < 1000000000000000L)
            {
                divisor = 100000000000000L;
            }
            else if (nameNumber < 10000000000000000L)
            {
                divisor = 1000000000000000L;
            }
            else if (nameNumber < 100000000000000000L)
            {
                divisor = 10000000000000000L;
            }
            else if (nameNumber < 1000000000000000000L)
            {
                divisor = 100000000000000000L;
            }
            else
            {
                divisor = 1000000000000000000L;
            }
            bool started = false;
            while (divisor >= 1)
            {
                long digit = (byte)(nameNumber / divisor);
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                nameNumber -= digit * divisor;
                divisor /= 10;
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Copies the bytes as given, with no delimiter and no separator before them.
        /// </summary>
        public override void WriteName(byte[] name, int start, int length)
        {
            this.Write(name, start, length);
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Null is a value token, so it is separated from the previous one.
        /// </summary>
        public override void WriteNull()
        {
            this.WriteSeparator();
            this.EnsureCapacity(4);
            PdfWriter.NullBytes.CopyTo(this.BufferBytes, this.BufferOffset);
            this.BufferOffset += 4;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Decimal with an optional minus sign; 11 bytes cover the sign and 10 digits. The divisor
        /// tiers skip some powers, which is harmless because leading zeros are suppressed: 12345
        /// starts at 100000, drops the leading 0 and writes 12345. Zero writes one zero digit.
        /// </summary>
        public override void WriteNumber(int value)
        {
            this.WriteSeparator();
            this.EnsureCapacity(11);
            if (value < 0)
            {
                value = -value;
                this.BufferBytes[this.BufferOffset++] = 45;
            }
            int divisor;
            if (value < 10)
            {
                divisor = 1;
            }
            else if (value < 100)
            {
                divisor = 10;
            }
            else if (value < 1000)
            {
                divisor = 100;
            }
            else if (value < 10000)
            {
                divisor = 1000;
            }
            else if (value < 1000000)
            {
                divisor = 100000;
            }
            else
            {
                divisor = 1000000000;
            }
            bool started = false;
            for (; divisor >= 1; divisor /= 10)
            {
                int digit = (byte)(value / divisor);
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                value -= digit * divisor;
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Copies value into an int before negating, so -32768 becomes 32768 without overflowing a
        /// short.
        /// </summary>
        public override void WriteNumber(short value)
        {
            this.WriteSeparator();
            this.EnsureCapacity(11);
            int remaining = value;
            if (value < 0)
            {
                remaining = -remaining;
                this.BufferBytes[this.BufferOffset++] = 45;
            }
            int divisor;
            if (remaining < 10)
            {
                divisor = 1;
            }
            else if (remaining < 100)
            {
                divisor = 10;
            }
            else if (remaining < 1000)
            {
                divisor = 100;
            }
            else if (remaining < 10000)
            {
                divisor = 1000;
            }
            else
            {
                divisor = 10000;
            }
            bool started = false;
            for (; divisor >= 1; divisor /= 10)
            {
                int digit = (byte)(remaining / divisor);
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                remaining -= digit * divisor;
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Writes number bytes that are already formatted, with the usual separator handling.
        /// </summary>
        public override void WriteNumber(byte[] data, int start, int length)
        {
            this.WriteSeparator();
            this.Write(data, start, length);
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Writes a name split over two arrays: first from start to its end, then the rest from
        /// index 0 of second. Worked: a first array of 10 bytes, start 7 and length 5 take 3 bytes
        /// from first and 2 from second. No delimiter is added.
        /// </summary>
        internal override void WriteName(byte[] first, int start, int length, byte[] second)
        {
            int firstLength = first.Length - start;
            this.Write(first, start, firstLength);
            this.Write(second, length - firstLength);
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Same split as the name overload above, but preceded by a separator.
        /// </summary>
        internal override void WriteNumber(byte[] first, int start, int length, byte[] second)
        {
            this.WriteSeparator();
            int firstLength = first.Length - start;
            this.Write(first, start, firstLength);
            this.Write(second, length - firstLength);
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Fixed-point with up to two decimals. The value is scaled by 100 and truncated toward
        /// zero, and divisors of 100 and up give the integer digits. A point byte and the remaining
        /// digits follow until the remainder is 0, so trailing zeros vanish. Worked: 12.5 gives
        /// 1250 and writes 12.5, 0.5 gives 50 and writes .5, and 0 writes a single zero.
        /// </summary>
        public override void WriteNumber(float value)
        {
            this.WriteSeparator();
            this.EnsureCapacity(10);
            int scaled = (int)(value * 100f);
            bool started = false;
            if (scaled < 0)
            {
                scaled = -scaled;
                this.BufferBytes[this.BufferOffset++] = 45;
            }
            int divisor;
            if (scaled < 10)
            {
                divisor = 1;
            }
            else if (scaled < 100)
            {
                divisor = 10;
            }
            else if (scaled < 1000)
            {
                divisor = 100;
            }
            else if (scaled < 10000)
            {
                divisor = 1000;
            }
            else if (scaled < 100000)
            {
                divisor = 10000;
            }
            else if (scaled < 1000000)
            {
                divisor = 100000;
            }
            else if (scaled < 10000000)
            {
                divisor = 1000000;
            }
            else if (scaled < 100000000)
            {
                divisor = 10000000;
            }
            else if (scaled < 1000000000)
            {
                divisor = 100000000;
            }
            else
            {
                // Scaled values of 1000000000 or more, meaning magnitudes from 10000000 up, throw.
                throw new Exception("Maximum Float Value Exceeded.");
            }
            int digit;
            while (divisor >= 100)
            {
                digit = scaled / divisor;
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                scaled -= digit * divisor;
                divisor /= 10;
            }
            if (scaled > 0)
            {
                this.BufferBytes[this.BufferOffset++] = 46;
                // When only the second fraction digit remains, a zero goes first: 0.05 gives 5
                // with divisor 1 and writes .05.
                if (scaled < 10 && divisor < 10)
                {
                    this.BufferBytes[this.BufferOffset++] = 48;
                }
                for (; scaled > 0; scaled -= digit * divisor, divisor /= 10)
                {
                    digit = scaled / divisor;
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Same encoding as WriteNumber(float).
        /// </summary>
        internal override void WriteFloat(float value)
        {
            this.WriteSeparator();
            this.EnsureCapacity(10);
            int scaled = (int)(value * 100f);
            bool started = false;
            if (scaled < 0)
            {
                scaled = -scaled;
                this.BufferBytes[this.BufferOffset++] = 45;
            }
            int divisor;
            if (scaled < 10)
            {
                divisor = 1;
            }
            else if (scaled < 100)
            {
                divisor = 10;
            }
            else if (scaled < 1000)
            {
                divisor = 100;
            }
            else if (scaled < 10000)
            {
                divisor = 1000;
            }
            else if (scaled < 100000)
            {
                divisor = 10000;
            }
            else if (scaled < 1000000)
            {
                divisor = 100000;
            }
            else if (scaled < 10000000)
            {
                divisor = 1000000;
            }
            else if (scaled < 100000000)
            {
                divisor = 10000000;
            }
            else if (scaled < 1000000000)
            {
                divisor = 100000000;
            }
            else
            {
                throw new Exception("Maximum Float Value Exceeded.");
            }
            int digit;
            while (divisor >= 100)
            {
                digit = scaled / divisor;
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                scaled -= digit * divisor;
                divisor /= 10;
            }
            if (scaled > 0)
            {
                this.BufferBytes[this.BufferOffset++] = 46;
                if (scaled < 10 && divisor < 10)
                {
                    this.BufferBytes[this.BufferOffset++] = 48;
                }
                for (; scaled > 0; scaled -= digit * divisor, divisor /= 10)
                {
                    digit = scaled / divisor;
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
            }
            if (!started)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            this.NeedsSeparator = true;
        }

        public override void WriteNumber0()
        {
            this.WriteSeparator();
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 48;
            this.NeedsSeparator = true;
        }

        public override void WriteNumber1()
        {
            this.WriteSeparator();
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 49;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Formats a 0-1 component to at most four decimals. The value is multiplied by 10000 and
        /// truncated, and the ends are clamped to a single 0 or 1 digit. Anything else gets a
        /// leading point byte and digits until the remainder is 0. Worked: 0.25 writes .25 and
        /// 0.0625 writes .0625.
        /// </summary>
        public override void WriteNumberColor(float value)
        {
            this.WriteSeparator();
            int scaled = (int)(value * 10000f);
            this.EnsureCapacity(5);
            if (scaled <= 0)
            {
                this.BufferBytes[this.BufferOffset++] = 48;
            }
            else if (scaled >= 10000)
            {
                this.BufferBytes[this.BufferOffset++] = 49;
            }
            else
            {
                bool written = false;
                int divisor = 1000;
                this.BufferBytes[this.BufferOffset++] = 46;
                while (scaled > 0)
                {
                    int digit = (byte)(scaled / divisor);
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    written = true;
                    scaled -= digit * divisor;
                    divisor /= 10;
                }
                if (!written)
                {
                    this.BufferOffset--;
                    this.BufferBytes[this.BufferOffset++] = 48;
                }
            }
            this.NeedsSeparator = true;
        }

        public override void WriteNumberNeg1()
        {
            this.WriteSeparator();
            this.EnsureCapacity(2);
            this.BufferBytes[this.BufferOffset++] = 45;
            this.BufferBytes[this.BufferOffset++] = 49;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Flushes first, so the reference part lands after the bytes that precede it. GetOrCreate
        /// makes a table entry even for objects not yet written.
        /// </summary>
        public override void WriteReference(int objectNumber)
        {
            this.WriteSeparator();
            this.FlushSegment();
            this.CurrentObject.Segments.AddReference(new IndirectReferenceContent(this.objectTable.GetOrCreate(objectNumber)));
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Same as WriteReference, but the part is added with AddReferenceOnly.
        /// </summary>
        public override void WriteReferenceShallow(int objectNumber)
        {
            this.WriteSeparator();
            this.FlushSegment();
            this.CurrentObject.Segments.AddReferenceOnly(new IndirectReferenceContent(this.objectTable.GetOrCreate(objectNumber)));
            this.NeedsSeparator = true;
        }

        public override void WriteStream(byte[] data, int length)
        {
            this.WriteStream(data, 0, length);
        }

        internal override void WriteStreamWithoutEncryption(byte[] data, int length)
        {
            this.WriteStreamWithoutEncryption(data, 0, length);
        }

        /// <summary>
        /// Stream writers set bit 128 of the current object's PageOrder and count the bytes in
        /// StreamBytesWritten. After flushing, they add the data as its own part instead of writing
        /// it into BufferBytes.
        /// </summary>
        public override void WriteStream(byte[] data, int start, int length)
        {
            this.CurrentObject.PageOrder |= 128;
            this.StreamBytesWritten += length;
            this.FlushSegment();
            this.CurrentObject.Segments.AddPart(new RawStreamObject(data, start, length));
        }

        internal override void WriteStreamWithoutEncryption(byte[] data, int start, int length)
        {
            this.CurrentObject.PageOrder |= 128;
            this.StreamBytesWritten += length;
            this.FlushSegment();
            this.CurrentObject.Segments.AddPart(new RawStreamObject(data, start, length));
        }

        internal override void WriteEncryptedStream(byte[] data, int length)
        {
            this.WriteEncryptedStream(data, 0, length);
        }

        /// <summary>
        /// Counts the encrypted size: 100 bytes count as 100 + 16 + 12 = 128.
        /// </summary>
        internal override void WriteEncryptedStream(byte[] data, int start, int length)
        {
            this.CurrentObject.PageOrder |= 128;
            this.StreamBytesWritten += length + 16 + (16 - length % 16);
            this.FlushSegment();
            this.CurrentObject.Segments.AddPart(new EncryptedStream(data, start, length));
        }

        internal override void WriteStream(StreamSource source)
        {
            this.CurrentObject.PageOrder |= 128;
            this.StreamBytesWritten += source.Length;
            this.FlushSegment();
            this.CurrentObject.Segments.AddPart(new StreamObject(source));
        }

        /// <summary>
        /// Adds a PageContentStream part built from the parser and length.
        /// </summary>
        internal override void WriteSegmentedStream(PdfStreamParser parser, int length)
        {
            this.CurrentObject.PageOrder |= 128;
            this.StreamBytesWritten += length;
            this.FlushSegment();
            this.CurrentObject.Segments.AddPart(new PageContentStream(parser, length));
        }

        /// <summary>
        /// Compresses straight into BufferBytes. The reserve of length * 1.002 + 12 gives 10032
        /// bytes for 10000 input, and Read fills at most that and returns the real count. The part
        /// is built from that buffer range, and both BufferOffset and SegmentStart move past it, so
        /// the next flush doesn't add those bytes again as ordinary content.
        /// </summary>
        public override int WriteStreamWithCompression(byte[] data, int length)
        {
            this.CurrentObject.PageOrder |= 128;
            this.FlushSegment();
            int compressedLength = (int)(length * 1.002f + 12f);
            this.EnsureCapacity(compressedLength);
            ByteAccumulator compressor = new ByteAccumulator();
            compressor.Write(data, 0, length);
            compressor.Finish();
            compressedLength = compressor.Read(this.BufferBytes, this.BufferOffset, compressedLength);
            this.CurrentObject.Segments.AddPart(new RawStreamObject(this.BufferBytes, this.BufferOffset, compressedLength));
            this.BufferOffset += compressedLength;
            this.SegmentStart = this.BufferOffset;
            this.StreamBytesWritten += compressedLength;
            return compressedLength;
        }

        /// <summary>
        /// Empty text writes just the two delimiter bytes. Otherwise each char goes through
        /// EncodeChar, and if any returns 0 the output is rewound to textStart. The whole string is
        /// then rewritten as big-endian UTF-16 after the two-byte marker 254, 255. The reserve of
        /// length * 4 + 4 covers that path, where each char becomes two bytes that may each be
        /// escaped to two.
        /// </summary>
        public override void WriteText(string text)
        {
            if (text.Length == 0)
            {
                this.EnsureCapacity(2);
                this.BufferBytes[this.BufferOffset++] = 40;
                this.BufferBytes[this.BufferOffset++] = 41;
            }
            else
            {
                this.EnsureCapacity(text.Length * 4 + 4);
                this.BufferBytes[this.BufferOffset++] = 40;
                int textStart = this.BufferOffset;
                bool needsUnicode = false;
                for (int i = 0; i < text.Length; i++)
                {
                    byte encoded = this.EncodeChar(text[i]);
                    if (encoded == 0)
                    {
                        needsUnicode = true;
                        break;
                    }
                    this.WriteEscapedByte(encoded);
                }
                if (needsUnicode)
                {
                    this.BufferOffset = textStart;
                    this.BufferBytes[this.BufferOffset++] = 254;
                    this.BufferBytes[this.BufferOffset++] = byte.MaxValue;
                    for (int j = 0; j < text.Length; j++)
                    {
                        this.WriteEscapedByte((byte)(text[j] >> 8));
                        this.WriteEscapedByte((byte)text[j]);
                    }
                }
                this.BufferBytes[this.BufferOffset++] = 41;
            }
            // The closing delimiter ends the token, so no space is needed after it.
            this.NeedsSeparator = false;
        }

        /// <summary>
        /// Widens each byte to two after the same 254, 255 marker. text[i] &gt;&gt; 8 is 0 for a
        /// byte, so byte 65 becomes 0, 65.
        /// </summary>
        internal override void WriteTextString(byte[] text, bool isUnicode)
        {
            this.EnsureCapacity(text.Length * 4 + 4);
            this.BufferBytes[this.BufferOffset++] = 40;
            this.BufferBytes[this.BufferOffset++] = 254;
            this.BufferBytes[this.BufferOffset++] = byte.MaxValue;
            for (int i = 0; i < text.Length; i++)
            {
                this.WriteEscapedByte((byte)(text[i] >> 8));
                this.WriteEscapedByte(text[i]);
            }
            this.BufferBytes[this.BufferOffset++] = 41;
            this.NeedsSeparator = false;
        }

        public override void WriteText(byte[] text)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 40;
            // Covers every byte doubling under escaping plus the closing delimiter.
            this.EnsureCapacity(text.Length * 2 + 2);
            for (int i = 0; i < text.Length; i++)
            {
                this.WriteEscapedByte(text[i]);
            }
            this.BufferBytes[this.BufferOffset++] = 41;
            this.NeedsSeparator = false;
        }

        /// <summary>
        /// Copies the bytes with no delimiters or escaping.
        /// </summary>
        public override void WriteTextRawWithoutEncryption(byte[] text, int startIndex, int count)
        {
            this.Write(text, startIndex, count);
            this.NeedsSeparator = false;
        }

        public override void WriteTextWithoutEncryption(byte[] text)
        {
            this.EnsureCapacity(text.Length * 2 + 2);
            this.BufferBytes[this.BufferOffset++] = 40;
            for (int i = 0; i < text.Length; i++)
            {
                this.WriteEscapedByte(text[i]);
            }
            this.BufferBytes[this.BufferOffset++] = 41;
            this.NeedsSeparator = false;
        }

        private void WriteSpace()
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 32;
        }

        /// <summary>
        /// Each char is cast to byte, so only its low 8 bits are kept.
        /// </summary>
        private void WriteAscii(string value)
        {
            this.EnsureCapacity(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                this.BufferBytes[this.BufferOffset++] = (byte)value[i];
            }
        }

        /// <summary>
        /// Byte 13 becomes 92, 114, and 40, 41 and 92 get a 92 prefix. Reserving twice the length
        /// covers every char being escaped.
        /// </summary>
        private void WriteEscapedString(string value)
        {
            this.EnsureCapacity(value.Length * 2);
            for (int i = 0; i < value.Length; i++)
            {
                byte b = (byte)value[i];
                switch (b)
                {
                    case 13:
                        this.BufferBytes[this.BufferOffset++] = 92;
                        this.BufferBytes[this.BufferOffset++] = 114;
                        continue;
                    case 40:
                    case 41:
                    case 92:
                        this.BufferBytes[this.BufferOffset++] = 92;
                        break;
                }
                this.BufferBytes[this.BufferOffset++] = b;
            }
        }

        /// <summary>
        /// Writes one space byte only when the previous token asked for it.
        /// </summary>
        private void WriteSeparator()
        {
            if (this.NeedsSeparator)
            {
                this.WriteSpace();
            }
        }

        /// <summary>
        /// When the required bytes don't fit, the current object's pending bytes are flushed and
        /// the buffer is retired into filledBuffers with its used length. A new buffer of
        /// nextBufferSize, or exactly required if larger, takes over with both offsets at 0.
        /// Worked: offset 4000 in the 4096 buffer with 200 required retires it at 4000 and
        /// allocates 8192, making bufferedLength 12288 and nextBufferSize 12288.
        /// </summary>
        internal void EnsureCapacity(int required)
        {
            if (required + this.BufferOffset > this.BufferBytes.Length)
            {
                if (this.CurrentObject != null)
                {
                    this.FlushSegment();
                }
                // The retired list triples its room when full: 3, 9, 27.
                if (this.filledBufferCount == this.filledBuffers.Length)
                {
                    byte[][] buffers = new byte[this.filledBuffers.Length * 3][];
                    int[] lengths = new int[this.filledBuffers.Length * 3];
                    this.filledBuffers.CopyTo(buffers, 0);
                    this.filledBufferLengths.CopyTo(lengths, 0);
                    this.filledBuffers = buffers;
                    this.filledBufferLengths = lengths;
                }
                this.filledBuffers[this.filledBufferCount] = this.BufferBytes;
                this.filledBufferLengths[this.filledBufferCount++] = this.BufferOffset;
                if (this.nextBufferSize < required)
                {
                    this.BufferBytes = new byte[required];
                }
                else
                {
                    this.BufferBytes = new byte[this.nextBufferSize];
                }
                this.SegmentStart = 0;
                this.BufferOffset = 0;
                this.bufferedLength += this.BufferBytes.Length;
                this.nextBufferSize += 4096;
            }
        }

        /// <summary>
        /// Digits only, with no sign, separator or NeedsSeparator change, and the same divisor
        /// tiers as WriteNumber(int). A value of 0 writes no digit because nothing sets started.
        /// </summary>
        internal void WriteInteger(int value)
        {
            this.EnsureCapacity(10);
            int divisor;
            if (value < 10)
            {
                divisor = 1;
            }
            else if (value < 100)
            {
                divisor = 10;
            }
            else if (value < 1000)
            {
                divisor = 100;
            }
            else if (value < 10000)
            {
                divisor = 1000;
            }
            else if (value < 1000000)
            {
                divisor = 100000;
            }
            else
            {
                divisor = 1000000000;
            }
            bool started = false;
            for (; divisor >= 1; divisor /= 10)
            {
                int digit = (byte)(value / divisor);
                if (started || digit > 0)
                {
                    this.BufferBytes[this.BufferOffset++] = (byte)(digit + 48);
                    started = true;
                }
                value -= digit * divisor;
            }
        }

        /// <summary>
        /// Offset within the current buffer only; it drops back to 0 after a buffer swap.
        /// </summary>
        internal int Position
        {
            get
            {
                return this.BufferOffset;
            }
        }

        internal byte[] Buffer
        {
            get
            {
                return this.BufferBytes;
            }
        }

        /// <summary>
        /// Only with security: it records the object number first, then writes one object using the
        /// stored encrypter.
        /// </summary>
        private void DrawEncryption()
        {
            if (this.Security != null)
            {
                base.EncryptObjectNumber = this.currentObjectNumber;
                this.WriteBeginObject();
                this.Security.Draw(this, this.encrypter);
                this.WriteEndObject();
            }
        }

        /// <summary>
        /// Reserves nothing, so callers must leave room for two bytes per call. 40, 41 and 92 get a
        /// 92 prefix, 10, 13, 9, 8 and 12 become 92 followed by another byte, and all other bytes
        /// pass through.
        /// </summary>
        internal void WriteEscapedByte(byte value)
        {
            switch (value)
            {
                case 40:
                case 41:
                case 92:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    break;
                case 10:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    this.BufferBytes[this.BufferOffset++] = 110;
                    return;
                case 13:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    this.BufferBytes[this.BufferOffset++] = 114;
                    return;
                case 9:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    this.BufferBytes[this.BufferOffset++] = 116;
                    return;
                case 8:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    this.BufferBytes[this.BufferOffset++] = 98;
                    return;
                case 12:
                    this.BufferBytes[this.BufferOffset++] = 92;
                    this.BufferBytes[this.BufferOffset++] = 102;
                    return;
            }
            this.BufferBytes[this.BufferOffset++] = value;
        }

        /// <summary>
        /// Capacity of all buffers plus stream bytes, so it can exceed the bytes actually used.
        /// </summary>
        internal long GetTotalLength()
        {
            return this.bufferedLength + this.StreamBytesWritten;
        }

        internal override void WriteRawByte(byte value)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = value;
        }

        /// <summary>
        /// Null unless Draw set up encryption; the segments read it in SetEncryption.
        /// </summary>
        internal Rc4Encryption Encrypter
        {
            get
            {
                return this.encrypter;
            }
        }

        /// <summary>
        /// Takes effect at the next WriteBeginObject, not on the object already open.
        /// </summary>
        internal int CurrentIndirectObjectOrder
        {
            set
            {
                this.currentOrder = value;
            }
        }

        internal byte CurrentIndirectObjectPageOrder
        {
            set
            {
                this.currentPageOrder = value;
            }
        }

        /// <summary>
        /// Meaningful only after Draw has set RootObjectNumber.
        /// </summary>
        internal IndirectObject Root
        {
            get
            {
                return this.objectTable[base.RootObjectNumber];
            }
        }

        internal IndirectObject Info
        {
            get
            {
                return this.objectTable[0];
            }
        }

        /// <summary>
        /// Null while no encryption object number has been recorded, that is while it is negative.
        /// </summary>
        internal IndirectObject Encrypt
        {
            get
            {
                if (base.EncryptObjectNumber < 0)
                {
                    return null;
                }
                return this.objectTable[base.EncryptObjectNumber];
            }
        }

        internal byte[] ID
        {
            get
            {
                return this.documentId;
            }
        }

        internal PageHintTable Pages
        {
            get
            {
                return this.pageHints;
            }
        }

        internal ObjectTable IndirectObjects
        {
            get
            {
                return this.objectTable;
            }
        }

        internal override int PagesObjectNumber
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Offset in the current buffer plus the bytes already written to outputStream (0 when
        /// there is no stream), cast to int.
        /// </summary>
        internal override int RelativePosition
        {
            get
            {
                return this.BufferOffset + (int)(this.outputStream?.Position).GetValueOrDefault();
            }
        }

        /// <summary>
        /// Unlike WriteBoolean, no separator is written and NeedsSeparator is left alone.
        /// </summary>
        internal override void WriteTrueKeyword()
        {
            this.EnsureCapacity(4);
            this.BufferBytes[this.BufferOffset++] = 116;
            this.BufferBytes[this.BufferOffset++] = 114;
            this.BufferBytes[this.BufferOffset++] = 117;
            this.BufferBytes[this.BufferOffset++] = 101;
        }

        /// <summary>
        /// Reserves separately for each delimiter, because WriteEscapedString may swap buffers in
        /// between.
        /// </summary>
        internal override void WriteLiteralString(string text)
        {
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 40;
            this.WriteEscapedString(text);
            this.EnsureCapacity(1);
            this.BufferBytes[this.BufferOffset++] = 41;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// Copies text verbatim, with no escaping.
        /// </summary>
        internal override void WriteLiteralString(byte[] text)
        {
            this.EnsureCapacity(text.Length + 2);
            this.BufferBytes[this.BufferOffset++] = 40;
            text.CopyTo(this.BufferBytes, this.BufferOffset);
            this.BufferOffset += text.Length;
            this.BufferBytes[this.BufferOffset++] = 41;
            this.NeedsSeparator = true;
        }

        /// <summary>
        /// With AESV2 and more than attachments encrypted, the declared length includes 16 extra
        /// bytes plus padding: 100 gives 100 + 16 + 16 - 4 = 128. Otherwise the length is written
        /// unchanged.
        /// </summary>
        internal override void WriteStreamLength(int length)
        {
            if (this.Security != null && this.Security.Encryption == EncryptionMethod.AESV2)
            {
                if (this.Security.IsEncryptOnlyFileAttachments)
                {
                    this.WriteNumber(length);
                }
                else
                {
                    this.WriteNumber(length + 16 + 16 - length % 16);
                }
            }
            else
            {
                this.WriteNumber(length);
            }
        }

        /// <summary>
        /// A value with an E exponent is reformatted as fixed-point, with |exponent| - 1 + mantissa
        /// length - 1 zeros after the 0 in the format. Worked: 1.5E-5 has mantissa 1.5 and exponent
        /// 5, giving six zeros and 0.000015. If either parse fails the string is written unchanged,
        /// as is any value without E.
        /// </summary>
        internal override void WriteNumber(string value)
        {
            this.WriteSeparator();
            if (value.Contains("E"))
            {
                int exponentIndex = value.IndexOf("E");
                string mantissa = value.Substring(0, exponentIndex);
                string exponentText = value.Substring(exponentIndex + 1);
                bool parsedOk = float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float parsed);
                if (parsedOk && int.TryParse(exponentText, out int exponent))
                {
                    string format = "0.";
                    if (exponent < 0)
                    {
                        exponent = -exponent;
                    }
                    for (int i = 0; i < exponent - 1 + (mantissa.Length - 1); i++)
                    {
                        format += "0";
                    }
                    value = parsed.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    value = value.ToString();
                }
            }
            this.WriteAscii(value);
            this.NeedsSeparator = true;
        }
    }
}
