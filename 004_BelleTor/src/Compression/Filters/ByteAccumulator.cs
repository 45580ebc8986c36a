using System;
using System.IO;
using System.IO.Compression;

namespace Compression.Filters
{
    /// <summary>
    /// zlib (RFC 1950) compressor that collects its input and output in memory: Write the data,
    /// Finish, then Read the compressed bytes in one or more calls.
    /// </summary>
    internal class ByteAccumulator
    {
        private readonly MemoryStream raw;
        private byte[] compressed;
        private int readPosition;
        private uint adlerA = 1;
        private uint adlerB = 0;

        internal ByteAccumulator() : this(4096)
        {
        }

        internal ByteAccumulator(int capacity)
        {
            raw = new MemoryStream(capacity);
        }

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
            MemoryStream output = new MemoryStream((int)raw.Length / 2 + 16);
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
            {
                deflate.Write(raw.GetBuffer(), 0, (int)raw.Length);
            }
            uint adler = (adlerB << 16) | adlerA;
            output.WriteByte((byte)(adler >> 24));
            output.WriteByte((byte)(adler >> 16));
            output.WriteByte((byte)(adler >> 8));
            output.WriteByte((byte)adler);
            compressed = output.ToArray();
            readPosition = 0;
        }

        /// <summary>
        /// True until Finish: the compressed output only exists once all input is written.
        /// </summary>
        internal bool IsNeedingInput
        {
            get { return compressed == null; }
        }

        internal bool IsFinished
        {
            get { return compressed != null && readPosition >= compressed.Length; }
        }

        /// <summary>
        /// Copies up to count compressed bytes, continuing where the last call stopped; 0 once all
        /// are read.
        /// </summary>
        internal int Read(byte[] buffer, int offset, int count)
        {
            if (compressed == null)
            {
                return 0;
            }
            int n = Math.Min(count, compressed.Length - readPosition);
            Array.Copy(compressed, readPosition, buffer, offset, n);
            readPosition += n;
            return n;
        }

        /// <summary>
        /// Writes all compressed bytes to a stream and returns their count.
        /// </summary>
        internal int WriteTo(Stream stream)
        {
            stream.Write(compressed, 0, compressed.Length);
            return compressed.Length;
        }

        internal static byte[] Compress(byte[] data, int offset, int count)
        {
            ByteAccumulator accumulator = new ByteAccumulator(count);
            accumulator.Write(data, offset, count);
            accumulator.Finish();
            return accumulator.compressed;
        }
    }
}
