/*
 * Base for PDF name objects. It fixes the object kind as Name, routes GetName to the decoded text
 * and routes GetNameHash to GetObjectNumber. Its static helpers convert names between plain text
 * and the #xx escaped form. They also compute the same hash key that NameObject derives from
 * source bytes, so names can be matched by key.
 */
using System;

namespace PdfMerging
{
    internal abstract class NameObjectBase : PdfObject2
    {
        internal abstract int GetObjectNumber();

        internal abstract void ComputeObjectNumber();

        internal abstract string GetRawText();

        internal abstract string GetDecodedText();

        internal abstract long GetAtLeast(long minimum);

        internal abstract int ParseIntValue();

        internal abstract int GetGeneration(Pdf.Parsing.ObjectHandle handle);

        internal override string GetName()
        {
            return GetDecodedText();
        }

        internal int GetNameHash()
        {
            return GetObjectNumber();
        }

        internal override PdfObjectKind PdfObjectType
        {
            get
            {
                return PdfObjectKind.Name;
            }
        }

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        internal virtual string GetRawText(Pdf.Parsing.PdfStreamParser parser)
        {
            return null;
        }

        /// <summary>
        /// Replaces each '#' followed by two hex digits with the character of that code, and keeps
        /// a '#' that lacks them. The loop only examines positions with two characters still after
        /// them, so the last one or two characters are copied as they are. Example: 'A#20B' becomes
        /// 'A B'. Output is never longer than the input, so a buffer of the input length suffices.
        /// </summary>
        internal static string DecodeNameEscapes(string name)
        {
            char[] chars = new char[name.Length];
            int count = 0;
            int index = 0;
            while (index + 2 < name.Length)
            {
                if (name[index] == '#' && IsHexDigit(name[index + 1]) && IsHexDigit(name[index + 2]))
                {
                    long value = Int64.Parse(name.Substring(index + 1, 2), System.Globalization.NumberStyles.HexNumber);
                    chars[count++] = (char)value;
                    index += 3;
                }
                else
                {
                    chars[count++] = name[index];
                    index++;
                }
            }
            if (index < name.Length)
            {
                chars[count++] = name[index++];
                if (index < name.Length)
                {
                    chars[count++] = name[index++];
                }
            }
            return new string(chars, 0, count);
        }

        /// <summary>
        /// Escapes space, parentheses, '#' and square brackets as #xx, and appends every other
        /// character unchanged. Encoding '#' as #23 lets DecodeNameEscapes restore the original
        /// text.
        /// </summary>
        internal static string EncodeName(string name)
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            string text = name;
            foreach (char value in text)
            {
                switch (value)
                {
                    case ' ':
                        stringBuilder.Append("#20");
                        break;
                    case '(':
                        stringBuilder.Append("#28");
                        break;
                    case ')':
                        stringBuilder.Append("#29");
                        break;
                    case '#':
                        stringBuilder.Append("#23");
                        break;
                    case '[':
                        stringBuilder.Append("#5B");
                        break;
                    case ']':
                        stringBuilder.Append("#5D");
                        break;
                    default:
                        stringBuilder.Append(value);
                        break;
                }
            }
            return stringBuilder.ToString();
        }

        private static bool IsHexDigit(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
        }

        /// <summary>
        /// Packs the low six bits of each ASCII byte into a block, five bytes per block. Each full
        /// block is XORed into the hash, and so is a final partial one. Example: 'A' is 65 and 65 %
        /// 64 = 1, so the key of "A" is 1. Characters outside ASCII become '?' under Encoding.ASCII
        /// before hashing.
        /// </summary>
        internal static int ComputeKey(string name)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(name);
            int hash = 0;
            int block = 0;
            int index = 0;
            while (index < bytes.Length)
            {
                block <<= 6;
                block |= (int)(bytes[index] % 64);
                if (index % 5 == 4)
                {
                    hash ^= block;
                    block = 0;
                }
                index++;
            }
            if (index % 5 != 0)
            {
                hash ^= block;
            }
            return hash;
        }
    }
}
