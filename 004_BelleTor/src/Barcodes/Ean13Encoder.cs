/*
 * Builds the 95-module bar pattern for a 12- or 13-character EAN 13 value, using the run writer
 * inherited from UpcEncoderBase. The constructor stores the digits and adds a computed check digit
 * when only 12 are given. EncodeBars then walks the digits in a fixed order. The first digit is
 * not drawn; through GetParityPattern it picks odd or even patterns for positions 2 to 6.
 * KeepGuardBars and KeepNonGuardBars split a finished pattern at six fixed module positions.
 */
using System.Collections;

namespace Barcodes;

internal class Ean13Encoder : UpcEncoderBase
{
    private char[] digits;

    internal Ean13Encoder(string value)
    {
        // Only the length is checked here; a non-digit at positions 1 to 12 throws
        // BarcodeDataException once EncodeBars reaches it.
        if (value.Length < 12 || value.Length > 13)
        {
            throw new BarcodeDataException("EAN 13 value must be 12 or 13 characters long.");
        }
        if (value.Length == 12)
        {
            // One extra slot is allocated so ComputeCheckDigit can write the check digit at index
            // 12; a 13-character value keeps its last character as given.
            digits = new char[value.Length + 1];
            value.ToCharArray().CopyTo(digits, 0);
            ComputeCheckDigit(digits);
        }
        else
        {
            digits = value.ToCharArray();
        }
    }

    internal static int SymbolColumnCount => 103;

    internal static float Sup2SymbolColumnCount => 133f;

    internal static float Sup5SymbolColumnCount => 160f;

    internal char[] ValueWithCheckDigit => digits;

    /// <summary>
    /// Writes 3 start modules, 6 left digits of 7 modules, a 5-module centre group, 6 right digits
    /// and 3 end modules: 3 + 42 + 5 + 42 + 3 = 95. Modules go in at the base's shared cursor, so
    /// this runs once on a fresh encoder. The returned Data array has 100 modules, and its last 5
    /// stay at their initial true.
    /// </summary>
    internal BitArray EncodeBars()
    {
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        // Index 1 always takes the odd left set; index 0 only selects the parity row used for the
        // next five digits.
        AppendLeftOddPattern(digits[1]);
        VariantJ[] parity = GetParityPattern(digits);
        for (int i = 2; i < 7; i++)
        {
            // parity[i - 2] maps digit positions 2..6 onto row slots 0..4.
            if (parity[i - 2] == VariantJ.Even)
            {
                AppendLeftEvenPattern(digits[i]);
            }
            else
            {
                AppendLeftOddPattern(digits[i]);
            }
        }
        // The centre group fills modules 45-49, so its spaces land at 46 and 48, two of the
        // positions the Keep methods single out.
        AppendBars(1);
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        AppendBars(1);
        for (int j = 7; j < 13; j++)
        {
            AppendRightPattern(digits[j]);
        }
        // The end group fills 92-94, with spaces at 92 and 94.
        AppendSpaces(1);
        AppendBars(1);
        AppendSpaces(1);
        return Data;
    }

    /// <summary>
    /// Weights even indexes by 1 and odd indexes by 3 over every slot but the last, then writes (10
    /// - sum % 10) % 10 as a char into the last slot. Example: a sum of 94 leaves 4, and 58 - 4 =
    /// 54 gives '6'. A sum ending in 0 gives 58, which is ':', and is replaced with '0'.
    /// </summary>
    internal void ComputeCheckDigit(char[] value)
    {
        int sum = 0;
        int index = 0;
        for (; index < value.Length - 1; index++)
        {
            sum = ((index%2 != 0) ? (sum + (value[index] - 48) * 3) : (sum + (value[index] - 48)));
        }
        value[index] = (char)(58 - sum % 10);
        if (value[index] == ':')
        {
            value[index] = '0';
        }
    }

    /// <summary>
    /// Copies only modules 0, 2, 46, 48, 92 and 94 from bars; these are the modules EncodeBars
    /// writes with AppendSpaces inside the start, centre and end groups. Every other module is set
    /// true. bars must have at least 95 entries.
    /// </summary>
    internal BitArray KeepGuardBars(BitArray bars)
    {
        BitArray bitArray = new BitArray(95, defaultValue: true);
        for (int i = 0; i < 95; i++)
        {
            switch (i)
            {
                case 0:
                case 2:
                case 46:
                case 48:
                case 92:
                case 94:
                    bitArray[i] = bars[i];
                    break;
                default:
                    bitArray[i] = true;
                    break;
            }
        }
        return bitArray;
    }

    /// <summary>
    /// Counterpart of KeepGuardBars: the same six positions are forced true and every other module
    /// is copied. Applied to one pattern, the two results divide its false modules between them.
    /// </summary>
    internal BitArray KeepNonGuardBars(BitArray bars)
    {
        BitArray bitArray = new BitArray(95, defaultValue: true);
        for (int i = 0; i < 95; i++)
        {
            switch (i)
            {
                case 0:
                case 2:
                case 46:
                case 48:
                case 92:
                case 94:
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
    /// value[0] % 16 maps '0'..'9' (48..57) to 0..9; for example '5' is 53, and 53 % 16 = 5. Any
    /// other character still lands in a case: ':' gives 10 and takes the default all-odd row, and
    /// '@' (64) gives 0, which is also all odd. Each row lists the sets for left positions 2 to 6.
    /// </summary>
    private VariantJ[] GetParityPattern(char[] value)
    {
        return (value[0] % 16) switch
        {
            0 => new VariantJ[5]
            {
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd
            }, 
            1 => new VariantJ[5]
            {
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Even
            }, 
            2 => new VariantJ[5]
            {
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even
            }, 
            3 => new VariantJ[5]
            {
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd
            }, 
            4 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Even
            }, 
            5 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Even
            }, 
            6 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Odd
            }, 
            7 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even
            }, 
            8 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd
            }, 
            9 => new VariantJ[5]
            {
                VariantJ.Even,
                VariantJ.Even,
                VariantJ.Odd,
                VariantJ.Even,
                VariantJ.Odd
            }, 
            _ => new VariantJ[5]
            {
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd,
                VariantJ.Odd
            }, 
        };
    }
}
