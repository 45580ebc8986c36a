/*
 * Decodes and encodes the data of stream filters: zlib inflation, ASCII hex and LZW decoding, plus
 * zlib encoding. FlateInflater checks and skips the zlib header and reads the deflate data through
 * DeflateStream; FlateDecoder only forwards to it, so SetInput must come before any Read or
 * Inflate. AsciiHexDecoder and LzwDecoder each turn a whole input buffer into bytes in one pass.
 * FlateEncoder keeps its input in memory until Finish builds the whole zlib frame, so ReadOutput
 * only works after Finish.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Compression.Filters
{
    /// <summary>
    /// Inflates a zlib (RFC 1950) stream: the two-byte header is checked and skipped, the deflate
    /// data is read through System.IO.Compression.DeflateStream.
    /// </summary>
    internal class FlateInflater
    {
        /// <summary>
        /// The stream over the current input's deflate data; each SetInput replaces it, and it is
        /// null until the first call.
        /// </summary>
        private DeflateStream inflater;

        internal FlateInflater()
        {
        }

        internal void SetInput(byte[] data)
        {
            SetInput(data, 0, data.Length);
        }

        /// <summary>
        /// Throws FormatException when the data does not start with a zlib header.
        /// </summary>
        internal void SetInput(byte[] data, int offset, int length)
        {
            // The low nibble of the first byte must be 8 (deflate), and both bytes read as one
            // big-endian number must be a multiple of 31; e.g. 0x78 0x9C passes, since 0x78 & 0x0F
            // = 8 and 0x789C = 30876 = 31 × 996. A length under 2 fails before any byte is
            // indexed.
            if (length < 2 || (data[offset] & 0x0F) != 8 || ((data[offset] << 8) | data[offset + 1]) % 31 != 0)
            {
                throw new FormatException("The data is not a zlib stream.");
            }
            // The inner stream starts after the two header bytes and cannot be written to.
            inflater = new DeflateStream(new MemoryStream(data, offset + 2, length - 2, false), CompressionMode.Decompress);
        }

        /// <summary>
        /// Fills the buffer as far as the stream allows; returns the count read, 0 at the end.
        /// A damaged stream gives what could be read before the damage.
        /// </summary>
        internal int Inflate(byte[] buffer, int offset, int count)
        {
            int total = 0;
            // Damaged data makes DeflateStream throw InvalidDataException; catching it ends the
            // loop while total still counts the bytes already placed in the buffer.
            try
            {
                // One Read may return fewer bytes than asked, so reading repeats until the buffer
                // is full or the stream returns 0.
                while (total < count)
                {
                    int read = inflater.Read(buffer, offset + total, count - total);
                    if (read <= 0)
                    {
                        break;
                    }
                    total += read;
                }
            }
            catch (InvalidDataException)
            {
            }
            return total;
        }
    }

    /// <summary>
    /// ASCIIHexDecode filter: pairs of hex digits, white space ignored, '&gt;' ends the data and an
    /// odd last digit counts as followed by 0.
    /// </summary>
    internal class AsciiHexDecoder
    {
        internal byte[] Decode(byte[] data, int extra)
        {
            // Each output byte takes two digits, so half the input length, plus one for an odd
            // last digit, is always enough room.
            byte[] output = new byte[data.Length / 2 + 1];
            int count = 0;
            // -1 means no digit is waiting; otherwise it holds the high nibble until its partner
            // arrives.
            int high = -1;
            for (int i = 0; i < data.Length; i++)
            {
                byte c = data[i];
                if (c == (byte)'>')
                {
                    break;
                }
                int value = HexValue(c);
                // Any byte that is not a hex digit is skipped, not only white space; e.g. "4A 1>"
                // yields 0x4A, then the lone 1 becomes 0x10.
                if (value < 0)
                {
                    continue;
                }
                if (high < 0)
                {
                    high = value;
                }
                else
                {
                    output[count++] = (byte)((high << 4) | value);
                    high = -1;
                }
            }
            if (high >= 0)
            {
                output[count++] = (byte)(high << 4);
            }
            // The extra bytes follow the decoded data and are zero, since a new array starts
            // zeroed.
            byte[] result = new byte[count + extra];
            Array.Copy(output, result, count);
            return result;
        }

        private static int HexValue(byte c)
        {
            if (c >= '0' && c <= '9') return c - '0';
            if (c >= 'A' && c <= 'F') return c - 'A' + 10;
            if (c >= 'a' && c <= 'f') return c - 'a' + 10;
            return -1;
        }
    }

    /// <summary>
    /// LZWDecode filter (early change 1) over a slice of a buffer; the whole result is decoded at
    /// construction into Data, of which Length bytes are used.
    /// </summary>
    internal class LzwDecoder
    {
        private byte[] output;
        private int length;

        internal LzwDecoder(byte[] data, int offset, int capacity)
        {
            // The capacity is only the starting size; Append grows the array when the decoded data
            // needs more.
            output = new byte[Math.Max(capacity, 16)];
            Decode(data, offset);
        }

        internal byte[] Data
        {
            get { return output; }
        }

        internal int Length
        {
            get { return length; }
        }

        private void Decode(byte[] data, int offset)
        {
            // Codes 0 to 255 stand for single bytes, 256 clears the table, 257 ends the data, and
            // new strings take codes from 258 up to the 4096 that 12 bits allow.
            byte[][] table = new byte[4096][];
            for (int i = 0; i < 256; i++)
            {
                table[i] = new byte[] { (byte)i };
            }
            int next = 258;
            int codeLength = 9;
            int bitBuffer = 0;
            int bitCount = 0;
            byte[] previous = null;
            int position = offset;
            while (position < data.Length)
            {
                // Codes are packed most significant bit first, so whole bytes are shifted in until
                // a full code is available.
                while (bitCount < codeLength && position < data.Length)
                {
                    bitBuffer = (bitBuffer << 8) | data[position++];
                    bitCount += 8;
                }
                if (bitCount < codeLength)
                {
                    break;
                }
                // Takes the top codeLength of the bits not yet used; older bits further up are
                // masked off.
                int code = (bitBuffer >> (bitCount - codeLength)) & ((1 << codeLength) - 1);
                bitCount -= codeLength;
                if (code == 256)
                {
                    next = 258;
                    codeLength = 9;
                    // With no previous string, the first code after a clear adds no table entry.
                    previous = null;
                    continue;
                }
                if (code == 257)
                {
                    break;
                }
                byte[] entry;
                if (code < next && table[code] != null)
                {
                    entry = table[code];
                }
                else if (previous != null && code == next)
                {
                    entry = new byte[previous.Length + 1];
                    Array.Copy(previous, entry, previous.Length);
                    entry[previous.Length] = previous[0];
                }
                else
                {
                    // Any other code cannot be decoded, so decoding stops and keeps what was
                    // output so far.
                    break;
                }
                Append(entry);
                // The new entry is the previous string plus the first byte of this one; once 4096
                // entries exist the table stops growing.
                if (previous != null && next < 4096)
                {
                    byte[] added = new byte[previous.Length + 1];
                    Array.Copy(previous, added, previous.Length);
                    added[previous.Length] = entry[0];
                    table[next++] = added;
                }
                previous = entry;
                // Early change: the width grows one code early. At 9 bits, when next reaches 511,
                // 511 + 1 >= 512, so the following codes are read with 10 bits; 12 is the limit.
                if (next + 1 >= (1 << codeLength) && codeLength < 12)
                {
                    codeLength++;
                }
            }
        }

        private void Append(byte[] entry)
        {
            if (length + entry.Length > output.Length)
            {
                // The array grows to double its size, or to exactly the size needed if an entry is
                // longer than that.
                Array.Resize(ref output, Math.Max(output.Length * 2, length + entry.Length));
            }
            Array.Copy(entry, 0, output, length, entry.Length);
            length += entry.Length;
        }
    }
}

namespace Compression.Filters
{
    /// <summary>
    /// Incremental zlib decoder: SetInput gives the compressed bytes, Read/Inflate return the next
    /// decoded bytes.
    /// </summary>
    internal class FlateDecoder
    {
        private readonly Compression.Filters.FlateInflater inflater = new Compression.Filters.FlateInflater();

        internal void SetInput(byte[] data, int offset, int length)
        {
            inflater.SetInput(data, offset, length);
        }

        /// <summary>
        /// Returns fewer than count bytes only at the end of the data or at damage, and 0 once
        /// nothing is left.
        /// </summary>
        internal int Read(byte[] buffer, int offset, int count)
        {
            return inflater.Inflate(buffer, offset, count);
        }

        internal int Inflate(byte[] buffer)
        {
            return inflater.Inflate(buffer, 0, buffer.Length);
        }
    }

    /// <summary>
    /// zlib encoder: Write the data, Finish, then ReadOutput copies the compressed bytes.
    /// </summary>
    internal class FlateEncoder
    {
        /// <summary>
        /// All input is kept here; compression only happens in Finish.
        /// </summary>
        private readonly MemoryStream raw = new MemoryStream();
        private byte[] compressed;
        /// <summary>
        /// The Adler-32 sums are updated as the data arrives: A starts at 1 and B at 0, both modulo
        /// 65521.
        /// </summary>
        private uint adlerA = 1;
        private uint adlerB = 0;

        internal void Write(byte[] data, int offset, int count)
        {
            raw.Write(data, offset, count);
            for (int i = offset; i < offset + count; i++)
            {
                adlerA = (adlerA + data[i]) % 65521;
                adlerB = (adlerB + adlerA) % 65521;
            }
        }

        internal void Finish()
        {
            MemoryStream output = new MemoryStream();
            // The zlib header for deflate, which passes FlateInflater's header check.
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
            {
                raw.Position = 0;
                raw.CopyTo(deflate);
            }
            // The zlib trailer: B in the high 16 bits and A in the low 16 bits, written most
            // significant byte first.
            uint adler = (adlerB << 16) | adlerA;
            output.WriteByte((byte)(adler >> 24));
            output.WriteByte((byte)(adler >> 16));
            output.WriteByte((byte)(adler >> 8));
            output.WriteByte((byte)adler);
            compressed = output.ToArray();
        }

        internal int ReadOutput(byte[] buffer)
        {
            // Each call copies from the start of the compressed data, not from where the last call
            // stopped; a buffer shorter than the output gets only its first bytes.
            int count = Math.Min(buffer.Length, compressed.Length);
            Array.Copy(compressed, buffer, count);
            return count;
        }
    }
}
