using System;
using System.Collections;

namespace Barcodes
{
    /// <summary>
    /// This class generates Interleaved 2 of 5 barcode using the required input data.
    /// </summary>
    class Interleaved25Encoder
    {
        /// <summary>
        /// Private variables to be used to build barcode.
        /// </summary>
        private BitArray bakCode;
        private int intCurrentBit;
        private float fltX;
        private float fltCurrentX;
        private float fltY;
        private string strData;
        private char[] bytData;
        private bool bllFirst = true;
        private float fltContWid = 1;

        /// <summary>
        /// This constructor creates and initializes the Interleaved 2 of 5 barcode object with required details.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="StartX"></param>
        /// <param name="ContWid"></param>
        internal Interleaved25Encoder(string Value, float StartX, float ContWid)
        {
            // The data is kept unpadded here, so GetLength rounds its length up to an even count
            // itself.
            strData = Value;
            fltCurrentX = StartX;
            fltContWid = ContWid;

            int intLength = Value.Length;
            // Interleaved 2 of 5 encodes digits in pairs, so an odd count gets a leading '0'; for
            // example "12345" becomes "012345".
            if (intLength % 2 == 0)
            {
                bytData = Value.ToCharArray();
            }
            else
            {
                bytData = new char[intLength + 1];
                bytData[0] = '0';
                Array.Copy(Value.ToCharArray(), 0, bytData, 1, intLength);
            }
        }

        internal char[] BytValue
        {
            get { return bytData; }
        }
        internal float FltCurrentX
        {
            get { return fltCurrentX; }
        }
        /// <summary>
        /// This function builds the bit array of the Interleaved 2 of 5 barcode and returns it to the calling function.
        /// The bit array is used later to draw the barcode.
        /// </summary>
        /// <returns></returns>
        internal BitArray GetBars()
        {
            // The array starts all true and only the space bits are cleared, so any bit never
            // written stays set.
            bakCode = new BitArray(GetLength(), true);
            // Start pattern: two narrow space and narrow bar pairs.
            WriteNarrowSpace(ref fltCurrentX);
            WriteNarrowBar(ref fltCurrentX);

            WriteNarrowSpace(ref fltCurrentX);
            WriteNarrowBar(ref fltCurrentX);

            // Each step consumes one digit pair; the first digit drives the spaces and the second
            // the bars of the pattern.
            for (int intLoop = 0; intLoop < bytData.Length; intLoop += 2)
            {
                // Subtracting 48 turns an ASCII digit into 0 to 9; any other character gives a
                // value above 9, or wraps as a byte, and is rejected in WriteChar.
                WriteChar(ref fltCurrentX, (byte)(bytData[intLoop] - 48),
                    (byte)(bytData[intLoop + 1] - 48));
            }
            // Stop pattern: wide space, narrow bar, narrow space.
            WriteWideSpace(ref fltCurrentX);
            WriteNarrowBar(ref fltCurrentX);
            WriteNarrowSpace(ref fltCurrentX);
            return bakCode;
        }
        /// <summary>
        /// This function returns the length of the barcode being generated.
        /// </summary>
        /// <returns></returns>
        internal float GetWidth()
        {
            return GetLength() * fltContWid;
        }

        private void WriteChar(ref float intX, byte intData1,
            byte intData2)
        {
            // ERROR CHECK
            if (intData1 > 9 || intData2 > 9)
            {
                throw new BarcodeDataException("Invalid Interleaved 2 of 5 character.");
            }
            // The map values put one digit's flags on odd bits and the other's on even bits;
            // doubling the first digit's value moves it onto the other set so the two interleave.
            // For the pair 0 and 1 this gives 20 * 2 + 257 = 297.
            int pattern = bakBinaryMap[intData1] * 2
                + bakBinaryMap[intData2];
            // The loop halves the mask twice per pass, testing bits 512 down to 2, which gives
            // five space and bar pairs, one per module of each digit.
            for (int intLoop = 512; intLoop > 1; intLoop /= 2)
            {
                if ((pattern & intLoop) == intLoop)
                {
                    WriteWideSpace(ref intX);
                }
                else
                {
                    WriteNarrowSpace(ref intX);
                }
                intLoop /= 2; //divide by half
                if ((pattern & intLoop) == intLoop)
                {
                    WriteWideBar(ref intX);
                }
                else
                {
                    WriteNarrowBar(ref intX);
                }
            }
        }

        /// <summary>
        /// These functions builds up the sequence of bits which constitutes of narrow, wide bars and spaces.
        /// </summary>
        /// <param name="intX"></param>
        private void WriteWideBar(ref float intX)
        {
            // Bars only move the position and record their width in fltY; their set bits are
            // written by the next space call, which fills fltY true bits before its own false
            // bits.
            intX += fltContWid * 3;
            fltY = 3;
        }

        private void WriteNarrowBar(ref float intX)
        {
            intX += fltContWid;
            fltY = 1;
        }

        private void WriteWideSpace(ref float intX)
        {
            // The first element written has no bar before it, so it writes only the space bits.
            if (bllFirst)
            {
                for (int c = 0; c < 3; c++)
                {
                    bakCode[intCurrentBit] = false;
                    intCurrentBit++;
                }
                intX += fltContWid * 3;
                fltX = intX;
                bllFirst = false;
            }
            else
            {
                // A space at the same position as the last one is skipped, so two spaces in a row
                // never add bits.
                if (intX != fltX)
                {
                    for (int c = 0; c < fltY; c++)
                    {
                        bakCode[intCurrentBit] = true;
                        intCurrentBit++;
                    }
                    for (int c = 0; c < 3; c++)
                    {
                        bakCode[intCurrentBit] = false;
                        intCurrentBit++;
                    }
                    intX += fltContWid * 3;
                    fltX = intX;
                }
            }
        }

        private void WriteNarrowSpace(ref float intX)
        {
            if (bllFirst)
            {
                bakCode[intCurrentBit] = false;
                intCurrentBit++;
                intX += fltContWid;
                fltX = intX;
                bllFirst = false;
            }
            else
            {
                if (intX != fltX)
                {
                    for (int intLoop = 0; intLoop < fltY; intLoop++)
                    {
                        bakCode[intCurrentBit] = true;
                        intCurrentBit++;
                    }
                    bakCode[intCurrentBit] = false;
                    intCurrentBit++;
                    intX += fltContWid;
                    fltX = intX;
                }
            }
        }
        /// <summary>
        /// This function returns length of the barcode.
        /// </summary>
        /// <returns></returns>
        private int GetLength()
        {
            // Each digit pair takes 18 bits, plus 9 bits for start and stop. For 5 digits: ((5 +
            // 1) / 2) * 18 + 9 = 63.
            return ((strData.Length + 1) / 2) * (5 * 4 - 2) + 9;
        }
        /// <summary>
        /// Array of binary barcode values respective to each character.
        /// </summary>
        private static int[] bakBinaryMap = new int[]
		{
			20, 257, 65, 320, 17, 272, 80, 5, 260, 68 
		};
    }
}
