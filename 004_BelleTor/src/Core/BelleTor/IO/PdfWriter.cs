using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using App.Pdf.Writing;
using Graphics.BelleTor;
using Pdf.Parsing;
using Core.BelleTor.Merger;

namespace Core.BelleTor.IO
{
    /// <summary>
    /// Base of the PDF serializers (the linearized writer in Linearization and the incremental-update
    /// writer in App.Pdf.Writing). The token writers are abstract; where the two subclasses name the
    /// same operation differently (WriteFloat / WriteFloatValue …) each name forwards to the other,
    /// so either override serves both names.
    /// </summary>
    internal abstract partial class PdfWriter
    {
        private readonly PdfResources document;

        private readonly DateTime creationDate = DateTime.Now;

        internal static readonly byte[] HeaderPdf13 = Header('3');
        internal static readonly byte[] HeaderPdf14 = Header('4');
        internal static readonly byte[] HeaderPdf15 = Header('5');
        internal static readonly byte[] HeaderPdf16 = Header('6');
        internal static readonly byte[] HeaderPdf17 = Header('7');
        internal static readonly byte[] HeaderPdf20 = new byte[] { 37, 80, 68, 70, 45, 50, 46, 48, 10, 37, 226, 227, 207, 211, 10 };

        internal static readonly byte[] TrueBytes = new byte[] { 116, 114, 117, 101 };
        internal static readonly byte[] FalseBytes = new byte[] { 102, 97, 108, 115, 101 };
        internal static readonly byte[] NullBytes = new byte[] { 110, 117, 108, 108 };
        // " 0 obj\n", "\nendobj\n", " 0 R", "stream\n", "\nendstream"
        internal static readonly byte[] ObjectBeginBytes = new byte[] { 32, 48, 32, 111, 98, 106, 10 };
        internal static readonly byte[] ObjectEndBytes = new byte[] { 10, 101, 110, 100, 111, 98, 106, 10 };
        internal static readonly byte[] ReferenceBytes = new byte[] { 32, 48, 32, 82 };
        internal static readonly byte[] StreamBeginBytes = new byte[] { 115, 116, 114, 101, 97, 109, 10 };
        internal static readonly byte[] StreamEndBytes = new byte[] { 10, 101, 110, 100, 115, 116, 114, 101, 97, 109 };

        protected PdfWriter(PdfResources document)
        {
            this.document = document;
        }

        private static byte[] Header(char minor)
        {
            // "%PDF-1.x", then a comment of four bytes above 127 that marks the file as binary.
            return new byte[] { 37, 80, 68, 70, 45, 49, 46, (byte)minor, 10, 37, 226, 227, 207, 211, 10 };
        }

        internal PdfResources Document
        {
            get { return document; }
        }

        public abstract ResourceRegistry Resources { get; }

        public virtual DateTime CreationDate
        {
            get { return creationDate; }
        }

        internal DateTime ModifiedDate
        {
            get { return CreationDate; }
        }

        internal int RootObjectNumber { get; set; }

        internal int InfoObjectNumber { get; set; }

        internal int EncryptObjectNumber { get; set; } = -1;

        internal SignatureInfo SignatureInformation { get; set; }

        /// <summary>
        /// The glyph subset of the font being written; SetFontSubsetter makes a font's subset the
        /// current one and returns it.
        /// </summary>
        internal Core.BelleTor.Text.FontSubset FontSubsetter { get; private set; }

        internal Core.BelleTor.Text.FontSubset SetFontSubsetter(Core.BelleTor.Text.IFontResource font)
        {
            FontSubsetter = font.GetFontSubsetter();
            return FontSubsetter;
        }

        // Buffers the content writers write into; segments stay in memory until drawn.

        internal ChunkedBufferWriter ContentBuffer { get; } = new ChunkedBufferWriter(16384, null);

        internal ChunkedBufferWriter SecondaryContentBuffer { get; } = new ChunkedBufferWriter(16384, null);

        internal ChunkedBufferWriter AnnotationContentBuffer { get; } = new ChunkedBufferWriter(16384, null);

        private TempFileStore compressedStore;

        /// <summary>
        /// A filter that deflates a content buffer (ChunkedBufferWriter.ProcessWith) into the
        /// writer's temporary file, which is made on first use; each call gives a new filter.
        /// </summary>
        internal StreamFilter CompressedBuffer
        {
            get
            {
                if (compressedStore == null)
                {
                    compressedStore = new TempFileStore(System.IO.Path.GetTempPath());
                }
                return new DeflateStreamFilter(compressedStore);
            }
        }

        internal ImageCodecs.PageAnnotations CurrentAnnotationList { get; set; }

        /// <summary>
        /// The page (1-based) each HTML area was drawn on, by area: where a link into an area
        /// points.
        /// </summary>
        internal Hashtable HtmlAreaToPageNumber { get; } = new Hashtable();

        internal int CurrentAnnotationIndex { get; set; }

        /// <summary>
        /// The running draw order of tagged content across the document; each marked-content or
        /// annotation reference records the value current when it was drawn.
        /// </summary>
        internal int DrawOrder { get; set; }

        /// <summary>
        /// The document-level structure element (the Document tag) that report parts hang under.
        /// </summary>
        internal StructureElement ContainerTag { get; set; }

        internal bool IsPDFA3x
        {
            get
            {
                PdfAConformance? standard = document == null ? null : document.PDFAStandard;
                return standard == PdfAConformance.PdfA3a || standard == PdfAConformance.PdfA3b || standard == PdfAConformance.PdfA3u;
            }
        }

        internal virtual bool IncrementalUpdate
        {
            get { return false; }
        }

        internal abstract int PagesObjectNumber { get; }

        internal abstract int RelativePosition { get; }

        public abstract void Draw();

        public abstract int GetObjectNumber();

        public abstract int GetObjectNumber(int offset);

        public abstract int GetPageObject(int pageNumber);

        public abstract void Write(byte[] data);

        public abstract void Write(byte[] data, int length);

        public abstract void Write(byte[] data, int start, int length);

        public abstract void WriteArrayOpen();

        public abstract void WriteArrayClose();

        public abstract void WriteDictionaryOpen();

        public abstract void WriteDictionaryClose();

        public abstract int WriteBeginObject();

        public abstract void WriteEndObject();

        public abstract void WriteBoolean(bool value);

        public abstract void WriteNull();

        public abstract void WriteName(string name);

        public abstract void WriteName(byte[] name);

        public abstract void WriteName(byte[] name, string nameSufix);

        public abstract void WriteName(byte nameByte);

        public abstract void WriteName(byte nameCharacter, int nameNumber);

        public abstract void WriteName(byte[] name, int start, int length);

        public abstract void WriteNumber(int value);

        public abstract void WriteNumber(short value);

        public abstract void WriteNumber(float value);

        public abstract void WriteNumber(byte[] data, int start, int length);

        public abstract void WriteNumber0();

        public abstract void WriteNumber1();

        public abstract void WriteNumberNeg1();

        public abstract void WriteNumberColor(float value);

        public abstract void WriteReference(int objectNumber);

        public abstract void WriteReferenceShallow(int objectNumber);

        public abstract void WriteStream(byte[] data, int length);

        public abstract void WriteStream(byte[] data, int start, int length);

        public abstract int WriteStreamWithCompression(byte[] data, int length);

        public abstract void WriteText(string text);

        public abstract void WriteText(byte[] text);

        public abstract void WriteTextRawWithoutEncryption(byte[] text, int startIndex, int count);

        public abstract void WriteTextWithoutEncryption(byte[] text);

        internal abstract void WriteEncryptedStream(byte[] data, int length);

        internal abstract void WriteEncryptedStream(byte[] data, int start, int length);

        internal abstract void WriteLiteralString(string text);

        internal abstract void WriteLiteralString(byte[] text);

        internal abstract void WriteRawByte(byte value);

        // Operations that the two writers name differently: each forwards to its twin.

        internal virtual void WriteName(byte nameCharacter, long nameNumber)
        {
            WriteNameWithLongNumber(nameCharacter, nameNumber);
        }

        internal virtual void WriteNameWithLongNumber(byte nameCharacter, long nameNumber)
        {
            WriteName(nameCharacter, nameNumber);
        }

        internal virtual void WriteFloat(float value)
        {
            WriteFloatValue(value);
        }

        internal virtual void WriteFloatValue(float value)
        {
            WriteFloat(value);
        }

        internal virtual void WriteName(byte[] first, int start, int length, byte[] second)
        {
            WriteWrappedBytes(first, start, length, second);
        }

        internal virtual void WriteWrappedBytes(byte[] data, int start, int length, byte[] remainingStartData)
        {
            WriteName(data, start, length, remainingStartData);
        }

        internal virtual void WriteNumber(byte[] first, int start, int length, byte[] second)
        {
            WriteSpacedWrappedBytes(first, start, length, second);
        }

        internal virtual void WriteSpacedWrappedBytes(byte[] data, int start, int length, byte[] remainingStartData)
        {
            WriteNumber(data, start, length, remainingStartData);
        }

        internal virtual void WriteTextString(byte[] text, bool isUnicode)
        {
            WriteUtf16Bytes(text, isUnicode);
        }

        internal virtual void WriteUtf16Bytes(byte[] data, bool unicodeString)
        {
            WriteTextString(data, unicodeString);
        }

        internal virtual void WriteStreamWithoutEncryption(byte[] data, int length)
        {
            WriteUnencryptedStream(data, length);
        }

        internal virtual void WriteStreamWithoutEncryption(byte[] data, int start, int length)
        {
            WriteUnencryptedStream(data, start, length);
        }

        internal virtual void WriteUnencryptedStream(byte[] data, int length)
        {
            WriteStreamWithoutEncryption(data, length);
        }

        internal virtual void WriteUnencryptedStream(byte[] data, int start, int length)
        {
            WriteStreamWithoutEncryption(data, start, length);
        }

        internal virtual void WriteSegmentedStream(PdfStreamParser parser, int length)
        {
            WriteNestedContent(parser, length);
        }

        internal virtual void WriteNestedContent(PdfStreamParser stream, int length)
        {
            WriteSegmentedStream(stream, length);
        }

        internal virtual void WriteNestedContentBody(PdfStreamParser stream, int length)
        {
            WriteSegmentedStream(stream, length);
        }

        internal virtual void WriteStream(StreamSource source)
        {
            WriteStreamContent(source);
        }

        internal virtual void WriteStreamContent(StreamSource stream)
        {
            WriteStream(stream);
        }

        internal virtual void WriteTrueKeyword()
        {
            WriteTrueLiteral();
        }

        internal virtual void WriteTrueLiteral()
        {
            WriteTrueKeyword();
        }

        internal virtual void WriteNumber(string value)
        {
            WriteNumber(float.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        internal virtual void WriteIntegerValue(int value)
        {
            WriteNumber(value);
        }

        internal virtual void WriteStreamLength(int length)
        {
            WriteNumber(length);
        }

        internal virtual void WriteObjectHeader(int objectNumber)
        {
            throw new NotSupportedException("This writer numbers its objects itself.");
        }

        internal virtual void FinishPendingOutput()
        {
        }

        // Members the callers use under further names.

        internal void WriteLength(int length)
        {
            WriteStreamLength(length);
        }

        internal void WriteInteger(int value)
        {
            WriteIntegerValue(value);
        }

        internal void WriteReal(string value)
        {
            WriteNumber(value);
        }

        internal void WriteString(string text)
        {
            WriteText(text);
        }

        internal void WriteStreamEncrypted(byte[] data, int length)
        {
            WriteEncryptedStream(data, length);
        }

        internal void WriteNameSpanning(byte[] first, int start, int length, byte[] second)
        {
            WriteName(first, start, length, second);
        }

        internal void WriteNumberSpanning(byte[] first, int start, int length, byte[] second)
        {
            WriteNumber(first, start, length, second);
        }

        internal void WriteStreamFrom(PdfStreamParser parser, int length)
        {
            WriteSegmentedStream(parser, length);
        }

        internal void WriteBytesFrom(PdfStreamParser parser, int length)
        {
            parser.CopyTo(this, length);
        }

        internal void WriteBytes(byte[] data, int start, int length)
        {
            Write(data, start, length);
        }

        /// <summary>
        /// Writes a reference to an object that gets its own number among the writer's resources
        /// (drawn with them), even when an equal object is registered already.
        /// </summary>
        internal void WriteReferenceUnique(PdfObjectBase pdfObject)
        {
            WriteReference(Resources.AddUnique(pdfObject));
        }

        /// <summary>
        /// Writes a reference to a resource, registering it with the writer's resources (which
        /// give each object one number and draw it once).
        /// </summary>
        internal void WriteReference(PdfObjectBase resource)
        {
            WriteReference(Resources.Add(resource));
        }

        internal void WriteReferenceShallow(PdfObjectBase resource)
        {
            WriteReferenceShallow(Resources.Add(resource));
        }

        private readonly Dictionary<SegmentedDataSource, PdfStreamParser> parsers = new Dictionary<SegmentedDataSource, PdfStreamParser>();

        /// <summary>
        /// The parser this writer uses to copy objects of a file read in segments; one per file.
        /// </summary>
        internal PdfStreamParser GetStreamParser(SegmentedDataSource source)
        {
            PdfStreamParser parser;
            if (!parsers.TryGetValue(source, out parser))
            {
                parser = source.NewReader();
                parsers.Add(source, parser);
            }
            return parser;
        }

        internal PdfStreamParser GetParser(SegmentedDataSource source)
        {
            return GetStreamParser(source);
        }

        internal byte EncodeChar(char c)
        {
            return ToPdfDocByte(c);
        }

        /// <summary>
        /// PDFDocEncoding of a character, or 0 when it has none (the caller then writes UTF-16).
        /// </summary>
        internal static byte ToPdfDocByte(char c)
        {
            if (c < 24)
            {
                return c == '\t' || c == '\n' || c == '\r' ? (byte)c : (byte)0;
            }
            if (c < 128)
            {
                return c == 127 ? (byte)0 : (byte)c;
            }
            if (c >= 161 && c <= 255 && c != 173)
            {
                return (byte)c;
            }
            switch (c)
            {
                case '\u2022': return 128;
                case '\u2020': return 129;
                case '\u2021': return 130;
                case '\u2026': return 131;
                case '\u2014': return 132;
                case '\u2013': return 133;
                case '\u0192': return 134;
                case '\u2044': return 135;
                case '\u2039': return 136;
                case '\u203A': return 137;
                case '\u2212': return 138;
                case '\u2030': return 139;
                case '\u201E': return 140;
                case '\u201C': return 141;
                case '\u201D': return 142;
                case '\u2018': return 143;
                case '\u2019': return 144;
                case '\u201A': return 145;
                case '\u2122': return 146;
                case '\uFB01': return 147;
                case '\uFB02': return 148;
                case '\u0141': return 149;
                case '\u0152': return 150;
                case '\u0160': return 151;
                case '\u0178': return 152;
                case '\u017D': return 153;
                case '\u0131': return 154;
                case '\u0142': return 155;
                case '\u0153': return 156;
                case '\u0161': return 157;
                case '\u017E': return 158;
                case '\u20AC': return 160;
                default: return 0;
            }
        }

        /// <summary>
        /// Bytes needed for the widest offset of a cross-reference stream.
        /// </summary>
        internal static int GetOffsetSize(long maxOffset)
        {
            int size = 1;
            while (maxOffset > 255)
            {
                maxOffset >>= 8;
                size++;
            }
            return size;
        }

        internal static readonly byte[] TrailerBytes = new byte[] { 116, 114, 97, 105, 108, 101, 114, 10 };

        internal static readonly byte[] StartXrefBytes = new byte[] { 115, 116, 97, 114, 116, 120, 114, 101, 102, 10 };

        internal static readonly byte[] EndOfFileBytes = new byte[] { 10, 37, 37, 69, 79, 70, 10 };

        internal static readonly byte[] InUseEntrySuffix = new byte[] { 32, 48, 48, 48, 48, 48, 32, 110, 32, 10 };

        // Sections of the document being drawn.

        private int sectionIndex = -1;

        internal PageSection CurrentSection
        {
            get { return sectionIndex < 0 ? null : document.Sections[sectionIndex]; }
        }

        /// <summary>
        /// True when a section of the document begins at this page index; it then becomes the
        /// current section.
        /// </summary>
        internal bool IsSectionStart(int pageIndex)
        {
            PageSections sections = document.Sections;
            for (int i = 0; i < sections.Count; i++)
            {
                if (sections[i].PageIndex == pageIndex)
                {
                    sectionIndex = i;
                    return true;
                }
            }
            return false;
        }

        internal void DrawResources(ResourceRegistry resources)
        {
            resources.DrawAll(this);
        }

        internal void FinishDocument()
        {
            FinishPendingOutput();
        }

        private readonly Dictionary<ConditionalPdfPage, int> importedPages = new Dictionary<ConditionalPdfPage, int>();

        /// <summary>
        /// Gives the copied source page the object number of its output page, so references to
        /// it (WritePage) point at the output page.
        /// </summary>
        internal void MapImportedPage(PdfPage page, int objectNumber)
        {
            importedPages[page.PdfPage] = objectNumber;
        }

        /// <summary>
        /// Writes a reference to the output page of a copied source page, or null when that page
        /// is not part of the output.
        /// </summary>
        internal void WritePage(ConditionalPdfPage page)
        {
            int objectNumber;
            if (importedPages.TryGetValue(page, out objectNumber))
            {
                WriteReference(objectNumber);
            }
            else
            {
                WriteNull();
            }
        }
    }
}
