/*
 * Small byte helpers: splitting a uint big-endian, narrowing chars to bytes, and copying a range
 * out of an array.
 */
namespace Quantization
{
    using Drawing;

    internal class ByteConverter
    {
        internal static byte[] ToBytes(uint value)
        {
            // Most significant byte first: 0x01020304 gives 1, 2, 3, 4.
            return new byte[]
            {
                (byte)(value >> 24),
                (byte)((value & 16711680u) >> 16),
                (byte)((value & 65280u) >> 8),
                (byte)(value & 255u)
            };
        }

        internal static byte[] ToBytes(char[] chars)
        {
            byte[] array = new byte[chars.Length];
            for (int i = 0; i < chars.Length; i++)
            {
                // Keeps only the low 8 bits, so characters above 255 change value.
                array[i] = (byte)chars[i];
            }
            return array;
        }

        internal static byte[] Slice(byte[] source, long offset, long length)
        {
            // Reading past the end of source throws IndexOutOfRangeException.
            byte[] array = new byte[length];
            for (long num = offset; num < offset + length; num++)
            {
                array[num - offset] = source[num];
            }
            return array;
        }
    }
}
