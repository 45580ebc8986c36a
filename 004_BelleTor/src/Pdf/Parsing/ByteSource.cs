/*
 * Parses PDF syntax from a file held entirely in a byte array. ReadValue skips white space and
 * comments, then looks at the first byte to choose names, numbers, indirect references, strings,
 * arrays, dictionaries, booleans or null. A dictionary may be followed by a stream; its declared
 * length is checked against the data, and found by scanning for endstream when it does not fit.
 * The objects created keep this source with a start and length in the data instead of decoded
 * values. Every reader takes the index by reference and leaves it just past what it consumed.
 */
using System.Collections.Generic;
using Core.BelleTor.Merger;
using PdfMerging;

namespace Pdf.Parsing
{
    /// <summary>
    /// Reads PDF objects from a file held in memory: the in-memory counterpart of
    /// PdfStreamParser.ReadValue. Objects keep offsets into Data and decode lazily.
    /// </summary>
    internal class ByteSource
    {
        /// <summary>
        /// Supplies, through its Document, the MergeDocument that indirect references are created
        /// against.
        /// </summary>
        private readonly InMemoryTokenReader handle;
        private readonly byte[] data;

        internal ByteSource(InMemoryTokenReader handle, byte[] data)
        {
            this.handle = handle;
            this.data = data;
        }

        internal byte[] Data
        {
            get { return data; }
        }

        internal byte this[int index]
        {
            get { return data[index]; }
        }

        /// <summary>
        /// A reader whose strings of the object being read are decrypted (incremental updates of
        /// encrypted files); null otherwise.
        /// </summary>
        internal DecryptingReader EncryptedDataReader { get; set; }

        private MergeDocument Document
        {
            get { return handle.Document; }
        }

        /// <summary>
        /// The position of the next byte that is not white space or part of a comment.
        /// </summary>
        internal int SkipWhiteSpace(int position)
        {
            while (true)
            {
                // Every byte up to 32, control bytes included, counts as white space. A '%' starts
                // a comment that runs up to the next CR or LF, and the outer loop repeats because
                // white space and comments can alternate.
                while (position < data.Length && data[position] <= 32)
                {
                    position++;
                }
                if (position < data.Length && data[position] == 37)
                {
                    while (position < data.Length && data[position] != 10 && data[position] != 13)
                    {
                        position++;
                    }
                    continue;
                }
                return position;
            }
        }

        /// <summary>
        /// Reads a real number (digits with an optional point) at position.
        /// </summary>
        internal float ReadFloat(int position)
        {
            double value = 0;
            // No sign is read, and the first non-digit ends each part: "12.5" builds 12, then adds
            // 5 × 0.1 to give 12.5. The data must contain a non-digit after the number for the
            // loops to stop.
            while (LexerHelpers.IsDigit(data[position]))
            {
                value = value * 10 + (data[position++] - 48);
            }
            if (data[position] == 46)
            {
                position++;
                double scale = 0.1;
                while (LexerHelpers.IsDigit(data[position]))
                {
                    value += (data[position++] - 48) * scale;
                    scale /= 10;
                }
            }
            return (float)value;
        }

        internal int ReadInt(int position)
        {
            int value = 0;
            // Reads unsigned decimal digits only and stops at the first other byte, so "42 0 R"
            // gives 42.
            while (LexerHelpers.IsDigit(data[position]))
            {
                value = value * 10 + (data[position++] - 48);
            }
            return value;
        }

        internal long ReadLong(int position)
        {
            long value = 0;
            while (LexerHelpers.IsDigit(data[position]))
            {
                value = value * 10 + (data[position++] - 48);
            }
            return value;
        }

        /// <summary>
        /// Reads the object at index; maximumLength &gt; 0 lets a dictionary be followed by its
        /// stream, and is the room up to the next object.
        /// </summary>
        internal PdfObject2 ReadObject(ref int index, DocumentReaderBase reader, int maximumLength)
        {
            return ReadValue(ref index, reader, maximumLength);
        }

        /// <summary>
        /// Reads an object stored in an object stream; such objects are never streams.
        /// </summary>
        internal PdfObject2 ReadObject(ref int index, DocumentReaderBase reader, bool allowStream)
        {
            // int.MaxValue lets a following stream extend as far as the data does, while 0 turns
            // stream detection off.
            return ReadValue(ref index, reader, allowStream ? int.MaxValue : 0);
        }

        internal PdfDictionary ReadDictionary(ref int index, DocumentReaderBase reader, int maximumLength)
        {
            int start = index;
            // On entry index is at the opening "<<", which is skipped here.
            index += 2;
            index = SkipWhiteSpace(index);
            EntryNode first = null;
            EntryNode last = null;
            // The loop runs until '>'. Every key must begin with '/', and any other byte throws.
            while (data[index] != 62)
            {
                if (data[index] != 47)
                {
                    throw new MergeException("Invalid PDF dictionary.");
                }
                NameObjectBase key = ReadName(ref index);
                // Values are read with maximumLength 0, so a nested dictionary is never taken for
                // the dictionary of a stream.
                PdfObject2 value = ReadValue(ref index, reader, 0);
                EntryNode entry = new EntryNode(key, value);
                // Entries are chained in file order, and the first node is handed to the result.
                if (last == null)
                {
                    first = last = entry;
                }
                else
                {
                    last.Next = entry;
                    last = entry;
                }
                index = SkipWhiteSpace(index);
            }
            // Skips the closing ">>".
            index += 2;
            if (maximumLength == 0)
            {
                return new PdfDictionary(reader, first);
            }
            int afterDictionary = SkipWhiteSpace(index);
            // Only "str" is compared, after checking that the six bytes of "stream" fit in the
            // data.
            if (afterDictionary + 6 <= data.Length && data[afterDictionary] == 115 && data[afterDictionary + 1] == 116 && data[afterDictionary + 2] == 114)
            {
                // The room left is the room given minus the dictionary's own extent: maximumLength
                // 500, with the dictionary at 1000 and "stream" at 1040, leaves 460.
                return ReadStream(ref afterDictionary, reader, first, maximumLength - (afterDictionary - start), ref index);
            }
            return new PdfDictionary(reader, first);
        }

        private PdfDictionary ReadStream(ref int position, DocumentReaderBase reader, EntryNode entries, int remaining, ref int index)
        {
            EncodedStream stream = new EncodedStream(this, reader, entries);
            // Skips "stream", then one optional CR and one optional LF, so the stream offset
            // points at the first data byte.
            position += 6;
            if (data[position] == 13)
            {
                position++;
            }
            if (data[position] == 10)
            {
                position++;
            }
            stream.SetOffset(position);
            int available = data.Length - position;
            // A remaining of 0 or less puts no limit on the stream beyond the end of the data.
            if (remaining > 0 && remaining < available)
            {
                available = remaining;
            }
            // The declared Length is kept only if it is non-negative, fits in the room left, and
            // is followed by "ends" after white space. Otherwise it is replaced by the length
            // found by scanning.
            if (stream.Length < 0 || stream.Length > available || !EndsStream(position + stream.Length))
            {
                stream.Length = FindEndStream(position, available);
            }
            // index ends at the end of the stream data, not past endstream. A later ReadValue
            // there finds "end" and returns null.
            index = position + stream.Length;
            return stream;
        }

        private bool EndsStream(int position)
        {
            position = SkipWhiteSpace(position);
            // Requires room for the nine bytes of "endstream" but compares only the first four.
            return position + 9 <= data.Length && data[position] == 101 && data[position + 1] == 110 && data[position + 2] == 100 && data[position + 3] == 115;
        }

        /// <summary>
        /// The stream length from the data: up to the end-of-line before "endstream".
        /// </summary>
        private int FindEndStream(int start, int available)
        {
            int end = start;
            int limit = start + available;
            // A match may begin up to 8 bytes past the limit, and the search never reads beyond
            // the data.
            while (end + 9 <= data.Length && end < limit + 9)
            {
                if (data[end] == 101 && data[end + 1] == 110 && data[end + 2] == 100 && data[end + 3] == 115 && data[end + 4] == 116)
                {
                    int length = end - start;
                    // One end-of-line before "endst" is removed: LF, CR LF, or a lone CR. For data
                    // "ABC\r\n" followed by endstream, the distance 5 becomes 4 and then 3.
                    if (length > 0 && data[end - 1] == 10)
                    {
                        length--;
                        if (length > 0 && data[end - 2] == 13)
                        {
                            length--;
                        }
                    }
                    else if (length > 0 && data[end - 1] == 13)
                    {
                        length--;
                    }
                    return length;
                }
                end++;
            }
            // Without any "endst" in range, the object cannot be read and parsing stops with a
            // MergeException.
            throw new MergeException("Invalid PDF stream: endstream not found.");
        }

        private NameObjectBase ReadName(ref int index)
        {
            int start = index;
            index++;
            // A name runs from the '/' through the following regular characters. The NameObject
            // keeps only the start, slash included, and a 16-bit length.
            while (index < data.Length && LexerHelpers.IsRegularChar(data[index]))
            {
                index++;
            }
            return new NameObject(this, start, (short)(index - start));
        }

        private PdfObject2 ReadValue(ref int index, DocumentReaderBase reader, int maximumLength)
        {
            index = SkipWhiteSpace(index);
            byte current = data[index];
            switch (current)
            {
                case 47:
                    return ReadName(ref index);
                case 43:
                case 45:
                case 46:
                    return ReadNumber(ref index);
                case 40:
                    return ReadString(ref index, reader);
                case 91:
                    return ReadArray(ref index, reader);
                case 116:
                    // true, false and null are recognized by their first letter and skipped by
                    // keyword length, without comparing the other bytes.
                    index += 4;
                    return new PdfBoolean(true);
                case 102:
                    index += 5;
                    return new PdfBoolean(false);
                case 60:
                    // "<<" starts a dictionary, which alone receives maximumLength; a single '<'
                    // starts a hex string.
                    if (data[index + 1] == 60)
                    {
                        return ReadDictionary(ref index, reader, maximumLength);
                    }
                    return ReadString(ref index, reader);
                case 110:
                    index += 4;
                    return new NullObject();
                default:
                    if (LexerHelpers.IsDigit(current))
                    {
                        return ReadNumberOrReference(ref index);
                    }
                    // A word starting with "end" returns null, which tells the caller that the
                    // object's content is over.
                    if (current == 101 && data[index + 1] == 110 && data[index + 2] == 100)
                    {
                        return null;
                    }
                    throw new MergeException("Invalid PDF Object Type.");
            }
        }

        private PdfObject2 ReadNumberOrReference(ref int index)
        {
            // Only unsigned numbers reach this method, because a sign or a leading point goes to
            // ReadNumber.
            int start = index;
            long number = 0;
            while (LexerHelpers.IsDigit(data[index]))
            {
                number = number * 10 + (data[index++] - 48);
            }
            if (data[index] == 46)
            {
                index++;
                while (LexerHelpers.IsDigit(data[index]))
                {
                    index++;
                }
                // A point makes the value real; no reference check is made, and only the span is
                // kept.
                return new NumberObject(this, start, (short)(index - start), true);
            }
            short numberLength = (short)(index - start);
            // "n g R" is a reference; anything else leaves the number alone.
            int look = SkipWhiteSpace(index);
            // "12 0 R" becomes a reference to object 12: a second run of digits, then white space,
            // then an R not followed by a regular character.
            if (LexerHelpers.IsDigit(data[look]))
            {
                while (LexerHelpers.IsDigit(data[look]))
                {
                    look++;
                }
                look = SkipWhiteSpace(look);
                if (data[look] == 82 && (look + 1 >= data.Length || !LexerHelpers.IsRegularChar(data[look + 1])))
                {
                    index = look + 1;
                    // The generation number is passed over and not kept.
                    return new IndirectReference(Document, (int)number);
                }
            }
            // When the bytes do not form a reference, index stays just past the first number, so
            // "5 6 7" consumes only 5.
            return new NumberObject(this, start, numberLength, (int)number, number);
        }

        private NumberObjectBase ReadNumber(ref int index)
        {
            int start = index;
            bool isReal = false;
            // A leading '+' or '-' is allowed once, then digits, then an optional point with more
            // digits.
            if (data[index] == 43 || data[index] == 45)
            {
                index++;
            }
            while (LexerHelpers.IsDigit(data[index]))
            {
                index++;
            }
            if (data[index] == 46)
            {
                isReal = true;
                index++;
                while (LexerHelpers.IsDigit(data[index]))
                {
                    index++;
                }
            }
            return new NumberObject(this, start, (short)(index - start), isReal);
        }

        private StringObjectBase ReadString(ref int index, DocumentReaderBase reader)
        {
            int start = index;
            if (data[index] == 60)
            {
                // A hex string runs to the first '>', which is included in the span.
                while (data[index] != 62)
                {
                    index++;
                }
                index++;
            }
            else
            {
                // depth counts unescaped parentheses, so "(a(b)c)" goes 1, 2, 1, 0 and ends after
                // the last ')'.
                int depth = 1;
                index++;
                while (depth > 0)
                {
                    if (data[index] == 92)
                    {
                        // A backslash skips the byte after it, so "\)" does not close the string.
                        index++;
                    }
                    else if (data[index] == 40)
                    {
                        depth++;
                    }
                    else if (data[index] == 41)
                    {
                        depth--;
                    }
                    index++;
                }
            }
            // When EncryptedDataReader is set, it replaces the caller's reader for this string.
            DocumentReaderBase stringReader = EncryptedDataReader != null ? EncryptedDataReader : reader;
            return new StringObject(this, stringReader, start, index - start);
        }

        private PdfArray ReadArray(ref int index, DocumentReaderBase reader)
        {
            index++;
            List<PdfObject2> items = new List<PdfObject2>(4);
            index = SkipWhiteSpace(index);
            while (data[index] != 93)
            {
                // Items are read with maximumLength 0, and ']' ends the array.
                items.Add(ReadValue(ref index, reader, 0));
                index = SkipWhiteSpace(index);
            }
            index++;
            return new PdfArray(items);
        }
    }
}
