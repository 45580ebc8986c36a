/*
 * Encodes a 7- or 8-character EAN 8 value into a 67-module pattern with the inherited run writer,
 * computing the check digit when only 7 characters are given. Every left digit uses the odd set,
 * so no parity table is involved. The two Keep methods split a finished pattern at six fixed
 * positions.
 */
using System.Collections;

namespace Barcodes;

internal class Ean8Encoder : UpcEncoderBase
{
    private char[] digits;

    internal Ean8Encoder(string value)
    {
        if (value.Length < 7 || value.Length > 8)
        {
            throw new BarcodeDataException("EAN 8 value must be 7 or 8 characters long.");
        }
        // Seven characters get an eighth slot for the computed check digit; an 8-character value
        // is kept exactly as given.
        if (value.Length == 7)
        {
            digits = new char[value.Length + 1];
            value.ToCharArray().CopyTo(digits, 0);
            ComputeCheckDigit(digits);
        }
        else
        {
            digits = value.ToCharArray();
        }
    }

    internal char[] ValueWithCheckDigit => digits;

    /// <summary>
    /// Equals the 67 modules EncodeBars writes: 3 + 4*7 + 5 + 4*7 + 3.
    /// </summary>
    internal static float SymbolColumnCount => 67f;

    internal static float Sup2SymbolColumnCount => 97f;

    internal static float Sup5SymbolColumnCount => 124f;

    internal BitArray EncodeBars()
    {
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        for (int i = 0; i < 4; i++)
        {
            AppendLeftOddPattern(digits[i]);
        }
        AppendBars(1);
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        AppendBars(1);
        for (int j = 4; j < 8; j++)
        {
            AppendRightPattern(digits[j]);
        }
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        return Data;
    }

    /// <summary>
    /// The spaces written inside the guards sit at 0 and 2 (start), at 32 and 34 (centre group
    /// 31-35) and at 64 and 66 (end). These are copied and every other module is set true; bars
    /// needs at least 67 entries.
    /// </summary>
    internal BitArray KeepGuardBars(BitArray bars)
    {
        BitArray bitArray = new BitArray(67, defaultValue: true);
        for (int i = 0; i < 67; i++)
        {
            switch (i)
            {
                case 0:
                case 2:
                case 32:
                case 34:
                case 64:
                case 66:
                    bitArray[i] = bars[i];
                    break;
                default:
                    bitArray[i] = true;
                    break;
            }
        }
        return bitArray;
    }

    internal BitArray KeepNonGuardBars(BitArray bars)
    {
        BitArray bitArray = new BitArray(67, defaultValue: true);
        for (int i = 0; i < 67; i++)
        {
            switch (i)
            {
                case 0:
                case 2:
                case 32:
                case 34:
                case 64:
                case 66:
                    bitArray[i] = true;
                    break;
                default:
                    bitArray[i] = bars[i];
                    break;
            }
        }
        return bitArray;
    }

    /// <summary>
    /// Weights run opposite to Ean13Encoder's method: even indexes count 3 and odd indexes 1.
    /// Example '1234567': 3 + 2 + 9 + 4 + 15 + 6 + 21 = 60, and 60 % 10 = 0. Then 58 - 0 gives ':',
    /// so the check digit becomes '0'.
    /// </summary>
    private void ComputeCheckDigit(char[] value)
    {
        int sum = 0;
        int index = 0;
        for (; index < value.Length - 1; index++)
        {
            sum = ((index%2 != 0) ? (sum + value[index] - 48) : (sum + (value[index] - 48) * 3));
        }
        value[index] = (char)(58 - sum % 10);
        if (value[index] == ':')
        {
            value[index] = '0';
        }
    }
}
