using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Barcodes
{
    /// <summary>
    /// Generates Code 3 of 9 barcodes, aka Code 39.
    /// More info at http://en.wikipedia.org/wiki/Code_39.
    /// Determine the width of the string returned using the width of a single unit and the number of units:
    /// width = GetEncodedWidth() = units * unit_width.
    /// </summary>
    internal class Code39Encoder
    {
        /// <summary>
        /// Patterns for each character from space (0x20) to 'Z'. Each value is a
        /// 9-bit number read from the most significant bit down, alternating bar
        /// and space; a set bit marks a wide element, a clear bit a narrow one.
        /// A value of 0 marks a character that cannot be encoded directly.
        /// </summary>
        private static int[] characterPatterns = new int[]
        {
                    0xC4,
                    0x00,
                    0x00,
                    0x00,
            0xA8,
                    0x2A,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
            0x94,
            0x8A,
                    0x00,
            0x85,
            0x184,
            0xA2,
                    0x34,
            0x121,
                    0x61,
            0x160,
                    0x31,
            0x130,
                    0x70,
                    0x25,
            0x124,
                    0x64,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
            0x109,
                    0x49,
            0x148,
                    0x19,
            0x118,
                    0x58,
                    0x0D,
            0x10C,
                    0x4C,
                    0x1C,
            0x103,
                    0x43,
            0x142,
                    0x13,
            0x112,
                    0x52,
                    0x07,
            0x106,
                    0x46,
                    0x16,
            0x181,
                    0xC1,
            0x1C0,
                    0x91,
            0x190,
                    0xD0,
        };

        /// <summary>
        /// This maps text to Code 3 of 9 character codes.
        /// </summary>
        private static Dictionary<byte, string> extendedCharacterMap = new Dictionary<byte, string>
        {
            {(byte)'\x00', "%U"},
            {(byte)'\x01', "$A"},
            {(byte)'\x02', "$B"},
            {(byte)'\x03', "$C"},
            {(byte)'\x04', "$D"},
            {(byte)'\x05', "$E"},
            {(byte)'\x06', "$F"},
            {(byte)'\x07', "$G"},
            {(byte)'\x08', "$H"},
            {(byte)'\x09', "$I"},
            {(byte)'\x0A', "$J"},
            {(byte)'\x0B', "$K"},
            {(byte)'\x0C', "$L"},
            {(byte)'\x0D', "$M"},
            {(byte)'\x0E', "$N"},
            {(byte)'\x0F', "$O"},
            {(byte)'\x10', "$P"},
            {(byte)'\x11', "$Q"},
            {(byte)'\x12', "$R"},
            {(byte)'\x13', "$S"},
            {(byte)'\x14', "$T"},
            {(byte)'\x15', "$U"},
            {(byte)'\x16', "$V"},
            {(byte)'\x17', "$W"},
            {(byte)'\x18', "$X"},
            {(byte)'\x19', "$Y"},
            {(byte)'\x1A', "$Z"},
            {(byte)'\x1B', "%A"},
            {(byte)'\x1C', "%B"},
            {(byte)'\x1D', "%C"},
            {(byte)'\x1E', "%D"},
            {(byte)'\x1F', "%E"},
            {(byte)'!', "/A"},
            {(byte)'"', "/B"},
            {(byte)'#', "/C"},
            {(byte)'&', "/F"},
            {(byte)'\'', "/G"},
            {(byte)'(', "/H"},
            {(byte)')', "/I"},
            {(byte)'*', "/J"},
            {(byte)',', "/L"},
            {(byte)':', "/Z"},
            {(byte)';', "%F"},
            {(byte)'<', "%G"},
            {(byte)'=', "%H"},
            {(byte)'>', "%I"},
            {(byte)'?', "%J"},
            {(byte)'@', "%V"},
            {(byte)'[', "%K"},
            {(byte)'\\', "%L"},
            {(byte)']', "%M"},
            {(byte)'^', "%N"},
            {(byte)'_', "%O"},
            {(byte)'`', "%W"},
            {(byte)'a', "+A"},
            {(byte)'b', "+B"},
            {(byte)'c', "+C"},
            {(byte)'d', "+D"},
            {(byte)'e', "+E"},
            {(byte)'f', "+F"},
            {(byte)'g', "+G"},
            {(byte)'h', "+H"},
            {(byte)'i', "+I"},
            {(byte)'j', "+J"},
            {(byte)'k', "+K"},
            {(byte)'l', "+L"},
            {(byte)'m', "+M"},
            {(byte)'n', "+N"},
            {(byte)'o', "+O"},
            {(byte)'p', "+P"},
            {(byte)'q', "+Q"},
            {(byte)'r', "+R"},
            {(byte)'s', "+S"},
            {(byte)'t', "+T"},
            {(byte)'u', "+U"},
            {(byte)'v', "+V"},
            {(byte)'w', "+W"},
            {(byte)'x', "+X"},
            {(byte)'y', "+Y"},
            {(byte)'z', "+Z"},
            {(byte)'{', "%P"},
            {(byte)'|', "%Q"},
            {(byte)'}', "%R"},
            {(byte)'~', "%S"},
            {(byte)'\x7F', "%T"},
        };
        /// <summary>
        /// The encoded bars (false) and spaces (true), one bit per unit.
        /// </summary>
        private BitArray bits;   

        /// <summary>
        /// Counting up the bit used so far
        /// </summary>
        private int bitIndex;          

        /// <summary>
        /// Width in units of the last space added, written out before the next bar.
        /// </summary>
        private float lastSpaceWidth;         

        /// <summary>
        /// Right edge of the last shape added.
        /// </summary>        
        private float currentX;         

        /// <summary>
        /// Are we processing the first bar of the barcode?
        /// </summary>
        private bool isFirstBar = true;   

        /// <summary>
        /// Width of a single unit.
        /// </summary>
        private float unitWidth = 1.0f;  

        /// <summary>
        /// The text to encode.
        /// </summary>
        private char[] inputChars;
        /// <summary>
        /// Initializes a new instance of the Code39 class.
        /// </summary>
        /// <param name="input">The string to generate as a barcode.</param>
        /// <param name="x">The x coordinate of the top-left corner of
        /// the barcode.</param>
        /// <param name="unit_width">The width of a single unit.</param>
        internal Code39Encoder(string input, float x, float unit_width)
        {
            // The start position is kept as the running right edge, so FltCurrentX after Encode
            // equals x plus the encoded width.
            currentX = x;
            unitWidth = unit_width;
            // The text is copied once here; GetExtendedText rebuilds the shift-pair text from this
            // copy on every call.
            inputChars = input.ToCharArray();
        }

        /// <summary>
        /// Gets the right edge of the barcode.
        /// </summary>
        internal float FltCurrentX
        {
            // Before Encode this is still the starting x. After Encode it has advanced by one unit
            // per narrow element and three per wide one, including the trailing narrow gap of the
            // last character.
            get { return currentX; }
        }

        /// <summary>
        /// Creates a BitArray that encodes a barcode from a string, using the CODE39 scheme
        /// </summary>
        /// <returns></returns>
        internal BitArray Encode()
        {
            // The array is sized before any drawing, so GetUnitCount and the drawing below must
            // count the same characters. Otherwise bitIndex runs past the end.
            int codeLen = GetUnitCount();
            string text = GetExtendedText();
            // Every bit starts as true (space). Only bars are written as false, so unwritten units
            // read as space.
            bits = new BitArray(codeLen, true);

            // The text must not be empty: text[0] throws on an empty string.
            if (text[0] != '*')
            {
                DrawCharacter((byte)'*', ref currentX);
            }

            // Each character is widened to a byte here; DrawCharacter rejects anything outside
            // space to 'Z' after folding lowercase.
            foreach (byte b in text)
            {
                DrawCharacter(b, ref currentX);
            }

            if (text[text.Length - 1] != '*')
            {
                DrawCharacter((byte)'*', ref currentX);
            }

            return bits;
        }

        /// <summary>
        /// Gets the width of the barcode.
        /// </summary>
        /// <returns>The width of the barcode.</returns>
        internal float GetEncodedWidth()
        {
            return GetUnitCount() * unitWidth;
        }

        private int GetUnitCount()
        {
            // This must build the same text that Encode draws, so that the added start and stop
            // symbols are counted the same way.
            string s = GetExtendedText();
            int len = s.Length;

            // A start symbol is counted unless the text already begins with '*'. Encode makes the
            // same test.
            if (s[0] != '*')
            {
                ++len;
            }

            if (s[s.Length - 1] != '*')
            {
                ++len;
            }

            // Each character has 9 elements, 3 wide (3 units) and 6 narrow (1 unit), giving 15
            // units plus a 1-unit gap. The gap after the last character is never written, hence
            // the minus one. Example: "AB" becomes "*AB*", so 4 * 16 - 1 = 63 units.
            return len * 16 - 1;
        }

        private string GetExtendedText()
        {
            StringBuilder sb = new StringBuilder();

            foreach (char b in inputChars)
            {
                if (b > 0xFF)
                {
                    throw new BarcodeDataException("Invalid Code 3 of 9 character.");
                }
                // The char is cast to byte for the lookup. Characters with no entry (digits,
                // 'A'-'Z', space, '-', '.', '$', '/', '+', '%') pass through unchanged.
                if (extendedCharacterMap.ContainsKey((byte)b))
                {
                    // One input character becomes two Code 39 characters, for example 'a' becomes
                    // "+A", which doubles its share of the width.
                    sb.Append(extendedCharacterMap[(byte)b]);
                }
                else
                {
                    sb.Append(b);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Draws a single character as a barcode.
        /// </summary>
        /// <param name="ch">The character to draw.</param>
        private void DrawCharacter(byte ch, ref float position)
        {
            // Lowercase is folded to uppercase so that it can index the table, which only reaches
            // 'Z'.
            if (ch >= 'a' && ch <= 'z')
            {
                ch = (byte)(ch - 'a' + 'A');
            }

            // The table covers 0x20 to 'Z'. Anything outside that range would index past either
            // end of it.
            if (ch > 'Z' || ch < ' ')
            {
                throw new BarcodeDataException("Invalid Code 3 of 9 character.");
            }
            // The index is the offset from space, so '*' (0x2A) reads entry 10.
            int pattern = characterPatterns[(ch - 0x20)];
            // A zero entry has no direct pattern, for example '!', '"' and '#'. Those must arrive
            // as shift pairs.
            if (pattern == 0)
            {
                throw new BarcodeDataException("Invalid Code 3 of 9 character.");
            }
            // start at 0x100 and work to 0x1
            for (int bitMask = 0x100; ; bitMask >>= 1)
            {
                if ((pattern & bitMask) == bitMask)
                {
                    DrawWideBar(ref position);
                }
                else
                {
                    DrawNarrowBar(ref position);
                }

                // The ninth element is a bar, so the loop stops before reading a space bit below
                // 0x01.
                if (bitMask == 0x01)
                {
                    break;
                }
                bitMask >>= 1;

                if ((pattern & bitMask) == bitMask)
                {
                    DrawWideSpace(ref position);
                }
                else
                {
                    DrawNarrowSpace(ref position);
                }
            }
            
            // This is the one-unit gap between characters. It only advances position; its bits are
            // written by the next bar, so the last gap never reaches the array.
            DrawNarrowSpace(ref position);
        }

        /// <summary>
        /// Draws a wide space.
        /// </summary>
        private void DrawWideSpace(ref float position)
        {
            // Spaces write no bits here. The width is remembered and written out before the next
            // bar.
            position += (unitWidth * 3f);
            lastSpaceWidth = 3f;
        }

        /// <summary>
        /// Fills in the bitArray with the relevant bits, considering if it's the first one used in the barcode or not
        /// Draws a wide bar.
        /// </summary>
        private void DrawWideBar(ref float position)
        {
            // The first bar of the barcode has no preceding space to write.
            if (isFirstBar)
            {
                // We're starting fresh with a bar
                for (int i = 0; i < 3; ++i)
                {
                    bits[bitIndex] = false;
                    bitIndex++;
                }

                position += (unitWidth * 3f);
                isFirstBar = false;
            }
            else
            {
                // Write the preceding space, then the bar.
                for (int i = 0; i < lastSpaceWidth; ++i)
                {
                    // These bits are already true from the BitArray constructor. Writing them
                    // still advances bitIndex past the space.
                    bits[bitIndex] = true;
                    bitIndex++;
                }
                for (int i = 0; i < 3; ++i)
                {
                    bits[bitIndex] = false;
                    bitIndex++;
                }

                // The position advances only by the bar width, because the space was already added
                // to position when it was drawn.
                position += (unitWidth * 3);
            }
        }

        /// <summary>
        /// Draws a narrow space.
        /// </summary>
        private void DrawNarrowSpace(ref float position)
        {
            // Like DrawWideSpace, this defers its bits until the next bar.
            position += unitWidth;
            lastSpaceWidth = 1f;
        }

        /// <summary>
        /// Draws a narrow bar.
        /// </summary>
        private void DrawNarrowBar(ref float position)
        {
            // The narrow bar mirrors DrawWideBar, with a width of one unit instead of three.
            if (isFirstBar)
            {
                // We're starting fresh with a bar
                bits[bitIndex] = false;
                bitIndex++;

                position += unitWidth;
                isFirstBar = false;
            }
            else
            {
                // Write the preceding space, then the bar.
                for (int i = 0; i < lastSpaceWidth; ++i)
                {
                    bits[bitIndex] = true;
                    bitIndex++;
                }

                bits[bitIndex] = false;
                bitIndex++;
                
                position += unitWidth;
            }
        }
    }
}
