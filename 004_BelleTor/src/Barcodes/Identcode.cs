/*
 * Builds a 12-digit Identcode value from digit text and wraps it in an Interleaved25Encoder that
 * supplies the bars and width. Input is left-padded with zeros to 11 digits. An 11-digit value
 * gets a check digit appended; a 12-digit value is kept as given.
 */
namespace Barcodes
{
    internal class Identcode
    {
        string code = "";

        Interleaved25Encoder modules;

        internal Identcode(string text)
        {
            code = text;

            while (code.Length < 11)
            {
                code = "0" + code;
            }

            foreach (char ch in code)
            {
                if (ch < '0' || ch > '9')
                {
                    throw new BarcodeDataException("Invalid Identcode character, allows only digits");
                }
            }


            // Weights 4 and 9 alternate from the first digit, and the check digit tops the sum up
            // to a multiple of ten. Example: 12345678901 gives 26 * 4 + 20 * 9 = 284, so the check
            // digit is 6.
            if (code.Length != 12)
            {
                int cksum = 0;

                for (int i = 0; i < code.Length; i++)
                {

                    if (i % 2 == 0)
                    {
                        cksum = cksum + int.Parse(code[i].ToString()) * 4;

                    }
                    else
                    {
                        cksum = cksum + int.Parse(code[i].ToString()) * 9;

                    }
                }

                int checksum = cksum % 10 > 0 ? 10 - (cksum % 10) : 0;
         
                code = code + checksum.ToString();
            }

            // Longer input also had a digit appended above, so it fails here.
            if (code.Length > 12)
                throw new BarcodeDataException("Invalid Identcode value, allows only 11 or 12 digits");

          
            modules = new Interleaved25Encoder(code, 0, 1);
        }


        internal int GetNumericValue()
        {
            return (int)modules.GetWidth();
        }

        internal System.Collections.BitArray GetBits()
        {
            return modules.GetBars();
        }

        internal string GetFormattedText()
        {
            // Example: 123456789016 is shown as 12.345 678.901 6.
            return code.Substring(0, 2) + "." + code.Substring(2, 3) + " " + code.Substring(5, 3) + "." + code.Substring(8, 3) + " " + code.Substring(11);
        }

    }
}
