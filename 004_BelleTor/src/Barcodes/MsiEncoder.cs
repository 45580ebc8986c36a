/*
 * Turns a digit string into MSI bar modules. The constructor strips spaces and hyphens, appends
 * zero, one or two check digits according to the chosen variant, and keeps the result as ASCII
 * bytes. GetCode then sizes a BitArray from that byte count and fills it in order: a three-module
 * start pattern, twelve modules per digit (four binary bits of three modules each) and a
 * four-module end pattern. The field intCurrentBit is the write cursor shared by every Write
 * method, and fltCurrentX advances alongside it. Digits are only validated when GetCode reaches
 * WriteChar.
 */
using System;
using System.Collections;

namespace Barcodes
{
    /// <summary>
    /// This class encodes MSI barcode using the required barcode data.
    /// </summary>
    class MsiEncoder
    {
        // Private variables to be used to build MSI barcode.
        private string strData;
        /// <summary>
        /// ASCII digit bytes to draw, including any check digits that BuildInputData appended.
        /// </summary>
        private byte[] bytData;
        private BitArray bakCode;
        /// <summary>
        /// Next index to write in bakCode. It is never reset, so each instance fills its array
        /// once.
        /// </summary>
        private int intCurrentBit;
        private float fltCurrentX;
        /// <summary>
        /// Selects which check digits BuildInputData appends.
        /// </summary>
        private VariantH eceMSIBarcode;
        private float fltContWid = 1;

        /// <summary>
        /// Construcot to create an instance of MSI barcode object with required parameters.
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="StartX"></param>
        /// <param name="ContWid"></param>
        /// <param name="eceMSIBarcode"></param>
        internal MsiEncoder(string Value, float StartX, float ContWid, int eceMSIBarcode)
        {

            // Create a local copy of the value and remove the spaces and hyphens from
            // the content to be encoded.
            string s = Value.Replace(" ", "");
            // Only spaces and hyphens are removed here. Other non-digit characters stay in the
            // data and are rejected later by WriteChar.
            s = s.Replace("-", "");
            strData = s;
            // Store StartX and context width in the local variables.
            fltCurrentX = StartX;
            fltContWid = ContWid;
            // Any integer is accepted. A value that matches no case in BuildInputData falls
            // through to its default and gets no check digit.
            this.eceMSIBarcode = (VariantH)eceMSIBarcode;
            // Must run after strData and eceMSIBarcode are set, because it reads both.
            BuildInputData();
        }

        internal byte[] InputData
        {
            get { return bytData; }
        }
        internal float FltCurrentX
        {
            get { return fltCurrentX; }
        }
        /// <summary>
        /// This function returns the length of the barcode being generated.
        /// </summary>
        /// <returns></returns>
        internal float GetLen()
        {
            // Module count scaled by the module width. For example, 43 modules at width 2 gives
            // 86.
            return GetLength() * fltContWid;
        }
        /// <summary>
        /// This function builds the bit array of the barcode and returns it to the calling function.
        /// The bit array is used later to draw the barcode.
        /// </summary>
        /// <returns></returns>        
        internal BitArray GetCode()
        {
            // Every bit starts as true and is overwritten in sequence by the Write calls below.
            // The size from GetLength matches the exact number of indices they write.
            bakCode = new BitArray(GetLength(), true);
            WriteStart(ref fltCurrentX);
            foreach (byte b in bytData)
            {
                WriteChar(b, ref fltCurrentX);
            }
            WriteEnd(ref fltCurrentX);
            return bakCode;
        }

        private int GetLength()
        {
            // Each byte is 4 bits of 3 modules, and start plus end add 3 + 4. For example, "12"
            // with a MOD10 check has 3 bytes, giving 3 * 12 + 7 = 43.
            return (bytData.Length * (4 * 3)) + 7;
        }
        // These functions build up the sequence of bits for MSI which constitutes of ON and OFF bits.
        private void WriteChar(byte strData, ref float Xvalue)
        {
            // Each case writes the digit's 4-bit binary value, most significant bit first. For
            // example, '6' (0110) becomes Zero, One, One, Zero.
            switch (strData)
            {
                case 48: // '0'
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    return;

                case 49: // '1'
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    return;

                case 50: // '2'
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    return;

                case 51: // '3'
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteOne(ref Xvalue);
                    return;

                case 52: // '4'
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    return;

                case 53: // '5'
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    return;

                case 54: // '6'
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    return;

                case 55: // '7'
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteOne(ref Xvalue);
                    WriteOne(ref Xvalue);
                    return;

                case 56: // '8'
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    return;

                case 57: // '9'
                    WriteOne(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteZero(ref Xvalue);
                    WriteOne(ref Xvalue);
                    return;
            }
            // Reached for any byte outside '0'..'9', including characters that ASCII encoding
            // turned into '?'.
            throw new BarcodeDataException("Invalid MSI barcode character.");
        }

        private void WriteStart(ref float intX)
        {
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            intX += fltContWid * 3;
        }

        private void WriteZero(ref float intX)
        {
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            intX += fltContWid * 3;
        }

        private void WriteOne(ref float intX)
        {
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            intX += fltContWid * 3;
        }

        private void WriteEnd(ref float intX)
        {
            bakCode[intCurrentBit] = false; // '0'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            bakCode[intCurrentBit] = true; // '1'
            intCurrentBit++;
            bakCode[intCurrentBit] = false; // '0'
            // This last index is written without advancing the cursor, since nothing is written
            // after it.
            intX += fltContWid * 3;
        }
        /// <summary>
        /// This function calculates the check sum for MSI.
        /// </summary>
        /// <param name="strData"></param>
        private void GetCheckSum2(byte[] strData)
        {
            int iChkSum = 0;
            bool blToggle = true;
            int iTemp = 0;
            // The last slot is the check digit's destination and is skipped. Summing starts from
            // the rightmost data digit.
            for (int iIndex = strData.Length - 2; iIndex >= 0; iIndex--)
            {
                // Starts true, so the rightmost data digit and every second one to its left are
                // doubled.
                if (blToggle)
                {
                    iTemp = strData[iIndex] - 48;
                    iTemp *= 2;
                    // A doubled value of 10 or more adds its two digits. For example, 7 doubles to
                    // 14, which adds 1 + 4 = 5.
                    if (iTemp >= 10)
                    {
                        iChkSum += iTemp % 10;
                        iTemp /= 10;
                        iChkSum += iTemp % 10;
                    }
                    else
                    {
                        iChkSum += iTemp;
                    }
                    blToggle = !blToggle;
                }
                else
                {
                    iChkSum += strData[iIndex] - 48;
                    blToggle = !blToggle;
                }
            }
            // Multiplying by 9 modulo 10 gives (10 - sum % 10) % 10. For "1234", the sum is 8 + 3
            // + 4 + 1 = 16, and 144 % 10 gives check digit 4.
            iChkSum *= 9;
            iChkSum %= 10;
            strData[strData.Length - 1] = (byte)(iChkSum + 48);
        }

        private void GetCheckSum3(byte[] strData)
        {
            int iChkSum = 0;
            int R = 0;
            int K = 2;
            // Weights run 2 to 7 from the rightmost data digit, then restart at 2. For "1234", R =
            // 4*2 + 3*3 + 2*4 + 1*5 = 30, and (11 - 8) % 11 = 3.
            for (int iIndex = strData.Length - 2; iIndex >= 0; iIndex--)
            {
                if (K > 7)
                {
                    K = 2;
                }
                R += (strData[iIndex] - 48) * K;
                K++;
            }
            // A result of 10 is stored as byte 58; ExpandCheck10 writes it out as the two
            // digits 1 and 0 when the data is built.
            iChkSum = (11 - R % 11) % 11;
            strData[strData.Length - 1] = (byte)(iChkSum + 48);
        }

        private static byte[] ExpandCheck10(byte[] data)
        {
            // Byte 58 is the marker GetCheckSum3 stores for a check value of 10. Any other value
            // is returned unchanged.
            if (data[data.Length - 1] != 58)
            {
                return data;
            }
            // The array grows by one so that the last slot can hold '1' and the new slot '0'.
            byte[] result = new byte[data.Length + 1];
            data.CopyTo(result, 0);
            result[data.Length - 1] = 49;
            result[data.Length] = 48;
            return result;
        }
        /// <summary>
        /// This function builds the content to be encoded irrespective of values.
        /// </summary>
        private void BuildInputData()
        {
            // One extra slot is left zeroed for the first check digit. Only the two-check variants
            // use this array.
            byte[] bytDataWithSum = new byte[strData.Length + 1];
            System.Text.Encoding.ASCII.GetBytes(strData).CopyTo(bytDataWithSum, 0);
            switch (eceMSIBarcode)
            {
                case VariantH.INT_MSI_BARCODE_MOD10:

                    // Same layout as bytDataWithSum: the data bytes followed by one slot that
                    // GetCheckSum2 fills.
                    bytData = new byte[strData.Length + 1];
                    System.Text.Encoding.ASCII.GetBytes(strData).CopyTo(bytData, 0);
                    GetCheckSum2(bytData);
                    break;
                case VariantH.INT_MSI_BARCODE_MOD11:
                    bytData = new byte[strData.Length + 1];
                    System.Text.Encoding.ASCII.GetBytes(strData).CopyTo(bytData, 0);
                    GetCheckSum3(bytData);
                    // May lengthen the array by one when the check value was 10.
                    bytData = ExpandCheck10(bytData);
                    break;
                case VariantH.INT_MSI_BARCODE_MOD11_MOD10:
                    // First pass fills the last slot of bytDataWithSum. The copy then gets one
                    // more slot, which a second GetCheckSum2 computes over the data and the first
                    // check digit.
                    GetCheckSum2(bytDataWithSum);
                    bytData = new byte[bytDataWithSum.Length + 1];
                    bytDataWithSum.CopyTo(bytData, 0);
                    GetCheckSum2(bytData);
                    break;
                case VariantH.INT_MSI_BARCODE_MOD11_MOD11:
                    // The check digit from GetCheckSum3, expanded to two digits if it was 10,
                    // becomes part of the data summed by GetCheckSum2.
                    GetCheckSum3(bytDataWithSum);
                    bytDataWithSum = ExpandCheck10(bytDataWithSum);
                    bytData = new byte[bytDataWithSum.Length + 1];
                    bytDataWithSum.CopyTo(bytData, 0);
                    GetCheckSum2(bytData);
                    break;
                default:
                    // No check digit, so bytData holds exactly the cleaned input.
                    bytData = System.Text.Encoding.ASCII.GetBytes(strData);
                    break;
            }
        }
    }
}
