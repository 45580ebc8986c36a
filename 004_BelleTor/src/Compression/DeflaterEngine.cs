namespace Compression
{
    using System;
    using System.IO;
    using System.IO.Compression;

    /// <summary>
    /// Bit and byte buffer between DeflaterEngine and DeflateWriter. Bits are packed least
    /// significant first, as deflate stores them; WriteShortMsb writes the big-endian zlib fields.
    /// </summary>
    internal class PendingBuffer
    {
        private byte[] buffer = new byte[4096];
        private int start;
        private int end;
        private uint bits;
        private int bitCount;

        internal int BitCount
        {
            get { return bitCount; }
        }

        internal void Reset()
        {
            start = end = bitCount = 0;
            bits = 0;
        }

        private void WriteByte(int value)
        {
            if (end == buffer.Length)
            {
                if (start > 0)
                {
                    Array.Copy(buffer, start, buffer, 0, end - start);
                    end -= start;
                    start = 0;
                }
                if (end == buffer.Length)
                {
                    Array.Resize(ref buffer, buffer.Length * 2);
                }
            }
            buffer[end++] = (byte)value;
        }

        internal void WriteBits(int value, int count)
        {
            bits |= (uint)(value & ((1 << count) - 1)) << bitCount;
            bitCount += count;
            while (bitCount >= 8)
            {
                WriteByte((int)(bits & 255));
                bits >>= 8;
                bitCount -= 8;
            }
        }

        internal void WriteBytes(byte[] data, int offset, int length)
        {
            for (int i = 0; i < length; i++)
            {
                if (bitCount == 0)
                {
                    WriteByte(data[offset + i]);
                }
                else
                {
                    WriteBits(data[offset + i], 8);
                }
            }
        }

        internal void WriteShortMsb(int value)
        {
            AlignToByte();
            WriteByte(value >> 8);
            WriteByte(value);
        }

        internal void AlignToByte()
        {
            if (bitCount > 0)
            {
                WriteByte((int)(bits & 255));
            }
            bits = 0;
            bitCount = 0;
        }

        /// <summary>
        /// Moves up to length whole bytes to output; returns how many were moved.
        /// </summary>
        internal int Flush(byte[] output, int offset, int length)
        {
            int count = Math.Min(length, end - start);
            Array.Copy(buffer, start, output, offset, count);
            start += count;
            if (start == end)
            {
                start = end = 0;
            }
            return count;
        }
    }

    /// <summary>
    /// The compressor behind DeflateWriter. The deflate blocks come from
    /// System.IO.Compression.DeflateStream: input is collected until the writer finishes, then
    /// compressed in one piece into the pending buffer. A flush before that yields no blocks, so
    /// DeflateWriter pads with empty fixed blocks, which decoders skip.
    /// </summary>
    internal class DeflaterEngine
    {
        private readonly PendingBuffer pending;
        private readonly Adler32 adler = new Adler32();
        private MemoryStream input = new MemoryStream();
        private int level = 6;

        internal DeflaterEngine(PendingBuffer pending)
        {
            this.pending = pending;
        }

        internal DeflateStrategy Strategy { get; set; }

        internal int Adler
        {
            get { return (int)adler.Value; }
        }

        internal void ResetAdler()
        {
            adler.Reset();
        }

        internal void Reset()
        {
            input = new MemoryStream();
            adler.Reset();
        }

        internal void SetLevel(int level)
        {
            this.level = level;
        }

        internal void SetInput(byte[] data, int offset, int count)
        {
            input.Write(data, offset, count);
            adler.Update(data, offset, count);
        }

        /// <summary>
        /// Returns true when it wrote output; false when there is nothing more to do until the
        /// writer finishes or gives more input.
        /// </summary>
        internal bool Deflate(bool flush, bool finish)
        {
            if (!finish || input == null)
            {
                return false;
            }
            CompressionLevel compression = level == 0 ? CompressionLevel.NoCompression
                : level <= 3 ? CompressionLevel.Fastest : CompressionLevel.Optimal;
            MemoryStream output = new MemoryStream();
            using (DeflateStream deflate = new DeflateStream(output, compression, true))
            {
                input.Position = 0;
                input.CopyTo(deflate);
            }
            input = null;
            byte[] blocks = output.ToArray();
            if (blocks.Length == 0)
            {
                // An empty final fixed block.
                blocks = new byte[] { 3, 0 };
            }
            if (pending.BitCount != 0)
            {
                // Blocks written by a flush left the output off a byte boundary. An empty stored
                // block (not final) ends on one, so the compressed blocks, whose last byte is
                // padded, follow unshifted.
                pending.WriteBits(0, 3);
                pending.AlignToByte();
                pending.WriteBytes(new byte[] { 0, 0, 255, 255 }, 0, 4);
            }
            pending.WriteBytes(blocks, 0, blocks.Length);
            return true;
        }
    }
}
