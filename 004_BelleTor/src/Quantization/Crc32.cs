namespace Quantization
{
    /// <summary>
    /// The CRC-32 that closes each PNG chunk (polynomial 0xEDB88320, over the chunk type and
    /// data), returned big-endian as the file stores it.
    /// </summary>
    internal class Crc32
    {
        private static readonly uint[] table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] result = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                result[n] = c;
            }
            return result;
        }

        internal static byte[] Compute(byte[] data, int length)
        {
            uint crc = 0xFFFFFFFFu;
            for (int i = 0; i < length; i++)
            {
                crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return ByteConverter.ToBytes(crc ^ 0xFFFFFFFFu);
        }
    }
}
