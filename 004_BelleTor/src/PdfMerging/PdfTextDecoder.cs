/*
 * Turns a span of PDF string bytes into text by checking the first bytes for a byte-order mark,
 * then handing the rest to a .NET encoding or mapping each byte alone; both overloads that take a
 * whole array decode it from start to end.
 */
using System.Text;

namespace PdfMerging
{
    /// <summary>
    /// Decodes the bytes of a PDF text string: UTF-16BE after a FE FF byte-order mark, UTF-8 after
    /// EF BB BF, otherwise PDFDocEncoding.
    /// </summary>
    internal static class PdfTextDecoder
    {
        // PDFDocEncoding differs from Latin-1 only in 0x18-0x1F and 0x80-0x9F.
        private static readonly char[] Low = { '\u02D8', '\u02C7', '\u02C6', '\u02D9', '\u02DD', '\u02DB', '\u02DA', '\u02DC' };

        private static readonly char[] High =
        {
            '\u2022', '\u2020', '\u2021', '\u2026', '\u2014', '\u2013', '\u0192', '\u2044',
            '\u2039', '\u203A', '\u2212', '\u2030', '\u201E', '\u201C', '\u201D', '\u2018',
            '\u2019', '\u201A', '\u2122', '\uFB01', '\uFB02', '\u0141', '\u0152', '\u0160',
            '\u0178', '\u017D', '\u0131', '\u0142', '\u0153', '\u0161', '\u017E', '\uFFFD'
        };

        internal static string Decode(byte[] bytes)
        {
            return Decode(bytes, 0, bytes.Length);
        }

        internal static string DecodeText(byte[] bytes)
        {
            return Decode(bytes, 0, bytes.Length);
        }

        internal static string Decode(byte[] bytes, int start, int count)
        {
            if (count >= 2 && bytes[start] == 0xFE && bytes[start + 1] == 0xFF)
            {
                // The mark is skipped and an odd trailing byte dropped: for count 5, (5 - 2) & ~1
                // gives 2 bytes, one UTF-16 unit.
                return Encoding.BigEndianUnicode.GetString(bytes, start + 2, (count - 2) & ~1);
            }
            if (count >= 3 && bytes[start] == 0xEF && bytes[start + 1] == 0xBB && bytes[start + 2] == 0xBF)
            {
                return Encoding.UTF8.GetString(bytes, start + 3, count - 3);
            }
            // Single-byte path: one char per byte, so the string length equals count; bytes
            // outside the two ranges keep their own value.
            char[] chars = new char[count];
            for (int i = 0; i < count; i++)
            {
                byte b = bytes[start + i];
                if (b >= 0x18 && b <= 0x1F)
                {
                    chars[i] = Low[b - 0x18];
                }
                else if (b >= 0x80 && b <= 0x9F)
                {
                    // Indexed from 0x80, so byte 0x80 reads High[0] and 0x9F reads High[31], the
                    // last slot.
                    chars[i] = High[b - 0x80];
                }
                else
                {
                    chars[i] = (char)b;
                }
            }
            return new string(chars);
        }
    }
}
