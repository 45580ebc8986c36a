/*
 * Chooses and implements the byte store a PDF parser reads from. The static factories keep inputs
 * of up to 131072 bytes wholly in a byte array (InMemoryDataSource). Larger inputs go to
 * SegmentedDataSource, which reads 32 KiB segments on demand from a seekable stream, or to
 * FileDataSource, which opens its file only when a segment is first needed. Parsers get an
 * ObjectHandle from GetHandle; the segmented source keeps one loaded segment and one spare
 * PdfStreamParser, which RentReader and ReturnReader pass back and forth. WriteTo copies the full
 * original bytes to another stream, and Release closes a file the source opened itself.
 */
using System.Security.Cryptography;




using Pdf.Parsing;



using Graphics.BelleTor;
using Core.BelleTor.Merger;

namespace Pdf.Parsing
{
    /// <summary>
    /// Base for the three byte stores; subclasses must supply GetHandle and WriteTo, while Release
    /// does nothing and Data returns null unless overridden.
    /// </summary>
    internal abstract class PdfDataSource
    {
        /// <summary>
        /// Set from outside through PdfDocument; InMemoryDataSource passes it to its token reader
        /// when that reader is first created.
        /// </summary>
        private Core.BelleTor.Merger.MergeDocument
            pdfDocument;

        internal PdfDataSource()
        {
        }

        internal Core.BelleTor.Merger.MergeDocument PdfDocument
        {
            get
            {
                return this.pdfDocument;
            }
            set
            {
                this.pdfDocument = value;
            }
        }
        /// <summary>
        /// A small stream is read from position 0 into one array and is not needed afterwards. A
        /// larger one is wrapped as it is, so the caller must keep that stream open and seekable
        /// while the source is in use; it is never closed here.
        /// </summary>
        internal static PdfDataSource FromStream(System.IO.Stream source)
        {
            if (source.Length <= 131072L)
            {
                byte[] buffer = new byte[source.Length];

                source.Seek(0L, System.IO.SeekOrigin.Begin);
                int totalRead = 0;
                int readLength;
                // Read may return fewer bytes than asked, so this loops until the buffer is full
                // or a read returns 0; if the stream ends early, the rest of the buffer stays
                // zero.
                while (totalRead < buffer.Length && (readLength = source.Read(buffer, totalRead, buffer.Length - totalRead)) > 0)
                {
                    totalRead += readLength;
                }

                return new InMemoryDataSource(buffer);
            }

            // Release in the base class does nothing, so the wrapped stream is not closed by this
            // source.
            return new SegmentedDataSource(source);
        }

        /// <summary>
        /// Uses the same 131072-byte threshold as FromStream: a small file is read at once and no
        /// handle stays open, while a large one only records the FileInfo until EnsureOpen opens
        /// it.
        /// </summary>
        internal static PdfDataSource FromFile(string path)
        {
            System.IO.FileInfo fileInf = new System.IO.FileInfo(path);
            if (fileInf.Length <= 131072L)
            {
                return new InMemoryDataSource(System.IO.File.ReadAllBytes(fileInf.FullName));
            }
            return new FileDataSource(fileInf);
        }

        internal virtual void Release()
        {
        }

        /// <summary>
        /// SegmentedDataSource returns a new parser on every call, while InMemoryDataSource returns
        /// one cached handle.
        /// </summary>
        internal abstract ObjectHandle GetHandle();
        /// <summary>
        /// Only InMemoryDataSource overrides this, returning a copy of its bytes; callers must
        /// handle null for the other sources.
        /// </summary>
        internal virtual byte[] Data
        {
            get
            {
                return null;
            }
        }

        internal abstract void WriteTo(System.IO.Stream output);
    }

    
    /// <summary>
    /// The length is taken from FileInfo up front, so segment arithmetic works before any stream is
    /// open.
    /// </summary>
    internal class FileDataSource : SegmentedDataSource
    {
        private System.IO.FileInfo fileInfo;
        
        private System.IO.FileStream fileStream;
        
        internal FileDataSource(System.IO.FileInfo file)
            : base(file.Length)
        {
            this.fileInfo = file;
        }
        
        /// <summary>
        /// Opens the file at most once between releases, shared for reading, and hands the stream
        /// to the base class, which reads segments from it.
        /// </summary>
        internal override void EnsureOpen()
        {
            if (this.fileStream != null)
            {
                return;
            }
            this.fileStream = new System.IO.FileStream(this.fileInfo.FullName,
                System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            this.SetStream(this.fileStream);
        }
        /// <summary>
        /// Unlike the base, which returns itself, this makes an independent source with its own
        /// file stream and segment cache, so two users do not move each other's stream position.
        /// </summary>
        internal override SegmentedDataSource Duplicate()
        {
            return new FileDataSource(this.fileInfo);
        }
        /// <summary>
        /// Detaches the stream from the base before closing it and clears the field, so a later
        /// EnsureOpen reopens the file instead of reusing a closed stream.
        /// </summary>
        internal override void Release()
        {
            if (this.fileStream != null)
            {
                System.IO.FileStream stream = this.fileStream;
                this.ReleaseStream();
                this.fileStream = null;
                stream.Close();
            }
        }
        /// <summary>
        /// Opens a separate read stream, so it works before EnsureOpen and leaves the segment
        /// stream's position untouched.
        /// </summary>
        internal override void WriteTo(System.IO.Stream output)
        {
            using (System.IO.FileStream readStream = System.IO.File.OpenRead(fileInfo.FullName))
            {
                byte[] readBuffer = new byte[32 * 1024];
                int readLength;
                while ((readLength = readStream.Read(readBuffer, 0, 32 * 1024)) > 0)
                {
                    output.Write(readBuffer, 0, readLength);
                }
            }
        }
    }

    
    internal class SegmentedDataSource : PdfDataSource
    {
        
        /// <summary>
        /// At 32768, any offset inside a segment is at most 32767 and fits the short that
        /// OffsetInSegment returns.
        /// </summary>
        internal const int SegmentSize = 32 * 1024;
        
        /// <summary>
        /// Computed as (length - 1) / SegmentSize. A length of 100000 gives 99999 / 32768 = 3, so
        /// segments 0 to 3 exist and the last holds 100000 - 98304 = 1696 bytes; a length of 65536
        /// gives 1 and a full last segment.
        /// </summary>
        private int lastSegmentIndex;
        
        private System.IO.Stream stream;
        
        /// <summary>
        /// Holds a single spare parser between RentReader and ReturnReader, so reads need not build
        /// a new one each time.
        /// </summary>
        private PdfStreamParser cachedReader;
        
        /// <summary>
        /// Only the most recently loaded segment is cached; loading any other index replaces it.
        /// </summary>
        private PdfSegment currentSegment;
        
        internal SegmentedDataSource(System.IO.Stream source)
        {
            this.stream = source;
            this.lastSegmentIndex = (int)((source.Length - 1L) / (long)SegmentSize);
        }
        
        /// <summary>
        /// Used by subclasses that open their stream later; the stream stays null until SetStream
        /// is called, normally from EnsureOpen.
        /// </summary>
        internal SegmentedDataSource(long length)
        {
            this.lastSegmentIndex = (int)((length - 1) / (long)SegmentSize);
        }
        
        /// <summary>
        /// Returns the same instance, so callers share its stream, segment cache and spare reader.
        /// </summary>
        internal virtual SegmentedDataSource Duplicate()
        {
            return this;
        }
        
        internal int LastSegmentIndex
        {
            get { return this.lastSegmentIndex; }
        }
        /// <summary>
        /// Reads the first 8 bytes. When the fixed marker bytes match, the digit bytes at positions
        /// 5 and 7 form the number: 0x31 and 0x37 give (1 * 10) + 7 = 17.
        /// </summary>
        internal int ReadPdfVersion()
        {
            byte[] headerBuffer = new byte[8];
            
            EnsureOpen();
            this.stream.Seek(0L, System.IO.SeekOrigin.Begin);
            stream.Read(headerBuffer, 0, 8);
            if (headerBuffer[0] == 0x25 && headerBuffer[1] == 0x50 && headerBuffer[2] == 0x44 && headerBuffer[3] == 0x46 && headerBuffer[4] == 0x2D && headerBuffer[6] == 0x2E)
            {
                return (((headerBuffer[5] - 0x30) * 10) + (headerBuffer[7] - 0x30));
            }
            return 14; //2.8.3 잘못된 버전정보가 있을경우 기본버전으로 14가 설정 되도록 수정
        }
        
        /// <summary>
        /// Position 70000 gives segment 70000 / 32768 = 2, and OffsetInSegment gives 70000 - 65536
        /// = 4464.
        /// </summary>
        internal int SegmentIndexOf(long position)
        {
            return (int)(position / SegmentSize);
        }
        
        internal short OffsetInSegment(long position)
        {
            return (short)(position % SegmentSize);
        }
        
        internal PdfSegment GetSegment(long position)
        {
            return this.LoadSegment(SegmentIndexOf(position));
        }
        
        internal PdfSegment GetLastSegment()
        {
            return this.LoadSegment(this.lastSegmentIndex);
        }
        /// <summary>
        /// Returns the cached segment when the index matches; otherwise it reads from index *
        /// SegmentSize. The last segment is sized to length % SegmentSize, or to a full SegmentSize
        /// when that remainder is 0, so the read stays within the data.
        /// </summary>
        internal PdfSegment LoadSegment(int segmentIndex)
        {
            if (this.currentSegment != null && this.currentSegment.SegmentIndex == segmentIndex)
            {
                return this.currentSegment;
            }
            long num = segmentIndex * (long)SegmentSize;
            this.EnsureOpen();
            byte[] buffer;
            if (segmentIndex == this.lastSegmentIndex)
            {
                if ((this.stream.Length % ((long)SegmentSize)) == 0)
                {
                    buffer = new byte[SegmentSize];
                }
                else
                {
                    buffer = new byte[this.stream.Length % ((long)SegmentSize)];
                }
            }
            else
            {
                buffer = new byte[SegmentSize];
            }
            // Locking the stream keeps a seek from one load from interleaving with a read from
            // another.
            lock (this.stream)
            {
                this.stream.Seek(num, System.IO.SeekOrigin.Begin);
                this.stream.Read(buffer, 0, buffer.Length);
            }
            PdfSegment segment = new PdfSegment(this, segmentIndex, buffer, num);
            this.currentSegment = segment;
            return segment;
        }
        /// <summary>
        /// When nothing is loaded yet, the parser starts on the last segment, the end of the data
        /// where a PDF's trailer sits.
        /// </summary>
        internal override ObjectHandle GetHandle()
        {
            if (this.currentSegment == null)
            {
                this.currentSegment = this.GetLastSegment();
            }
            return new PdfStreamParser(this, this.currentSegment);
        }
        
        internal PdfStreamParser NewReader()
        {
            if (this.currentSegment == null)
            {
                this.currentSegment = this.GetLastSegment();
            }
            return new PdfStreamParser(this, this.currentSegment);
        }
        
        internal virtual void EnsureOpen()
        {
        }
        
        internal void SetStream(System.IO.Stream source)
        {
            this.stream = source;
        }
        
        internal long StreamLength
        {
            get { return this.stream.Length; }
        }
        
        internal void ReleaseStream()
        {
            this.stream = null;
        }
        /// <summary>
        /// Hands out the spare parser, repositioned by Seek, when one is cached, and otherwise a
        /// new one; the lock stops two callers from taking the same spare.
        /// </summary>
        internal PdfStreamParser RentReader(int start, int length)
        {
            lock (this)
            {
                if (this.cachedReader == null)
                {
                    return new PdfStreamParser(this, start, length);
                }
                else
                {
                    PdfStreamParser newTokenizer = this.cachedReader;
                    this.cachedReader = null;
                    newTokenizer.Seek(start, length);
                    return newTokenizer;
                }
            }
        }
        internal PdfStreamParser RentReader(int start, int length, int offset)
        {
            lock (this)
            {
                if (this.cachedReader == null)
                {
                    return new PdfStreamParser(this, start, length, offset);
                }
                else
                {
                    PdfStreamParser newTokenizer = this.cachedReader;
                    this.cachedReader = null;
                    newTokenizer.Seek(start, length, offset);
                    return newTokenizer;
                }
            }
        }
        
        /// <summary>
        /// Overwrites any parser already cached; the caller must stop using the returned parser,
        /// since the next RentReader hands it out again.
        /// </summary>
        internal void ReturnReader(PdfStreamParser reader)
        {
            this.cachedReader = reader;
        }
        /// <summary>
        /// Copies the whole stream from position 0 in 32 KiB chunks under the stream lock and
        /// leaves the position at the end; the stream must already be set.
        /// </summary>
        internal override void WriteTo(System.IO.Stream output)
        {
            lock (stream)
            {
                stream.Seek(0L, System.IO.SeekOrigin.Begin);
                byte[] readBuffer = new byte[32 * 1024];
                int readLength;
                while ((readLength = stream.Read(readBuffer, 0, 32 * 1024)) > 0)
                {
                    output.Write(readBuffer, 0, readLength);
                }
            }
        }
    }

    
    internal class InMemoryDataSource : PdfDataSource
    {
        
        private byte[] data;
        
        /// <summary>
        /// Built on the first GetHandle and reused afterwards, so it keeps the PdfDocument that was
        /// set at that moment.
        /// </summary>
        private ObjectHandle handle;
        
        internal InMemoryDataSource(byte[] bytes)
        {
            this.data = bytes;
        }
        internal override ObjectHandle GetHandle()
        {
            if (this.handle == null)
            {
                this.handle = new InMemoryTokenReader(this.PdfDocument, this.data);
            }
            return this.handle;
        }
        internal override void WriteTo(System.IO.Stream output)
        {
            output.Write(data, 0, this.data.Length);
        }
        
        internal override byte[] Data
        {
            // Returns a copy, so callers cannot alter the bytes the cached handle parses.
            get { return (byte[])data.Clone(); }
        }
    }

}
