/*
 * Builds a Code 11 barcode as a module BitArray, with false for a bar module and true for a space.
 * The constructor runs PrepareData, which appends a check character weighted up to 10. A second
 * check weighted up to 9 is added when the data is long or the first check is '-'. InputData
 * exposes that extended data. Encode then sizes the array with CalculateLength and writes the
 * start pattern, each character followed by a one-module space, and the same pattern again as
 * stop.
 */
using System;
using System.Collections;
using System.Text;

namespace Barcodes
{
    internal class Code11Encoder
    {
        private string text;
        /// <summary>
        /// Text bytes followed by one or two check characters, filled once by the constructor and
        /// read by CalculateLength and Encode.
        /// </summary>
        private byte[] data;
        private BitArray bars;
        /// <summary>
        /// Next module index in bars. Encode resets it, and AddBar and AddSpace each move it by
        /// one.
        /// </summary>
        private int position;

        internal Code11Encoder(string text)
        {
            this.text = text;
            PrepareData();
        }

        internal byte[] InputData => data;

        internal BitArray Encode()
        {
            // The length limit is checked only here, after the constructor has already computed
            // the check characters.
            if (text.Length > 41)
            {
                throw new BarcodeDataException("Text length cannot exceed 41.");
            }
            // Encode writes exactly CalculateLength modules, so the array is filled to its last
            // bit.
            bars = new BitArray(CalculateLength(), defaultValue: true);
            position = 0;
            AddStartStop();
            AddSpace();
            byte[] array = data;
            foreach (byte code in array)
            {
                EncodeChar(code);
                AddSpace();
            }
            AddStartStop();
            return bars;
        }

        /// <summary>
        /// Characters '-', '0' and '9' take six modules and the rest seven, and each adds one
        /// separating space. The 14 covers the start and stop patterns and the final 1 the space
        /// after start. Example: text "12" becomes data '1','2','4', giving 3 × 8 + 14 + 1 = 39.
        /// </summary>
        internal int CalculateLength()
        {
            int num = 0;
            byte[] array = data;
            for (int i = 0; i < array.Length; i++)
            {
                byte code = array[i];
                if (code != 45 && code != 48 && code != 57)
                {
                    num += 7;
                }
                else
                {
                    num += 6;
                }
                num++;
            }
            num += 14;
            return ++num;
        }

        /// <summary>
        /// The last slot of data is left for the first check, which CalculateCheckDigit skips when
        /// summing.
        /// </summary>
        private void PrepareData()
        {
            bool dashCheck = false;
            data = new byte[text.Length + 1];
            Encoding.ASCII.GetBytes(text).CopyTo(data, 0);
            AddCheckC(data, ref dashCheck);
            // data.Length already counts the first check, so a second check is added from nine
            // text characters upward, or whenever the first check came out as '-'.
            if (data.Length >= 10 || dashCheck)
            {
                // The second check is computed over the text plus the first check and stored in
                // the new last slot.
                byte[] array = new byte[data.Length + 1];
                data.CopyTo(array, 0);
                AddCheckK(array, ref dashCheck);
                data = new byte[array.Length];
                array.CopyTo(data, 0);
            }
        }

        /// <summary>
        /// Writes one character module by module, with a wide element as two modules here. Any byte
        /// other than a digit or '-' throws BarcodeDataException, so invalid text is rejected only
        /// when Encode reaches it.
        /// </summary>
        private void EncodeChar(byte code)
        {
            switch (code)
            {
                case 48:
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    break;
                case 49:
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    break;
                case 50:
                    AddBar();
                    AddSpace();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    break;
                case 51:
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddBar();
                    break;
                case 52:
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    break;
                case 53:
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    break;
                case 54:
                    AddBar();
                    AddSpace();
                    AddSpace();
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    break;
                case 55:
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddSpace();
                    AddBar();
                    AddBar();
                    break;
                case 56:
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddSpace();
                    AddBar();
                    break;
                case 57:
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddSpace();
                    AddBar();
                    break;
                case 45:
                    AddBar();
                    AddSpace();
                    AddBar();
                    AddBar();
                    AddSpace();
                    AddBar();
                    break;
                default:
                    throw new BarcodeDataException("Invalid Code11 barcode characters.");
            }
        }

        private void AddSpace()
        {
            bars[position] = true;
            position++;
        }

        private void AddBar()
        {
            bars[position] = false;
            position++;
        }

        /// <summary>
        /// Start and stop share this seven-module pattern, which is why CalculateLength counts 14
        /// for the two.
        /// </summary>
        private void AddStartStop()
        {
            AddBar();
            AddSpace();
            AddBar();
            AddBar();
            AddSpace();
            AddSpace();
            AddBar();
        }

        private void AddCheckC(byte[] buffer, ref bool dashCheck)
        {
            buffer[buffer.Length - 1] = CalculateCheckDigit(buffer, 10, ref dashCheck);
        }

        private void AddCheckK(byte[] buffer, ref bool dashCheck)
        {
            buffer[buffer.Length - 1] = CalculateCheckDigit(buffer, 9, ref dashCheck);
        }

        /// <summary>
        /// Sums the characters from right to left with weights 1, 2 and upward to maxWeight, then
        /// back to 1, counting '-' as 10 and a digit as its value. The last slot is skipped because
        /// it receives the result. With maxWeight 10, the eleventh character from the right gets
        /// weight 1 again.
        /// </summary>
        private byte CalculateCheckDigit(byte[] buffer, int maxWeight, ref bool dashCheck)
        {
            int remainder = 0;
            int sum = 0;
            int weight = 1;
            for (int index = buffer.Length - 2; index >= 0; index--)
            {
                if (weight > maxWeight)
                {
                    weight = 1;
                }
                if (buffer[index] == 45)
                {
                    sum += 10 * weight;
                }
                else
                {
                    sum += (buffer[index] - 48) * weight;
                }
                weight++;
            }
            // A remainder from 0 to 9 becomes that digit's ASCII code. A remainder of 10 gives a
            // code above '9' and is turned into '-' with dashCheck set.
            remainder = sum % 11;
            byte digit = (byte)(remainder + 48);
            if (digit < 48 || digit > 57)
            {
                dashCheck = true;
                return 45;
            }
            return (byte)(remainder + 48);
        }
    }
}
