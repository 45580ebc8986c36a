/*
 * Encodes bytes in the Xencoded scheme. Each byte is first mapped to a short sequence of small
 * values, and the collected values are then handed to EncodeSegment. Values come from three
 * character tables: the basic set is written as its index plus 3, the two shifted sets get a
 * leading 1 or 2, control bytes get 0, and bytes above 127 get 1, 30 in front. When IsCalculated
 * is set, the pending values are checked against NoOfDCW as they grow, and the last fitting part
 * is written before MoveToOverflow starts a new buffer.
 */
using System;

namespace Barcodes
{
    class LowerCaseEncoder : EncoderBase
    {
        static string ShiftTwoSet = "!\"#$%&'()*+,-./:;<=>?@[\\]^_";
        /// <summary>
        /// Index 0 is space, so space maps to 3, '0' to 4 and 'a' to 14. Values 0 to 2 are used as
        /// the markers for the other cases.
        /// </summary>
        static string BasicSet = " 0123456789abcdefghijklmnopqrstuvwxyz";
        static string ShiftThreeSet = "`ABCDEFGHIJKLMNOPQRSTUVWXYZ{|}~"; 

        internal LowerCaseEncoder(int size, bool baseEncoding, bool calculated, int encoding, bool flag) : base(size, encoding, calculated, baseEncoding, flag)
        {
        }

        internal CodeWordBuffer EncodeLowerCase(byte[] data, bool parseTilde, CodeWordBuffer codeWords)
        {
            // targetDataList collects every value since the last reset; intermediateData keeps the
            // last snapshot of it that was known to fit.
            CodeWordBuffer targetDataList = new CodeWordBuffer();
            CodeWordBuffer intermediateData = new CodeWordBuffer();

            for (int index = 0; index < data.Length; index++)
            {

                if (parseTilde)
                {
                    // "~1", or "~2" followed by six bytes, goes to WriteSegment together with the
                    // pending values; bresult tells which of the two it is.
                    if ((data[index] == 126 && index < data.Length - 1 && data[index + 1] == 49) || (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 50 && index + 8 <= data.Length))
                    {
                        bool bresult = true;
                        if (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 49)
                            bresult = true;
                        else
                            bresult = false;

                        WriteSegment(intermediateData, targetDataList, data, index + 2, index + 8, bresult, ref codeWords, Enumerations.ISO15434EncodationSchemes.Xencoded);
                        intermediateData = new CodeWordBuffer();
                        targetDataList = new CodeWordBuffer();
                        // Counting the loop increment, this skips two bytes for "~1" and eight for
                        // "~2".
                        index++;
                        if (!bresult)
                            index = index + 6;

                        continue;
                    }
                }
                if (BasicSet.IndexOf((char)(data[index])) >= 0)
                {
                    targetDataList.Add((byte)((int)(BasicSet.IndexOf(((char)(data[index])).ToString())) + 3));
                }
                else if (data[index] >= 0 && data[index] <= 31)
                {
                    // Control bytes 0 to 31 are written as marker 0 followed by the byte itself.
                    targetDataList.Add(0);
                    targetDataList.Add(data[index]);
                }
                else if (ShiftTwoSet.IndexOf((char)(data[index])) >= 0)
                {
                    targetDataList.Add(1);
                    targetDataList.Add((byte)(int)(ShiftTwoSet.IndexOf(((char)(data[index])).ToString())));
                }
                else if (ShiftThreeSet.IndexOf((char)(data[index])) >= 0)
                {
                    targetDataList.Add(2);
                    targetDataList.Add((byte)(int)(ShiftThreeSet.IndexOf(((char)(data[index])).ToString())));
                }
                else if (data[index] > 127 && data[index] <= 255)
                {
                    // Bytes 128 to 255 are written as 1, 30 followed by the mapping of the byte
                    // minus 128. Example: 225 minus 128 is 'a', so it becomes 1, 30, 14.
                    byte shifted = (byte)(data[index] - 128);
                    if (BasicSet.IndexOf((char)(shifted)) >= 0)
                    {
                        targetDataList.Add(1);
                        targetDataList.Add(30);
                        targetDataList.Add((byte)((int)(BasicSet.IndexOf(((char)shifted).ToString())) + 3));
                    }
                    else
                    {

                        targetDataList.Add(1);
                        targetDataList.Add(30);

                        if (shifted >= 0 && shifted <= 31)
                        {
                            targetDataList.Add(0);
                            targetDataList.Add(shifted);
                        }
                        else if (ShiftTwoSet.IndexOf((char)shifted) >= 0)
                        {
                            targetDataList.Add(1);
                            targetDataList.Add((byte)(int)(ShiftTwoSet.IndexOf(((char)shifted).ToString())));
                        }
                        else if (ShiftThreeSet.IndexOf((char)shifted) >= 0)
                        {
                            targetDataList.Add(2);
                            targetDataList.Add((byte)(int)(ShiftThreeSet.IndexOf(((char)shifted).ToString())));
                        }
                    }
                }

                // The fit check only runs once three or more values are pending; below that,
                // values simply accumulate.
                if (IsCalculated && targetDataList.Count >= 3)
                {
                    if (!IsCalculated || FitsWithin(codeWords.Count + EstimateCodeWords(targetDataList.Count), NoOfDCW - 2))
                    {
                        // Still fits, so everything so far is remembered as the part to write if a
                        // later byte overflows.
                        targetDataList.CopyTo(ref intermediateData);
                    }
                    else if (intermediateData.Count > 0)
                    {
                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Xencoded)
                            LatchEncoding(CurrentEncoding, codeWords);
                        if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Xencoded)
                            SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Xencoded, codeWords);

                        // Writes the last fitting snapshot. index-- makes the loop map the current
                        // byte again into the cleared buffers.
                        EncodeSegment(intermediateData, codeWords);

                        index--;
                        intermediateData = new CodeWordBuffer();
                        targetDataList = new CodeWordBuffer();

                        // After LatchEncoding, MoveToOverflow closes this buffer, and the
                        // following bytes continue in the buffer it returns.
                        LatchEncoding(CurrentEncoding, codeWords);
                        codeWords = MoveToOverflow(codeWords);
                    }
                    else if (intermediateData.Count == 0 && targetDataList.Count > 0)
                    {
                        // No snapshot has fitted yet, so all pending values go into a new overflow
                        // buffer.
                        codeWords = MoveToOverflow(codeWords);
                        SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Xencoded, codeWords);

                        EncodeSegment(targetDataList, codeWords);

                        intermediateData = new CodeWordBuffer();
                        targetDataList = new CodeWordBuffer();
                    }
                }
            }

            // targetDataList, not the snapshot, is written here because it holds every value since
            // the last reset.
            if (targetDataList.Count > 0)
            {
                if (!IsCalculated || FitsWithin(codeWords.Count + EstimateCodeWords(targetDataList.Count), NoOfDCW - 2))
                {
                    if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Xencoded)
                        LatchEncoding(CurrentEncoding, codeWords);
                    if (CurrentEncoding != Enumerations.ISO15434EncodationSchemes.Xencoded)
                        SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Xencoded, codeWords);

                    EncodeSegment(targetDataList, codeWords);

                }
                else
                {
                    // The remaining values do not fit, so they start a new buffer and switch to
                    // Xencoded there.
                    codeWords = MoveToOverflow(codeWords);
                    SwitchEncoding(Enumerations.ISO15434EncodationSchemes.Xencoded, codeWords);

                    EncodeSegment(targetDataList, codeWords);
                }
            }

            // When IsBaseEncoding is set, the finished buffer is flushed before it is returned.
            if (IsBaseEncoding)
                codeWords = FlushToOverflow(codeWords);

            return codeWords;
        }
    }
}
