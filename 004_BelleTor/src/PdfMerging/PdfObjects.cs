/*
 * Wraps PDF objects read from a segmented data source so a merger can copy them into a new
 * document lazily. Each object keeps only a segment number and offset, plus a length for names,
 * numbers and strings. When it needs its bytes it rents a PdfStreamParser from the
 * SegmentedDataSource and hands it back afterwards. Stream data and strings are decrypted on
 * demand when the reader reports encrypted data, and the results and lengths are cached on the
 * object so later calls see the decrypted sizes. Writing seeks the PdfWriter's parser for the same
 * source to the stored position, then either copies the bytes or re-emits decoded ones, and
 * streams can also be decoded in memory through the ASCII85, ASCIIHex, Flate and LZW filters.
 */
using System;
using Pdf.Parsing;
using Compression.Filters;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Core.BelleTor.Merger;
using System.Text;
using System.Collections;

namespace PdfMerging {
    /// <summary>
    /// A stream object whose dictionary entries come from the base class and whose data is located
    /// by segment and offset in dataSource. SetReference must be called before any data method,
    /// since both fields start at zero.
    /// </summary>
    internal class PdfStream : StreamObject {
        internal PdfStream(SegmentedDataSource dataSource, DocumentReaderBase reader, EntryNode entries, int entryCount) : base(reader, entries, entryCount) {
            this.dataSource = dataSource;
        }
        /// <summary>
        /// Records where the stream data begins; the offset is kept as a short and read back
        /// through an int cast at each use.
        /// </summary>
        internal void SetReference(int segment, int offset) {
            this.segment = segment;
            this.offset = ((short) offset);
        }
        internal override SegmentedDataSource Manager {
            get {
                return dataSource;
            }
        }
        /// <summary>
        /// Ends the dictionary with the length the encryption gives (a 16-byte prefix and padding
        /// to 16 bytes) and writes the stream encrypted, as EncodedStream does.
        /// </summary>
        internal override void WriteContent(PdfWriter writer) {
            // These are the bytes GetEncodedData returns, decrypted when it decides decryption
            // applies, so the length below is computed from that size.
            byte[] data = GetEncodedData();
            writer.WriteName(StreamObject.lengthKey);
            // For 20 data bytes this writes 20 + 16 + (16 - 4) = 48; an exact multiple such as 32
            // still gains a full block, giving 64.
            writer.WriteNumber(data.Length + 16 + (16 - data.Length % 16));
            writer.WriteDictionaryClose();
            writer.WriteEncryptedStream(data, 0, data.Length);
        }
        internal override byte[] GetEncodedData() {
            // Reads EncryptedLength bytes once an earlier call has decrypted the stream, because
            // Length then holds the decrypted size and would be too short for the stored bytes.
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
            byte[] data = null;
            if (EncryptedLength != -1) {
                data = parser.ReadBytes(EncryptedLength);
            } else {
                data = parser.ReadBytes(Length);
            }
            dataSource.ReturnReader(parser);
            // Decryption applies when the document security covers more than file attachments,
            // skipping Metadata streams unless EncryptMetadata is set, or otherwise when this
            // stream's crypt filter is the document's crypt filter.
            if (DataReader.DataEncrypted) {
                bool decrypt = false;
                if (DataReader.Document.Security != null && !DataReader.Document.Security.EncryptOnlyFileAttachments) {
                    if (Type != PdfDictionaryType.Metadata || DataReader.Document.Security.EncryptMetadata) {
                        decrypt = true;
                    }
                } else if (GetCryptFilter() != null && GetCryptFilter() == DataReader.Document.Security.CryptFilter) {
                    decrypt = true;
                }
                if (decrypt) {
                    int decryptedLength = 0;
                    decryptedLength = DataReader.Decrypt(data, 0, data.Length);
                    // A zero result leaves the bytes and lengths unchanged. Otherwise the stored
                    // size moves into EncryptedLength only the first time and Length becomes the
                    // plain size; 48 stored bytes decrypting to 20 leave EncryptedLength 48 and
                    // Length 20.
                    if (decryptedLength != 0) {
                        if (EncryptedLength == -1) {
                            EncryptedLength = Length;
                        }
                        Length = decryptedLength;
                        Array.Resize(ref data, decryptedLength);
                    }
                }
            }
            return data;
        }
        internal override byte[] GetRawData() {
            return GetRawData(0);
        }
        internal override byte[] GetRawData(PdfStreamParser parser) {
            return GetRawData(0, parser);
        }
        /// <summary>
        /// GetRawData returns the filtered bytes with no padding, while GetDecodedData asks for one
        /// extra zero byte after them.
        /// </summary>
        internal override byte[] GetDecodedData() {
            return GetRawData(1);
        }
        /// <summary>
        /// Shared worker for GetRawData and GetDecodedData, where padding counts the extra zero
        /// bytes at the end of the result. This overload uses the caller's parser and seeks it
        /// itself instead of renting one.
        /// </summary>
        private byte[] GetRawData(int padding, PdfStreamParser parser) {
            byte[] result = null;
            // An empty stream yields just the padding bytes, e.g. a one-byte zero array for
            // GetDecodedData.
            if (Length == 0) {
                return new byte[padding];
            }
            // Encrypted data has to be decrypted in memory before filters can run, so it goes
            // through Decode; plain data is filtered while the parser reads it.
            if (DataReader.DataEncrypted) {
                byte[] encoded = GetEncodedData();
                result = Decode(encoded, padding);
            } else {
                parser.Seek(segment, ((int) offset));
                result = parser.ReadDecodedBytes(IsZipped, IsLZWEncoded, IsAscii85Encoded, IsAsciiHexEncoded, Length, padding);
            }
            return result;
        }
        private byte[] GetRawData(int padding) {
            byte[] result = null;
            if (Length == 0) {
                return new byte[padding];
            }
            if (DataReader.DataEncrypted) {
                byte[] encoded = GetEncodedData();
                result = Decode(encoded, padding);
            } else {
                // Rented at the stream start and returned after reading so the source can hand it
                // out again.
                PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
                result = parser.ReadDecodedBytes(IsZipped, IsLZWEncoded, IsAscii85Encoded, IsAsciiHexEncoded, Length, padding);
                dataSource.ReturnReader(parser);
            }
            return result;
        }
        /// <summary>
        /// Applies the filters in a fixed order: an ASCII filter (ASCII85 before ASCIIHex) first,
        /// then Flate or LZW on its output. Length here is the current, possibly decrypted, size
        /// and sets the working buffer sizes.
        /// </summary>
        private byte[] Decode(byte[] data, int padding) {
            if (Length == 0) {
                return new byte[padding];
            }
            byte[] result = null;
            // With an ASCII filter alone the ASCII-decoded bytes are returned directly.
            if (IsAscii85Encoded) {
                result = DecodeAscii85(data, 0);
                if (!IsZipped && !IsLZWEncoded) {
                    return result;
                }
            }
            if (IsAsciiHexEncoded) {
                AsciiHexDecoder hexDecoder = new AsciiHexDecoder();
                result = hexDecoder.Decode(data, 0);
                if (!IsZipped && !IsLZWEncoded) {
                    return result;
                }
            }
            // Inflates into buffers of Length * 4 bytes, and a completely filled buffer means more
            // output may follow, so full buffers are kept as chunks until a read returns less. For
            // Length 100 the buffers are 400 bytes; 900 inflated bytes make two full chunks and a
            // last read of 100, so the result holds 2 * 400 + 100 + padding bytes.
            if (IsZipped) {
                byte[] buffer = new byte[Length * 4];
                FlateDecoder decoder = new FlateDecoder();
                if (IsAscii85Encoded || IsAsciiHexEncoded) {
                    decoder.SetInput(result, 0, result.Length);
                } else {
                    decoder.SetInput(data, 0, data.Length);
                }
                int read = decoder.Inflate(buffer);
                if (read == buffer.Length) {
                    ArrayList chunks = new ArrayList(4);
                    while (read >= buffer.Length) {
                        chunks.Add(buffer);
                        buffer = new byte[buffer.Length];
                        read = decoder.Inflate(buffer);
                    }
                    result = new byte[buffer.Length * chunks.Count + read + padding];
                    int index = 0;
                    foreach (byte[] chunk in chunks) {
                        // Chunks are copied at multiples of the buffer size in the order they were
                        // filled, and the partial last buffer follows them.
                        Array.Copy(chunk, 0, result, index++ * buffer.Length, buffer.Length);
                    }
                    Array.Copy(buffer, 0, result, index * buffer.Length, read);
                } else {
                    result = new byte[read + padding];
                    Array.Copy(buffer, result, read);
                }
            }
            if (IsLZWEncoded) {
                // LZW reads from the ASCII-decoded result when an ASCII filter ran, otherwise from
                // data, and is sized from Length times four.
                LzwDecoder lzwDecoder = new LzwDecoder((IsAscii85Encoded || IsAsciiHexEncoded) ? result : data, 0, Length * 4);
                result = new byte[lzwDecoder.Length + padding];
                Array.Copy(lzwDecoder.Data, result, lzwDecoder.Length);
            } else if (!IsZipped && !IsAscii85Encoded && !IsAsciiHexEncoded) {
                result = new byte[Length + padding];
                Array.Copy(data, 0, result, 0, Length);
            }
            return result;
        }
        /// <summary>
        /// Copies this stream's data after its dictionary has been written. Encrypted sources are
        /// decrypted through GetEncodedData and written from memory, while plain sources are copied
        /// from the parser. Metadata streams take WriteUnencryptedStream or WriteBytesTo only when
        /// the output document has security that does not encrypt metadata.
        /// </summary>
        internal void WriteStreamData(PdfStreamParser parser, PdfWriter writer) {
            // The seek comes first because writing the dictionary entries moved the parser.
            parser.Seek(segment, ((int) offset));
            if (DataReader.DataEncrypted) {
                byte[] data = GetEncodedData();
                if (Type != PdfDictionaryType.Metadata) {
                    writer.WriteStream(data, 0, data.Length);
                    return;
                }
                if (writer.Document.Security == null || writer.Document.Security.IsEncryptMetadata) {
                    writer.WriteStream(data, 0, data.Length);
                    return;
                }
                writer.WriteUnencryptedStream(data, data.Length);
            } else {
                if (Type != PdfDictionaryType.Metadata) {
                    parser.WriteStreamTo(writer, Length);
                    return;
                }
                if (writer.Document.Security == null || writer.Document.Security.IsEncryptMetadata) {
                    parser.WriteStreamTo(writer, Length);
                    return;
                }
                parser.WriteBytesTo(writer, Length);
            }
        }
        /// <summary>
        /// Emits the dictionary entries, a Length entry and the data in that order, and only when
        /// Include is set. After a decryption EncryptedLength holds the stored size and is written
        /// as a plain number; otherwise Length goes through WriteLength.
        /// </summary>
        internal override void WriteTo(PdfWriter writer) {
            if (Include) {
                PdfStreamParser parser = writer.GetParser(dataSource);
                writer.WriteDictionaryOpen();
                WriteEntries(parser, writer);
                writer.WriteName(StreamObject.lengthKey);
                if (EncryptedLength == -1) {
                    writer.WriteLength(Length);
                } else {
                    writer.WriteNumber(EncryptedLength);
                }
                writer.WriteDictionaryClose();
                WriteStreamData(parser, writer);
            }
        }
        /// <summary>
        /// Streams are written only through the single-argument WriteTo, which writes dictionary
        /// and data together; this overload always throws.
        /// </summary>
        internal override void WriteTo(PdfStreamParser parser, PdfWriter writer) {
            throw new ColorException("This method cannot be used on a dictionary stream.");
        }
        /// <summary>
        /// Decodes ASCII85 text from start up to the first '~', which begins the end marker, or to
        /// the end of data. The buffer allows about four bytes per five characters plus four spare,
        /// and four more for each 'z', which stands for four zero bytes; 10 characters with no 'z'
        /// give (int)(8 + 4) = 12 bytes.
        /// </summary>
        private byte[] DecodeAscii85(byte[] data, int start) {
            int zeroGroups = 0;
            foreach (byte b in data) {
                if (b == 122) {
                    zeroGroups++;
                }
            }
            byte[] buffer = new byte[((int) ((data.Length * 0.8f) + 4)) + zeroGroups * 4];
            int position = SkipWhitespace(data, start);
            int outputIndex = 0;
            // Stops early when DecodeGroup reports that a partial group ended the data.
            while (position < data.Length && data[position] != 126) {
                if (data[position] == 122) {
                    WriteZeroGroup(data, buffer, ref position, ref outputIndex);
                } else if (!DecodeGroup(data, buffer, ref position, ref outputIndex)) {
                    break;
                }
            }
            byte[] result = new byte[outputIndex];
            Array.Copy(buffer, result, outputIndex);
            return result;
        }
        /// <summary>
        /// Treats every byte at or below 32 (space and control characters) as whitespace, and
        /// returns data.Length if only whitespace remains.
        /// </summary>
        private int SkipWhitespace(byte[] data, int position) {
            while (position < data.Length && data[position] <= 32) {
                position++;
            }
            return position;
        }
        /// <summary>
        /// Writes the four zero bytes a 'z' stands for, then moves past it and any whitespace.
        /// </summary>
        private void WriteZeroGroup(byte[] data, byte[] output, ref int position, ref int outputIndex) {
            output[outputIndex++] = 0;
            output[outputIndex++] = 0;
            output[outputIndex++] = 0;
            output[outputIndex++] = 0;
            position++;
            position = SkipWhitespace(data, position);
        }
        /// <summary>
        /// Reads up to five characters of a group, each minus 33 and weighted by 85^4, 85^3, 85^2,
        /// 85 and 1, with whitespace skipped between them. count is the number of output bytes: two
        /// characters give 1, three give 2, four give 3, five give 4. Returns true only for a full
        /// group; a group cut short by '~' or the end is written partially and ends decoding, and a
        /// single character at the end of data writes nothing.
        /// </summary>
        private bool DecodeGroup(byte[] data, byte[] output, ref int position, ref int outputIndex) {
            int count = 1;
            uint value = ((uint) ((data[position++] - 33) * 52200625));
            position = SkipWhitespace(data, position);
            if (position >= data.Length) {
                return false;
            }
            value += ((uint) ((data[position++] - 33) * 614125));
            position = SkipWhitespace(data, position);
            if (position >= data.Length || data[position] == 126) {
                WriteGroup(output, ref outputIndex, value, count);
                position = SkipWhitespace(data, position);
                return false;
            }
            count++;
            value += ((uint) ((data[position++] - 33) * 7225));
            position = SkipWhitespace(data, position);
            if (position >= data.Length || data[position] == 126) {
                WriteGroup(output, ref outputIndex, value, count);
                position = SkipWhitespace(data, position);
                return false;
            }
            count++;
            value += ((uint) ((data[position++] - 33) * 85));
            position = SkipWhitespace(data, position);
            if (position >= data.Length || data[position] == 126) {
                WriteGroup(output, ref outputIndex, value, count);
                position = SkipWhitespace(data, position);
                return false;
            }
            count++;
            value += ((uint) (data[position++] - 33));
            WriteGroup(output, ref outputIndex, value, count);
            position = SkipWhitespace(data, position);
            return true;
        }
        /// <summary>
        /// For partial groups adds 85^3, 85^2 or 85 (for 1, 2 or 3 output bytes) to lift the value
        /// within the range of the missing digits. It then writes the top count bytes in big-endian
        /// order, so count 2 writes only bits 31-24 and 23-16.
        /// </summary>
        private void WriteGroup(byte[] output, ref int outputIndex, uint value, int count) {
            if (count == 1) {
                value += 614125;
            }
            if (count == 2) {
                value += 7225;
            }
            if (count == 3) {
                value += 85;
            }
            output[outputIndex++] = ((byte) ((value & 4278190080) >> 24));
            if (count == 1) {
                return;
            }
            output[outputIndex++] = ((byte) ((value & 16711680) >> 16));
            if (count == 2) {
                return;
            }
            output[outputIndex++] = ((byte) ((value & 65280) >> 8));
            if (count == 3) {
                return;
            }
            output[outputIndex++] = ((byte) (value & 255));
        }
        /// <summary>
        /// Source the stream data is rented from; Manager returns the same object.
        /// </summary>
        private SegmentedDataSource dataSource;
        private int segment;
        private short offset;
    }
    /// <summary>
    /// A name token located by segment and offset, whose length counts the whole token. Readers
    /// start one position in and read length - 1 characters, while WriteTo copies all length
    /// characters from the offset.
    /// </summary>
    internal class PdfName : NameObjectBase {
        internal PdfName(SegmentedDataSource dataSource, int segment, int offset, int length) {
            this.dataSource = dataSource;
            this.segment = segment;
            this.offset = ((short) offset);
            this.length = ((short) length);
        }
        /// <summary>
        /// Reads a two-digit number from the name's text with the handle's parser instead of
        /// renting one from the source.
        /// </summary>
        internal override int GetGeneration(ObjectHandle handle) {
            PdfStreamParser parser = handle.StmReader;
            parser.Seek(segment, ((int) offset), 1);
            return parser.ReadTwoDigitNumber();
        }
        /// <summary>
        /// objectNumber starts at -1 and is filled by ComputeObjectNumber on first use, then
        /// reused.
        /// </summary>
        internal override int GetObjectNumber() {
            if (objectNumber == -1) {
                ComputeObjectNumber();
            }
            return objectNumber;
        }
        internal override string GetRawText() {
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset), 1);
            string text = parser.ReadAsciiString(length - 1);
            dataSource.ReturnReader(parser);
            return text;
        }
        internal override string GetDecodedText() {
            string text = GetRawText();
            // Only text containing '#' goes through escape decoding; other names are returned as
            // read.
            if (text.Contains("#")) {
                return DecodeNameEscapes(text);
            }
            return text;
        }
        internal override string GetRawText(PdfStreamParser parser) {
            parser.Seek(segment, ((int) offset), 1);
            return parser.ReadAsciiString(length - 1);
        }
        internal override void ComputeObjectNumber() {
            objectNumber = ReadLength();
        }
        /// <summary>
        /// Returns the ComputeChecksum result over the name's characters, which ComputeObjectNumber
        /// stores as the object number.
        /// </summary>
        internal int ReadLength() {
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset), 1);
            int checksum = parser.ComputeChecksum(length - 1);
            dataSource.ReturnReader(parser);
            return checksum;
        }
        internal override void WriteTo(PdfWriter writer) {
            if (Include) {
                PdfStreamParser parser = writer.GetParser(dataSource);
                WriteTo(parser, writer);
            }
        }
        internal override void WriteTo(PdfStreamParser parser, PdfWriter writer) {
            if (Include) {
                parser.Seek(segment, ((int) offset));
                parser.WriteNameTo(writer, length);
            }
        }
        /// <summary>
        /// Returns the number read one position into the name, or minimum when that is larger; a
        /// value of 3 with minimum 5 gives 5.
        /// </summary>
        internal override long GetAtLeast(long minimum) {
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset), 1);
            long value = parser.ReadPrefixedNumber();
            dataSource.ReturnReader(parser);
            if (value > minimum) {
                return value;
            }
            return minimum;
        }
        internal override int ParseIntValue() {
            return ReadIntegerValue();
        }
        internal int ReadIntegerValue() {
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset), 1);
            int value = parser.ReadInt();
            dataSource.ReturnReader(parser);
            return value;
        }
        private SegmentedDataSource dataSource;
        private int segment;
        private short offset;
        private short length;
        private int objectNumber = -1;
    }
    /// <summary>
    /// A numeric token read lazily from its position. The first constructor defers parsing, while
    /// the second takes already known int and long values and marks the number as not real and
    /// fully parsed.
    /// </summary>
    internal class PdfNumber : NumberObjectBase {
        internal PdfNumber(SegmentedDataSource dataSource, int segment, int offset, int length, bool isReal) : base(isReal) {
            this.dataSource = dataSource;
            this.segment = segment;
            this.offset = ((short) offset);
            this.length = ((short) length);
            intValue = 0;
            isParsed = false;
        }
        internal PdfNumber(SegmentedDataSource dataSource, int segment, int offset, int length, int intValue, long longValue) : base(false) {
            this.dataSource = dataSource;
            this.segment = segment;
            this.offset = ((short) offset);
            this.length = ((short) length);
            this.intValue = intValue;
            this.longValue = longValue;
            isParsed = true;
            isLongParsed = true;
        }
        internal override PdfObjectKind PdfObjectType {
            get {
                return PdfObjectKind.Number;
            }
        }
        /// <summary>
        /// Real numbers are truncated toward zero by the int cast, so 2.7 gives 2 and -2.7 gives
        /// -2.
        /// </summary>
        internal override int GetIntValue() {
            if (!isParsed) {
                Parse();
            }
            if (IsReal) {
                return ((int) floatValue);
            }
            return intValue;
        }
        internal override float GetFloatValue() {
            if (!isParsed) {
                Parse();
            }
            if (IsReal) {
                return floatValue;
            }
            return ((float) intValue);
        }
        /// <summary>
        /// This path tracks its own parsed state, so GetIntValue and GetFloatValue still parse
        /// their values when called later.
        /// </summary>
        internal override long GetLongValue() {
            if (!isLongParsed) {
                PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
                switch (parser.CurrentData) {
                case 43:
                    parser.MoveNext();
                    longValue = parser.ReadUnsignedLong();
                    break;
                case 45:
                    parser.MoveNext();
                    longValue = -parser.ReadUnsignedLong();
                    break;
                default:
                    longValue = parser.ReadUnsignedLong();
                    break;
                }
                isLongParsed = true;
                dataSource.ReturnReader(parser);
            }
            return longValue;
        }
        /// <summary>
        /// Reads an optional leading '+' or '-' (bytes 43 and 45), moves past it, and negates the
        /// unsigned result for '-'. Only the field for the number's kind, floatValue or intValue,
        /// is set.
        /// </summary>
        private void Parse() {
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
            if (IsReal) {
                switch (parser.CurrentData) {
                case 43:
                    parser.MoveNext();
                    floatValue = parser.ReadFloat();
                    break;
                case 45:
                    parser.MoveNext();
                    floatValue = -parser.ReadFloat();
                    break;
                default:
                    floatValue = parser.ReadFloat();
                    break;
                }
            } else {
                switch (parser.CurrentData) {
                case 43:
                    parser.MoveNext();
                    intValue = parser.ReadUnsignedInt();
                    break;
                case 45:
                    parser.MoveNext();
                    intValue = -parser.ReadUnsignedInt();
                    break;
                default:
                    intValue = parser.ReadUnsignedInt();
                    break;
                }
            }
            isParsed = true;
            dataSource.ReturnReader(parser);
        }
        internal override void WriteTo(PdfWriter writer) {
            if (Include) {
                PdfStreamParser parser = writer.GetParser(dataSource);
                WriteTo(parser, writer);
            }
        }
        /// <summary>
        /// Copies the token's original text of length characters instead of formatting the parsed
        /// value.
        /// </summary>
        internal override void WriteTo(PdfStreamParser parser, PdfWriter writer) {
            if (Include) {
                parser.Seek(segment, ((int) offset));
                parser.WriteNumberTo(writer, length);
            }
        }
        private SegmentedDataSource dataSource;
        private int segment;
        private short offset;
        private short length;
        private bool isParsed;
        private bool isLongParsed;
        private float floatValue;
        private int intValue;
        private long longValue;
    }
    /// <summary>
    /// Wraps a stream so it can stand where a drawable object is expected; it exposes the stream
    /// but cannot be written in full.
    /// </summary>
    internal class StreamDrawable : PdfObjectWrapper {
        internal StreamDrawable(StreamObject stream) : base(stream) {
            this.stream = stream;
        }
        internal override StreamObject Stream {
            get {
                return stream;
            }
        }
        internal override void WriteFull(PdfWriter writer) {
            throw new MergeException("Stream cannot be drawn.");
        }
        private StreamObject stream;
    }
    internal class PdfString : StringObjectBase {
        internal PdfString(SegmentedDataSource dataSource, DocumentReaderBase reader, int segment, int offset, int length) {
            this.dataSource = dataSource;
            this.reader = reader;
            this.segment = segment;
            this.offset = ((short) offset);
            this.length = length;
        }
        /// <summary>
        /// Caches the decoded text after the first call. Bytes starting with 254 255, the UTF-16
        /// big-endian byte order mark, are decoded as UTF-16BE without the mark; all others go
        /// through PdfTextDecoder.
        /// </summary>
        internal override string GetText() {
            if (textDecoded) {
                return text;
            }
            bytes = GetRawBytes();
            if (bytes.Length > 1 && bytes[0] == 254 && bytes[1] == 255) {
                text = Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
            } else {
                text = PdfTextDecoder.Decode(bytes);
            }
            textDecoded = true;
            return text;
        }
        /// <summary>
        /// Caches the bytes, decrypting them when the document security covers more than file
        /// attachments. A nonzero decrypted size replaces length and trims the array, so Length and
        /// later reads report the plain size.
        /// </summary>
        internal override byte[] GetRawBytes() {
            if (bytes != null) {
                return bytes;
            }
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
            bytes = parser.ReadStringLiteral(length);
            dataSource.ReturnReader(parser);
            if (reader.DataEncrypted) {
                if (reader.Document.Security != null && !reader.Document.Security.EncryptOnlyFileAttachments) {
                    length = reader.Decrypt(bytes, 0, bytes.Length);
                    if (length != 0) {
                        Array.Resize(ref bytes, length);
                    }
                }
            }
            return bytes;
        }
        /// <summary>
        /// Works like GetRawBytes and shares its cache, but reads through the caller's parser and
        /// seeks it itself.
        /// </summary>
        private byte[] GetRawBytes(PdfStreamParser parser) {
            if (bytes != null) {
                return bytes;
            }
            parser.Seek(segment, ((int) offset));
            bytes = parser.ReadStringLiteral(length);
            if (reader.DataEncrypted && reader.Document.Security != null && !reader.Document.Security.EncryptOnlyFileAttachments) {
                length = reader.Decrypt(bytes, 0, bytes.Length);
                if (length != 0) {
                    Array.Resize(ref bytes, length);
                }
            }
            return bytes;
        }
        /// <summary>
        /// Returns the cached bytes once GetRawBytes has filled them; otherwise it reads the stored
        /// literal without caching or decrypting, so the result depends on whether GetRawBytes ran
        /// first.
        /// </summary>
        internal override byte[] GetUndecryptedBytes() {
            if (bytes != null) {
                return bytes;
            }
            PdfStreamParser parser = dataSource.RentReader(segment, ((int) offset));
            byte[] stored = parser.ReadStringLiteral(length);
            dataSource.ReturnReader(parser);
            return stored;
        }
        internal override void WriteTo(PdfWriter writer) {
            if (Include) {
                PdfStreamParser parser = writer.GetParser(dataSource);
                WriteTo(parser, writer);
            }
        }
        /// <summary>
        /// When the source is encrypted or the output has security, the bytes are decrypted as
        /// needed and re-emitted through WriteText. Otherwise the literal is copied as stored,
        /// length characters from the offset.
        /// </summary>
        internal override void WriteTo(PdfStreamParser parser, PdfWriter writer) {
            if (Include) {
                parser.Seek(segment, ((int) offset));
                if (reader.DataEncrypted || writer.Document.Security != null) {
                    writer.WriteText(GetRawBytes(parser));
                    return;
                }
                parser.Seek(segment, ((int) offset));
                parser.WriteRawTextTo(writer, length);
            }
        }
        internal override int Length {
            get {
                return length;
            }
        }
        /// <summary>
        /// Absolute position computed as 32768 * segment + offset, so segment 2 with offset 100
        /// gives 65636.
        /// </summary>
        internal override int StartOffset {
            get {
                return 32768 * segment + offset;
            }
        }
        /// <summary>
        /// Taken from the document's indirect object table, not from this string.
        /// </summary>
        internal override long LastEofPosition {
            get {
                return reader.Document.IndirectObjects.LastEofPosition;
            }
        }
        private SegmentedDataSource dataSource;
        private DocumentReaderBase reader;
        private int segment;
        private short offset;
        /// <summary>
        /// Held as an int, unlike the short lengths of names and numbers, and overwritten with the
        /// decrypted size once GetRawBytes decrypts.
        /// </summary>
        private int length;
        private string text;
        private byte[] bytes;
        private bool textDecoded;
    }
}
