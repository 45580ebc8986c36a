/*
 * Adds a string extension that computes a 32-bit hash with two interleaved running values, one
 * over even-position characters and one over odd-position characters. It stops at the first null
 * character, so the result depends only on the characters read.
 */
using ClarityClient.Attributes;

namespace ClarityClient.Helpers
{
    public static class StringMethods
    {
        public static int GetLegacyHashCode(this string input)
        {
            unsafe
            {
                fixed (char* ptr = input)
                {
                    int num = 5381;
                    int num2 = num;
                    int num3;
                    char* ptr2 = ptr;
                    while ((num3 = (int)(*ptr2)) != 0)
                    {
                        num = ((num << 5) + num) ^ num3;
                        num3 = (int)ptr2[1];
                        if (num3 == 0)
                        {
                            break;
                        }
                        num2 = ((num2 << 5) + num2) ^ num3;
                        ptr2 += 2;
                    }
                    // Combines the two running values into the final hash, with int arithmetic
                    // wrapping on overflow under default unchecked compilation.
                    int result = num + num2 * 1566083941;

                    return result;
                }
            }
        }
    }
}
