/*
 * Loads one font table's bytes from a stream into a private buffer and offers big-endian readers
 * over it. One constructor reads the offset and length from a directory record at +8 and +12.
 * Another reads offset, stored length and full length at +4, +8 and +12 through a
 * FontStreamReader, and inflates the bytes when the two lengths differ. A third takes an explicit
 * stream offset and length. Each range is checked against the stream length before it is read.
 */
namespace Fonts {
    using System;
    using System.Collections;
    using System.IO;
    using App.Imaging.Fax;

    /// <summary>
    /// Raw data of a font table read from the font stream
    /// </summary>
    internal abstract class LayoutTable {
        private byte[] data;

        internal LayoutTable(Stream s, byte[] dir, int i) {
            // With a null directory, no bytes are read and data stays null.
            if (dir != null) {
                int offset = ReadInt32(dir, i + 8);
                int length = ReadInt32(dir, i + 12);
                CheckRange(s, offset, length);
                data = new byte[length];
                s.Seek(offset, SeekOrigin.Begin);
                s.Read(data, 0, length);
            }
        }

        /// <summary>
        /// The parameters are long so that offset plus length cannot overflow. For example, offset
        /// 100 and length 50 against a 120-byte stream throws.
        /// </summary>
        private static void CheckRange(Stream s, long offset, long length) {
            if (offset < 0 || length < 0 || offset + length > s.Length) {
                throw new InvalidDataException("Font table lies outside the font data.");
            }
        }

        internal LayoutTable(FontStreamReader reader, byte[] dir, int i) {
            int offset = (int)reader.ReadTableUInt32(dir, (uint)(i + 4));
            int compressedLength = (int)reader.ReadTableUInt32(dir, (uint)(i + 8));
            int length = (int)reader.ReadTableUInt32(dir, (uint)(i + 12));
            CheckRange(reader.Stream, offset, compressedLength);
            // A stored length above the full length, or a negative full length, is rejected. Equal
            // lengths mean the bytes are kept as read, and a smaller stored length means they are
            // inflated to the full length.
            if (length < 0 || compressedLength > length) {
                throw new InvalidDataException("Font table lies outside the font data.");
            }
            data = new byte[compressedLength];
            reader.Stream.Seek(offset, SeekOrigin.Begin);
            reader.Stream.Read(data, 0, compressedLength);
            if (compressedLength != length) {
                data = Decompress(data, length, compressedLength);
            }
        }

        internal LayoutTable(Stream s, byte[] dir, int i, int length) {
            // Here i is an absolute stream offset and length a byte count, and dir is ignored.
            // Passing -1 switches to reading the directory record as in the first constructor.
            if (length != -1) {
                CheckRange(s, i, length);
                data = new byte[length];
                s.Seek(i, SeekOrigin.Begin);
                s.Read(data, 0, length);
                return;
            }
            if (dir != null) {
                int offset = ReadInt32(dir, i + 8);
                int size = ReadInt32(dir, i + 12);
                CheckRange(s, offset, size);
                data = new byte[size];
                s.Seek(offset, SeekOrigin.Begin);
                s.Read(data, 0, size);
            }
        }

        protected void ReleaseData() {
            data = null;
        }

        protected byte[] Data {
            get { return data; }
            set { data = value; }
        }

        internal int ReadInt32(byte[] buffer, int pos) {
            // Big-endian: bytes 00 00 01 02 give 258. A first byte of 0x80 or above wraps the
            // result negative.
            return ((buffer[pos++] * 256 + buffer[pos++]) * 256 + buffer[pos++]) * 256 + buffer[pos];
        }

        internal int ReadInt32(int pos) {
            return ReadInt32(data, pos);
        }

        internal int ReadUInt16(int pos) {
            // Big-endian: bytes 01 02 give 258.
            return data[pos++] << 8 | data[pos];
        }

        internal int ReadUInt16Raw(int pos) {
            return data[pos++] << 8 | data[pos];
        }

        internal int ReadByte(int pos) {
            return data[pos];
        }

        /// <summary>
        /// Reads a signed 16.16 value in which the first byte carries the sign. For example, FF FF
        /// 80 00 builds -32768, which divided by 65536 gives -0.5.
        /// </summary>
        internal float ReadFixed(int pos) {
            int value = data[pos++];
            if (value > 127) {
                value -= 256;
            }
            value *= 256;
            value += data[pos++];
            value *= 256;
            value += data[pos++];
            value *= 256;
            value += data[pos];
            return value / 65536f;
        }

        internal short ReadInt16(int pos) {
            // The first byte is sign-extended: FF FE gives -1 * 256 + 254 = -2.
            short value = data[pos++];
            if (value > 127) {
                value -= 256;
            }
            value *= 256;
            value += data[pos];
            return value;
        }

        internal byte[] Decompress(byte[] input, int length, int compressedLength) {
            byte[] result = null;
            Compression.Filters.FlateDecoder decoder = new Compression.Filters.FlateDecoder();
            // Chunks are the smaller of the two lengths, but at least 1 byte, so a zero length
            // still gets a usable buffer.
            byte[] buffer = new byte[Math.Max(1, Math.Min(length, compressedLength))];
            decoder.SetInput(input, 0, compressedLength);
            ArrayList chunks = new ArrayList(4);
            int total = 0;
            int count = decoder.Inflate(buffer);
            // A buffer is kept only when it came back full and the total is still short of length.
            // With length 10 and chunk size 4, the first two chunks are kept, then a count of 2
            // ends the loop.
            while (count >= buffer.Length && total + count < length) {
                chunks.Add(buffer);
                total += count;
                buffer = new byte[buffer.Length];
                count = decoder.Inflate(buffer);
            }
            // The final count is clamped so the result never exceeds length; in the trace above it
            // gives 8 + 2 = 10 bytes.
            count = Math.Max(0, Math.Min(count, length - total));
            result = new byte[total + count];
            int n = 0;
            foreach (byte[] chunk in chunks) {
                // Each kept chunk is full, so chunk n lands at n times the chunk size, and the
                // last partial buffer goes at total.
                Array.Copy(chunk, 0, result, n++ * buffer.Length, buffer.Length);
            }
            Array.Copy(buffer, 0, result, total, count);
            return result;
        }
    }
}
