/*
 * Implements the RC4 stream cipher. KeySchedule builds the 256-entry permutation from the key, and
 * Crypt rebuilds it on every call and XORs the keystream into the given range in place. The same
 * call therefore both encrypts and decrypts, and each call restarts the keystream from its
 * beginning.
 */
using System;

namespace Pdf.Parsing
{
    internal class Rc4Cipher
    {

        internal Rc4Cipher()
        {
        }
        /// <summary>
        /// Key bytes are reused cyclically, so a 5-byte key feeds bytes 0 to 4 repeatedly across
        /// the 256 steps; an empty key throws IndexOutOfRangeException on the first step.
        /// </summary>
        internal int[] KeySchedule(byte[] key)
        {
            int[] numArray = new int[256];
            int length = key.Length;
            int index1 = 0;
            int index2 = 0;
            int num = 0;
            for (int index3 = 0; index3 < 256; ++index3)
                numArray[index3] = index3;
            for (int index3 = 0; index3 < 256; ++index3)
            {
                num = numArray[index3];
                index1 = index1 + num + (int)key[index2] & (int)byte.MaxValue;
                numArray[index3] = numArray[index1];
                numArray[index1] = num;
                if (++index2 >= length)
                    index2 = 0;
            }
            return numArray;
        }
        internal void Crypt(byte[] data, byte[] key)
        {
            this.Crypt(data, 0, data.Length, key);
        }
        internal void Crypt(byte[] data, int Index, int length, byte[] Key)
        {
            int[] numArray = this.KeySchedule(Key);
            int index1 = 0;
            int index2 = 0;
            int index3 = 0;
            int num2 = Index + length;
            int index4 = Index;
            while (index4 < num2)
            {
                // index2 plays i and index3 plays j of the generator; after the swap, the output
                // byte is S[(S[i] + S[j]) & 255].
                int index5 = index2 + 1 & (int)byte.MaxValue;
                int num3 = numArray[index5];
                index3 = index3 + num3 & (int)byte.MaxValue;
                numArray[index5] = index1 = numArray[index3];
                numArray[index3] = num3;
                int index6 = index4;
                ref byte local = ref data[index6];
                int num4 = (int)local;
                int num5 = numArray[num3 + index1 & (int)byte.MaxValue];
                local = (byte)(num4 ^ num5);
                ++index4;
                index2 = index5;
            }
        }
    }
}
