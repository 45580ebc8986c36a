using System.IO;

namespace App.Imaging.Fax
{
    /// <summary>
    /// Reads big-endian values at absolute offsets of a font file (OpenType/TrueType and WOFF
    /// use big-endian throughout).
    /// </summary>
    internal class FontStreamReader
    {
        private readonly Stream stream;

        internal FontStreamReader(Stream stream)
        {
            this.stream = stream;
        }

        internal Stream Stream
        {
            get { return stream; }
        }

        internal ushort ReadUInt16(uint offset)
        {
            byte[] bytes = ReadBytes(offset, 2u);
            return (ushort)((bytes[0] << 8) | bytes[1]);
        }

        internal uint ReadUInt32(uint offset)
        {
            byte[] bytes = ReadBytes(offset, 4u);
            return ReadUInt32(bytes, 0u);
        }

        /// <summary>
        /// A big-endian 32-bit value from a table directory already read into memory.
        /// </summary>
        internal uint ReadTableUInt32(byte[] data, uint offset)
        {
            return ReadUInt32(data, offset);
        }

        /// <summary>
        /// A big-endian 16-bit value from a stream of a WOFF2 glyf table already in memory.
        /// </summary>
        internal ushort ReadUInt16(byte[] data, uint offset)
        {
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }

        private static uint ReadUInt32(byte[] data, uint offset)
        {
            return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
        }

        /// <summary>
        /// Reads count bytes from offset; throws EndOfStreamException when the file is shorter.
        /// </summary>
        internal byte[] ReadBytes(uint offset, uint count)
        {
            byte[] result = new byte[count];
            stream.Seek(offset, SeekOrigin.Begin);
            int read = 0;
            while (read < result.Length)
            {
                int n = stream.Read(result, read, result.Length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException("Font data ends before the table does.");
                }
                read += n;
            }
            return result;
        }
    }
}
