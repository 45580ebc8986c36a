/*
 * Turns the text of a ToUnicode CMap into a 65,536-entry table from source code to Unicode value,
 * then writes that table back out as a compressed PDF stream. The constructor parses at once.
 * Codespace-range lines are kept as raw text. All bfrange sections are applied first, then all
 * bfchar sections, so a bfchar entry overwrites a range value for the same code. Multi-unit
 * destinations are kept twice: as a decimal-concatenated number in the table and as hex text in a
 * side map. Draw builds the stream text in a growing byte buffer (header, one hex pair per
 * non-zero entry, count digits, trailer) and emits it as two objects.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Graphics.BelleTor;
using Core.BelleTor.IO;
using Fonts;

namespace ImageCodecs
{
	/// <summary>
	/// Reads ToUnicode CMap data and writes it as a PDF stream.
	/// </summary>
	internal class ToUnicodeCMap: PdfObjectBase
	{

		/// <summary>
		/// Number of mapping lines written so far, counting both hex pairs and extended lines;
		/// WriteCount renders it into the buffer.
		/// </summary>
		private int mappingCount;
		/// <summary>
		/// Fixed buffer offset that receives the last digit of the count; WriteCount writes further
		/// digits leftward from it, over bytes already in the buffer.
		/// </summary>
		private static int countPosition = 242;
		/// <summary>
		/// Number of bytes of buffer in use; every write appends at this index, and Draw compresses
		/// only the first length bytes.
		/// </summary>
		private int length;
		private byte[] buffer = new byte[2048];
		/// <summary>
		/// Kept equal to buffer.Length; GrowBuffer multiplies it by four, so it runs 2048, 8192,
		/// 32768 and so on.
		/// </summary>
		private int capacity = 2048;
        /// <summary>
        /// Per-character flags read by WriteCharMappings, which needs it assigned before it runs.
        /// </summary>
        private bool[] usedChars = null;
        /// <summary>
        /// Indexed by source code and allocated with 0x10000 entries by the first bfrange or bfchar
        /// section; a value of 0 means unmapped, because WriteGlyphMappings skips zero entries.
        /// </summary>
        private long[] unicodeMap = null;
        /// <summary>
        /// Starts true and is cleared when a bfchar source code has more than two hex digits, or
        /// when a bfrange first token is longer than four characters, as &lt;0041&gt; is.
        /// </summary>
        private bool isSingleByte = true;
        /// <summary>
        /// Raw lines between begincodespacerange and endcodespacerange, one list item per line;
        /// nothing in this class parses them further.
        /// </summary>
        private List<string> codeSpaceRanges = null; //CodeSpaceRangeList
        /// <summary>
        /// Only bfchar pairs land here, keyed by source code; bfrange results go to unicodeMap
        /// alone.
        /// </summary>
        private Dictionary<int, long> glyphIndexUnicodeMap = new Dictionary<int, long>();
        /// <summary>
        /// Keyed by source code, this holds a multi-unit destination's hex digits without brackets,
        /// e.g. 00660069, so WriteGlyphMappings can write that text as it stands instead of the
        /// concatenated decimal in unicodeMap.
        /// </summary>
        private Dictionary<int, string> extendedUnicodeMap = null; //Will use to find ToUnicode value for characters>4 bytes (U+20000 to U+2A6DF)

		/// <summary>
		/// Creates the CMap from the CMap data.
		/// </summary>
		/// <param name="fontData">The CMap data</param>
		internal ToUnicodeCMap(byte[] fontData ) 
		{
			// Parsing happens in the constructor, so all tables are filled before any write method
			// or Draw can run.
			this.Parse(fontData);
		}
        private void Parse(byte[] inputByte)
        {
            // ASCII gives one char per byte, so string offsets match byte offsets; bytes above
            // 0x7F become '?'.
            string docString = Encoding.ASCII.GetString(inputByte);
            int iCodeSpaceStart = docString.IndexOf("begincodespacerange");
            int iCodeSapceStop = docString.IndexOf("endcodespacerange");
            if (iCodeSpaceStart != -1 && iCodeSapceStop != -1)
            {
                // Only the first codespace range section is read.
                ParseCodeSpaceRange(docString, iCodeSpaceStart, iCodeSapceStop);
            }

            // i and j advance independently, so each pass pairs the next beginbfrange with the
            // next endbfrange; the loop ends once no further begin keyword is found.
            int i = -1;
            int j = -1;
            do
            {
                i = docString.IndexOf("beginbfrange", i + 1);
                j = docString.IndexOf("endbfrange", j + 1);
                if ((i != -1) && (j != -1))
                {
                    ParseBfRange(i, j, docString);
                }
            } while (i != -1);

            // bfchar sections run after all ranges, so for a code covered by both, the bfchar
            // value is what stays in unicodeMap.
            i = -1;
            j = -1;
            do
            {
                i = docString.IndexOf("beginbfchar", i + 1);
                j = docString.IndexOf("endbfchar", j + 1);
                if ((i != -1) && (j != -1))
                {
                    ParseBfChar(i, j, docString);
                }
            } while (i != -1);
        }

        private void ParseCodeSpaceRange(string docString, int start, int stop)
        {
            if (codeSpaceRanges == null)
            {
                codeSpaceRanges = new List<string>();
            }
            // 19 is the length of begincodespacerange, so the text starts right after the keyword
            // and ends at endcodespacerange.
            string s = docString.Substring(start + 19, (stop - (start + 19))).Trim();
            // Lines are split on '\n' only and are not trimmed one by one, so CRLF input leaves a
            // '\r' at the end of each line but the last.
            string[] stringArray = s.Split('\n');
            foreach (string t in stringArray)
            {
                codeSpaceRanges.Add(t);
            }
        }

        private void ParseBfChar(int start, int stop, string docString)
        {
            string sRange;
            // 11 is the length of beginbfchar; the extra -1 drops one more character in front of
            // endbfchar.
            string bfCharString = docString.Substring(start + 11, stop - (start + 11) - 1);
            if (bfCharString != string.Empty)
            {
                bfCharString = bfCharString.Trim();
                List<string> bfCharEntryList = new List<string>();
                // Entries are cut at every second '>', so <01> <0041> forms one entry even when it
                // is spread over lines.
                bfCharEntryList = SplitBfCharEntries(bfCharString);
                if (unicodeMap == null)
                {
                    // Created lazily, so a CMap with no bfchar or bfrange section keeps unicodeMap
                    // null, and Draw then writes no mappings.
                    unicodeMap = new long[0x10000];
                }
                for (int i = 0; i < bfCharEntryList.Count; i++)
                {
                    bfCharEntryList[i] = bfCharEntryList[i].Trim();
                    string[] tokenArray = SplitBfCharEntry(bfCharEntryList[i]);
                    // The source code's hex digits without brackets, e.g. 0041 from <0041>.
                    string checkString = tokenArray[0].Substring(1, tokenArray[0].Length - 2);
                    // A code longer than two hex digits clears isSingleByte, except on the last
                    // entry, which clears it only when its first two digits are not 00; a lone
                    // entry <0041> leaves the flag true, while <0141> clears it.
                    if (checkString.Length > 2)
                    {
                        if (i == bfCharEntryList.Count - 1 && isSingleByte == true)
                        {
                            if (checkString[0] != '0' || checkString[1] != '0')
                            {
                                isSingleByte = false;
                            }
                        }
                        else
                        {
                            isSingleByte = false;
                        }
                    }
                    if (tokenArray.Length >= 2)
                    {
                        // The source code is parsed as hex, and codes outside 0..0xFFFF are
                        // skipped so the array index stays valid.
                        int glyfID = Convert.ToInt32(tokenArray[0].Substring(1, tokenArray[0].Length - 2), 16);
                        if (glyfID < 0 || glyfID >= unicodeMap.Length)
                        {
                            continue;
                        }
                        long unicodeCID = 0;
                        if (tokenArray[1].StartsWith("<"))
                        {
                            // Removes the first '<', then the '>' at an index shifted left by one,
                            // leaving bare hex digits.
                            string unicodeCIDString = tokenArray[1].Remove(tokenArray[1].IndexOf('<'), 1).Remove(tokenArray[1].IndexOf('>') - 1, 1);
                            // Up to four hex digits is a single unit: <0041> gives 65.
                            if (unicodeCIDString.Length < 5)
                            {
                                unicodeCID = Convert.ToInt64(unicodeCIDString, 16);
                            }
                            else
                            {
                                if (extendedUnicodeMap == null)
                                {
                                    extendedUnicodeMap = new Dictionary<int, string>();
                                }
                                // A destination whose first unit is above 0xD800 is dropped, which
                                // leaves the code unmapped.
                                if (Convert.ToInt32(unicodeCIDString.Substring(0, 4), 16) > 0xD800)	//Surrogate high-> U+10000 to U+10FFFF
                                {
                                    continue;
                                }
                                // Each four-digit unit becomes its decimal text and the pieces are
                                // joined: 00660069 gives 102 and 105, so unicodeCID becomes
                                // 102105.
                                sRange = (Convert.ToInt32(unicodeCIDString.Substring(0, 4), 16)).ToString()
                                         + (Convert.ToInt32(unicodeCIDString.Substring(4, 4), 16)).ToString();
                                if (unicodeCIDString.Length > 8)
                                    sRange += (Convert.ToInt32(unicodeCIDString.Substring(8, 4), 16)).ToString();

                                if (unicodeCIDString.Length > 13)
                                    sRange += (Convert.ToInt32(unicodeCIDString.Substring(12, 4), 16)).ToString();

                                // Add, here and for glyphIndexUnicodeMap below, throws
                                // ArgumentException when a source code repeats across bfchar
                                // entries.
                                extendedUnicodeMap.Add(glyfID, unicodeCIDString);
                                unicodeCID = Convert.ToInt64(sRange);
                            }
                        }
                        else if (tokenArray[1].StartsWith("/") || tokenArray[1].StartsWith("("))
                        {
                            // Name (/...) and literal ((...)) destinations go to
                            // HexStringDecoder.ReadDestination; for a literal, only the text
                            // between '(' and the last ')' is passed.
                            HexStringDecoder decodeLatinString = new HexStringDecoder();
                            if (tokenArray[1].StartsWith("("))
                            {
                                unicodeCID = decodeLatinString.ReadDestination(tokenArray[1].Substring(1, tokenArray[1].LastIndexOf(")") - 1));
                            }
                            else
                            {
                                unicodeCID = decodeLatinString.ReadDestination(tokenArray[1].Substring(1));
                            }
                        }
                        else
                        {
                            // Anything else is read as a decimal number; non-numeric text makes
                            // Convert throw a FormatException.
                            unicodeCID = Convert.ToInt64(tokenArray[1]);
                        }
                        // The value goes both into the table used for output and into the
                        // bfchar-only dictionary exposed by GlyphIndexUnicodeMaping.
                        unicodeMap[glyfID] = unicodeCID;
                        glyphIndexUnicodeMap.Add(glyfID, unicodeCID);
                    }
                }
            }
        }
        private void ParseBfRange(int start, int stop, string docString)
        {

            HexStringDecoder decodeLatinString = null;
            if (unicodeMap == null)
            {
                unicodeMap = new long[0x10000];
            }
            // 12 is the length of beginbfrange.
            string bfrange = docString.Substring(start + 12, stop - (start + 12));
            bfrange = bfrange.Trim();
            //check beginbfrange section for line breaks '\r' and '\n' 
            bfrange = RemoveLineBreaks(bfrange);
            if (bfrange != null)
            {
                string[] sDcjDctdStreams = bfrange.Split('\n');
                //if \n is  not found, Split will return the same string as it is.
                if (sDcjDctdStreams == null || sDcjDctdStreams.Length == 1)
                {
                    // When no '\n' is present, the text is split on '\r' instead, which covers
                    // CR-only line endings.
                    sDcjDctdStreams = bfrange.Split('\r');
                }
                for (int index = 0; index < sDcjDctdStreams.Length; index++)
                {
                    sDcjDctdStreams[index] = sDcjDctdStreams[index].Trim();

                    #region Check Formate and fill sTokenArray

                    //Token1 and Token 2 are separated by spaces

                    string[] tokens = null;
                    // Lines that contain spaces and no array are split on spaces: <0020> <007E>
                    // <0020> gives three tokens.
                    if (sDcjDctdStreams[index].Contains(" ") && !sDcjDctdStreams[index].Contains("["))
                    {
                        tokens = sDcjDctdStreams[index].Split(' ');
                    }
                    else
                    {
                        // Otherwise the line is cut at its closing delimiters: <0020><007E><0020>
                        // gives <0020>, <007E> and <0020>, and for <0041> <0042> [<0061><0062>]
                        // the third token is the whole bracketed array.
                        tokens = new string[3];
                        //no space
                        string entryLine = sDcjDctdStreams[index].Trim();
                        //To find out hex value between  '<...>'
                        string nextChar = entryLine.Substring(0, 1);
                        // If the line starts with neither '(' nor '<', a space stays as the
                        // delimiter.
                        char expectedFirst = ' ';
                        if (nextChar == "(")
                        {
                            expectedFirst = ')';
                        }
                        else if (nextChar == "<")
                        {
                            expectedFirst = '>';
                        }

                        tokens[0] = entryLine.Substring(0, entryLine.IndexOf(expectedFirst) + 1);
                        if (tokens[0].Length > 4)
                        {
                            isSingleByte = false;
                        }
                        int tokenStart = entryLine.IndexOf(expectedFirst) + 1;
                        tokens[1] = entryLine.Substring(tokenStart, entryLine.IndexOf(expectedFirst, tokenStart) + 1 - tokenStart);
                        tokenStart = entryLine.IndexOf(expectedFirst, entryLine.IndexOf(expectedFirst) + 1) + 1;
                        tokens[2] = entryLine.Substring(tokenStart);
                    }
                    #endregion

                    if (tokens.Length > 1)
                    {
                        string mapping;
                        int iRangeStart;
                        int iRangeStopRange;
                        long unicodeCID;

                        for (int i = 0; i < tokens.Length; i++)
                        {
                            tokens[i] = tokens[i].Trim();
                        }
                        if (tokens[0].Length > 4)
                        {
                            isSingleByte = false;
                        }
                        // Both range ends must be hex tokens in angle brackets; their brackets are
                        // stripped before the hex parse.
                        mapping = tokens[0].Remove(tokens[0].IndexOf('<'), 1).Remove(tokens[0].IndexOf('>') - 1, 1);
                        string mapping2 = tokens[1].Remove(tokens[1].IndexOf('<'), 1).Remove(tokens[1].IndexOf('>') - 1, 1);
                        iRangeStart = Convert.ToInt32(mapping, 16);
                        iRangeStopRange = Convert.ToInt32(mapping2, 16);
                        // A range such as <0050> <0040> is skipped, and an end past 0xFFFF is
                        // clamped, so only the part inside the table is written.
                        if (iRangeStart < 0 || iRangeStart >= unicodeMap.Length || iRangeStopRange < iRangeStart)
                        {
                            continue;
                        }
                        if (iRangeStopRange >= unicodeMap.Length)
                        {
                            iRangeStopRange = unicodeMap.Length - 1;
                        }

                        tokens[2] = tokens[2].Trim();
                        // Array destination: element n maps source code start+n, and mapping stops
                        // at whichever runs out first, the range or the array.
                        if (tokens[2].StartsWith("["))
                        {
                            string[] reverseArray = null;
                            if (tokens[2].Contains(" "))
                            {
                                reverseArray = tokens[2].Remove(tokens[2].IndexOf('['), 1).Remove(tokens[2].IndexOf(']') - 1, 1).Trim().Split(' ');
                            }
                            else
                            {
                                // Without spaces, elements are separated by inserting a space
                                // after every '>' but the last: <0061><0062> becomes <0061>
                                // <0062>.
                                string tempEntry = tokens[2].Remove(tokens[2].IndexOf('['), 1).Remove(tokens[2].IndexOf(']') - 1, 1);
                                for (int ik = 0; ik < tempEntry.Length; ik++)
                                {
                                    if (tempEntry[ik] == '>')
                                    {
                                        if (ik == (tempEntry.Length - 1))
                                            break;

                                        tempEntry = tempEntry.Insert(ik + 1, " ");
                                    }
                                }
                                reverseArray = tempEntry.Split(' ');
                            }
                            int reverseIndex = 0;
                            for (int loop = iRangeStart; loop <= iRangeStopRange && reverseIndex < reverseArray.Length; loop++)
                            {
                                int sourceCode = loop;
                                // Decimal text of the element's first four hex digits: <0061>
                                // gives 97.
                                string sUnicodeSrtring = Convert.ToInt32(reverseArray[reverseIndex].Substring(1, 4), 16).ToString();

                                // Destinations longer than one four-digit unit and starting below
                                // 0xD800 also go into the extended map as hex text, and the decimal
                                // digits of a second unit are appended to the stored value.
                                if (reverseArray[reverseIndex].Length > 6 && Convert.ToInt32(reverseArray[reverseIndex].Substring(1, 4), 16) < 0xD800)
                                {
                                    if (extendedUnicodeMap == null)
                                    {
                                        extendedUnicodeMap = new Dictionary<int, string>();
                                    }
                                    // Example: <00660069> has length 10, so 105 is appended to
                                    // 102, which stores 102105 in unicodeMap and 00660069 in the
                                    // extended map.
                                    if (reverseArray[reverseIndex].Length > 6 && reverseArray[reverseIndex].Length < 11)
                                    {
                                        sUnicodeSrtring += (Convert.ToInt32(reverseArray[reverseIndex].Substring(5, 4), 16)).ToString();
                                    }
                                    else if (reverseArray[reverseIndex].Length > 10)
                                    {
                                        sUnicodeSrtring += (Convert.ToInt32(reverseArray[reverseIndex].Substring(9, 4), 16)).ToString();
                                    }
                                    // Add throws when this source code already has an extended
                                    // entry from an earlier range.
                                    extendedUnicodeMap.Add(sourceCode, reverseArray[reverseIndex].Substring(1, reverseArray[reverseIndex].Length - 2));
                                }
                                // Convert.ToInt64 holds the concatenated decimal string, even when
                                // two unit values are joined.
                                unicodeMap[sourceCode] = Convert.ToInt64(sUnicodeSrtring);
                                reverseIndex++;
                            }
                        }
                        else if (tokens[2].StartsWith("<"))
                        {
                            // Hex destination, incremented per code: <0020> <0022> <0041> maps
                            // 0x20, 0x21 and 0x22 to 0x41, 0x42 and 0x43.
                            unicodeCID = Convert.ToInt64(tokens[2].Remove(tokens[2].IndexOf('<'), 1).Remove(tokens[2].IndexOf('>') - 1, 1), 16);
                            for (int count = iRangeStart; count <= iRangeStopRange; count++)
                            {
                                int sourceCode = count;
                                unicodeMap[sourceCode] = unicodeCID;
                                unicodeCID++;
                            }
                        }
                        else if (tokens[2].StartsWith("/") || tokens[2].StartsWith("("))
                        {
                            if (decodeLatinString == null)
                            {
                                decodeLatinString = new HexStringDecoder();
                            }
                            // Name or literal destination: the decoded value is given to every
                            // code in the range without incrementing.
                            unicodeCID = tokens[2].StartsWith("/") ? decodeLatinString.ReadDestination(tokens[2].Substring(1)) : decodeLatinString.ReadDestination(tokens[2].Substring(1, tokens[2].LastIndexOf(")") - 1));
                            for (int count = iRangeStart; count <= iRangeStopRange; count++)
                            {
                                int sourceCode = count;
                                unicodeMap[sourceCode] = unicodeCID;
                            }
                        }
                        else
                        {
                            // Decimal destination, incremented per code like the hex case.
                            unicodeCID = Convert.ToInt64(tokens[2]);
                            for (int count = iRangeStart; count <= iRangeStopRange; count++)
                            {
                                int sourceCode = count;
                                unicodeMap[sourceCode] = unicodeCID;
                                unicodeCID = unicodeCID + 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Cuts bfchar text into entries, closing one at every second '&gt;' because source and
        /// destination each end with one; text after the last such '&gt;' is dropped.
        /// </summary>
        private List<string> SplitBfCharEntries(string sbfCharProcessingString)
        {
            List<string> returnList = new List<string>();
            int equalSignCount = 0;
            int start = 0;
            int noOfBfCharEntries = 0;
            for (int i = 0; i < sbfCharProcessingString.Length; i++)
            {
                if (sbfCharProcessingString[i] == '>')
                {
                    equalSignCount++;
                    if (equalSignCount % 2 == 0)
                    {
                        returnList.Add(sbfCharProcessingString.Substring(start, i + 1 - start));
                        start = i + 1;//starting poistion of next entry
                        noOfBfCharEntries++;
                    }
                }
            }
            return returnList;
        }
        /// <summary>
        /// Splits one entry at its first '&gt;' into the bracketed source token and the destination
        /// with every space removed, e.g. '&lt;01&gt;  &lt;0041&gt;' gives &lt;01&gt; and
        /// &lt;0041&gt;.
        /// </summary>
        private string[] SplitBfCharEntry(string bfCharEntryLine)
        {
            string[] returnArray = new string[2];
            returnArray[0] = bfCharEntryLine.Substring(0, bfCharEntryLine.IndexOf('>') + 1);
            returnArray[1] = bfCharEntryLine.Substring(bfCharEntryLine.IndexOf('>') + 1).Trim();
            returnArray[1] = returnArray[1].Replace(" ", String.Empty);
            return returnArray;
        }
        /// <summary>
        /// Copies the text but removes '\n', '\r' and spaces inside &lt;...&gt; and [...], so a
        /// token broken across lines becomes contiguous; characters outside brackets, including
        /// line breaks between entries, are copied unchanged.
        /// </summary>
        private string RemoveLineBreaks(string bfCharString)
        {
            int firstPos = 0;
            string returnString = null;
            // The loop stops before the final character, so a last character outside brackets is
            // not copied; a closing '>' or ']' at the end is still copied by the inner scan.
            while (firstPos < bfCharString.Length - 1)
            {
                char firstChar = bfCharString[firstPos];
                char secondChar = ' ';
                if (firstChar == '<')
                {
                    secondChar = '>';
                }
                else if (firstChar == '[')
                {
                    secondChar = ']';
                }
                if (secondChar != ' ')
                {
                    // Input with an unclosed '<' or '[' reaches the end of the string here and
                    // throws IndexOutOfRangeException.
                    for (; bfCharString[firstPos] != secondChar; firstPos++)
                    {
                        if (bfCharString[firstPos] != '\n' && bfCharString[firstPos] != '\r' && bfCharString[firstPos] != ' ')
                        {
                            returnString += bfCharString[firstPos].ToString();
                        }
                    }
                    if (bfCharString[firstPos] == secondChar)
                    {
                        returnString += bfCharString[firstPos].ToString();
                        firstPos++;
                    }
                }
                else if (firstChar == '/' && bfCharString[firstPos + 1] == ' ' && bfCharString[firstPos + 1] == '\r' && bfCharString[2] == '\n')
                {
                    firstPos++;
                }
                else
                {
                    returnString += bfCharString[firstPos].ToString();
                    firstPos++;
                }
            }
            return returnString;
        }
        /// <summary>
        /// Returns the dictionary itself, so a caller that changes it changes this object's data.
        /// </summary>
        internal Dictionary<int, long> GlyphIndexUnicodeMaping
        {
            get
            {
                return glyphIndexUnicodeMap;
            }
        }
        /// <summary>
        /// Writes up to five decimal digits of the mapping count into the buffer, last digit first
        /// </summary>
        internal void WriteCount()
        {
            // Example: mappingCount 137 writes '7' at countPosition, '3' one byte to the left and
            // '1' two to the left, then stops; zero writes a single '0', and counts of 100000 or
            // more keep only their five lowest digits.
            int number = mappingCount;
            WriteDigit(countPosition, number);
            number /= 10;
            if (number == 0)
            {
                return;
            }
            WriteDigit(countPosition - 1, number);
            number /= 10;
            if (number == 0)
            {
                return;
            }
            WriteDigit(countPosition - 2, number);
            number /= 10;
            if (number == 0)
            {
                return;
            }
            WriteDigit(countPosition - 3, number);
            number /= 10;
            if (number == 0)
            {
                return;
            }
            WriteDigit(countPosition - 4, number);
        }
        private void WriteDigit(int index, int digits)
        {
            // Only the last decimal digit is kept and stored as an ASCII character.
            digits = digits % 10;
            buffer[index] = (byte)('0' + digits);
        }
        /// <summary>
        /// Writes one pair for each flagged character from 1 up to usedChars.Length - 1, mapped to
        /// charMap[index]; code 0 is never written, and charMap must be at least as long as
        /// usedChars.
        /// </summary>
        internal virtual void WriteCharMappings(char[] charMap)
        {
            WriteBytes(CMapWriter.Header);
            for (char index = (char)1; index < usedChars.Length; index++)
            {
                if (usedChars[index])
                {
                    WriteMappingPair(index, charMap[index]);
                }
            }
            // The count is written only after all pairs are counted, so the digits reflect the
            // final total before the trailer is appended.
            WriteCount();
            WriteBytes(CMapWriter.Trailer);
        }
        internal virtual void WriteGlyphMappings(long[] glyphMap)
        {
            
            WriteBytes(CMapWriter.Header);
            // Entries are visited in source-code order, so output lines are sorted by source code,
            // and zero entries produce no line.
            for (int index = 0; index < glyphMap.Length; index++)
            {
                if (glyphMap[index] != 0)
                {
                    // A destination of more than one unit is written from its hex text. Other
                    // values are truncated to 16 bits.
                    string target;
                    if (extendedUnicodeMap != null && extendedUnicodeMap.TryGetValue(index, out target))
                    {
                        mappingCount++;
                        // Example: source code 0x0012 with text 00660069 writes <0012> <00660069>
                        // and a newline; WriteBytes grows the buffer as needed.
                        WriteBytes(Encoding.ASCII.GetBytes("<" + index.ToString("X4") + "> <" + target + ">\n"));
                    }
                    else
                        WriteMappingPair((char)index, (char)glyphMap[index]);
                }
            }
            WriteCount();
            WriteBytes(CMapWriter.Trailer);
        }
        internal void WriteMappingPair(char sourceCode, char unicode)
        {
            // Each pair takes 14 bytes (two six-byte <XXXX> tokens, a space and a newline), so one
            // capacity check covers the whole line.
            mappingCount++;
            EnsureCapacity(14);
            WriteHexValue(sourceCode);
            buffer[length++] = (byte)' ';
            WriteHexValue(unicode);
            buffer[length++] = (byte)'\n';
        }
        internal void WriteHexDigit(int count)
        {
            // Keeps the low four bits, so callers can pass shifted values unmasked; 10 to 15
            // become 'A' to 'F'.
            count &= 0x0f;
            if (count < 10)
            {
                buffer[length++] = (byte)('0' + count);
                return;
            }
            buffer[length++] = (byte)('A' + (count - 10));
        }
        /// <summary>
        /// Writes the 16-bit value as four upper-case hex digits, high nibble first: 0x20AC gives
        /// &lt;20AC&gt;. It has no capacity check of its own; WriteMappingPair reserves room first.
        /// </summary>
        internal void WriteHexValue(char count)
        {
            buffer[length++] = (byte)'<';
            WriteHexDigit(count >> 12);
            WriteHexDigit(count >> 8);
            WriteHexDigit(count >> 4);
            WriteHexDigit(count);
            buffer[length++] = (byte)'>';
        }
        /// <summary>
        /// Overlays the given pairs onto unicodeMap and ignores keys outside 0..0xFFFF; unicodeMap
        /// must already exist, and glyphIndexUnicodeMap is left unchanged.
        /// </summary>
        internal void MergeUnicodeMapping(Dictionary<int, long> glyphMap)
        {
            System.Collections.Generic.Dictionary<int, long>.Enumerator enumerator = glyphMap.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, long> temp = enumerator.Current;
                if (temp.Key < 0 || temp.Key >= unicodeMap.Length)
                {
                    continue;
                }
                unicodeMap[temp.Key] = temp.Value;
            }
        }
        private void GrowBuffer()
        {
            // Quadruples the size and copies the whole old array into the new one.
            capacity *= 4;
            byte[] newArray = new byte[capacity];
            buffer.CopyTo(newArray, 0);
            buffer = newArray;
        }
        internal void WriteBytes(byte[] data)
        {
            // Grows first, so the copy always fits.
            EnsureCapacity(data.Length);
            Array.Copy(data, 0, buffer, length, data.Length);
            length += data.Length;
        }
        /// <summary>
        /// The parameter shadows the field, so this.capacity is the buffer size and capacity is the
        /// bytes needed. Growth repeats until enough is free: with 2048 free and 9000 needed, the
        /// buffer grows to 8192, then 32768.
        /// </summary>
        internal void EnsureCapacity(int capacity)
        {
            while (this.capacity - length < capacity)
            {
                this.GrowBuffer();
            }
        }

		/// <summary>
		/// Writes the CMap stream to the PDF document.
		/// </summary>
		/// <param name="writer">A PdfWriter object</param>
		public override void Draw(PdfWriter writer)
		{
            // With no parsed mappings, the buffer stays empty and an empty stream body is
            // compressed.
            if (unicodeMap != null)
            {
                this.WriteGlyphMappings(unicodeMap);
            }

			writer.WriteBeginObject();
			
			writer.WriteDictionaryOpen();
			
			writer.WriteName(PdfObjectBase.LengthKey);
			// Length is written as a reference because the compressed size is known only after
			// WriteStreamWithCompression returns; the second object below carries it.
			writer.WriteReference(writer.GetObjectNumber(1));

			writer.WriteName( PdfObjectBase.FilterKey );
			writer.WriteName( PdfObjectBase.FlateDecodeName );
			
			writer.WriteDictionaryClose();
			// Only the first length bytes of buffer are passed, and the returned count becomes the
			// second object's value.
			int streamLength = writer.WriteStreamWithCompression(buffer, length);
			
			writer.WriteEndObject();
			
			// A second object holding only that number, which is why RequiredPdfObjects reports 2.
			writer.WriteBeginObject();
			writer.WriteNumber(streamLength);
			writer.WriteEndObject();

		}

		/// <summary>
		/// Gets the number of objects 
		/// </summary>
		public override int RequiredPdfObjects
		{
			get
			{
				// return the number of PDF objects created
				return 2;
			}
		}
	}
}
