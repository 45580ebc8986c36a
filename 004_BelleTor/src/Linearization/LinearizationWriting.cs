/*
 * Lays out and writes the objects of a linearized PDF, measuring each piece before any bytes are
 * emitted so offsets can be fixed in advance. ObjectTable collects IndirectObject instances by
 * object number. Their order values spread through ObjectSegments references via UpdateOrder and
 * MarkPlaced. The table is then sorted and handed to LinearizedDocument. Encryptable segments are
 * encrypted and measured before lengths are summed. FirstPageXRefSection and FirstPageTrailer then
 * fill exactly sized buffers through PdfWriterBase, and FirstPageTrailer packs hint data into a
 * ChunkedBitBuffer.
 */
#pragma warning disable 1591
using System;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using App.Pdf.Writing;

namespace Linearization
{
    //______________________________________________________________________________
    internal class EncryptedStream : ContentSegment, IEncryptableSegment
    {
        /// <summary>
        /// Holds a slice of plain stream data, off to off+len within bytes, and encrypts it only
        /// while WriteTo runs, between the STREAMLINE and ENDSTREAMLINE bytes. SetEncryption must
        /// run before WriteTo or Length, since both read enc, which stays null until then.
        /// </summary>
        private byte[] bytes;
        private int off;
        private int len;
        /// <summary>
        /// Stays -1 until SetEncryption stores the key reference, which ObjectSegments.EncryptParts
        /// passes as the owning object's number.
        /// </summary>
        private int encryptionCommand = -1;
        private Rc4Encryption enc;
        internal EncryptedStream(byte[] bytes, int off, int len)
        {
            this.bytes = bytes;
            this.off = off;
            this.len = len;
        }
        void IEncryptableSegment.SetEncryption(PdfDocumentWriter writer, int keyRef)
        {
            this.enc = writer.Encrypter;
            this.encryptionCommand = keyRef;
        }
        internal override void WriteTo(System.IO.Stream fsOutput)
        {
            fsOutput.Write(STREAMLINE, 0, STREAMLINE.Length);
            // Reset with the object's key reference comes before Encrypt, so the output does not
            // depend on anything encrypted earlier.
            enc.Reset(encryptionCommand);
            enc.Encrypt(fsOutput, bytes, off, len);

            fsOutput.Write(ENDSTREAMLINE, 0, ENDSTREAMLINE.Length);
        }
        internal override int Length
        {
            get
            {
                // Length must equal what WriteTo emits, because object offsets are summed from it.
                // The 17 is the seven STREAMLINE bytes plus the ten ENDSTREAMLINE bytes. For AES
                // the data grows by 16 and is then padded up to a multiple of 16, with a whole
                // extra block when already aligned. For example, len 10 gives 10+16+6+17 = 49, and
                // len 32 gives 32+16+16+17 = 81.
                if (enc.Encryption == EncryptionMethod.AESV2)
                    return len + 16 + (16 - len % 16) + 17;
                // For the other method the data keeps its length, so only the two marker arrays
                // are added.
                return len + 17;
            }
        }
        private static byte[] STREAMLINE = new byte[] { 115, 116, 114, 101, 97, 109, 10 };
        private static byte[] ENDSTREAMLINE = new byte[] { 10, 101, 110, 100, 115, 116, 114, 101, 97, 109 };

    } // EncryptedStream class

    //______________________________________________________________________________
    internal class EncryptedString : ContentSegment, IEncryptableSegment
    {
        /// <summary>
        /// Unlike EncryptedStream, this class encrypts once, inside SetEncryption, and afterwards
        /// only copies the result. After that call, bytes, off and len describe the escaped
        /// ciphertext inside the writer's buffer instead of the plain input.
        /// </summary>
        private byte[] bytes;
        private int off;
        private int len;
        internal EncryptedString(byte[] bytes, int off, int len)
        {
            this.bytes = bytes;
            this.off = off;
            this.len = len;
        }
        void IEncryptableSegment.SetEncryption(PdfDocumentWriter writer, int keyRef)
        {
            // The plain input location is kept in locals because the fields are overwritten below
            // with the writer's buffer location.
            byte[] buffer = bytes;
            int offset = off;
            Rc4Encryption encrypter = writer.Encrypter;
            if (encrypter.Encryption == EncryptionMethod.AESV2)
            {
                // Reserves room for two output bytes per encrypted byte plus 2. For AES the
                // encrypted size is first rounded up as in EncryptedStream. For example, len 10
                // gives 10+16+6 = 32, which doubles to 64, and 64+2 = 66.
                int encLen = len + 16 + (16 - len % 16);
                writer.EnsureCapacity(encLen * 2 + 2);
            }
            else
            {
                // Without AES each input byte yields one encrypted byte, escaped into at most two,
                // so len 10 reserves 10*2+2 = 22.
                writer.EnsureCapacity(len * 2 + 2);
            }
            // Buffer and Position are read after EnsureCapacity, so they name the array and start
            // index that the escaped bytes are about to go into.
            this.bytes = writer.Buffer;
            this.off = writer.Position;

            //encryption
            encrypter.Reset(keyRef);

            // AES encrypts a copy of the whole slice in one call and may return more bytes than
            // len. The other method encrypts byte by byte, in input order.
            if (encrypter.Encryption == EncryptionMethod.AESV2)
            {
                byte[] b2 = new byte[len];
                Array.Copy(buffer, offset, b2, 0, len);
                byte[] encb = encrypter.Encrypt(b2);
                for (int i = 0; i < encb.Length; i++)
                {
                    writer.WriteEscapedByte(encb[i]);
                }
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    // offset advances here so each byte of the saved input is encrypted exactly
                    // once, in order.
                    writer.WriteEscapedByte(encrypter.Encrypt(buffer[offset++]));
                }
            }
            // len becomes the size actually written, which can exceed the encrypted size because
            // WriteEscapedByte may emit more than one byte per value. Length reports this, so it
            // is final only after SetEncryption.
            len = writer.Position - this.off;

        }
        internal override void WriteTo(System.IO.Stream stream)
        {
            // Before SetEncryption this copies the plain input slice; afterwards it copies the
            // escaped ciphertext from the writer's buffer.
            stream.Write(bytes, off, len);
        }
        internal override int Length
        {
            get
            {
                return len;
            }
        }

    } // EncryptedString class
    //______________________________________________________________________________
    internal class FirstPageXRefSection : PdfWriterBase
    {
        /// <summary>
        /// Works out its exact byte size in the constructor, before any bytes exist, so the offsets
        /// of later parts can be fixed first. WriteDictionary then fills a buffer of exactly that
        /// size and pads any slack.
        /// </summary>
        private long pos;
        private long len;
        private IndirectObject root;
        private IndirectObject info;
        private IndirectObject encrypt;
        private int lpDictAllocation;
        private int endOfFirstPageXRefTable;
        private int otherPagesXRefTableLength;
        private LinearizedDocument docXRef;
        internal FirstPageXRefSection(LinearizedDocument docXRef)
        {
            this.docXRef = docXRef;
            root = docXRef.Writer.Root;
            info = docXRef.Writer.Info;
            encrypt = docXRef.Writer.Encrypt;

            // Entries start at the object after the document catalog's index, so
            // DocumentCatalogIndex 4 gives 5.
            endOfFirstPageXRefTable = docXRef.DocumentCatalogIndex + 1;

            // Matches what WriteDictionary writes: one entry for LinearizationParameters, one for
            // each object from DocumentCatalogIndex to Count-1, and one for HintTable. With
            // DocumentCatalogIndex 4 and Count 10 that is 1+6+1 = 8, and 10-5+3 = 8.
            otherPagesXRefTableLength = docXRef.Count - endOfFirstPageXRefTable + 3;

            int firstPageXRefTableLength = CountDigits(endOfFirstPageXRefTable);
            firstPageXRefTableLength += CountDigits(otherPagesXRefTableLength);
            // Each entry takes 20 bytes: ten offset digits from WriteOffsetEntry plus the ten
            // bytes of InUseSuffix.
            firstPageXRefTableLength += otherPagesXRefTableLength * 20;
            firstPageXRefTableLength += CountDigits(docXRef.Count + 3);

            // Reserves room for the Prev value, which is written from MainXRef.Position. The size
            // is the digit count of the writer's total length plus one.
            lpDictAllocation = CountDigits(docXRef.Writer.GetTotalLength()) + 1;

            firstPageXRefTableLength += lpDictAllocation;

            // Each reference adds the object's number digits plus the four RefSuffix bytes. The
            // Encrypt entry adds 13: the seven EncryptKey bytes with WriteName's prefix byte, a
            // space, and the four RefSuffix bytes.
            firstPageXRefTableLength += root.ObjectNumberLength + 4;
            firstPageXRefTableLength += info.ObjectNumberLength + 4;
            if (encrypt != null)
            {
                firstPageXRefTableLength += encrypt.ObjectNumberLength + 13;
            }
            // By the array lengths shown, the keywords, names, separators, the single start value
            // and EofMarker come to 67 bytes, and the final newline adds one more. With a 16-byte
            // ID each WriteHex string takes 34 bytes, which brings the fixed part to 136.
            len = firstPageXRefTableLength + 136;
        }
        internal void WriteDictionary(System.IO.Stream outputStream)
        {
            // The buffer is exactly len bytes long, so a miscount in the constructor shows up here
            // as an index error or as extra padding.
            Buff = new byte[len];
            WriteBytes(XrefKeyword);

            // The subsection header gives the first entry number, then the entry count, separated
            // by a space.
            WriteInt(endOfFirstPageXRefTable);

            WriteSpace();


            WriteInt(otherPagesXRefTableLength);

            WriteNewline();

            // Entry order must follow the constructor's count: LinearizationParameters first, then
            // objects from DocumentCatalogIndex upward, then HintTable last.
            WriteOffsetEntry(docXRef.LinearizationParameters.Position);

            for (int i = docXRef.DocumentCatalogIndex; i < docXRef.Count; i++)
            {
                WriteOffsetEntry(docXRef[i].Position);
            }
            WriteOffsetEntry(docXRef.HintTable.Position);

            WriteBytes(TrailerKeyword);
            WriteDictStart();
            WriteName(SizeKey);
            WriteSpace();
            // Size is the object count plus three, the same value the constructor measured with
            // CountDigits.
            WriteInt(docXRef.Count + 3);

            WriteName(PrevKey);
            WriteSpace();
            // Prev holds the main cross-reference section's offset, so that section must already
            // be positioned when this runs.
            WriteLong(docXRef.MainXRef.Position);

            WriteName(RootKey);
            WriteSpace();
            WriteReference(root);

            WriteName(InfoKey);
            WriteSpace();
            WriteReference(info);
            if (encrypt != null)
            {
                WriteName(EncryptKey);
                WriteSpace();
                WriteReference(encrypt);
            }
            WriteName(IdKey);
            WriteArrayStart();
            // The same ID array is written twice, each time as a hex string.
            WriteHex(docXRef.Writer.ID);
            WriteHex(docXRef.Writer.ID);
            WriteArrayEnd();
            WriteDictEnd();
            WriteBytes(StartXref);
            // A single zero digit follows StartXref, the same byte WriteInt emits for 0.
            Buff[WriteOffset++] = 48;
            WriteBytes(EofMarker);
            // Spaces fill any unused reserve up to len-1, and the newline takes the last byte.
            // Exactly len bytes are therefore written, and offsets computed from Length stay
            // correct.
            while (WriteOffset < len - 1)
            {
                WriteSpace();
            }
            WriteNewline();
            outputStream.Write(Buff, 0, WriteOffset);
        }

        /// <summary>
        /// Position and Length let the caller lay this section out among the other parts of the
        /// output.
        /// </summary>
        internal long Position { get => pos; set => pos = value; }

        internal long Length
        {
            get
            {
                return len;
            }
        }
    } // FirstPageXRefSection class
    //_________________________________________________________________________
    internal class PdfWriterBase
    {
        /// <summary>
        /// Writes tokens straight into Buff at WriteOffset, with no bounds growth. Subclasses
        /// allocate Buff at the exact size first, so every write here must add only the bytes their
        /// size calculation assumed.
        /// </summary>
        protected internal byte[] Buff;
        protected internal int WriteOffset;
        internal PdfWriterBase() { }


        protected void WriteBytes(byte[] b)
        {
            Array.Copy(b, 0, Buff, WriteOffset, b.Length);
            WriteOffset += b.Length;
        }

        /// <summary>
        /// Writes one prefix byte and then the key's bytes, so a name costs its array length plus
        /// one.
        /// </summary>
        protected void WriteName(byte[] b)
        {
            Buff[WriteOffset++] = 47;
            Array.Copy(b, 0, Buff, WriteOffset, b.Length);
            WriteOffset += b.Length;
        }

        /// <summary>
        /// Single-byte form of WriteName, used for the one-letter keys in FirstPageTrailer.
        /// </summary>
        protected void WriteName(byte b)
        {
            Buff[WriteOffset++] = 47;
            Buff[WriteOffset++] = b;
        }

        /// <summary>
        /// Gives the decimal digit count used to size buffers before writing: 99 gives 2 and 100
        /// gives 3. Zero and any negative value give 1.
        /// </summary>
        protected internal static int CountDigits(int num)
        {
            if (num < 10)
            {
                return 1;
            }
            else if (num < 100)
            {
                return 2;
            }
            else if (num < 1000)
            {
                return 3;
            }
            else if (num < 10000)
            {
                return 4;
            }
            else if (num < 100000)
            {
                return 5;
            }
            else if (num < 1000000)
            {
                return 6;
            }
            else if (num < 10000000)
            {
                return 7;
            }
            else if (num < 100000000)
            {
                return 8;
            }
            else if (num < 1000000000)
            {
                return 9;
            }
            else
            {
                return 10;
            }
        }

        /// <summary>
        /// Same ladder for 64-bit values, topping out at 19 digits, the most a positive long can
        /// have.
        /// </summary>
        protected internal static int CountDigits(Int64 num)
        {
            if (num < 10)
            {
                return 1;
            }
            else if (num < 100)
            {
                return 2;
            }
            else if (num < 1000)
            {
                return 3;
            }
            else if (num < 10000)
            {
                return 4;
            }
            else if (num < 100000)
            {
                return 5;
            }
            else if (num < 1000000)
            {
                return 6;
            }
            else if (num < 10000000)
            {
                return 7;
            }
            else if (num < 100000000)
            {
                return 8;
            }
            else if (num < 1000000000)
            {
                return 9;
            }
            else if (num < 10000000000)
            {
                return 10;
            }
            else if (num < 100000000000)
            {
                return 11;
            }
            else if (num < 1000000000000)
            {
                return 12;
            }
            else if (num < 10000000000000)
            {
                return 13;
            }
            else if (num < 100000000000000)
            {
                return 14;
            }
            else if (num < 1000000000000000)
            {
                return 15;
            }
            else if (num < 10000000000000000)
            {
                return 16;
            }
            else if (num < 100000000000000000)
            {
                return 17;
            }
            else if (num < 1000000000000000000)
            {
                return 18;
            }
            else
            {
                return 19;
            }
        }

        protected void WriteSpace()
        {
            Buff[WriteOffset++] = 32;
        }

        protected void WriteNewline()
        {
            Buff[WriteOffset++] = 10;
        }
        /// <summary>
        /// Dictionary and array delimiters each write fixed bytes, and those counts are part of the
        /// fixed totals assumed by FirstPageXRefSection and FirstPageTrailer.
        /// </summary>
        protected void WriteDictEnd()
        {
            Buff[WriteOffset++] = 62;
            Buff[WriteOffset++] = 62;
        }
        protected void WriteDictStart()
        {
            Buff[WriteOffset++] = 60;
            Buff[WriteOffset++] = 60;
        }
        protected void WriteArrayEnd()
        {
            Buff[WriteOffset++] = 93;
        }
        protected void WriteArrayStart()
        {
            Buff[WriteOffset++] = 91;
        }
        /// <summary>
        /// Writes the number with WriteInt, then the seven ObjHeader bytes, both counted in
        /// FirstPageTrailer's fixed 50.
        /// </summary>
        protected void WriteObjectHeader(int num)
        {
            WriteInt(num);
            WriteBytes(ObjHeader);
        }

        protected void WriteEndObject()
        {
            WriteBytes(EndObj);
        }

        /// <summary>
        /// Cross-reference entries have a fixed width, so an offset needing more than ten digits
        /// throws instead of being written wider.
        /// </summary>
        protected void WriteOffsetEntry(long num)
        {
            if (num > 9999999999)
            {
                throw new Core.BelleTor.Merger.OutOfRangeException("Cross-reference table entry's 10-digit byte offset maximum value exceeded.");
            }
            // Emits exactly ten digits with leading zeros, dividing by powers of ten from 10^9
            // down, so 1234 becomes 0000001234. Each digit is written as its value plus 48, and
            // c*i is subtracted to leave the remainder.
            for (long i = 1000000000; i >= 1; i /= 10)
            {
                int c = (byte)(num / i);
                Buff[WriteOffset++] = (byte)(c + 48);
                num -= c * i;
            }
            WriteBytes(InUseSuffix);
        }

        /// <summary>
        /// Picks a starting power of ten from the value's size, then prints digits and skips
        /// leading zeros through started. Values from 10000 to 999999 start at 100000, and larger
        /// ones at 10^9, which only adds zeros that get skipped. For example, 4567 starts at 1000
        /// and writes 4, 5, 6, 7. 0 writes nothing in the loop and then a single zero digit.
        /// </summary>
        protected void WriteInt(int num)
        {
            int r = 0;
            if (num < 10)
            {
                r = 1;
            }
            else if (num < 100)
            {
                r = 10;
            }
            else if (num < 1000)
            {
                r = 100;
            }
            else if (num < 10000)
            {
                r = 1000;
            }
            else if (num < 1000000)
            {
                r = 100000;
            }
            else
            {
                r = 1000000000;
            }
            bool started = false;
            for (; r >= 1; r /= 10)
            {
                int c = (byte)(num / r);
                if (started || c > 0)
                {
                    Buff[WriteOffset++] = (byte)(c + 48);
                    started = true;
                }
                num -= c * r;
            }
            if (!started)
            {
                Buff[WriteOffset++] = 48;
            }
        }

        /// <summary>
        /// Same scheme for longs; a start power larger than needed only produces leading zeros,
        /// which are skipped. For example, 120 starts at 100 and writes 1, 2, 0, and the last zero
        /// is kept because started is already true.
        /// </summary>
        protected void WriteLong(Int64 num)
        {
            long r;
            if (num < 10)
            {
                r = 1;
            }
            else if (num < 100)
            {
                r = 10;
            }
            else if (num < 1000)
            {
                r = 100;
            }
            else if (num < 10000)
            {
                r = 1000;
            }
            else if (num < 100000)
            {
                r = 10000;
            }
            else if (num < 1000000)
            {
                r = 100000;
            }
            else if (num < 10000000000)
            {
                r = 1000000000;
            }
            else if (num < 100000000000)
            {
                r = 10000000000;
            }
            else
            {
                r = 1000000000000000000;
            }
            bool started = false;
            for (; r >= 1; r /= 10)
            {
                int c = (byte)(num / r);
                if (started || c > 0)
                {
                    Buff[WriteOffset++] = (byte)(c + 48);
                    started = true;
                }
                num -= c * r;
            }
            if (!started)
            {
                Buff[WriteOffset++] = 48;
            }
        }
        /// <summary>
        /// Wraps the bytes in two delimiter bytes and writes two hex digits per byte, high nibble
        /// first, so n bytes take 2n+2 output bytes.
        /// </summary>
        protected void WriteHex(byte[] st)
        {

            Buff[WriteOffset++] = 60;
            for (int i = 0; i < st.Length; i++)
            {
                WriteHexByte(st[i]);
            }
            Buff[WriteOffset++] = 62;

        }
        private void WriteHexByte(byte b)
        {
            WriteHexDigit((byte)(b / 16));
            WriteHexDigit((byte)(b % 16));

        }
        /// <summary>
        /// Values 0 to 9 become ASCII digits, and 10 to 15 become lowercase a to f, since 10+87 =
        /// 97.
        /// </summary>
        private void WriteHexDigit(byte b)
        {
            if (b < 10)
            {
                Buff[WriteOffset++] = (byte)(b + 48);
                return;
            }
            Buff[WriteOffset++] = (byte)(b + 87);
        }

        /// <summary>
        /// Copies the object number digits from where BeginObject recorded them, then RefSuffix,
        /// adding ObjectNumberLength plus four bytes.
        /// </summary>
        protected void WriteReference(IndirectObject item)
        {
            item.WriteHeader(Buff, WriteOffset);
            WriteOffset += item.ObjectNumberLength;
            WriteBytes(RefSuffix);
        }

        protected internal static byte[] ObjHeader = new byte[] { 32, 48, 32, 111, 98, 106, 10 };
        protected internal static byte[] RefSuffix = new byte[] { 32, 48, 32, 82 };
        protected internal static byte[] EndObj = new byte[] { 10, 101, 110, 100, 111, 98, 106, 10 };
        protected internal static byte[] XrefKeyword = new byte[] { 120, 114, 101, 102, 10 };
        protected internal static byte[] XrefSubsection = new byte[] { 120, 114, 101, 102, 10, 48, 32 };
        protected internal static byte[] FreeEntry = new byte[] { 10, 48, 48, 48, 48, 48, 48, 48, 48, 48, 48, 32, 54, 53, 53, 51, 53, 32, 102, 32, 10 };
        protected internal static byte[] InUseSuffix = new byte[] { 32, 48, 48, 48, 48, 48, 32, 110, 32, 10 };
        protected internal static byte[] EofMarker = new byte[] { 10, 37, 37, 69, 79, 70, 10 };
        protected internal static byte[] TrailerKeyword = new byte[] { 116, 114, 97, 105, 108, 101, 114, 10 };
        protected internal static byte[] SizeKey = new byte[] { 83, 105, 122, 101 };
        protected internal static byte[] RootKey = new byte[] { 82, 111, 111, 116 };
        protected internal static byte[] EncryptKey = new byte[] { 69, 110, 99, 114, 121, 112, 116 };
        protected internal static byte[] IdKey = new byte[] { 73, 68 };
        protected internal static byte[] InfoKey = new byte[] { 73, 110, 102, 111 };
        protected internal static byte[] PrevKey = new byte[] { 80, 114, 101, 118 };
        protected internal static byte[] StartXref = new byte[] { 10, 115, 116, 97, 114, 116, 120, 114, 101, 102, 10 };
        protected internal static byte[] LinearizedKey = new byte[] { 76, 105, 110, 101, 97, 114, 105, 122, 101, 100 };
    } // PdfWriterBase class
    //_________________________________________________________________________
    internal class FirstPageTrailer : PdfWriterBase
    {
        /// <summary>
        /// Builds the hint stream object. Hint data is bit-packed into a ChunkedBitBuffer, while
        /// the dictionary and stream wrapper go into Buff. Buff is split at streamStart so the hint
        /// bytes can be written between its two halves.
        /// </summary>
        private long pos;
        private int objectNumber;
        private LinearizedDocument document;
        private ChunkedBitBuffer stream;
        private long length;
        private int streamStart;
        private long sharedHintOffset;
        private long infoHintOffset;

        internal FirstPageTrailer(LinearizedDocument document, int objectNumber)
        {
            this.objectNumber = objectNumber;
            this.document = document;
            stream = new ChunkedBitBuffer();
        }
        /// <summary>
        /// Must run before WriteBody, and before Length is read, because both depend on Buff,
        /// streamStart and the filled stream.
        /// </summary>
        internal void WriteHeader(long shared)
        {
            PageHintTable pageHints = document.Writer.Pages;
            // Page hint offsets are computed from the shared value before any table is written,
            // and the shared table is then built from those page hints.
            pageHints.ComputeOffsets(shared);
            SharedObjectHintTable sharedHints = new SharedObjectHintTable(document, pageHints);
            pageHints.WriteHintTable(stream, sharedHints);
            // Offsets are stream byte lengths so far. Page hints come first, so sharedHintOffset
            // marks where the shared table begins and infoHintOffset where the info entry begins.
            sharedHintOffset = stream.Length;
            sharedHints.WriteSharedObjectHints(stream);
            infoHintOffset = stream.Length;
            // The info entry is the object number as four bytes, the position as four or eight
            // bytes depending on its size, a four-byte 1, and the length as four bytes.
            stream.WriteInt(document.Writer.Info.ObjectNumber);
            stream.WriteLong(document.Writer.Info.Position);
            stream.WriteInt(1);
            stream.WriteInt(document.Writer.Info.Length);
            length = 50 + CountDigits(objectNumber);
            length += CountDigits(stream.Length);
            length += CountDigits(sharedHintOffset);
            length += CountDigits(infoHintOffset);
            Buff = new byte[length];
            WriteObjectHeader(objectNumber);
            WriteDictStart();
            WriteName(LengthKey);
            WriteSpace();
            WriteLong(stream.Length);
            WriteName((byte)'S');
            WriteSpace();
            WriteLong(sharedHintOffset);
            WriteName((byte)'I');
            WriteSpace();
            WriteLong(infoHintOffset);
            WriteDictEnd();
            WriteBytes(StreamKeyword);
            // streamStart marks where WriteBody inserts the hint bytes: after StreamKeyword and
            // before the newline that precedes EndStreamKeyword.
            streamStart = WriteOffset;
            WriteNewline();
            WriteBytes(EndStreamKeyword);
            WriteEndObject();
        }
        internal void WriteBody(System.IO.Stream sharedOutputStream)
        {
            // Writes the header half, the hint bytes, then the rest, so the total equals Length.
            sharedOutputStream.Write(Buff, 0, streamStart);
            stream.WriteTo(sharedOutputStream);
            sharedOutputStream.Write(Buff, streamStart, WriteOffset - streamStart);
        }
        internal long Position { get => pos; set => pos = value; }

        internal long Length
        {
            get
            {
                // Wrapper bytes plus hint bytes; correct only after WriteHeader has filled both.
                return length + stream.Length;
            }
        }
        private static byte[] LengthKey = new byte[] { 76, 101, 110, 103, 116, 104 };
        private static byte[] StreamKeyword = new byte[] { 115, 116, 114, 101, 97, 109, 10 };
        private static byte[] EndStreamKeyword = new byte[] { 101, 110, 100, 115, 116, 114, 101, 97, 109 };

    } // FirstPageTrailer class
    //_________________________________________________________________________
    internal class ChunkedBitBuffer
    {
        /// <summary>
        /// An append-only big-endian byte and bit writer. When the current array fills, it moves
        /// into chunks and a new array 64 bytes larger replaces it, so bytes already written are
        /// never copied. Bits fill the current byte from its high bit down, tracked by bitIndex.
        /// </summary>
        private const int InitialChunkSize = 64;
        private const int ChunkGrowth = 64;
        private int chunkCount;
        private int position;
        private int bitIndex;
        /// <summary>
        /// Total bytes in completed chunks; Length adds position to it.
        /// </summary>
        private int flushedLength;
        private byte[] current = new byte[64];
        private byte[][] chunks = new byte[3][];
        internal ChunkedBitBuffer()
        {
        }
        internal void WriteInt(int num)
        {
            // Byte writes store at position regardless of bitIndex, so FlushBits must follow any
            // bit writes, or the pending bits are overwritten. For example, 0x01020304 becomes the
            // bytes 1, 2, 3, 4.
            current[position] = (byte)(num >> 24);
            Advance();
            current[position] = (byte)(num >> 16);
            Advance();
            current[position] = (byte)(num >> 8);
            Advance();
            current[position] = (byte)num;
            Advance();
        }
        internal void WriteLong(long num)
        {
            // Values up to int.MaxValue take four bytes and larger ones eight, so a reader must
            // know which width was used.
            if (num > 2147483647)
            {
                current[position] = (byte)(num >> 56);
                Advance();
                current[position] = (byte)(num >> 48);
                Advance();
                current[position] = (byte)(num >> 40);
                Advance();
                current[position] = (byte)(num >> 32);
                Advance();
            }
            current[position] = (byte)(num >> 24);
            Advance();
            current[position] = (byte)(num >> 16);
            Advance();
            current[position] = (byte)(num >> 8);
            Advance();
            current[position] = (byte)num;
            Advance();
        }
        internal void WriteShort(int num)
        {
            current[position] = (byte)(num >> 8);
            Advance();
            current[position] = (byte)num;
            Advance();
        }
        internal long Length
        {
            get
            {
                // Counts whole bytes only; bits in a partly filled current byte are not counted
                // until FlushBits advances past it.
                return flushedLength + position;
            }
        }
        /// <summary>
        /// Skipped bytes keep the zeros of a fresh array, since every new current array starts
        /// zeroed.
        /// </summary>
        internal void SkipBytes(int num)
        {
            for (int i = 0; i < num; i++)
            {
                Advance();
            }
        }
        private void Advance()
        {
            position++;
            // A full current array is stored and replaced by a larger one, holding 64, then 128,
            // then 192 bytes. The chunks array itself triples when it runs out of slots.
            if (position == current.Length)
            {
                if (chunkCount == chunks.Length)
                {
                    byte[][] a = new byte[chunks.Length * 3][];
                    chunks.CopyTo(a, 0);
                    chunks = a;
                }
                flushedLength += current.Length;
                chunks[chunkCount++] = current;
                current = new byte[current.Length + 64];
                position = 0;
            }
        }
        internal void FlushBits()
        {
            // Closes a partial byte and leaves its unused low bits zero. It does nothing on a byte
            // boundary, so a second call has no effect.
            if (bitIndex != 0)
            {
                bitIndex = 0;
                Advance();
            }
        }

        /// <summary>
        /// Bits needed to store values from min to max as differences from min; min 100 and max 105
        /// give BitsNeeded(5) = 3.
        /// </summary>
        internal int BitsNeeded(long min, long max)
        {
            return BitsNeeded(max - min);
        }

        /// <summary>
        /// Returns the bit length of num: 5 needs 3 and 8 needs 4. Zero and negatives give 0, and
        /// values of 2^35 or more throw, matching the 35-bit limit of WriteBits.
        /// </summary>
        internal int BitsNeeded(long num)
        {
            if (num < 1)
            {
                return 0;
            }
            else if (num < 2)
            {
                return 1;
            }
            else if (num < 4)
            {
                return 2;
            }
            else if (num < 8)
            {
                return 3;
            }
            else if (num < 16)
            {
                return 4;
            }
            else if (num < 32)
            {
                return 5;
            }
            else if (num < 64)
            {
                return 6;
            }
            else if (num < 128)
            {
                return 7;
            }
            else if (num < 256)
            {
                return 8;
            }
            else if (num < 512)
            {
                return 9;
            }
            else if (num < 1024)
            {
                return 10;
            }
            else if (num < 2048)
            {
                return 11;
            }
            else if (num < 4096)
            {
                return 12;
            }
            else if (num < 8192)
            {
                return 13;
            }
            else if (num < 16384)
            {
                return 14;
            }
            else if (num < 32768)
            {
                return 15;
            }
            else if (num < 65536)
            {
                return 16;
            }
            else if (num < 131072)
            {
                return 17;
            }
            else if (num < 262144)
            {
                return 18;
            }
            else if (num < 524288)
            {
                return 19;
            }
            else if (num < 1048576)
            {
                return 20;
            }
            else if (num < 2097152)
            {
                return 21;
            }
            else if (num < 4194304)
            {
                return 22;
            }
            else if (num < 8388608)
            {
                return 23;
            }
            else if (num < 16777216)
            {
                return 24;
            }
            else if (num < 33554432)
            {
                return 25;
            }
            else if (num < 67108864)
            {
                return 26;
            }
            else if (num < 134217728)
            {
                return 27;
            }
            else if (num < 268435456)
            {
                return 28;
            }
            else if (num < 536870912)
            {
                return 29;
            }
            else if (num < 1073741824)
            {
                return 30;
            }
            else if (num < 2147483648)
            {
                return 31;
            }
            else if (num < 4294967296)
            {
                return 32;
            }
            else if (num < 8589934592)
            {
                return 33;
            }
            else if (num < 17179869184)
            {
                return 34;
            }
            else if (num < 34359738368)
            {
                return 35;
            }
            else
            {
                throw new ColorException("Lineraization differance range is too large.");
            }
        }

        /// <summary>
        /// Writes the low bitCount bits of value, most significant first. mask starts at
        /// 2^(bitCount-1) and halves each step; where value holds the mask, it is subtracted and a
        /// one bit is set, otherwise a zero bit is skipped. Value 5 with 3 bits: 5-4 = 1 gives 1,
        /// 1-2 &lt; 0 gives 0, 1-1 = 0 gives 1, so 101. A count of 0 writes nothing, and counts
        /// above 35 throw.
        /// </summary>
        internal void WriteBits(long value, long bitCount)
        {
            long mask;
            switch (bitCount)
            {
                case 0:
                    return;
                case 1:
                    mask = 1;
                    break;
                case 2:
                    mask = 2;
                    break;
                case 3:
                    mask = 4;
                    break;
                case 4:
                    mask = 8;
                    break;
                case 5:
                    mask = 16;
                    break;
                case 6:
                    mask = 32;
                    break;
                case 7:
                    mask = 64;
                    break;
                case 8:
                    mask = 128;
                    break;
                case 9:
                    mask = 256;
                    break;
                case 10:
                    mask = 512;
                    break;
                case 11:
                    mask = 1024;
                    break;
                case 12:
                    mask = 2048;
                    break;
                case 13:
                    mask = 4096;
                    break;
                case 14:
                    mask = 8192;
                    break;
                case 15:
                    mask = 16384;
                    break;
                case 16:
                    mask = 32768;
                    break;
                case 17:
                    mask = 65536;
                    break;
                case 18:
                    mask = 131072;
                    break;
                case 19:
                    mask = 262144;
                    break;
                case 20:
                    mask = 524288;
                    break;
                case 21:
                    mask = 1048576;
                    break;
                case 22:
                    mask = 2097152;
                    break;
                case 23:
                    mask = 4194304;
                    break;
                case 24:
                    mask = 8388608;
                    break;
                case 25:
                    mask = 16777216;
                    break;
                case 26:
                    mask = 33554432;
                    break;
                case 27:
                    mask = 67108864;
                    break;
                case 28:
                    mask = 134217728;
                    break;
                case 29:
                    mask = 268435456;
                    break;
                case 30:
                    mask = 536870912;
                    break;
                case 31:
                    mask = 1073741824;
                    break;
                case 32:
                    mask = 2147483648;
                    break;
                case 33:
                    mask = 4294967296;
                    break;
                case 34:
                    mask = 8589934592;
                    break;
                case 35:
                    mask = 17179869184;
                    break;
                default:
                    throw new ColorException("Invalid Hint Table Bits Length.");
            }
            for (long i = 0; i < bitCount; i++)
            {
                long rest = value - mask;
                if (rest >= 0)
                {
                    value = rest;
                    SetBit();
                }
                else
                {
                    SkipBit();
                }
                mask /= 2;
            }
        }
        private void SetBit()
        {
            // bitIndex 0 is the high bit, value 128, and 7 is the low bit; setting the last bit
            // also moves on to the next byte.
            switch (bitIndex)
            {
                case 0:
                    current[position] |= 128;
                    bitIndex++;
                    break;
                case 1:
                    current[position] |= 64;
                    bitIndex++;
                    break;
                case 2:
                    current[position] |= 32;
                    bitIndex++;
                    break;
                case 3:
                    current[position] |= 16;
                    bitIndex++;
                    break;
                case 4:
                    current[position] |= 8;
                    bitIndex++;
                    break;
                case 5:
                    current[position] |= 4;
                    bitIndex++;
                    break;
                case 6:
                    current[position] |= 2;
                    bitIndex++;
                    break;
                default:
                    current[position] |= 1;
                    bitIndex = 0;
                    Advance();
                    break;
            }
        }
        private void SkipBit()
        {
            // A zero bit needs no store, since current bytes start zeroed; only the index moves.
            bitIndex++;
            if (bitIndex == 8)
            {
                bitIndex = 0;
                Advance();
            }
        }
        internal void WriteTo(System.IO.Stream stream)
        {
            // Completed chunks are written whole, then only the first position bytes of current,
            // so a partial bit byte is left out unless FlushBits ran.
            for (int i = 0; i < chunkCount; i++)
            {
                stream.Write(chunks[i], 0, chunks[i].Length);
            }
            stream.Write(current, 0, position);
        }
    } // ChunkedBitBuffer class


    //_________________________________________________________________________
    internal class IndirectObject
    {
        /// <summary>
        /// One object, its content parts and its place in the output order. The bool flags guard
        /// the recursive walks over references, which can loop back to an object already being
        /// visited.
        /// </summary>
        private bool countedObjects;
        private bool countingHintEntries;
        private bool writingSegments;
        private bool writingHintSegments;
        private bool updatingOrder;
        private bool placing;
        private bool countedPageEntries;
        private int index;
        private byte[] numberBuffer;
        private int numberOffset;
        private int numberLength;
        private long position;
        private int length;
        /// <summary>
        /// Stays -1 until BeginObject assigns a number.
        /// </summary>
        private int objectNumber = -1;
        /// <summary>
        /// Second sort key in IsBefore, after order.
        /// </summary>
        private byte pageOrder = 64;
        /// <summary>
        /// int.MinValue means no order yet. UpdateOrder stores the first order it sees, and a
        /// second, different order lifts it to 2147483544. MarkPlaced sets int.MaxValue, so tests
        /// with &gt;= 2147483544 cover both of those states.
        /// </summary>
        private int order = -2147483648;
        private ObjectSegments segments = new ObjectSegments();
        internal IndirectObject(int index)
        {
            this.index = index;
        }
        /// <summary>
        /// The number is formatted once into the writer's buffer, and its array, start and length
        /// are kept. WriteHeader and PdfWriterBase.WriteReference copy those digits later without
        /// reformatting. EnsureCapacity(10) comes first so the stored array is the one that
        /// receives the digits.
        /// </summary>
        internal void BeginObject(PdfDocumentWriter writer, int objectNumber)
        {
            this.objectNumber = objectNumber;
            writer.EnsureCapacity(10);
            numberBuffer = writer.Buffer;
            numberOffset = writer.Position;
            writer.WriteInteger(objectNumber);
            numberLength = writer.Position - numberOffset;
        }
        internal void EncryptSegments(PdfDocumentWriter writer)
        {
            // Each encryptable part uses this object's number as its key reference.
            segments.EncryptParts(writer, objectNumber);
        }
        internal int Length
        {
            get
            {
                return length;
            }
        }
        internal int ObjectNumber
        {
            get
            {
                return objectNumber;
            }
        }
        internal virtual long Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        internal int ComputeLength()
        {
            // 15 is ObjStart's 7 bytes plus ObjEnd's 8, which WriteObject writes around the parts.
            // Segments must already be encrypted, since EncryptedString changes its Length at that
            // step.
            length = numberLength + 15 + segments.ComputeLength();
            return length;
        }
        internal int ObjectNumberLength
        {
            get
            {
                return numberLength;
            }
        }
        internal int CountObjects()
        {
            // The flag is never cleared, so each object is counted once across all calls, even
            // when reached from several parents.
            if (countedObjects)
            {
                return 0;
            }
            countedObjects = true;
            return segments.CountObjects();
        }
        internal int CountHintEntries()
        {
            if (countingHintEntries)
            {
                return 0;
            }
            // Unlike CountObjects, the flag is cleared at the end. It only stops cycles within one
            // walk, so an object reached along two paths is counted twice.
            countingHintEntries = true;
            int count = segments.CountPageEntries();
            // An object at or above the threshold adds one entry of its own on top of its
            // references' entries.
            if (order >= 2147483544)
            {
                count++;
            }
            countingHintEntries = false;
            return count;
        }
        internal void WriteSegments(ChunkedBitBuffer buffer, int bits, SharedObjectHintTable shared)
        {
            if (writingSegments)
            {
                return;
            }
            writingSegments = true;
            if (order >= 2147483544)
            {
                // For such an object, its relative index in the shared table is written in bits
                // bits, before its references' entries. This order has to match CountHintEntries.
                buffer.WriteBits(shared.GetRelativeIndex(objectNumber), bits);
            }
            segments.WriteHints(buffer, bits, shared);
            writingSegments = false;
        }
        internal void WriteHintSegments(ChunkedBitBuffer buffer)
        {
            if (writingHintSegments)
            {
                return;
            }
            writingHintSegments = true;
            if (order >= 2147483544)
            {
                // Writes two zero bits for each such object, paired with the entries WriteSegments
                // writes.
                buffer.WriteBits(0, 2);
            }
            segments.WriteHintSegments(buffer);
            writingHintSegments = false;
        }
        internal int CountPageEntries()
        {
            if (countedPageEntries)
            {
                return 0;
            }
            // Counted once only, like CountObjects.
            countedPageEntries = true;
            return segments.CountHintPages();
        }
        internal void MarkPlaced()
        {
            if (placing)
            {
                return;
            }
            // placing keeps a reference cycle from re-entering this object, and order int.MaxValue
            // then spreads to every referenced object.
            placing = true;
            int previous = order;
            order = int.MaxValue;
            if (previous != order)
            {
                segments.MarkAllPlaced();
                placing = false;
            }
        }
        internal void UpdateOrder(int newOrder)
        {
            if (updatingOrder)
            {
                return;
            }
            updatingOrder = true;
            // A placed object keeps int.MaxValue, and later orders cannot move it.
            if (order == int.MaxValue)
            {
                return;
            }
            int previous = order;
            // An object first reached with order 3 gets 3. Reached again with 3, nothing changes;
            // reached with 5, it becomes 2147483544. Only a change calls UpdateOrderAll, which
            // passes newOrder on to the references.
            if (order == int.MinValue)
            {
                order = newOrder;
            }
            else if (order < 2147483544 && order != newOrder)
            {
                order = 2147483544;
            }
            if (previous != order)
            {
                segments.UpdateOrderAll(newOrder);
            }
            updatingOrder = false;
        }
        /// <summary>
        /// Compares by order, then pageOrder, then index. Because ObjectTable creates one object
        /// per slot with index equal to that slot, two of its objects never compare equal. For
        /// example, with equal orders and pageOrder 64 on both, index 7 comes before index 9.
        /// </summary>
        internal bool IsBefore(IndirectObject other)
        {
            if (order < other.order)
            {
                return true;
            }
            if (order > other.order)
            {
                return false;
            }
            if (pageOrder == other.pageOrder)
            {
                return index < other.index;
            }
            return pageOrder < other.pageOrder;
        }
        internal int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }
        internal byte PageOrder
        {
            get
            {
                return pageOrder;
            }
            set
            {
                pageOrder = value;
            }
        }
        internal ObjectSegments Segments
        {
            get
            {
                return segments;
            }
        }
        internal void WriteObject(System.IO.Stream stream)
        {
            WriteHeader(stream);
            // The counts 7 and 8 are the ObjStart and ObjEnd lengths, which make up the 15 in
            // ComputeLength.
            stream.Write(ObjStart, 0, 7);
            segments.WriteParts(stream);
            stream.Write(ObjEnd, 0, 8);
        }
        internal void WriteHeader(System.IO.Stream stream)
        {
            stream.Write(numberBuffer, numberOffset, numberLength);
        }
        internal void WriteHeader(byte[] buffer, int offset)
        {
            Array.Copy(numberBuffer, numberOffset, buffer, offset, numberLength);
        }
        private static byte[] ObjStart = new byte[] { 32, 48, 32, 111, 98, 106, 10 };
        private static byte[] ObjEnd = new byte[] { 10, 101, 110, 100, 111, 98, 106, 10 };
    } // IndirectObject class

    //_________________________________________________________________________
    internal class ObjectTable
    {
        /// <summary>
        /// Objects indexed by object number and created on demand; count is one past the highest
        /// number requested.
        /// </summary>
        private IndirectObject[] objects;
        private int count;
        internal ObjectTable(int capacity)
        {
            // Starts at four times the capacity hint plus 10, so a hint of 0 still gives 10 slots.
            objects = new IndirectObject[capacity * 4 + 10];
        }

        internal IndirectObject this[int index]
        {
            get
            {
                return objects[index];
            }
        }

        internal IndirectObject GetOrCreate(int num)
        {
            if (num >= count)
            {
                count = num + 1;
            }
            // Grows to the first doubling that holds num, so length 10 with num 45 becomes 20, 40,
            // then 80.
            if (num >= objects.Length)
            {
                int size = objects.Length * 2;
                for (; num >= size; size *= 2) ;
                IndirectObject[] target = new IndirectObject[size];
                objects.CopyTo(target, 0);
                objects = target;
            }
            if (objects[num] == null)
            {
                objects[num] = new IndirectObject(num);
            }
            return objects[num];
        }

        internal LinearizedDocument BuildDocument(PdfDocumentWriter doc)
        {
            // Sort calls IsBefore on every entry, so each number below count must have been
            // requested through GetOrCreate. With count 0, Sort returns at once.
            IndirectObject[] sorted = new IndirectObject[count];
            Array.Copy(objects, 0, sorted, 0, count);
            Sort(sorted, 0, count - 1);
            return new LinearizedDocument(doc, sorted);
        }

        /// <summary>
        /// Quicksort with the middle element as pivot. i and j move toward each other past elements
        /// already on their correct side, then swap, and each side recurses. The i &lt; right and j
        /// &gt; left bounds keep both scans inside the range.
        /// </summary>
        private void Sort(IndirectObject[] objects, int left, int right)
        {
            if (right <= left)
            {
                return;
            }
            int i = left;
            int j = right;
            int mid = (left + right) / 2;
            IndirectObject pivot = objects[mid];
            while (i <= j)
            {
                for (; i < right && objects[i].IsBefore(pivot); i++) ;
                for (; pivot.IsBefore(objects[j]) && j > left; j--) ;
                if (i <= j)
                {
                    IndirectObject tmp = objects[i];
                    objects[i] = objects[j];
                    objects[j] = tmp;

                    i++;
                    j--;
                }

            }
            if (left < j)
            {
                Sort(objects, left, j);
            }
            if (i < right)
            {
                Sort(objects, i, right);
            }
            return;
        }
    }// ObjectTable class
    //_________________________________________________________________________
    internal class ObjectSegments
    {
        /// <summary>
        /// The ordered content of one object. parts holds everything that gets written, references
        /// included, while references holds only the references that take part in the order and
        /// hint walks.
        /// </summary>
        private int partCount;
        private IndirectReferenceContent[] references;
        private int referenceCount;
        private ContentSegment[] parts = new ContentSegment[1];
        internal ObjectSegments()
        {
        }
        internal void AddPart(ContentSegment segment)
        {
            if (partCount == parts.Length)
            {
                // Triples on growth; parts starts with one slot, so it goes 1, 3, 9.
                ContentSegment[] target = new ContentSegment[partCount * 3];
                parts.CopyTo(target, 0);
                parts = target;
            }
            parts[partCount++] = segment;
        }
        internal int ComputeLength()
        {
            int length = 0;
            for (int i = 0; i < partCount; i++)
            {
                length += parts[i].Length;
            }
            return length;
        }
        /// <summary>
        /// Only parts implementing IEncryptableSegment are touched, and the object number becomes
        /// their key reference.
        /// </summary>
        internal void EncryptParts(PdfDocumentWriter doc, int objectNumber)
        {
            for (int i = 0; i < partCount; i++)
            {
                if (parts[i] is IEncryptableSegment)
                {
                    ((IEncryptableSegment)parts[i]).SetEncryption(doc, objectNumber);
                }
            }
        }
        internal void MarkAllPlaced()
        {
            for (var i = 0; i < referenceCount; i++)
                references[i].Reference.MarkPlaced();
        }
        internal int CountObjects()
        {
            // An object with no references counts just itself.
            if (referenceCount == 0)
            {
                return 1;
            }
            var count = 1;
            for (var i = 0; i < referenceCount; i++)
            {
                // Only references below the threshold are added into this object's total; those at
                // or above it are not added here.
                if (references[i].Reference.Order < 2147483544)
                {
                    count += references[i].Reference.CountObjects();
                }
            }
            return count;
        }
        internal int CountPageEntries()
        {
            if (referenceCount == 0)
            {
                return 0;
            }
            var shared = 0;
            for (int i = 0; i < referenceCount; i++)
            {
                // Every reference is visited here, whatever its order, unlike in CountObjects.
                shared += references[i].Reference.CountHintEntries();
            }
            return shared;
        }
        internal void WriteHints(ChunkedBitBuffer cache, int bits, SharedObjectHintTable shared)
        {
            for (var i = 0; i < referenceCount; i++)
            {
                references[i].Reference.WriteSegments(cache, bits, shared);
            }
        }
        internal void WriteHintSegments(ChunkedBitBuffer cache)
        {
            for (var i = 0; i < referenceCount; i++)
                references[i].Reference.WriteHintSegments(cache);
        }
        internal int CountHintPages()
        {
            if (referenceCount == 0)
            {
                return 1;
            }
            var count = 1;
            for (int i = 0; i < referenceCount; i++)
            {
                // Only references holding int.MaxValue, set by MarkPlaced, add their page entries.
                if (references[i].Reference.Order >= int.MaxValue)
                {
                    count += references[i].Reference.CountPageEntries();
                }
            }
            return count;
        }
        internal void UpdateOrderAll(int order)
        {
            for (int i = 0; i < referenceCount; i++)
            {
                references[i].Reference.UpdateOrder(order);
            }
        }
        internal void AddReference(IndirectReferenceContent reference)
        {
            // Puts the reference into both lists, so it is written and also walked. references is
            // created with three slots on first use and then triples.
            if (partCount == parts.Length)
            {
                ContentSegment[] target = new ContentSegment[partCount * 3];
                parts.CopyTo(target, 0);
                parts = target;
            }
            if (references == null)
            {
                references = new IndirectReferenceContent[3];
            }
            else if (referenceCount == references.Length)
            {
                IndirectReferenceContent[] target = new IndirectReferenceContent[referenceCount * 3];
                references.CopyTo(target, 0);
                references = target;
            }
            parts[partCount++] = reference;
            references[referenceCount++] = reference;
        }
        /// <summary>
        /// Puts the reference into parts only, so it is written but skipped by the ordering,
        /// counting and hint walks.
        /// </summary>
        internal void AddReferenceOnly(IndirectReferenceContent reference)
        {
            if (partCount == parts.Length)
            {
                ContentSegment[] target = new ContentSegment[partCount * 3];
                parts.CopyTo(target, 0);
                parts = target;
            }
            parts[partCount++] = reference;
        }
        internal void WriteParts(System.IO.Stream stream)
        {
            // Parts are written in insertion order, the same parts ComputeLength summed.
            for (int i = 0; i < partCount; i++)
            {
                parts[i].WriteTo(stream);
            }
        }
    } // ObjectSegments class

}

#pragma warning restore 1591
