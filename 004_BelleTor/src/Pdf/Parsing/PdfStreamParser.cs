/*
 * Reads PDF syntax straight out of a document held by SegmentedDataSource, whose segments the code
 * treats as 32768 bytes each, using a cursor made of the current segment's byte array and an index
 * into it. The move primitives (MoveNext, MovePrevious, Advance, Seek) keep that pair consistent
 * across segment boundaries, and a separate lookahead cursor lets ReadValue scan ahead without
 * moving the main one. ReadStartXref finds the cross-reference table from the end of the file,
 * ResolveObject jumps to an object's offset and parses it through ReadValue, and the Read, Decode,
 * Write and Copy helpers extract or forward raw, filtered or encrypted bytes at the cursor. Most
 * object readers record a segment index, start and length instead of copying bytes, and hand the
 * source to the objects they build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using PdfMerging;
using Compression.Filters;
namespace Pdf.Parsing {
    /// <summary>
    /// Supplies Length, StmReader, Parse, ResolveObject and Close for ObjectHandle. StmReader
    /// returns this same instance, so the cursor position is state shared by every caller that
    /// reads through it.
    /// </summary>
    internal class PdfStreamParser : ObjectHandle {
        /// <summary>
        /// Supplies segments by index or offset, the total stream length and the owning
        /// PdfDocument; it is passed into the PdfString, PdfName, PdfNumber and stream objects
        /// built here.
        /// </summary>
        private SegmentedDataSource _source;
        private PdfSegment _segment;
        /// <summary>
        /// Cached successor of _segment, filled by PeekByte, ScanNext or GetNextSegment so that a
        /// later forward move reuses it; SetSegment clears it because it belongs to the old
        /// segment.
        /// </summary>
        private PdfSegment _nextSegment;
        private byte[] _data;
        /// <summary>
        /// Index into _data; CurrentOffset turns it into a file offset as segment index * 32768 +
        /// _position.
        /// </summary>
        private int _position;
        /// <summary>
        /// Cached _data.Length - 1, so MoveNext, PeekByte and ScanNext can detect the segment's
        /// final byte cheaply.
        /// </summary>
        private int _lastIndex;
        /// <summary>
        /// Lookahead cursor: ScanNext moves _lookPosition and _lookData forward without touching
        /// _position or _segment, and _lookCount counts the bytes passed, so the main cursor can
        /// later Advance by exactly that amount.
        /// </summary>
        private int _lookPosition;
        private short _lookCount;
        private byte[] _lookData;
        /// <summary>
        /// Inflate output is gathered in InflateChunkSize-byte arrays: _inflateBuffer is the one
        /// being filled, _inflateCount holds its used bytes, and full buffers move to
        /// _inflateChunks.
        /// </summary>
        private byte[] _inflateBuffer;
        private int _inflateCount;
        private List<byte[]> _inflateChunks;
        private const int InflateChunkSize = 16384;
        /// <summary>
        /// Offset read after startxref by ReadStartXref; ResolveObject returns null for a reference
        /// that points exactly there.
        /// </summary>
        private long _xrefOffset;
        /// <summary>
        /// Starts at the first byte of the given segment.
        /// </summary>
        internal PdfStreamParser(SegmentedDataSource source, PdfSegment segment) : base(source.PdfDocument) {
            _source = source;
            SetSegment(segment);
            _position = 0;
        }
        /// <summary>
        /// Starts at the given index inside the segment with the given number, loaded from the
        /// source.
        /// </summary>
        internal PdfStreamParser(SegmentedDataSource source, int segmentIndex, int position) : base(source.PdfDocument) {
            _source = source;
            SetSegment(source.LoadSegment(segmentIndex));
            _position = position;
        }
        /// <summary>
        /// Adds offset to position before loading. A sum of 32768 or more moves to the next
        /// segment: position 32760 with offset 10 becomes segment index + 1, position 2. Only one
        /// wrap is handled.
        /// </summary>
        internal PdfStreamParser(SegmentedDataSource source, int segmentIndex, int position, int offset) : base(source.PdfDocument) {
            _source = source;
            _position = position + offset;
            if (_position >= 32768) {
                segmentIndex++;
                _position -= 32768;
            }
            SetSegment(source.LoadSegment(segmentIndex));
        }
        /// <summary>
        /// Reports the length of the whole source, not the bytes remaining after the cursor.
        /// </summary>
        internal override long Length {
            get {
                return _source.StreamLength;
            }
        }
        internal override PdfStreamParser StmReader {
            get {
                return this;
            }
        }
        /// <summary>
        /// Hands this parser to a StreamProcessor, which drives the parse through it.
        /// </summary>
        internal override void Parse() {
            new StreamProcessor(this).Process();
        }
        /// <summary>
        /// Skips forward to the first '&lt;' (byte 60) and reads the dictionary there with
        /// maximumLength 0, so it comes back as a plain PdfDictionary with no stream check.
        /// TrailerDictionary.Load then interprets it against the cross-reference table.
        /// </summary>
        internal TrailerDictionary ReadTrailer(CrossReferenceTable table, DocumentReaderBase reader) {
            while (_data[_position] != 60) {
                MoveNext();
            }
            PdfDictionary dictionary = ReadDictionary(reader, 0, -1);
            TrailerDictionary trailer = new TrailerDictionary();
            trailer.Load(dictionary, table);
            return trailer;
        }
        /// <summary>
        /// Returns the successor of the current segment, fetching it once and caching it in
        /// _nextSegment.
        /// </summary>
        private PdfSegment GetNextSegment() {
            if (_nextSegment == null) {
                _nextSegment = _segment.GetNext();
            }
            return _nextSegment;
        }
        /// <summary>
        /// Switches the cursor to another segment without touching _position, which callers set
        /// afterwards. Clears the next-segment cache because it belonged to the previous segment.
        /// </summary>
        private void SetSegment(PdfSegment segment) {
            _nextSegment = null;
            _segment = segment;
            _data = segment.Data;
            _lastIndex = _data.Length - 1;
        }
        /// <summary>
        /// Starts a lookahead at the current byte by copying the main cursor's array and index and
        /// resetting the count. The main cursor stays put until the caller Advances by _lookCount.
        /// </summary>
        private void BeginLookahead() {
            _lookData = _data;
            _lookCount = 0;
            _lookPosition = _position;
        }
        /// <summary>
        /// Loads a segment only when the index differs, so repeated seeks inside one segment never
        /// reload it.
        /// </summary>
        internal void Seek(int segmentIndex, int position) {
            if (_segment.SegmentIndex != segmentIndex) {
                SetSegment(_source.LoadSegment(segmentIndex));
            }
            _position = position;
        }
        /// <summary>
        /// Like the two-argument Seek, but adds offset first with one wrap: segment 3, position
        /// 32766 and offset 5 give segment 4, position 3.
        /// </summary>
        internal void Seek(int segmentIndex, int position, int offset) {
            position += offset;
            if (position >= 32768) {
                segmentIndex++;
                position -= 32768;
            }
            if (_segment.SegmentIndex != segmentIndex) {
                SetSegment(_source.LoadSegment(segmentIndex));
            }
            _position = position;
        }
        /// <summary>
        /// Seeks to an absolute file offset. The current segment is kept when offset lies in
        /// [Offset, OffsetEnd); otherwise the source supplies the segment that contains it. The
        /// in-segment index always comes from the source's OffsetInSegment.
        /// </summary>
        internal void Seek(long offset) {
            if (_segment == null || offset < _segment.Offset || offset >= _segment.OffsetEnd) {
                SetSegment(_source.GetSegment(offset));
            }
            _position = _source.OffsetInSegment(offset);
        }
        /// <summary>
        /// Moves forward count bytes across as many segment boundaries as needed. Each pass
        /// subtracts 32768 and steps to the successor, preferring the cached _nextSegment. Example:
        /// position 32000 plus 2000 gives 34000, which is position 1232 in the next segment.
        /// </summary>
        internal void Advance(int count) {
            _position += count;
            while (_position >= 32768) {
                int remainder = _position - 32768;
                if (_nextSegment != null) {
                    SetSegment(_nextSegment);
                } else {
                    SetSegment(_segment.GetNext());
                }
                _position = remainder;
            }
        }
        /// <summary>
        /// Jumps forward like Advance, but works out the target segment index arithmetically and
        /// loads it directly with LoadSegment instead of walking successors. Position 100 plus
        /// 70000 gives segment index + 2, position 4564.
        /// </summary>
        private void SkipForward(int count) {
            _position += count;
            if (_position >= 32768) {
                int segmentIndex = _segment.SegmentIndex + 1;
                _position -= 32768;
                while (_position >= 32768) {
                    _position -= 32768;
                    segmentIndex++;
                }
                SetSegment(_source.LoadSegment(segmentIndex));
            }
        }
        /// <summary>
        /// Parses the indirect object a reference points to. The lock on this parser serialises
        /// callers because the cursor is shared. A MaximumLength of -5 or an offset equal to the
        /// startxref offset yields null.
        /// </summary>
        internal override PdfObject2 ResolveObject(ObjectReference reference) {
            lock (this) {
                if (reference.MaximumLength == -5L) {
                    return null;
                }
                if (reference.Offset == _xrefOffset) {
                    return null;
                }
                // When the reference carries an offset correction (any value other than
                // int.MaxValue), the stored offset is checked first. If the bytes there begin with
                // the expected object number, that offset is used; otherwise SeekCorrectedOffset
                // tries offset + correction. Without a correction, the offset is used unchecked.
                if (reference.GetOffsetCorrection() != int.MaxValue) {
                    Seek(reference.Offset);
                    SkipWhitespace();
                    if (IsDigit(_data[_position])) {
                        if (ReadUnsignedInt() == reference.ObjectNumber) {
                            // Seeks again because ReadUnsignedInt moved the cursor past the
                            // number.
                            Seek(reference.Offset);
                        } else {
                            SeekCorrectedOffset(reference);
                        }
                    } else {
                        SeekCorrectedOffset(reference);
                    }
                } else {
                    Seek(reference.Offset);
                }
                PdfObject2 result = null;
                // Unencrypted case: scan to the first 'j' (byte 106), which ends the 'obj' keyword
                // of 'N G obj', step over it, and parse the value with the reference's
                // MaximumLength so a stream body can be bounded.
                if (Document.Security == null) {
                    while (_data[_position] != 106) {
                        MoveNext();
                    }
                    MoveNext();
                    SkipWhitespace();
                    result = ReadValue(new DocumentReaderBase(Document), (int)reference.MaximumLength, reference.ObjectNumber);
                } else if (reference.MaximumLength > 0L) {
                    // Skips to the object number, past it, then to the generation number; any byte
                    // below '0' (48) counts as a separator here.
                    while (_data[_position] < 48) {
                        MoveNext();
                    }
                    SkipDigits();
                    while (_data[_position] < 48) {
                        MoveNext();
                    }
                    // For '12 3 obj', generation becomes 3.
                    int generation = 0;
                    while (IsDigit(_data[_position])) {
                        generation *= 10;
                        generation += _data[_position] - 48;
                        MoveNext();
                    }
                    SkipWhitespace();
                    while (_data[_position] != 106) {
                        MoveNext();
                    }
                    MoveNext();
                    DecryptingReader reader = new DecryptingReader(Document, reference.ObjectNumber, generation);
                    // Object number -1 is passed here, unlike in the unencrypted path.
                    result = ReadValue(reader, (int)reference.MaximumLength, -1);
                }
                return result;
            }
        }
        /// <summary>
        /// Moves to offset + correction and requires the object number found there to match. A
        /// mismatch or a non-digit throws MergeException. On success the cursor is reset to the
        /// start of that header.
        /// </summary>
        private void SeekCorrectedOffset(ObjectReference reference) {
            Seek(reference.Offset + reference.GetOffsetCorrection());
            SkipWhitespace();
            if (IsDigit(_data[_position])) {
                if (ReadUnsignedInt() == reference.ObjectNumber) {
                    Seek(reference.Offset + reference.GetOffsetCorrection());
                    return;
                }
                throw new MergeException("Invalid xref position or indirect object position present.");
            }
            throw new MergeException("Invalid xref position or indirect object position present.");
        }
        /// <summary>
        /// Finds the extent of a hex string '&lt;...&gt;' or a literal string '(...)' without
        /// decoding it. Returns a PdfString holding the start segment, start index and byte length,
        /// delimiters included. Literal strings track nesting depth, so '(a(b)c)' ends at the last
        /// ')'. A backslash makes the next byte skip the depth check, so '\)' does not close the
        /// string.
        /// </summary>
        private StringObjectBase ReadString(DocumentReaderBase reader) {
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            bool isHex = _data[_position] == 60;
            MoveNext();
            if (isHex) {
                while (_data[_position] != 62) {
                    MoveNext();
                }
                MoveNext();
            } else {
                int depth = 1;
                while (depth > 0) {
                    if (_data[_position] == 92) {
                        MoveNext();
                    } else if (_data[_position] == 40) {
                        depth++;
                    } else if (_data[_position] == 41) {
                        depth--;
                    }
                    MoveNext();
                }
            }
            // DistanceFrom counts the length correctly even when the string crosses into later
            // segments.
            int length = DistanceFrom(segmentIndex, start);
            return new PdfString(_source, reader, segmentIndex, start, length);
        }
        /// <summary>
        /// Reads values until ']' (93). Each element is read with maximumLength 0, so a dictionary
        /// inside an array is never treated as a stream.
        /// </summary>
        private ObjectArray ReadArray(DocumentReaderBase reader) {
            MoveNext();
            SkipWhitespace();
            List<PdfObject2> items = new List<PdfObject2>(4);
            while (_data[_position] != 93) {
                items.Add(ReadValue(reader, 0, -1));
                SkipWhitespace();
            }
            MoveNext();
            return new ObjectArray(_source, items);
        }
        /// <summary>
        /// Consumes 'true' (4 bytes) or 'false' (5 bytes) without checking the remaining letters;
        /// ReadValue picks the branch from the first byte only.
        /// </summary>
        private PdfBoolean ReadBoolean(bool value) {
            if (value) {
                Advance(4);
            } else {
                Advance(5);
            }
            return new PdfBoolean(value);
        }
        /// <summary>
        /// Called with the cursor on the 's' of 'stream' after a dictionary; remaining is the
        /// object's byte budget left after that dictionary. Builds the PdfStream from the entries,
        /// finds the first data byte after the end of line that follows the keyword, and records
        /// that byte as the stream's reference.
        /// </summary>
        private PdfDictionary ReadStream(DocumentReaderBase reader, EntryNode entries, int remaining, int objectNumber) {
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            PdfStream stream = new PdfStream(_source, reader, entries, objectNumber);
            // Re-seeks to 5 bytes past the keyword start, then scans to the first CR or LF.
            Seek(segmentIndex, start, 5);
            while (_data[_position] != 10 && _data[_position] != 13) {
                MoveNext();
            }
            // A CR followed by LF counts as one line ending; a lone CR or LF is consumed alone.
            byte lineEnd = _data[_position];
            MoveNext();
            if (_data[_position] == 10 && lineEnd == 13) {
                MoveNext();
            }
            int dataSegment = _segment.SegmentIndex;
            int dataStart = _position;
            stream.SetReference(dataSegment, dataStart);
            // Subtracts the keyword and line ending from the budget, leaving the number of bytes
            // that can lie between the data start and the object's end.
            remaining -= DistanceFrom(segmentIndex, start);
            // A declared Length that would overrun that budget is replaced by the length found by
            // scanning backwards for 'endstream'.
            if (stream.Length > remaining) {
                stream.Length = FindEndStream(dataSegment, dataStart, stream.Length, remaining);
            }
            return stream;
        }
        /// <summary>
        /// Jumps distance bytes past the data start, then walks backwards until it finds a newline
        /// followed by 'endstream', matched in reverse from its final 'm'. Returns the byte
        /// distance from the data start to the byte before that newline. Reaching the data start
        /// without a match throws MergeException quoting the declared length.
        /// </summary>
        private int FindEndStream(int segmentIndex, int start, int declaredLength, int distance) {
            SkipForward(distance);
            while (segmentIndex < _segment.SegmentIndex || start < _position) {
                if (_data[_position] == 109) {
                    MovePrevious();
                    if (_data[_position] == 97) {
                        MovePrevious();
                        if (_data[_position] == 101) {
                            MovePrevious();
                            if (_data[_position] == 114) {
                                MovePrevious();
                                if (_data[_position] == 116) {
                                    MovePrevious();
                                    if (_data[_position] == 115) {
                                        MovePrevious();
                                        if (_data[_position] == 100) {
                                            MovePrevious();
                                            if (_data[_position] == 110) {
                                                MovePrevious();
                                                if (_data[_position] == 101) {
                                                    MovePrevious();
                                                    if (_data[_position] == 10) {
                                                        MovePrevious();
                                                        return DistanceFrom(segmentIndex, start);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // On a mismatch at any depth, the walk goes on one byte further back from where
                // the comparison stopped.
                MovePrevious();
            }
            throw new MergeException("Indirect Object contains an invalid stream length (" + declaredLength.ToString() + " bytes).");
        }
        /// <summary>
        /// Reads '&lt;&lt;' key/value pairs '&gt;&gt;' into a singly linked EntryNode chain in
        /// source order; first and last keep each append constant-time, and duplicate keys stay as
        /// separate nodes. maximumLength picks the result type: 0 gives a PdfDictionary without
        /// looking further, a positive value followed by 's' lets ReadStream build a stream bounded
        /// by that value, and anything else gives a DictionaryObject.
        /// </summary>
        private PdfDictionary ReadDictionary(DocumentReaderBase reader, int maximumLength, int objectNumber) {
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            Advance(2);
            SkipWhitespace();
            EntryNode first = null;
            EntryNode last = null;
            // Each key is read by ReadName, which takes the current byte and the regular
            // characters after it, so a '/' is expected here.
            while (_data[_position] != 62) {
                NameObjectBase key = ReadName();
                PdfObject2 value = ReadValue(reader, 0, -1);
                EntryNode entry = new EntryNode(key, value);
                if (last == null) {
                    first = last = entry;
                } else {
                    last.Next = entry;
                    last = entry;
                }
                SkipWhitespace();
            }
            Advance(2);
            if (maximumLength == 0) {
                return new PdfDictionary(reader, first);
            }
            SkipWhitespace();
            if (maximumLength > 0 && _data[_position] == 115) {
                // The budget passed to ReadStream is the object length minus the dictionary's own
                // bytes: maximumLength 500 with a 120-byte dictionary leaves 380.
                int length = DistanceFrom(segmentIndex, start);
                return ReadStream(reader, first, maximumLength - length, objectNumber);
            }
            return new DictionaryObject(_source, reader, first);
        }
        /// <summary>
        /// Same as ReadDictionary, used when the document's CheckActionEntry is set; it always
        /// passes object number -1 to ReadStream.
        /// </summary>
        private PdfDictionary ReadDictionaryCheckingActions(DocumentReaderBase reader, int maximumLength) {
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            Advance(2);
            SkipWhitespace();
            EntryNode first = null;
            EntryNode last = null;
            while (_data[_position] != 62) {
                NameObjectBase key = ReadName();
                PdfObject2 value = ReadValue(reader, 0, -1);
                // When the key /A is followed by the name /A or /Dest, that second name becomes
                // the key and the next value becomes its value, so '/A /Dest [...]' is stored as a
                // /Dest entry.
                if (key.GetName() == "A" && value.PdfObjectType == PdfObjectKind.Name) {
                    if (((NameObjectBase)value).GetName() == "A" || ((NameObjectBase)value).GetName() == "Dest") {
                        key = (NameObjectBase)value;
                        value = ReadValue(reader, 0, -1);
                    }
                }
                EntryNode entry = new EntryNode(key, value);
                if (last == null) {
                    first = last = entry;
                } else {
                    last.Next = entry;
                    last = entry;
                }
                SkipWhitespace();
            }
            Advance(2);
            if (maximumLength == 0) {
                return new PdfDictionary(reader, first);
            }
            SkipWhitespace();
            if (maximumLength > 0 && _data[_position] == 115) {
                int length = DistanceFrom(segmentIndex, start);
                return ReadStream(reader, first, maximumLength - length, -1);
            }
            return new DictionaryObject(_source, reader, first);
        }
        /// <summary>
        /// Consumes the 4 bytes of 'null' without checking them.
        /// </summary>
        private NullObject ReadNull() {
            Advance(4);
            return new NullObject();
        }
        /// <summary>
        /// Returns a PdfName for the bytes from the '/' up to the first whitespace or delimiter,
        /// with the slash included in the length. The name bytes are not decoded here.
        /// </summary>
        private NameObjectBase ReadName() {
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            MoveNext();
            while (IsRegularChar(_data[_position])) {
                MoveNext();
            }
            int length = DistanceFrom(segmentIndex, start);
            return new PdfName(_source, segmentIndex, start, length);
        }
        /// <summary>
        /// Byte distance from a recorded (segment, index) pair to the cursor, counting every
        /// segment in between as 32768 bytes. From segment 1 index 32700 to segment 2 index 40 the
        /// distance is 32768 + 40 - 32700 = 108.
        /// </summary>
        private int DistanceFrom(int segmentIndex, int start) {
            if (segmentIndex == _segment.SegmentIndex) {
                return _position - start;
            }
            return (_segment.SegmentIndex - segmentIndex) * 32768 + _position - start;
        }
        /// <summary>
        /// Skips whitespace and comments, then dispatches on the next byte to the reader for each
        /// PDF object type. maximumLength and objectNumber matter only for a top-level dictionary
        /// that may carry a stream. Returns null for a '(' directly followed by CR and when the
        /// cursor is on 'endobj'; any other unrecognised byte throws MergeException.
        /// </summary>
        internal PdfObject2 ReadValue(DocumentReaderBase reader, int maximumLength, int objectNumber) {
            SkipWhitespace();
            switch (_data[_position]) {
            // '/' starts a name; '+', '-' and '.' start a signed or fractional number.
            case 47:
                return ReadName();
            case 43:
            case 45:
            case 46:
                return ReadSignedNumber();
            case 40:
                if (PeekByte() == 13) {
                    _position += 2;
                    return null;
                }
                return ReadString(reader);
            case 91:
                return ReadArray(reader);
            case 116:
                return ReadBoolean(true);
            case 102:
                return ReadBoolean(false);
            // '<<' opens a dictionary, while a single '<' opens a hex string.
            case 60:
                if (PeekByte() == 60) {
                    if (reader.Document.CheckActionEntry) {
                        return ReadDictionaryCheckingActions(reader, maximumLength);
                    }
                    return ReadDictionary(reader, maximumLength, objectNumber);
                }
                return ReadString(reader);
            case 110:
                return ReadNull();
            default:
                // A leading digit may start an integer, a real, or an indirect reference 'N G R'.
                // The lookahead scans the number, whitespace, a second digit run and 'R' without
                // moving the main cursor; only a full match consumes every scanned byte.
                if (IsDigit(_data[_position])) {
                    BeginLookahead();
                    long number = ReadDecimalLong();
                    short numberLength = _lookCount;
                    int segmentIndex;
                    int start;
                    // Trace for '12 0 R': the number scan counts 2, the space makes 3, the digit
                    // run 4, the space 5 and 'R' 6, so Advance(6) lands just after 'R' and only
                    // object number 12 is kept. For '12 0 obj' the 'R' check fails and only the 2
                    // bytes of 12 are consumed.
                    if (IsWhitespace(_lookData[_lookPosition])) {
                        ScanNext();
                        // After the first whitespace byte, a second byte at or below 32 triggers a
                        // full skip of whitespace and comments.
                        if (_lookData[_lookPosition] <= 32) {
                            ScanNext();
                            SkipLookaheadWhitespace();
                        }
                        if (IsDigit(_lookData[_lookPosition])) {
                            SkipLookaheadDigits();
                            if (IsWhitespace(_lookData[_lookPosition])) {
                                ScanNext();
                                SkipLookaheadWhitespace();
                                if (_lookData[_lookPosition] == 82) {
                                    ScanNext();
                                    Advance(_lookCount);
                                    return new IndirectReference(Document, (int)number);
                                }
                                segmentIndex = _segment.SegmentIndex;
                                start = _position;
                                Advance(numberLength);
                                return new PdfNumber(_source, segmentIndex, start, numberLength, (int)number, number);
                            }
                            segmentIndex = _segment.SegmentIndex;
                            start = _position;
                            Advance(numberLength);
                            return new PdfNumber(_source, segmentIndex, start, numberLength, (int)number, number);
                        }
                        segmentIndex = _segment.SegmentIndex;
                        start = _position;
                        Advance(numberLength);
                        return new PdfNumber(_source, segmentIndex, start, numberLength, (int)number, number);
                    }
                    // A '.' after the digits makes a real: the integer part, the dot and the
                    // fraction digits are consumed and the PdfNumber is flagged as real, so '3.25'
                    // has length 4.
                    if (_lookData[_lookPosition] == 46) {
                        segmentIndex = _segment.SegmentIndex;
                        start = _position;
                        Advance(_lookCount);
                        MoveNext();
                        SkipDigits();
                        int length = DistanceFrom(segmentIndex, start);
                        return new PdfNumber(_source, segmentIndex, start, length, true);
                    }
                    // Digits followed directly by a delimiter or letter give a plain integer of
                    // numberLength bytes.
                    segmentIndex = _segment.SegmentIndex;
                    start = _position;
                    Advance(_lookCount);
                    return new PdfNumber(_source, segmentIndex, start, numberLength, (int)number, number);
                }
                // An 'endobj' keyword where a value is expected yields null instead of an error.
                if (_data[_position] == 101 && _data[_position + 1] == 110 && _data[_position + 2] == 100 && _data[_position + 3] == 111 && _data[_position + 4] == 98 && _data[_position + 5] == 106) {
                    return null;
                }
                throw new MergeException("Invalid PDF Object Type.");
            }
        }
        /// <summary>
        /// Reads an optional sign, digits, and an optional '.' with fraction digits, recording the
        /// span as a PdfNumber flagged real when a '.' appears. A second sign in a row moves the
        /// recorded start past both signs, so '--5' is recorded as '5'.
        /// </summary>
        private NumberObjectBase ReadSignedNumber() {
            bool isReal = false;
            int segmentIndex = _segment.SegmentIndex;
            int start = _position;
            if (_data[_position] == 43 || _data[_position] == 45) {
                MoveNext();
            }
            if (_data[_position] == 43 || _data[_position] == 45) {
                MoveNext();
                segmentIndex = _segment.SegmentIndex;
                start = _position;
            }
            SkipDigits();
            if (_data[_position] == 46) {
                isReal = true;
                MoveNext();
                SkipDigits();
            }
            int length = DistanceFrom(segmentIndex, start);
            return new PdfNumber(_source, segmentIndex, start, length, isReal);
        }
        /// <summary>
        /// Accumulates decimal digits from the lookahead cursor rather than the main one, so
        /// BeginLookahead must come first; _lookCount grows by the number of digits read.
        /// </summary>
        internal long ReadDecimalLong() {
            long value = 0L;
            while (IsDigit(_lookData[_lookPosition])) {
                value = value * 10L + _lookData[_lookPosition] - 48L;
                ScanNext();
            }
            return value;
        }
        private void SkipDigits() {
            while (IsDigit(_data[_position])) {
                MoveNext();
            }
        }
        private void SkipLookaheadDigits() {
            while (IsDigit(_lookData[_lookPosition])) {
                ScanNext();
            }
        }
        /// <summary>
        /// Returns the byte after the cursor without moving it. At a segment's final byte it loads
        /// the successor, caches it in _nextSegment, and returns that segment's first byte.
        /// </summary>
        internal byte PeekByte() {
            if (_position == _lastIndex) {
                _nextSegment = _segment.GetNext();
                return _nextSegment.Data[0];
            }
            return _data[_position + 1];
        }
        /// <summary>
        /// Steps one byte forward; after the final byte it switches to the successor segment at
        /// index 0.
        /// </summary>
        internal void MoveNext() {
            if (_position == _lastIndex) {
                LoadNextBuffer();
                _position = 0;
                return;
            }
            _position++;
        }
        /// <summary>
        /// Steps one byte back. Before index 0 it switches to the previous segment and lands on
        /// index 32767, the last byte under the fixed segment size.
        /// </summary>
        internal void MovePrevious() {
            _position--;
            if (_position < 0) {
                SetSegment(_segment.GetPrevious());
                _position = 32767;
            }
        }
        /// <summary>
        /// Switches to the successor segment, reusing the cached one when present; the caller
        /// resets _position.
        /// </summary>
        internal void LoadNextBuffer() {
            if (_nextSegment != null) {
                SetSegment(_nextSegment);
                return;
            }
            SetSegment(_segment.GetNext());
        }
        /// <summary>
        /// Moves the lookahead one byte, crossing into the successor's data when it passes
        /// _lastIndex. The successor is cached so a later Advance reuses it, and _lookCount counts
        /// every step, the crossing included.
        /// </summary>
        internal void ScanNext() {
            if (_lookPosition >= _lastIndex) {
                if (_nextSegment == null) {
                    _nextSegment = _segment.GetNext();
                }
                _lookData = _nextSegment.Data;
                _lookPosition = 0;
            } else {
                _lookPosition++;
            }
            _lookCount++;
        }
        /// <summary>
        /// Skips bytes up to 32 (space and all control bytes) and '%' comments through the end of
        /// the line. It repeats, so a mixed run such as ' % a\n  % b\n x' stops at 'x'.
        /// </summary>
        internal void SkipWhitespace() {
            while (_data[_position] <= 32) {
                MoveNext();
            }
            if (_data[_position] == 37) {
                MoveNext();
                while (_data[_position] != 10 && _data[_position] != 13) {
                    MoveNext();
                }
                SkipWhitespace();
            }
        }
        /// <summary>
        /// True for ASCII '0' through '9'.
        /// </summary>
        internal static bool IsDigit(byte value) {
            return value >= 48 && !(value > 57);
        }
        internal bool CurrentIsNumber {
            get {
                return _data[_position] >= 48 && !(_data[_position] > 57);
            }
        }
        /// <summary>
        /// Walks backwards from the cursor until it reads 'x','r','e','f' in order, compared from
        /// 'f' back to 'x', with a byte other than 't' before the 'x'; this excludes the end of
        /// 'startxref'. The cursor stops on that preceding byte, and the result is _position -
        /// start, a negative count within one segment.
        /// </summary>
        internal int FindXrefKeyword() {
            int start = _position;
            bool found = false;
            while (!found) {
                MovePrevious();
                if (_data[_position] == 102) {
                    MovePrevious();
                    if (_data[_position] == 101) {
                        MovePrevious();
                        if (_data[_position] == 114) {
                            MovePrevious();
                            if (_data[_position] == 120) {
                                MovePrevious();
                                if (_data[_position] != 116) {
                                    found = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return _position - start;
        }
        /// <summary>
        /// Lookahead test for 'digits SP digit SP obj' at the cursor, with single spaces and a
        /// one-digit generation; the main cursor does not move.
        /// </summary>
        internal bool IsObjectHeader() {
            BeginLookahead();
            while (_lookData[_lookPosition] >= 48 && _lookData[_lookPosition] <= 57) {
                ScanNext();
            }
            if (_lookData[_lookPosition] == 32) {
                ScanNext();
                if (_lookData[_lookPosition] >= 48 && _lookData[_lookPosition] <= 57) {
                    ScanNext();
                    if (_lookData[_lookPosition] == 32) {
                        ScanNext();
                        if (_lookData[_lookPosition] == 111) {
                            ScanNext();
                            if (_lookData[_lookPosition] == 98) {
                                ScanNext();
                                if (_lookData[_lookPosition] == 106) {
                                    return true;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// With entry true, checks through the lookahead that the first space is followed by a
        /// digit and then another space. With entry false, checks whether the three bytes after the
        /// current one are 'ref'.
        /// </summary>
        internal bool MatchXrefEntry(bool entry) {
            if (entry) {
                BeginLookahead();
                while (_lookData[_lookPosition] != 32) {
                    ScanNext();
                }
                ScanNext();
                if (_lookData[_lookPosition] >= 48 && _lookData[_lookPosition] <= 57) {
                    ScanNext();
                    if (_lookData[_lookPosition] == 32) {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            BeginLookahead();
            ScanNext();
            if (_lookData[_lookPosition] == 114) {
                ScanNext();
                if (_lookData[_lookPosition] == 101) {
                    ScanNext();
                    if (_lookData[_lookPosition] == 102) {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        internal byte CurrentData {
            get {
                return _data[_position];
            }
        }
        /// <summary>
        /// The PDF delimiter characters ( ) &lt; &gt; [ ] { } / and %; ReadName stops at any of
        /// these or at whitespace.
        /// </summary>
        internal static bool IsDelimiter(byte value) {
            switch (value) {
            case 40:
                return true;
            case 41:
                return true;
            case 60:
                return true;
            case 62:
                return true;
            case 91:
                return true;
            case 93:
                return true;
            case 123:
                return true;
            case 125:
                return true;
            case 47:
                return true;
            case 37:
                return true;
            default:
                return false;
            }
        }
        internal static bool IsWhitespace(byte value) {
            return value <= 32;
        }
        /// <summary>
        /// Any byte that is neither whitespace nor a delimiter, so letters, digits and other
        /// printable bytes all count; ReadInt and ReadLong use this to reject a number glued to a
        /// following token.
        /// </summary>
        internal static bool IsRegularChar(byte value) {
            return !IsWhitespace(value) && !IsDelimiter(value);
        }
        /// <summary>
        /// Skips to the next '&lt;' and reads the dictionary with an unlimited byte budget. A
        /// following 'stream' keyword is therefore always parsed as a stream, and its declared
        /// Length is never replaced by FindEndStream; the caller expects a StreamObject back.
        /// </summary>
        internal StreamObject ReadTypedDictionary(DocumentReaderBase reader) {
            while (_data[_position] != 60) {
                MoveNext();
            }
            return (StreamObject)ReadDictionary(reader, int.MaxValue, -1);
        }
        internal override void Close() {
            _source.Release();
        }
        internal int ReadTwoDigitNumber() {
            int tens = (_data[_position] - 48) * 10;
            Advance(2);
            return tens + (_data[_position] - 48);
        }
        /// <summary>
        /// length is the string's full byte length with its delimiters, as recorded by ReadString.
        /// A '(' string decodes into at most length - 2 bytes and a hex string into at most (length
        /// - 1) / 2, so '&lt;48656C&gt;' of length 8 allows 3 bytes.
        /// </summary>
        internal byte[] ReadStringLiteral(int length) {
            byte[] result;
            if (_data[_position] == 40) {
                MoveNext();
                result = DecodeLiteralString(length - 2);
            } else {
                MoveNext();
                result = DecodeHexString((length - 1) / 2);
            }
            return result;
        }
        /// <summary>
        /// Decodes a literal string from just after its '(' up to the matching ')' and returns
        /// exactly the decoded bytes; escaped means the previous byte was a backslash.
        /// </summary>
        private byte[] DecodeLiteralString(int capacity) {
            byte[] buffer = new byte[capacity];
            int count = 0;
            int depth = 1;
            bool escaped = false;
            byte[] result;
            while (depth > 0) {
                byte current;
                if (escaped) {
                    current = _data[_position];
                    // \b \f \n \r \t map to their control bytes, and a backslash before CR drops
                    // the CR. Up to three following digits are read as base 8, so '\101' gives
                    // 1*64 + 0*8 + 1 = 65. Any other escaped byte, such as '(', ')' or '\', is
                    // copied as itself.
                    switch (current) {
                    case 98:
                        buffer[count++] = 8;
                        MoveNext();
                        break;
                    case 102:
                        buffer[count++] = 12;
                        MoveNext();
                        break;
                    case 110:
                        buffer[count++] = 10;
                        MoveNext();
                        break;
                    case 114:
                        buffer[count++] = 13;
                        MoveNext();
                        break;
                    case 116:
                        buffer[count++] = 9;
                        MoveNext();
                        break;
                    case 13:
                        MoveNext();
                        break;
                    default:
                        if (_data[_position] >= 48 && _data[_position] <= 57) {
                            int octal = _data[_position] - 48;
                            MoveNext();
                            if (_data[_position] >= 48 && _data[_position] <= 57) {
                                octal *= 8;
                                octal += _data[_position] - 48;
                                MoveNext();
                                if (_data[_position] >= 48 && _data[_position] <= 57) {
                                    octal *= 8;
                                    octal += _data[_position] - 48;
                                    MoveNext();
                                }
                            }
                            buffer[count++] = (byte)octal;
                        } else {
                            buffer[count++] = _data[_position];
                            MoveNext();
                        }
                        break;
                    }
                    escaped = false;
                } else {
                    current = _data[_position];
                    if (current == 92) {
                        escaped = true;
                        MoveNext();
                        continue;
                    }
                    // Unescaped parentheses adjust the depth and are kept as content; only the ')'
                    // that brings the depth to 0 is dropped.
                    if (current == 40) {
                        depth++;
                    } else if (current == 41) {
                        depth--;
                    }
                    if (depth > 0) {
                        buffer[count++] = _data[_position];
                    }
                    MoveNext();
                }
            }
            result = new byte[count];
            Array.Copy(buffer, 0, result, 0, count);
            return result;
        }
        /// <summary>
        /// Reads hex digit pairs until '&gt;' or until capacity bytes are produced, skipping
        /// whitespace and comments between digits. A final lone digit is paired with '0', so
        /// '&lt;ABC&gt;' yields 0xAB, 0xC0.
        /// </summary>
        private byte[] DecodeHexString(int capacity) {
            byte[] buffer = new byte[capacity];
            int count = 0;
            byte[] result;
            while (count < buffer.Length && _data[_position] != 62) {
                SkipWhitespace();
                byte high = _data[_position];
                MoveNext();
                SkipWhitespace();
                if (_data[_position] == 62) {
                    buffer[count++] = CombineHexDigits(high, 48);
                    break;
                }
                buffer[count++] = CombineHexDigits(high, _data[_position]);
                MoveNext();
                SkipWhitespace();
            }
            result = new byte[count];
            Array.Copy(buffer, 0, result, 0, count);
            return result;
        }
        private byte CombineHexDigits(byte high, byte low) {
            return (byte)(HexValue(high) << 4 | HexValue(low));
        }
        /// <summary>
        /// Maps '0'-'9', 'A'-'F' and 'a'-'f' to 0..15 by range: 'B' (66) - 55 = 11 and 'b' (98) -
        /// 87 = 11.
        /// </summary>
        private int HexValue(byte digit) {
            if (digit <= 57) {
                return digit - 48;
            }
            if (digit <= 70) {
                return digit - 55;
            }
            return digit - 87;
        }
        /// <summary>
        /// Decodes length bytes at the cursor with PdfTextDecoder and moves past them. When the
        /// bytes run past the segment end, they are gathered from the rest of this segment and the
        /// start of the next into one buffer; that path handles a single boundary.
        /// </summary>
        internal string ReadAsciiString(int length) {
            if (_position + length > _data.Length) {
                byte[] buffer = new byte[length];
                int firstPart = _data.Length - _position;
                Array.Copy(_data, _position, buffer, 0, firstPart);
                LoadNextBuffer();
                int secondPart = length - firstPart;
                Array.Copy(_data, 0, buffer, firstPart, secondPart);
                _position = secondPart;
                return PdfTextDecoder.Decode(buffer, 0, length);
            }
            string text = PdfTextDecoder.Decode(_data, _position, length);
            Advance(length);
            return text;
        }
        /// <summary>
        /// Folds length bytes into an int. The low 6 bits of each byte (byte % 64) are shifted into
        /// a group, every fifth byte closes a 30-bit group that is XORed into the result, and a
        /// trailing partial group is XORed as well. Bytes with low bits 1 and 2 form group (1
        /// &lt;&lt; 6) | 2 = 66. The fast path raises _position directly because the whole range
        /// lies in this segment.
        /// </summary>
        internal int ComputeChecksum(int length) {
            if (_position + length > _data.Length) {
                return ComputeChecksumSlow(length);
            }
            int checksum = 0;
            int group = 0;
            int end = _position + length;
            int index = 0;
            while (_position < end) {
                group <<= 6;
                group |= _data[_position] % 64;
                if (index % 5 == 4) {
                    checksum ^= group;
                    group = 0;
                }
                _position++;
                index++;
            }
            if (index % 5 != 0) {
                checksum ^= group;
            }
            return checksum;
        }
        /// <summary>
        /// Same folding as ComputeChecksum, but it steps with MoveNext so the range may cross
        /// segment boundaries.
        /// </summary>
        internal int ComputeChecksumSlow(int length) {
            int checksum = 0;
            int group = 0;
            int index = 0;
            for (; index < length; index++) {
                group <<= 6;
                group |= _data[_position] % 64;
                if (index % 5 == 4) {
                    checksum ^= group;
                    group = 0;
                }
                MoveNext();
            }
            if (index % 5 != 0) {
                checksum ^= group;
            }
            return checksum;
        }
        /// <summary>
        /// Parses decimal digits after skipping leading zeros. Returns -1 if a regular character
        /// follows, so '42 ' gives 42 but '42a' gives -1. With no digits and a delimiter or
        /// whitespace next, it returns 0.
        /// </summary>
        internal int ReadInt() {
            int value = 0;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (IsDigit(_data[_position])) {
                value = value * 10 + _data[_position] - 48;
                MoveNext();
            }
            if (!IsRegularChar(_data[_position])) {
                return value;
            }
            return -1;
        }
        /// <summary>
        /// Same rules as ReadInt, with a long accumulator.
        /// </summary>
        internal long ReadLong() {
            long value = 0L;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (IsDigit(_data[_position])) {
                value = value * 10L + _data[_position] - 48L;
                MoveNext();
            }
            if (!IsRegularChar(_data[_position])) {
                return value;
            }
            return -1L;
        }
        /// <summary>
        /// Consumes one prefix byte. When it is one of 'C','F','G','M','P','S','X' and a digit
        /// follows, the result of ReadLong is returned; otherwise it returns -1 with only the
        /// prefix consumed.
        /// </summary>
        internal long ReadPrefixedNumber() {
            byte prefix = _data[_position];
            MoveNext();
            if (IsDigit(_data[_position])) {
                switch (prefix) {
                case 67:
                case 70:
                case 71:
                case 77:
                case 80:
                case 83:
                case 88:
                    return ReadLong();
                }
            }
            return -1L;
        }
        /// <summary>
        /// Parses unsigned 'digits[.digits]' into a float through an int accumulator and a
        /// power-of-ten divisor: '12.345' builds 12345 with divisor 1000, giving 12.345. Fraction
        /// digits are taken only while fewer than 9 digits have been counted; leading zeros are
        /// skipped and not counted.
        /// </summary>
        internal float ReadFloat() {
            int value = 0;
            int digits = 0;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (IsDigit(_data[_position])) {
                value = value * 10 + _data[_position] - 48;
                digits++;
                MoveNext();
            }
            if (_data[_position] == 46) {
                MoveNext();
                int divisor = 1;
                while (LexerHelpers.IsDigit(_data[_position]) && digits < 9) {
                    value = value * 10 + _data[_position] - 48;
                    divisor *= 10;
                    digits++;
                    MoveNext();
                }
                return (float)value / divisor;
            }
            return value;
        }
        /// <summary>
        /// Reads decimal digits after any leading zeros and returns 0 if there are none; unlike
        /// ReadInt, it does not check the byte that follows.
        /// </summary>
        internal int ReadUnsignedInt() {
            int value = 0;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (LexerHelpers.IsDigit(_data[_position])) {
                value = value * 10 + _data[_position] - 48;
                MoveNext();
            }
            return value;
        }
        /// <summary>
        /// Like ReadUnsignedInt, but returns -1 when the cursor is not on a digit, so an absent
        /// number differs from '0'.
        /// </summary>
        internal int ReadOptionalInt() {
            int value = -1;
            while (_data[_position] == 48) {
                if (value == -1) {
                    value = 0;
                }
                MoveNext();
            }
            while (LexerHelpers.IsDigit(_data[_position])) {
                if (value == -1) {
                    value = 0;
                }
                value = value * 10 + _data[_position] - 48;
                MoveNext();
            }
            return value;
        }
        internal long ReadUnsignedLong() {
            long value = 0L;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (LexerHelpers.IsDigit(_data[_position])) {
                value = value * 10L + _data[_position] - 48L;
                MoveNext();
            }
            return value;
        }
        /// <summary>
        /// Hands the number's bytes to the writer in place. When they cross into the next segment,
        /// the writer also gets that segment's data and the parser switches to it. Neither path
        /// changes _position.
        /// </summary>
        internal void WriteNumberTo(PdfWriter writer, int length) {
            if (_position + length > _data.Length) {
                PdfSegment next = GetNextSegment();
                writer.WriteNumberSpanning(_data, _position, length, next.Data);
                SetSegment(next);
                return;
            }
            writer.WriteNumber(_data, _position, length);
        }
        /// <summary>
        /// Same split handling as WriteNumberTo, applied to name bytes.
        /// </summary>
        internal void WriteNameTo(PdfWriter writer, int length) {
            if (_position + length > _data.Length) {
                PdfSegment next = GetNextSegment();
                writer.WriteNameSpanning(_data, _position, length, next.Data);
                SetSegment(next);
                return;
            }
            writer.WriteName(_data, _position, length);
        }
        /// <summary>
        /// Writes length bytes without encryption. In the spanning case it writes the rest of this
        /// segment, then continues from index 0 of each successor in chunks of at most 32768 bytes
        /// until length bytes have been written.
        /// </summary>
        internal void WriteRawTextTo(PdfWriter writer, int length) {
            if (_position + length > _data.Length) {
                int written = 0;
                int chunk = _data.Length - _position;
                while (written < length) {
                    writer.WriteTextRawWithoutEncryption(_data, _position, chunk);
                    _nextSegment = GetNextSegment();
                    SetSegment(_nextSegment);
                    _position = 0;
                    written += chunk;
                    if (length - written > 32768) {
                        chunk = 32768;
                    } else {
                        chunk = length - written;
                    }
                }
                return;
            }
            writer.WriteTextRawWithoutEncryption(_data, _position, length);
        }
        /// <summary>
        /// Data that fits in this segment goes straight to the writer; data that crosses the
        /// segment end is pulled by the writer through this parser.
        /// </summary>
        internal void WriteStreamTo(PdfWriter writer, int length) {
            if (_position + length > _data.Length) {
                writer.WriteStreamFrom(this, length);
                return;
            }
            writer.WriteStream(_data, _position, length);
        }
        /// <summary>
        /// Same split as WriteStreamTo, for plain bytes.
        /// </summary>
        internal void WriteBytesTo(PdfWriter writer, int length) {
            if (_position + length > _data.Length) {
                writer.WriteBytesFrom(this, length);
                return;
            }
            writer.WriteBytes(_data, _position, length);
        }
        /// <summary>
        /// Gathers length bytes, across segments if needed, and passes them through the RC4
        /// encryption into the output stream.
        /// </summary>
        internal void CopyEncryptedTo(Stream output, int length, Rc4Encryption encryption) {
            byte[] bytes = ReadBytes(length);
            encryption.Encrypt(output, bytes, 0, bytes.Length);
        }
        /// <summary>
        /// Writes the rest of the current segment, then whole or partial successor segments until
        /// length bytes are written. The first write always happens, so the range is expected to
        /// reach at least the segment end. With 100 bytes left and length 32900, the writes are
        /// 100, then 32768, then 32.
        /// </summary>
        internal void CopyTo(PdfWriter writer, int length) {
            int copied = _data.Length - _position;
            writer.Write(_data, _position, copied);
            while (copied < length) {
                LoadNextBuffer();
                if (copied + _data.Length > length) {
                    int rest = length - copied;
                    writer.Write(_data, 0, rest);
                    copied += rest;
                } else {
                    writer.Write(_data, 0, _data.Length);
                    copied += _data.Length;
                }
            }
        }
        /// <summary>
        /// Stream version of the CopyTo above, with the same order of writes.
        /// </summary>
        internal void CopyTo(Stream output, int length) {
            int copied = _data.Length - _position;
            output.Write(_data, _position, copied);
            while (copied < length) {
                LoadNextBuffer();
                if (copied + _data.Length > length) {
                    int rest = length - copied;
                    output.Write(_data, 0, rest);
                    copied += rest;
                } else {
                    output.Write(_data, 0, _data.Length);
                    copied += _data.Length;
                }
            }
        }
        /// <summary>
        /// Prepares the inflate buffers for a new decode. The working buffer and the chunk list are
        /// created on first use; later calls reuse them with the count reset and the list cleared.
        /// </summary>
        private void ResetInflateBuffers() {
            if (_inflateBuffer == null) {
                _inflateBuffer = new byte[InflateChunkSize];
            }
            _inflateCount = 0;
            if (_inflateChunks == null) {
                _inflateChunks = new List<byte[]>(4);
                return;
            }
            _inflateChunks.Clear();
        }
        /// <summary>
        /// Moves the filled working buffer into the chunk list and starts a fresh one, so stored
        /// chunks are never overwritten.
        /// </summary>
        private void FlushInflateChunk() {
            _inflateChunks.Add(_inflateBuffer);
            _inflateBuffer = new byte[InflateChunkSize];
            _inflateCount = 0;
        }
        /// <summary>
        /// Joins the full chunks and the used part of the working buffer into one array with extra
        /// zero bytes at the end. Two full chunks, 500 bytes in the working buffer and extra 2 give
        /// 2 * 16384 + 500 + 2 = 33270 bytes.
        /// </summary>
        private byte[] CombineInflateChunks(int extra) {
            byte[] result = new byte[_inflateChunks.Count * InflateChunkSize + _inflateCount + extra];
            int index = 0;
            foreach (byte[] chunk in _inflateChunks) {
                Array.Copy(chunk, 0, result, index++ * InflateChunkSize, InflateChunkSize);
            }
            Array.Copy(_inflateBuffer, 0, result, index * InflateChunkSize, _inflateCount);
            _inflateChunks.Clear();
            return result;
        }
        /// <summary>
        /// Returns the stream data at the cursor with its filters applied in a fixed order: ASCII85
        /// or ASCII hex first, then Flate or LZW. With no filter it copies length raw bytes. Every
        /// result has extra zero bytes appended, and when only an ASCII filter is set its output is
        /// returned directly.
        /// </summary>
        internal byte[] ReadDecodedBytes(bool flate, bool lzw, bool ascii85, bool asciiHex, int length, int extra) {
            byte[] decoded = null;
            if (ascii85) {
                decoded = DecodeAscii85(length, extra);
                if (!flate && !lzw) {
                    return decoded;
                }
            }
            byte[] result;
            if (asciiHex) {
                byte[] encoded = new byte[length];
                if (_position + length < _data.Length) {
                    Array.Copy(_data, _position, encoded, 0, length);
                } else {
                    encoded = ReadSpanningBytes(length);
                }
                Compression.Filters.AsciiHexDecoder hexDecoder = new Compression.Filters.AsciiHexDecoder();
                decoded = hexDecoder.Decode(encoded, extra);
                if (!flate && !lzw) {
                    return decoded;
                }
            }
            // Read as a big-endian number, the first two bytes must be divisible by 31, as a zlib
            // header requires; otherwise Flate is dropped and the data falls through to LZW or a
            // raw copy. Bytes 0x78 0x9C give 30876 = 31 * 996, so they pass.
            if (flate) {
                if (decoded == null) {
                    if (_position + 1 < _data.Length && (_data[_position] << 8 | _data[_position + 1]) % 31 != 0) {
                        flate = false;
                    }
                } else if ((decoded[0] << 8 | decoded[1]) % 31 != 0) {
                    flate = false;
                }
            }
            // The inflate input is a length-byte array taken from the ASCII-decoded bytes, from
            // this segment, or gathered across segments.
            if (flate) {
                ResetInflateBuffers();
                byte[] input = new byte[length];
                if (decoded != null) {
                    Array.Copy(decoded, 0, input, 0, decoded.Length);
                } else if (_position + length < _data.Length) {
                    Array.Copy(_data, _position, input, 0, length);
                } else {
                    input = ReadSpanningBytes(length);
                }
                Compression.Filters.FlateInflater inflater = new Compression.Filters.FlateInflater();
                // The inflater is called again while each call fills a whole chunk, since more
                // output may follow; a partial chunk ends the loop.
                try {
                    inflater.SetInput(input);
                    _inflateCount = inflater.Inflate(_inflateBuffer, 0, _inflateBuffer.Length);
                    while (_inflateCount == InflateChunkSize) {
                        FlushInflateChunk();
                        _inflateCount = inflater.Inflate(_inflateBuffer, 0, _inflateBuffer.Length);
                    }
                } catch (FormatException) {
                    MemoryStream memory = new MemoryStream(input, 0, input.Length);
                    memory.ReadByte();
                    memory.ReadByte();
                    DeflateStream deflate = new DeflateStream(memory, CompressionMode.Decompress);
                    _inflateCount = deflate.Read(_inflateBuffer, 0, _inflateBuffer.Length);
                    while (_inflateCount == InflateChunkSize) {
                        FlushInflateChunk();
                        _inflateCount = deflate.Read(_inflateBuffer, 0, _inflateBuffer.Length);
                    }
                    memory.Close();
                    deflate.Close();
                }
                return CombineInflateChunks(extra);
            }
            // The LZW decoder is built with length * 4 as its last argument, and its Data is
            // copied into a result with extra trailing zero bytes.
            if (lzw) {
                Compression.Filters.LzwDecoder lzwDecoder;
                if (decoded != null) {
                    lzwDecoder = new Compression.Filters.LzwDecoder(decoded, 0, length * 4);
                } else if (_position + length < _data.Length) {
                    lzwDecoder = new Compression.Filters.LzwDecoder(_data, _position, length * 4);
                } else {
                    byte[] encoded = ReadSpanningBytes(length);
                    lzwDecoder = new Compression.Filters.LzwDecoder(encoded, 0, length * 4);
                }
                result = new byte[lzwDecoder.Length + extra];
                Array.Copy(lzwDecoder.Data, result, lzwDecoder.Length);
                return result;
            }
            // No compression filter: copy length bytes, walking successor segments when the range
            // crosses the segment end.
            result = new byte[length + extra];
            if (_position + length < _data.Length) {
                Array.Copy(_data, _position, result, 0, length);
            } else {
                int copied = _data.Length - _position;
                int remaining = length - copied;
                Array.Copy(_data, _position, result, 0, copied);
                while (remaining > _data.Length) {
                    LoadNextBuffer();
                    Array.Copy(_data, 0, result, copied, _data.Length);
                    remaining -= _data.Length;
                    copied += _data.Length;
                }
                LoadNextBuffer();
                Array.Copy(_data, 0, result, copied, remaining);
            }
            return result;
        }
        /// <summary>
        /// Decodes ASCII85 from the cursor, allowing 4 output bytes per input byte plus 8 spare.
        /// Whitespace may appear anywhere, and 'z' stands for four zero bytes. Decoding stops at
        /// '~' or after a group cut short by '~'.
        /// </summary>
        private byte[] DecodeAscii85(int length, int extra) {
            byte[] buffer = new byte[length * 4 + 8];
            while (_data[_position] <= 32) {
                MoveNext();
            }
            int count = 0;
            while (_data[_position] != 126) {
                if (_data[_position] == 122) {
                    WriteZeroGroup(buffer, ref count);
                } else if (!DecodeAscii85Group(buffer, ref count)) {
                    break;
                }
            }
            byte[] result = new byte[count + extra];
            Array.Copy(buffer, result, count);
            return result;
        }
        private void WriteZeroGroup(byte[] buffer, ref int count) {
            buffer[count++] = 0;
            buffer[count++] = 0;
            buffer[count++] = 0;
            buffer[count++] = 0;
            MoveNext();
            while (_data[_position] <= 32) {
                MoveNext();
            }
        }
        /// <summary>
        /// Reads one group of up to five base-85 digits, each worth its byte value minus 33,
        /// weighted 85^4 = 52200625, 85^3 = 614125, 85^2 = 7225, 85 and 1. bytes counts the output
        /// bytes the group will produce, one fewer than the digits read. '~' after the second,
        /// third or fourth digit writes the partial group and returns false; a full group returns
        /// true.
        /// </summary>
        private bool DecodeAscii85Group(byte[] buffer, ref int count) {
            int bytes = 1;
            uint value = (_data[_position] - 33u) * 52200625u;
            MoveNext();
            while (_data[_position] <= 32) {
                MoveNext();
            }
            value += (_data[_position] - 33u) * 614125u;
            MoveNext();
            while (_data[_position] <= 32) {
                MoveNext();
            }
            if (_data[_position] == 126) {
                WriteAscii85Bytes(buffer, ref count, value, bytes);
                while (_data[_position] <= 32) {
                    MoveNext();
                }
                return false;
            }
            bytes++;
            value += (_data[_position] - 33u) * 7225u;
            MoveNext();
            while (_data[_position] <= 32) {
                MoveNext();
            }
            if (_data[_position] == 126) {
                WriteAscii85Bytes(buffer, ref count, value, bytes);
                while (_data[_position] <= 32) {
                    MoveNext();
                }
                return false;
            }
            bytes++;
            value += (_data[_position] - 33u) * 85u;
            MoveNext();
            while (_data[_position] <= 32) {
                MoveNext();
            }
            if (_data[_position] == 126) {
                WriteAscii85Bytes(buffer, ref count, value, bytes);
                while (_data[_position] <= 32) {
                    MoveNext();
                }
                return false;
            }
            bytes++;
            value += _data[_position] - 33u;
            MoveNext();
            WriteAscii85Bytes(buffer, ref count, value, bytes);
            while (_data[_position] <= 32) {
                MoveNext();
            }
            return true;
        }
        /// <summary>
        /// Writes the top bytes of the 32-bit group value, most significant first, and stops after
        /// bytes of them. A partial group first adds one unit of its first missing digit's weight:
        /// two digits give bytes 1 and add 614125 before the top byte is taken.
        /// </summary>
        private void WriteAscii85Bytes(byte[] buffer, ref int count, uint value, int bytes) {
            if (bytes == 1) {
                value += 614125u;
            }
            if (bytes == 2) {
                value += 7225u;
            }
            if (bytes == 3) {
                value += 85u;
            }
            buffer[count++] = (byte)((value & 4278190080u) >> 24);
            if (bytes == 1) {
                return;
            }
            buffer[count++] = (byte)((value & 16711680u) >> 16);
            if (bytes == 2) {
                return;
            }
            buffer[count++] = (byte)((value & 65280u) >> 8);
            if (bytes == 3) {
                return;
            }
            buffer[count++] = (byte)(value & 255u);
        }
        /// <summary>
        /// Copies length bytes that start in this segment and run into its successors; the cursor's
        /// segment ends up as the last one read.
        /// </summary>
        private byte[] ReadSpanningBytes(int length) {
            byte[] result = new byte[length];
            int copied = 0;
            int remaining = length;
            Array.Copy(_data, _position, result, 0, _data.Length - _position);
            copied = _data.Length - _position;
            remaining -= _data.Length - _position;
            while (remaining > 0) {
                LoadNextBuffer();
                if (remaining < _data.Length) {
                    Array.Copy(_data, 0, result, copied, remaining);
                    remaining = 0;
                } else {
                    Array.Copy(_data, 0, result, copied, _data.Length);
                    copied += _data.Length;
                    remaining -= _data.Length;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns a copy of length bytes at the cursor. Within one segment the cursor does not
        /// move; the cross-segment path leaves it on the last segment read.
        /// </summary>
        internal byte[] ReadBytes(int length) {
            if (length + _position > _data.Length) {
                return ReadBytesAcrossSegments(length);
            }
            byte[] result = new byte[length];
            Array.Copy(_data, _position, result, 0, length);
            return result;
        }
        /// <summary>
        /// Expects the range to start in this segment and reach past its end; the do loop always
        /// loads at least one successor.
        /// </summary>
        internal byte[] ReadBytesAcrossSegments(int length) {
            byte[] result = new byte[length];
            int copied = _data.Length - _position;
            Array.Copy(_data, _position, result, 0, copied);
            do {
                LoadNextBuffer();
                if (copied + _data.Length > length) {
                    int rest = length - copied;
                    Array.Copy(_data, 0, result, copied, rest);
                    copied += rest;
                } else {
                    Array.Copy(_data, 0, result, copied, _data.Length);
                    copied += _data.Length;
                }
            } while (copied < length);
            return result;
        }
        internal int GetSegmentCount() {
            return _source.ReadPdfVersion();
        }
        /// <summary>
        /// Walks backwards from the cursor for 'startxref', matched in reverse from its final 'f',
        /// and stops with the cursor on the 's'. About 32 backward steps are allowed, so the
        /// keyword must lie within roughly that many bytes before where FindEof stopped; otherwise
        /// MergeException is thrown.
        /// </summary>
        private void FindStartXref() {
            int count = 0;
            while (count < 32) {
                while (_data[_position] != 102) {
                    if (count > 32) {
                        throw new MergeException("Invalid PDF File. Cross-reference table not found.");
                    }
                    MovePrevious();
                    count++;
                }
                MovePrevious();
                count++;
                if (_data[_position] == 101) {
                    MovePrevious();
                    count++;
                    if (_data[_position] == 114) {
                        MovePrevious();
                        count++;
                        if (_data[_position] == 120) {
                            MovePrevious();
                            count++;
                            if (_data[_position] == 116) {
                                MovePrevious();
                                count++;
                                if (_data[_position] == 114) {
                                    MovePrevious();
                                    count++;
                                    if (_data[_position] == 97) {
                                        MovePrevious();
                                        count++;
                                        if (_data[_position] == 116) {
                                            MovePrevious();
                                            count++;
                                            if (_data[_position] == 115) {
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            throw new MergeException("Invalid PDF File. Cross-reference table not found.");
        }
        /// <summary>
        /// Walks backwards from the cursor for '%%EOF', matched in reverse from 'F', and stops on
        /// the first '%'. Throws MergeException once the absolute offset drops below 10 without a
        /// match.
        /// </summary>
        private void FindEof() {
            while (CurrentOffset > 10L) {
                while (_data[_position] != 70) {
                    if (CurrentOffset < 10L) {
                        throw new MergeException("Invalid PDF File. %%EOF not found.");
                    }
                    MovePrevious();
                }
                MovePrevious();
                if (_data[_position] == 79) {
                    MovePrevious();
                    if (_data[_position] == 69) {
                        MovePrevious();
                        if (_data[_position] == 37) {
                            MovePrevious();
                            if (_data[_position] == 37) {
                                return;
                            }
                        }
                    }
                }
            }
            throw new MergeException("Invalid PDF File. %%EOF not found.");
        }
        /// <summary>
        /// Finds the cross-reference position from the end of the file. Starting at the last byte,
        /// it locates %%EOF and stores its offset, finds 'startxref' and stores that offset, skips
        /// the 9-byte keyword and whitespace, and reads the decimal offset. An offset beyond the
        /// stream length throws; otherwise the cursor moves there and the offset is kept in
        /// _xrefOffset for ResolveObject.
        /// </summary>
        internal long ReadStartXref() {
            if (_segment.SegmentIndex != _source.LastSegmentIndex) {
                SetSegment(_source.GetLastSegment());
            }
            _position = _data.Length - 1;
            FindEof();
            Document.IndirectObjects.LastEofPosition = CurrentOffset;
            FindStartXref();
            Document.IndirectObjects.XrefPositions.Add(CurrentOffset);
            Advance(9);
            while (_data[_position] <= 32) {
                MoveNext();
            }
            long position = ReadUnsignedLong();
            if (position > _source.StreamLength) {
                throw new MergeException("Invalid PDF File. Xref position invalid.");
            }
            SeekXref(position);
            _xrefOffset = position;
            return position;
        }
        /// <summary>
        /// Moves to an xref position, appends it to the document's list of xref positions, and
        /// skips whitespace and comments so the cursor rests on the first token.
        /// </summary>
        internal void SeekXref(long position) {
            Seek(position);
            Document.IndirectObjects.XrefPositions.Add(position);
            SkipWhitespace();
        }
        /// <summary>
        /// Absolute file offset of the cursor: segment 2, index 100 is 2 * 32768 + 100 = 65636.
        /// </summary>
        internal long CurrentOffset {
            get {
                return _segment.SegmentIndex * 32768L + _position;
            }
        }
        /// <summary>
        /// Parses one fixed-format cross-reference entry 'oooooooooo ggggg n' and returns its
        /// offset, or -1 when the type byte is not 'n'. After the offset digits, Advance(7) skips
        /// the space, the five generation digits and the next space to reach the type. The type and
        /// one more byte are then skipped, followed by any bytes below '0'. '0000012345 00000 n'
        /// returns 12345.
        /// </summary>
        internal long ReadXrefEntry() {
            long offset = 0L;
            while (_data[_position] == 48) {
                MoveNext();
            }
            while (_data[_position] >= 48 && _data[_position] <= 57) {
                offset = offset * 10L + _data[_position] - 48L;
                MoveNext();
            }
            Advance(7);
            if (_data[_position] != 110) {
                offset = -1L;
            }
            Advance(2);
            while (_data[_position] < 48) {
                MoveNext();
            }
            return offset;
        }
        /// <summary>
        /// Moves a fixed 19 bytes forward, then past any bytes below '0', so the cursor rests on
        /// the next digit.
        /// </summary>
        internal void SkipXrefHeader() {
            Advance(19);
            while (_data[_position] < 48) {
                MoveNext();
            }
        }
        /// <summary>
        /// Lookahead version of SkipWhitespace: moves _lookPosition over whitespace and '%'
        /// comments, counting each byte in _lookCount.
        /// </summary>
        private void SkipLookaheadWhitespace() {
            while (_lookData[_lookPosition] <= 32) {
                ScanNext();
            }
            if (_lookData[_lookPosition] == 37) {
                ScanNext();
                while (_lookData[_lookPosition] != 10 && _lookData[_lookPosition] != 13) {
                    ScanNext();
                }
                SkipLookaheadWhitespace();
            }
        }
    }
}
