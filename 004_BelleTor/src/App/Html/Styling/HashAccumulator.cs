namespace App.Html.Styling
{
    /// <summary>
    /// Hashes a name (tag, attribute, entity, CSS property) one character at a time into the int
    /// keys the HTML code compares against: each character has a 6-bit code, and the code of the
    /// character at index i is XOR-ed in shifted left by 6 * (i mod 5) bits, plus one for the
    /// second, fourth, ... run of five. Letters hash the same in either case. Reset before hashing
    /// the next name.
    /// </summary>
    internal class HashAccumulator
    {
        /// <summary>
        /// 6-bit code per character, indexed by the lower-case character; -1 for characters that
        /// have no code of their own (see Append).
        /// </summary>
        private static readonly int[] Codes = CreateCodes();

        private int hash;
        private int index;

        private static int[] CreateCodes()
        {
            int[] codes = new int[128];
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = -1;
            }
            string letters = "abcdefghijklmnopqrstuvwxyz";
            int[] letterCodes = { 1, 57, 5, 53, 8, 50, 11, 47, 15, 43, 18, 40, 21, 37, 25, 33, 28, 30, 32, 26, 35, 23, 38, 20, 42, 16 };
            for (int i = 0; i < letters.Length; i++)
            {
                codes[letters[i]] = letterCodes[i];
            }
            string digits = "12345678";
            int[] digitCodes = { 13, 48, 10, 52, 6, 55, 3, 58 };
            for (int i = 0; i < digits.Length; i++)
            {
                codes[digits[i]] = digitCodes[i];
            }
            codes['-'] = 60;
            return codes;
        }

        internal void Append(char c)
        {
            if (c >= 'A' && c <= 'Z')
            {
                c = (char)(c + ('a' - 'A'));
            }
            // A character without a code of its own contributes its low six bits, so names that
            // hold one still hash apart from each other.
            int code = c < Codes.Length && Codes[c] >= 0 ? Codes[c] : (c & 63);
            hash ^= code << (6 * (index % 5) + index / 5 % 2);
            index++;
        }

        internal int GetHash()
        {
            return hash;
        }

        internal void Reset()
        {
            hash = 0;
            index = 0;
        }
    }
}
