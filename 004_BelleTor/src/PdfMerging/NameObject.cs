/*
 * Represents a PDF name token by its offset and byte length in a shared ByteSource, reading the
 * source only when asked. The byte at the offset is skipped whenever text, hashes or integers are
 * read. The object number is a hash of the name bytes, computed on first request and cached. It
 * uses the same six-bit, five-byte folding as NameObjectBase.ComputeKey, so a name read from the
 * file and a key computed from the same plain ASCII string are equal. WriteTo copies the original
 * bytes, keeping any escapes as written.
 */
using System;
using Core.BelleTor.IO;

namespace PdfMerging
{
    internal class NameObject : NameObjectBase
    {
        internal NameObject(Pdf.Parsing.ByteSource source, int offset, short length)
        {
            this.source = source;
            this.offset = offset;
            this.length = length;
        }

        internal override int GetGeneration(Pdf.Parsing.ObjectHandle handle)
        {
            // Ignores the handle and combines the digit bytes at offset+1 and offset+3 as tens and
            // units. Example: '4' and '7' there give 47.
            return ((int)(source.Data[offset + 1] - 48) * 10) + (int)(source.Data[offset + 3] - 48);
        }

        internal override int GetObjectNumber()
        {
            // The value -1 means not yet computed. ComputeHash cannot return -1 because every
            // folded block is non-negative and at most 30 bits.
            if (objectNumber == -1)
            {
                ComputeObjectNumber();
            }
            return objectNumber;
        }

        internal override string GetRawText()
        {
            return DecodeText(offset + 1, (int)(length - 1));
        }

        internal override string GetDecodedText()
        {
            string text = GetRawText();
            // Escape decoding runs only when a '#' is present.
            if (text.Contains("#"))
            {
                return NameObjectBase.DecodeNameEscapes(text);
            }
            return text;
        }

        private string DecodeText(int start, int count)
        {
            return PdfTextDecoder.Decode(source.Data, start, count);
        }

        internal override void ComputeObjectNumber()
        {
            objectNumber = ComputeHash(offset + 1);
        }

        /// <summary>
        /// Stops at the first byte that is not a regular character. A block holds at most five
        /// six-bit values, 30 bits, so the shift never overflows an int. A trailing partial block
        /// is folded in as well.
        /// </summary>
        internal int ComputeHash(int position)
        {
            int hash = 0;
            int block = 0;
            int count = 0;
            while (Pdf.Parsing.LexerHelpers.IsRegularChar(source[position]))
            {
                block <<= 6;
                block |= (int)(source[position] % 64);
                if (count % 5 == 4)
                {
                    hash ^= block;
                    block = 0;
                }
                position++;
                count++;
            }
            if (count % 5 != 0)
            {
                hash ^= block;
            }
            return hash;
        }

        internal override void WriteTo(PdfWriter writer)
        {
            if (Include)
            {
                writer.WriteName(source.Data, offset, (int)length);
            }
        }

        internal override long GetAtLeast(long minimum)
        {
            // ParseLongValue gives -1 for a malformed name, so that case yields minimum whenever
            // minimum is -1 or more.
            long value = ParseLongValue(offset);
            if (value > minimum)
            {
                return value;
            }
            return minimum;
        }

        internal override int ParseIntValue()
        {
            return ParseInt(offset + 1);
        }

        /// <summary>
        /// Skips leading '0' bytes, then reads decimal digits. A regular non-digit byte right after
        /// the digits makes the result -1. Example: '007' followed by a delimiter gives 7, while
        /// '12a' gives -1.
        /// </summary>
        internal int ParseInt(int position)
        {
            int value = 0;
            while (source[position] == 48)
            {
                position++;
            }

            while (Pdf.Parsing.LexerHelpers.IsDigit(source[position]))
            {
                value = value * 10 + (int)(source[position] - 48);
                position++;
            }

            if (Pdf.Parsing.LexerHelpers.IsRegularChar(source[position]))
            {
                return -1;
            }
            return value;
        }

        internal long ParseLong(int position)
        {
            long value = 0L;
            while (source[position] == 48)
            {
                position++;
            }
            while (Pdf.Parsing.LexerHelpers.IsDigit(source[position]))
            {
                value = value * 10L + (source[position] - 48L);
                position++;
            }
            if (Pdf.Parsing.LexerHelpers.IsRegularChar(source[position]))
            {
                return -1L;
            }
            return value;
        }

        /// <summary>
        /// Requires a digit two bytes after position and one of the listed ASCII letter codes one
        /// byte after it. Only then are digits read from position+2; otherwise the result is -1.
        /// </summary>
        internal long ParseLongValue(int position)
        {
            if (!Pdf.Parsing.LexerHelpers.IsDigit(source[position + 2]))
            {
                return -1L;
            }
            switch (source[position + 1])
            {
                case 67:
                case 70:
                case 71:
                case 77:
                case 80:
                case 83:
                case 88:
                    return ParseLong(position + 2);
            }
            return -1L;
        }

        private Pdf.Parsing.ByteSource source;
        private int offset;
        private short length;
        private int objectNumber = -1;
    }
}
