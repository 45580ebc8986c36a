using System.IO;

namespace App.Imaging.Fax
{
    /// <summary>
    /// Reads the numbers and byte runs of a TIFF file from its stream, in Motorola (big-endian)
    /// byte order, the "MM" files; TiffLittleEndianReader reads the Intel ("II") ones. Offsets are
    /// from the start of the stream; a value inside a byte array is read at the given index.
    /// </summary>
    internal class TiffReader
    {
        private readonly Stream stream;

        internal TiffReader(Stream stream)
        {
            this.stream = stream;
        }

        internal Stream Stream
        {
            get { return stream; }
        }

        internal virtual ushort ReadUInt16(byte[] data, uint index)
        {
            return (ushort)(data[index] << 8 | data[index + 1]);
        }

        internal virtual uint ReadUInt32(byte[] data, uint index)
        {
            return (uint)(data[index] << 24 | data[index + 1] << 16 | data[index + 2] << 8 | data[index + 3]);
        }

        internal ushort ReadUInt16(uint offset)
        {
            return ReadUInt16(ReadBytes(offset, 2U), 0U);
        }

        internal uint ReadUInt32(uint offset)
        {
            return ReadUInt32(ReadBytes(offset, 4U), 0U);
        }

        internal byte[] ReadBytes(uint offset, uint count)
        {
            byte[] data = new byte[count];
            ReadBytes(offset, data, 0, (int)count);
            return data;
        }

        /// <summary>
        /// Fills count bytes of buffer from index with the file's bytes at offset; past the end of
        /// the file it throws.
        /// </summary>
        internal void ReadBytes(uint offset, byte[] buffer, int index, int count)
        {
            stream.Position = offset;
            while (count > 0)
            {
                int read = stream.Read(buffer, index, count);
                if (read <= 0)
                {
                    throw new Graphics.BelleTor.Imaging.FaxDecodeException("Unexpected end of TIFF file.");
                }
                index += read;
                count -= read;
            }
        }
    }

    /// <summary>
    /// A TiffReader for Intel ("II", little-endian) files.
    /// </summary>
    internal class TiffLittleEndianReader : TiffReader
    {
        internal TiffLittleEndianReader(Stream stream) : base(stream)
        {
        }

        internal override ushort ReadUInt16(byte[] data, uint index)
        {
            return (ushort)(data[index] | data[index + 1] << 8);
        }

        internal override uint ReadUInt32(byte[] data, uint index)
        {
            return (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16 | data[index + 3] << 24);
        }
    }
}
