/*
 * Builds the bar pattern of a UPC-A symbol from an 11- or 12-character value. When only 11
 * characters are given, the constructor computes the twelfth. BuildBarPattern appends guard
 * modules and one digit pattern per character through the UpcEncoderBase append methods, then
 * returns base.Data. The two mask methods copy such a pattern as 95 bits and force one set of
 * digit areas to true.
 */
using System;
using System.Collections;

namespace Barcodes
{
	internal class UpcABarcode : UpcEncoderBase
    {

        private char[] valueWithCheckDigit;


        //3.1 constructors
        internal UpcABarcode(string value)
        {
            // Any other length throws. The characters are not checked to be digits, and a
            // 12-character value keeps its own last character instead of a computed one.
            if (value.Length < 11 || value.Length > 12)
            {
                throw new BarcodeDataException("UPC Version A value must be 11 or 12 characters long.");
            }
            if (value.Length == 11)
            {
                // Leaves one extra slot for CalculateCheckDigit to fill.
                this.valueWithCheckDigit = new char[(value.Length + 1)];
                value.ToCharArray().CopyTo(this.valueWithCheckDigit, 0);
                this.CalculateCheckDigit(this.valueWithCheckDigit);
            }
            else
            {
                this.valueWithCheckDigit = value.ToCharArray();
            }
        }

        internal char[] ValueWithCheckDigit
        {
            get
            {
                return this.valueWithCheckDigit;
            }
        }

        //3.4 size calculation
        internal static float SymbolColumnCount
        {
            get
            {
                return 110f;
            }
        }
        internal static float Sup2SymbolColumnCount
        {
            get
            {
                return 133f;
            }
        }
        internal static float Sup5SymbolColumnCount
        {
            get
            {
                return 160f;
            }
        }

        //3.5.5 Symbol Production methods
        internal BitArray MaskLeftHalf(BitArray bars)
        {
            // Keeps bits 0–9, 45–49 and 85–94 from bars and sets 10–44 and 50–84 to true. bars
            // needs at least 95 bits, or the BitArray indexer throws.
            BitArray masked = new BitArray(95, true);
            int num = 0;
            for (num = 0; num < 10; num++)
            {
                masked[num] = bars[num];
            }
            for (num = 10; num < 45; num++)
            {
                masked[num] = true;
            }
            for (num = 45; num < 50; num++)
            {
                masked[num] = bars[num];
            }
            for (num = 50; num < 85; num++)
            {
                masked[num] = true;
            }
            for (num = 85; num < 95; num++)
            {
                masked[num] = bars[num];
            }
            return masked;
        }

        internal BitArray MaskRightHalf(BitArray bars)
        {
            // Does the reverse of MaskLeftHalf: keeps bits 10–44 and 50–84 from bars and sets 0–9,
            // 45–49 and 85–94 to true.
            BitArray masked = new BitArray(95, true);
            int num = 0;
            for (num = 0; num < 10; num++)
            {
                masked[num] = true;
            }
            for (num = 10; num < 45; num++)
            {
                masked[num] = bars[num];
            }
            for (num = 45; num < 50; num++)
            {
                masked[num] = true;
            }
            for (num = 50; num < 85; num++)
            {
                masked[num] = bars[num];
            }
            for (num = 85; num < 95; num++)
            {
                masked[num] = true;
            }
            return masked;
        }

        internal BitArray BuildBarPattern()
        {
            // Appends, in order: three single modules, characters 0–5 as left patterns, five
            // alternating single modules, characters 6–11 as right patterns, and three single
            // modules.
            this.AppendSpaces(1);
            this.AppendBars(1);
            this.AppendSpaces(1);
            this.AppendLeftOddPattern(this.valueWithCheckDigit[0]);
            for (int i = 1; i < 6; i++)
            {
                this.AppendLeftOddPattern(this.valueWithCheckDigit[i]);
            }
            this.AppendBars(1);
            this.AppendSpaces(1);
            this.AppendBars(1);
            this.AppendSpaces(1);
            this.AppendBars(1);
            for (int i = 6; i < 11; i++)
            {
                this.AppendRightPattern(this.valueWithCheckDigit[i]);
            }
            this.AppendRightPattern(this.valueWithCheckDigit[11]);
            this.AppendSpaces(1);
            this.AppendBars(1);
            this.AppendSpaces(1);
            return base.Data;
        }

        //3.5.6 misc Upc methods
        private void CalculateCheckDigit(char[] digits)
        {
            // Sums every slot but the last, tripling even positions. The check digit is (10 − sum
            // % 10) % 10: 58 − r equals '0' + 10 − r, and r = 0 would give ':', so it becomes '0'.
            // For 12345678901 the tripled sum is 78 and the rest 20, a total of 98; r = 8, so the
            // check is '2'.
            int num = 0;
            int i;
            for (i = 0; i < digits.Length - 1; i++)
            {
                if (i % 2 == 0)
                {
                    num += (digits[i] - '0') * 3;
                }
                else
                {
                    num += digits[i] - '0';
                }
            }
            digits[i] = (char)(58 - (num % 10));
            if (digits[i] == ':')
            {
                digits[i] = '0';
            } //end if
        }
    }
}
