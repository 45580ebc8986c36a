/*
 * Turns a string into a Code 93 bar pattern held in a BitArray, one bit per unit, with true for
 * bar and false for space. The constructor does all the text work up front. ToBitCode maps each
 * character to a value from 0 to 46, using a shift value plus a letter for characters outside the
 * 43 directly coded ones. SetCheckSum then appends two weighted modulo-47 check values and records
 * their printable forms for Check. Encode sizes the array with GetEncodedLength and fills it in
 * order: start pattern, one nine-unit pattern per value through SetBitCode, the same pattern again
 * as stop, and a one-unit trailing space.
 */
using System.Collections;
using System.Collections.Generic;

namespace Barcodes
{
    /// <summary>
    /// Generates Code 93 barcodes, which are a modified version of Code 39 
    /// (see http://en.wikipedia.org/wiki/Code_93).
    /// </summary>
    internal class Code93Encoder
    {
        /// <summary>
        /// Direct character values: digits take 0-9, letters A-Z take 10-35 and the seven symbols
        /// take 36-42. Values 43 to 46 have no key here; they are the shift values ToBitCode emits
        /// for the $, %, / and + prefixes, so a reverse lookup of them finds nothing.
        /// </summary>
        private static Dictionary<byte, int> characterValueMap =
            new Dictionary<byte, int>
        {
            {(byte) '0', 0},
            {(byte) '1', 1},
            {(byte) '2', 2},
            {(byte) '3', 3},
            {(byte) '4', 4},
            {(byte) '5', 5},
            {(byte) '6', 6},
            {(byte) '7', 7},
            {(byte) '8', 8},
            {(byte) '9', 9},
            {(byte) 'A', 10},
            {(byte) 'B', 11},
            {(byte) 'C', 12},
            {(byte) 'D', 13},
            {(byte) 'E', 14},
            {(byte) 'F', 15},
            {(byte) 'G', 16},
            {(byte) 'H', 17},
            {(byte) 'I', 18},
            {(byte) 'J', 19},
            {(byte) 'K', 20},
            {(byte) 'L', 21},
            {(byte) 'M', 22},
            {(byte) 'N', 23},
            {(byte) 'O', 24},
            {(byte) 'P', 25},
            {(byte) 'Q', 26},
            {(byte) 'R', 27},
            {(byte) 'S', 28},
            {(byte) 'T', 29},
            {(byte) 'U', 30},
            {(byte) 'V', 31},
            {(byte) 'W', 32},
            {(byte) 'X', 33},
            {(byte) 'Y', 34},
            {(byte) 'Z', 35},
            {(byte) '-', 36},
            {(byte) '.', 37},
            {(byte) ' ', 38},
            {(byte) '$', 39},
            {(byte) '/', 40},
            {(byte) '+', 41},
            {(byte) '%', 42},
        };

        /// <summary>
        /// Maps ASCII characters to their full-ASCII shift pairs.
        /// </summary>
        private static Dictionary<byte, string> extendedCharacterMap =
            new Dictionary<byte, string>
        {
            {(byte) '\x00', "%U"},
            {(byte) '\x01', "$A"},
            {(byte) '\x02', "$B"},
            {(byte) '\x03', "$C"},
            {(byte) '\x04', "$D"},
            {(byte) '\x05', "$E"},
            {(byte) '\x06', "$F"},
            {(byte) '\x07', "$G"},
            {(byte) '\x08', "$H"},
            {(byte) '\x09', "$I"},
            {(byte) '\x0A', "$J"},
            {(byte) '\x0B', "$K"},
            {(byte) '\x0C', "$L"},
            {(byte) '\x0D', "$M"},
            {(byte) '\x0E', "$N"},
            {(byte) '\x0F', "$O"},
            {(byte) '\x10', "$P"},
            {(byte) '\x11', "$Q"},
            {(byte) '\x12', "$R"},
            {(byte) '\x13', "$S"},
            {(byte) '\x14', "$T"},
            {(byte) '\x15', "$U"},
            {(byte) '\x16', "$V"},
            {(byte) '\x17', "$W"},
            {(byte) '\x18', "$X"},
            {(byte) '\x19', "$Y"},
            {(byte) '\x1A', "$Z"},
            {(byte) '\x1B', "%A"},
            {(byte) '\x1C', "%B"},
            {(byte) '\x1D', "%C"},
            {(byte) '\x1E', "%D"},
            {(byte) '\x1F', "%E"},
            {(byte) '!', "/A"},
            {(byte) '"', "/B"},
            {(byte) '#', "/C"},
            {(byte) '&', "/F"},
            {(byte) '\'', "/G"},
            {(byte) '(', "/H"},
            {(byte) ')', "/I"},
            {(byte) '*', "/J"},
            {(byte) ',', "/L"},
            {(byte) ':', "/Z"},
            {(byte) ';', "%F"},
            {(byte) '<', "%G"},
            {(byte) '=', "%H"},
            {(byte) '>', "%I"},
            {(byte) '?', "%J"},
            {(byte) '@', "%V"},
            {(byte) '[', "%K"},
            {(byte) '\\', "%L"},
            {(byte) ']', "%M"},
            {(byte) '^', "%N"},
            {(byte) '_', "%O"},
            {(byte) '`', "%W"},
            {(byte) 'a', "+A"},
            {(byte) 'b', "+B"},
            {(byte) 'c', "+C"},
            {(byte) 'd', "+D"},
            {(byte) 'e', "+E"},
            {(byte) 'f', "+F"},
            {(byte) 'g', "+G"},
            {(byte) 'h', "+H"},
            {(byte) 'i', "+I"},
            {(byte) 'j', "+J"},
            {(byte) 'k', "+K"},
            {(byte) 'l', "+L"},
            {(byte) 'm', "+M"},
            {(byte) 'n', "+N"},
            {(byte) 'o', "+O"},
            {(byte) 'p', "+P"},
            {(byte) 'q', "+Q"},
            {(byte) 'r', "+R"},
            {(byte) 's', "+S"},
            {(byte) 't', "+T"},
            {(byte) 'u', "+U"},
            {(byte) 'v', "+V"},
            {(byte) 'w', "+W"},
            {(byte) 'x', "+X"},
            {(byte) 'y', "+Y"},
            {(byte) 'z', "+Z"},
            {(byte) '{', "%P"},
            {(byte) '|', "%Q"},
            {(byte) '}', "%R"},
            {(byte) '~', "%S"},
            {(byte) '\x7F', "%T"},
        };

        /// <summary>
        /// The encoded barcode, one bit per unit.
        /// </summary>
        private BitArray bits;

        /// <summary>
        /// Counting up the bit used so far
        /// </summary>
        private int bitIndex;

        /// <summary>
        /// The text to be converted to barcode.
        /// </summary>
        private string inputData;

        /// <summary>
        /// Character values (0-46) of the data and check characters.
        /// </summary>
        private int[] codeValues;

        /// <summary>
        /// The printable check characters.
        /// </summary>
        private string checkCharacters;
        /// <summary>
        /// Creates a new instance. Generates all the character values and checksums.
        /// </summary>
        /// <param name="input">The text to be converted to barcode.</param>
        internal Code93Encoder(string input)
        {
            // The input is processed in the constructor, so a null string fails on its Length
            // inside ToBitCode, and an uncodable character throws BarcodeDataException before the
            // constructor returns.
            inputData = input;
            // codeValues holds the data values followed by the two check values; for "AB" it
            // becomes {10, 11, 31, 36}, and every later size and pattern calculation reads this
            // array.
            codeValues = ToBitCode();
        }

        /// <summary>
        /// Get the checkcode values.
        /// </summary>
        internal string Check
        {
            // Holds zero to two characters: a check value of 43 to 46 is drawn in the bars but
            // left out of this string, and if both check values fall in that range the field is
            // never assigned and this returns null.
            get { return checkCharacters; }
        }

        /// <summary>
        /// Get the barcode text
        /// </summary>
        internal string InputData
        {
            // Returns the text as given, before any shift expansion into value pairs.
            get { return inputData; }
        }

        /// <summary>
        /// Creates a BitArray that encodes a barcode from a string, using the CODE93 scheme
        /// </summary>
        /// <returns></returns>
        internal BitArray Encode()
        {
            // The array starts all true and every position is then overwritten, because the widths
            // written below add up exactly to GetEncodedLength. bitIndex is not reset here, so the
            // writes begin wherever the cursor already stands.
            bits = new BitArray(GetEncodedLength(), true);

            // Draw start code
            SetStartStop();

            // Draw barcode
            foreach (int current in codeValues)
            {
                // Each value, data or check, becomes exactly nine units; shift values 43 to 46 are
                // drawn like any other value.
                SetBitCode(current);
            }

            // Draw stop code and termination
            SetStartStop();
            // The stop pattern ends on a bar, so this single space closes the symbol and is the
            // extra 1 counted in GetEncodedLength; for "AB" the total is 9 + 4 * 9 + 9 + 1 = 55
            // units.
            SetTerminate();

            // The caller gets the same BitArray the instance keeps in its bits field.
            return bits;
        }

        /// <summary>
        /// Returns the number of units in the encoded barcode
        /// </summary>
        internal int GetEncodedLength()
        {
            // Length of start/stop codes == 9 "units" * 2
            return 9 + codeValues.Length * 9 + 9 + 1;
        }

        /// <summary>
        /// Converts the input text to character values and appends the check characters.
        /// </summary>
        /// <returns></returns>
        private int[] ToBitCode()
        {
            // Create a list of all the indexes
            List<int> characterUnitWidthList = new List<int>();

            // Each input character yields one value, or two when it goes through
            // extendedCharacterMap; for input "a" the list becomes {46, 10}, the + shift followed
            // by the value of A. An empty string leaves the list empty, and both check values then
            // come out 0.
            for (int i = 0; i < inputData.Length; i++)
            {
                // The char is cast to byte for the lookup, so a character above 0xFF is rejected
                // first rather than read by its low 8 bits.
                if (inputData[i] > 0xFF)
                {
                    throw new BarcodeDataException("Invalid Code 93 character.");
                }
                // Bytes 0x80 to 0xFF pass the range check but are in neither map, so they reach
                // BitCodeCorrespondingToByteValue and throw there.
                byte c = (byte)inputData[i];

                // handle "control" characters that encode ASCII
                if (extendedCharacterMap.ContainsKey(c))
                {
                    // Every pair in the map is a shift symbol followed by an uppercase letter, so
                    // the character expands to exactly two values.
                    string tmpString = extendedCharacterMap[c];

                    // The prefix picks the shift value: 43 for $, 44 for %, 45 for /, 46 for +.
                    // Every map entry starts with one of these four, so exactly one branch adds a
                    // value.
                    if (tmpString[0] == '$')
                    {
                        characterUnitWidthList.Add(43); // ($)
                    }
                    else if (tmpString[0] == '%')
                    {
                        characterUnitWidthList.Add(44); // (%)
                    }
                    else if (tmpString[0] == '/')
                    {
                        characterUnitWidthList.Add(45); // (/)
                    }
                    else if (tmpString[0] == '+')
                    {
                        characterUnitWidthList.Add(46); // (+)
                    }

                    // The second character is always an uppercase letter, so it has a direct value
                    // from 10 to 35 and this lookup does not throw.
                    characterUnitWidthList.Add(BitCodeCorrespondingToByteValue((byte)tmpString[1]));
                    // Skips the direct lookup below, which would otherwise add a third value for
                    // the same character.
                    continue;
                }

                // For all other characters (-, 0-9, A-Z): lookup the character value and add that value to list
                characterUnitWidthList.Add(BitCodeCorrespondingToByteValue(c));
            }

            // Add the two check characters
            SetCheckSum(characterUnitWidthList);

            // The array holds the expanded input values followed by exactly two check values, each
            // in the range 0 to 46.
            return characterUnitWidthList.ToArray();
        }

        /// <summary>
        /// Turns a value back into its character by scanning every pair of characterValueMap; only
        /// 0 to 42 can be found, so SetCheckSum calls it only after ruling out 43 to 46.
        /// </summary>
        private byte GetPrintableCharValueUsingBitCodeValue(int bitCode)
        {
            foreach (KeyValuePair<byte, int> next in characterValueMap)
            {
                if (next.Value == bitCode)
                {
                    return next.Key;
                }
            }

            // Reached for any value outside 0 to 42.
            throw new BarcodeDataException("Invalid Code 93 character.");
        }

        /// <summary>
        /// Direct lookup for characters that have their own value; lowercase letters and the other
        /// symbols never get here because ToBitCode sends them through extendedCharacterMap first.
        /// </summary>
        private int BitCodeCorrespondingToByteValue(byte printableCharValue)
        {
            if (characterValueMap.ContainsKey(printableCharValue))
            {
                return characterValueMap[printableCharValue];
            }

            // Reached by input bytes that are in neither map, such as 0x80 to 0xFF.
            throw new BarcodeDataException("Invalid Code 93 character.");
        }

        /// <summary>
        /// Writes the unit pattern for a character value (0-46) into the bit array.
        /// </summary>
        private void SetBitCode(int codeSegment)
        {
            // Every case writes three spaces and three bars, beginning with a space and ending
            // with a bar, and the six widths add up to nine units. GetEncodedLength counts nine
            // per value, so a case with any other total would misplace every later unit or
            // overflow the array.
            switch (codeSegment)
            {
                // Widths 1,3,1,1,1,2 starting with a space give the nine bits false, true, true,
                // true, false, true, false, true, true.
                case 0: // 0 "0"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 1: // 1 "1"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    return;
                case 2: // 2 "2"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 3: // 3 "3"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(4);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 4: // 4 "4"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    return;
                case 5: // 5 "5"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 6: // 6 "6"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 7: // 7 "7"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(4);
                    return;
                case 8: // 8 "8"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 9: // 9 "9"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(4);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 10: // 10 "A"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    return;
                case 11: // 11 "B"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 12: // 12 "C"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 13: // 13 "D"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 14: // 14 "E"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 15: // 15 "F"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 16: // 16 "G"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    return;
                case 17: // 17 "H"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 18: // 18 "I"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 19: // 19 "J"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 20: // 20 "K"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 21: // 21 "L"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(3);
                    return;
                case 22: // 22 "M"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 23: // 23 "N"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 24: // 24 "O"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 25: // 25 "P"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(3);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 26: // 26 "Q"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 27: // 27 "R"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 28: // 28 "S"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 29: // 29 "T"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 30: // 30 "U"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 31: // 31 "V"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 32: // 32 "W"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 33: // 33 "X"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 34: // 34 "Y"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                // From here on some patterns use a three-unit space; the nine-unit total still
                // holds, here 1 + 2 + 3 + 1 + 1 + 1.
                case 35: // 35 "Z"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 36: // 36 "-"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 37: // 37 "."
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    return;
                case 38: // 38 " "
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 39: // 39 "$"
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 40: // 40 "/"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 41: // 41 "+"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 42: // 42 "%"
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    return;
                // Values 43 to 46 are the shift symbols chosen in ToBitCode, and a check value can
                // also land on them; they are drawn here even though Check leaves them out.
                case 43: // 43 "($)"
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 44: // 44 "(%)" 
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 45: // 45 "(/)"
                    SpaceOfThisManyUnits(3);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(1);
                    return;
                case 46: // 46 "(+)" 
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(2);
                    BlackBarOfThisManyUnits(2);
                    SpaceOfThisManyUnits(1);
                    BlackBarOfThisManyUnits(1);
                    return;
                // Only reached for values outside 0 to 46. Values from ToBitCode and the modulo-47
                // checks always fall inside that range.
                default:
                    throw new BarcodeDataException("Invalid Code 93 character.");
            }
        }

        //Bit values for white/black
        private void BlackBarOfThisManyUnits(int numUnits)
        {
            // Bars are written as true; bitIndex moves one per unit, and a write past the array
            // length throws from the BitArray indexer.
            for (int i = 0; i < numUnits; i++)
            {
                bits[bitIndex++] = true;
            }
        }

        /// <summary>
        /// Spaces are written as false, which differs from the array's true default, so every space
        /// has to be written explicitly.
        /// </summary>
        private void SpaceOfThisManyUnits(int numUnits)
        {
            for (int i = 0; i < numUnits; i++)
            {
                bits[bitIndex++] = false;
            }
        }

        /// <summary>
        /// Nine units with widths 1,1,1,1,4,1, starting with a space like the character patterns.
        /// Encode calls it at both ends, which is why GetEncodedLength adds 9 twice.
        /// </summary>
        private void SetStartStop()
        {
            SpaceOfThisManyUnits(1);
            BlackBarOfThisManyUnits(1);
            SpaceOfThisManyUnits(1);
            BlackBarOfThisManyUnits(1);
            SpaceOfThisManyUnits(4);
            BlackBarOfThisManyUnits(1);
        }

        private void SetTerminate()
        {
            SpaceOfThisManyUnits(1);
        }

        /// <summary>
        /// There's a "weighted" checksum with 2 items.
        /// </summary>
        private void SetCheckSum(List<int> units)
        {
            int position;
            int sum;
            int checkCharacter1Value;
            int checkCharacter2Value;

            // First checksum value
            // Weights count from the right-most value
            position = 1;
            sum = 0;
            // First check value: walk from the last value to the first with weights 1, 2, 3 and so
            // on. For {10, 11} this gives 11*1 + 10*2 = 31, and 31 % 47 = 31, which is V.
            for (int i = units.Count - 1; i >= 0; i--)
            {
                sum += units[i] * position++;
                // Reaching 21 resets the weight, so weights cycle through 1 to 20 and the 21st
                // value from the right gets weight 1 again.
                if (position == 21)
                {
                    position = 1;
                }
            }

            // All values are 0 to 46 and the weights are positive, so the sum is not negative and
            // the remainder lies in 0 to 46.
            checkCharacter1Value = sum % 47;
            // The first check value joins the list before the second sum is taken, so it is
            // weighted too, with weight 1 as the right-most value.
            units.Add(checkCharacter1Value);
            // Values 43 to 46 have no key in characterValueMap, so they are left out of
            // checkCharacters instead of being looked up; the value itself stays in units and is
            // still drawn.
            if (checkCharacter1Value != 43 && checkCharacter1Value != 44 && checkCharacter1Value != 45 && checkCharacter1Value != 46)
            {
                // checkCharacters starts null, and string += treats null as empty, so the first
                // append yields just this character.
                this.checkCharacters += ((char)GetPrintableCharValueUsingBitCodeValue(checkCharacter1Value)).ToString();
            }

            // Second Checksum value
            // Weights count from the right-most value, including the first check character
            position = 1;
            sum = 0;
            // Second check value: the same walk, now with weights cycling 1 to 15. Continuing with
            // {10, 11, 31}: 31*1 + 11*2 + 10*3 = 83, and 83 % 47 = 36, which is '-', so Check
            // becomes "V-".
            for (int i = units.Count - 1; i >= 0; i--)
            {
                sum += units[i] * position++;
                // Weights restart after 15 here, not after 20 as in the first sum.
                if (position == 16)
                {
                    position = 1;
                }
            }

            checkCharacter2Value = sum % 47;
            // Both check values go into the list ToBitCode returns, so Encode draws them after the
            // data and before the stop pattern.
            units.Add(checkCharacter2Value);
            // Same rule as for the first check value: a shift value is drawn but adds nothing to
            // Check.
            if (checkCharacter2Value != 43 && checkCharacter2Value != 44 && checkCharacter2Value != 45 && checkCharacter2Value != 46)
            {
                this.checkCharacters += ((char)GetPrintableCharValueUsingBitCodeValue(checkCharacter2Value)).ToString();
            }
        }
    }
}
