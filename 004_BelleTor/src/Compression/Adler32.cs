/*
 * Computes an Adler-32 checksum incrementally. The packed state holds a running byte sum in the
 * low 16 bits and a sum of those sums in the high 16 bits. Both sums are kept modulo 65521, and
 * the state starts from 1 after Reset. Callers may mix single-byte and array-range updates in any
 * order, and Value reads the packed result at any point.
 */
namespace Compression
{
    using System;
    using System.Runtime.CompilerServices;

    internal sealed class Adler32 : IChecksum
    {
        private uint checksum;

        public long Value => checksum;

        internal Adler32()
        {
            Reset();
        }

        public void Reset()
        {
            checksum = 1u;
        }

        public void Update(int value)
        {
            uint low = checksum & 65535u;
            uint high = checksum >> 16;
            // Only the low 8 bits of value count, so 300 adds 44.
            low = (low + (uint)(value & 255)) % Modulus;
            high = (low + high) % Modulus;
            checksum = (high << 16) + low;
        }

        public void Update(byte[] buf)
        {
            Update(buf, 0, buf.Length);
        }

        public void Update(byte[] buf, int off, int len)
        {
            if (buf == null)
            {
                throw new ArgumentNullException("buf");
            }
            if (off < 0 || len < 0 || off + len > buf.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            uint low = checksum & 65535u;
            uint high = checksum >> 16;
            while (len > 0)
            {
                // Taking the modulo only after each block of at most 3800 bytes avoids a division
                // per byte. It also keeps both uint sums below overflow: high grows by roughly
                // 2.09e9 at most per block.
                int count = 3800;
                if (count > len)
                {
                    count = len;
                }
                len -= count;
                while (--count >= 0)
                {
                    low += buf[off++] & 255u;
                    high += low;
                }
                low %= Modulus;
                high %= Modulus;
            }
            checksum = high << 16 | low;
        }

        private static readonly uint Modulus = 65521u;
    }
}
