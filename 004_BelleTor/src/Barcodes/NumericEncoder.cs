/*
 * Encodes ASCII digits into codeWords one position at a time. Two adjacent digits are packed into
 * one codeword, and a single digit is written as its byte plus 1. Before each position, when
 * IsCalculated is set, it checks that the needed codewords fit under NoOfDCW - 4; if not, it calls
 * MoveToOverflow and retries the same position in the returned buffer. With parseTilde, "~1"
 * becomes codeword 232 and "~2" with six bytes goes to AppendEci. Any other byte throws
 * BarcodeDataException.
 */
namespace Barcodes
{
    internal class NumericEncoder : EncoderBase
    {

        /// <summary>
        /// The encoding argument passed to EncoderBase is fixed at 1.
        /// </summary>
        internal NumericEncoder(int size, bool baseEncoding, bool calculated, bool flag) : base(size, 1, calculated, baseEncoding, flag)
        {
        }

        internal CodeWordBuffer EncodeNumeric(byte[] data, bool parseTilde, CodeWordBuffer codeWords)
        {
            for (int index = 0; index < data.Length; index++)
            {
                int needed = 1;
                // A complete "~2" sequence reserves 4 codewords for the check below; everything
                // else reserves 1.
                if (parseTilde && data[index] == 126 && index < data.Length - 1 && data[index + 1] == 50 && index + 8 <= data.Length)
                    needed = 4;

                if (!IsCalculated || codeWords.Count + needed <= NoOfDCW - 4)
                {
                    if (parseTilde)
                    {
                        if (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 49)
                        {
                            codeWords.Add(232);

                            index++;
                        }
                        else if (data[index] == 126 && index < data.Length - 1 && data[index + 1] == 50 && index + 8 <= data.Length)
                        {
                            AppendEci(data, index + 2, index + 8, codeWords);
                            index = index + 7;
                        }
                       
                        else if(data[index] > 47 && data[index] < 58 && index < data.Length - 1 && data[index + 1] > 47 && data[index + 1] < 58)
                        {
                            // Two digits form one codeword of 130 plus their value: "47" gives
                            // 177, so pairs span 130 to 229.
                            int val = data[index] - 48;
                            val = val * 10;
                            index++;
                            val = val + data[index] - 48;
                            codeWords.Add((byte)(val + 130));

                        }
                        else if(data[index] > 47 && data[index] < 58)
                        {
                            // A lone digit, including the last digit of an odd-length run, is its
                            // ASCII code plus 1: '5' (53) gives 54.
                            codeWords.Add((byte)(data[index] + 1));

                        }
                        else
                        {
                            throw new BarcodeDataException("Invalid barcode value");
                        }
                    }
                    else
                    {
                        if (data[index] > 47 && data[index] < 58 && index < data.Length - 1 && data[index + 1] > 47 && data[index + 1] < 58)
                        {
                            int val = data[index] - 48;
                            val = val * 10;
                            index++;
                            val = val + data[index] - 48;
                            codeWords.Add((byte)(val + 130));

                        }
                        else if (data[index] > 47 && data[index] < 58)
                        {
                            codeWords.Add((byte)(data[index] + 1));

                        }
                        else
                        {
                            throw new BarcodeDataException("Invalid barcode value");
                        }

                    }
                }
                else
                {
                    // A buffer that is still empty yet has no room raises the overflow error.
                    if (codeWords.Count == 0)
                    {
                        throw new BarcodeException("Invalid symbol size for overflow.");
                    }

                    codeWords = MoveToOverflow(codeWords);
                    // index-- cancels the loop increment, so the same position is retried in the
                    // new buffer. Example: with NoOfDCW 10, a buffer holding 6 codewords cannot
                    // take one more.
                    index--;
                }
            }

            // When IsBaseEncoding is set, the last buffer is flushed before it is returned.
            if (IsBaseEncoding)
                codeWords = FlushToOverflow(codeWords);

            return codeWords;
        }
    }
}
