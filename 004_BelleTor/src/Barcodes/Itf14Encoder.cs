using System.Collections;

namespace Barcodes
{
    /// <summary>
    /// This class encodes ITF barcode using the given barcode input data.
    /// </summary>
    class Itf14Encoder
    {
        // Private variables to be used in generating ITF barcode.
        private string strData;
        private Interleaved25Encoder code;

        /// <summary>
        /// Constructor to create an ITF barcode object with default parameters and values.
        /// </summary>
        /// <param name="Value"></param>
        internal Itf14Encoder(string Value)
        {
            strData = Value;
            // Short input is left padded with zeros to 13 digits, so a check digit is always added
            // to anything shorter than 14.
            while (strData.Length < 13)
            {
                strData = "0" + strData;
            }
            // Digits are checked after padding, so a non-digit anywhere, including a 14 digit
            // input, throws here.
            foreach (char c in strData)
            {
                if(c < '0' || c > '9')
                    throw new BarcodeDataException("Invalid ITF-14 character, allows only digits");
            }
            // A 14 digit input is taken as already holding its check digit and is not checked
            // again.
            if (strData.Length != 14)
            {
                int intCheckSum = 0;
                // Even indexes weigh 3 and odd ones weigh 1. Over 13 digits this gives the
                // rightmost digit weight 3. For "0000000000001" the sum is 3, so the check digit
                // is 7.
                for (int i = strData.Length - 1; i >= 0; i--)
                {
                    if (i % 2 == 0)
                    {
                        intCheckSum += int.Parse(strData[i].ToString()) * 3;
                    }
                    else
                    {
                        intCheckSum += int.Parse(strData[i].ToString());
                    }
                }
                int intCheckSum2 = intCheckSum % 10 > 0 ? 10 - intCheckSum
                    % 10 : 0;
                strData += intCheckSum2.ToString();
            }
            // Input over 14 characters still gets a digit appended, then throws here.
            if (strData.Length > 14)
            {
                throw new BarcodeDataException("Invalid ITF-14 character, allows only 13 or 14 digits");
            }
            // The start position is 0 and the module width is 1, so lengths and positions count in
            // modules.
            code = new Interleaved25Encoder(strData, 0, 1);
        }
        /// <summary>
        /// Function to get the value of the barcode.
        /// </summary>
        internal string Value
        {
            get { return strData; }
        }
        /// <summary>
        /// Function to get the length of the ITF barcode being generated.
        /// </summary>
        /// <returns></returns>
        internal int GetLen()
        {
            return (int)code.GetWidth();
        }
        /// <summary>
        /// This function builds the bit array of the barcode and returns it to the calling function.
        /// The bit array is used later to draw the barcode.
        /// </summary>
        /// <returns></returns>
        internal BitArray GetCode()
        {
            return code.GetBars();
        }

    }
}
