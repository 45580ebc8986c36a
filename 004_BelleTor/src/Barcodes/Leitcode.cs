/*
 * Builds a 14-digit Leitcode value from digit text. Input is zero-padded to 13 digits, a 13-digit
 * value gets a check digit appended, and a 14-digit value is kept as given. An
 * Interleaved25Encoder supplies the bars and width.
 */
namespace Barcodes
{
    internal class Leitcode
    {
        string code = "";

        Interleaved25Encoder modules;

        internal Leitcode(string text)
        {
            code = text;

            while (code.Length < 13)
            {
                code = "0" + code;
            }

            foreach (char ch in code)
            {
                if (ch < '0' || ch > '9')
                {
                    throw new BarcodeDataException("Invalid Leitcode character, allows only digits");
                }
            }

            // Weights 4 and 9 alternate from the first digit, and the check digit tops the sum up
            // to a multiple of ten. Example: 0000000000001 sums to 4, so 6 is appended.
            if (code.Length != 14)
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

            // Input longer than 14 digits also had a digit appended above, so it fails here.
            if (code.Length > 14)
                throw new BarcodeDataException("Invalid Leitcode character, allows only 13 or 14 digits");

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
            // Example: 00000000000016 is shown as 00000.000.000.01 6.
            return code.Substring(0, 5) + "." + code.Substring(5, 3) + "." + code.Substring(8, 3) + "." + code.Substring(11, 2) + " " + code.Substring(13);
        }
    }
}
